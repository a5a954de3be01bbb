using UnityEngine;

public class wallCubeManager : MonoBehaviour {

	// Use this for initialization
	void Start () {
					
		for ( int i = 0 ; i < transform.GetChildCount() ; i ++ ){
			// Moves each child's scale into its collider size and resets the scale to one.
			transform.GetChild(i).GetComponent<BoxCollider>().size = transform.GetChild(i).localScale;
			transform.GetChild(i).localScale = UnityEngine.Vector3.one;
		}
		
	}
	
	// Update is called once per frame
	void Update () {
	}
}
