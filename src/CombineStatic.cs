/*
 * In GameScreen, unless isInitSamllPhone or getIsMainScreen is true, loads the CityPart and
 * LoadPart prefabs for changjingKind, then static-batches this hierarchy.
 */
using UnityEngine;

public class CombineStatic : MonoBehaviour {

	// Use this for initialization
	void Awake () {
		if(!MobileLayer.isInitSamllPhone() && Application.loadedLevelName == "GameScreen")
		{
			if(!UILoadingScreenManager.getIsMainScreen())
			{
				string url = "Screen" + "/changjing" + GameState.Instance.changjingKind;
				Instantiate(Resources.Load(url + "/CityPart", typeof(GameObject)));
				GameObject obj = Instantiate(Resources.Load(url + "/LoadPart", typeof(GameObject))) as GameObject;
				// Only LoadPart is parented here, so only it joins the batch.
				obj.transform.parent = this.transform;
			}
		}
		StaticBatchingUtility.Combine(this.gameObject);
	}
	
	void Start () {
		
	}

	
	void Update () {
	
	}
}
