/*
 * Loads the scene named by the static jumpScreenKind asynchronously and rotates its own transform
 * as a progress indicator. A kind of 0 picks the main menu, and any other kind picks the numbered
 * level scene, with a small-phone variant chosen by MobileLayer.
 */
using UnityEngine;
using System.Collections;

public class UILoadingScreenManager : MonoBehaviour {
	public static string MainMenuName = "MainScreen";
	public static string MainMenuSmallName = "MainScreenSmall";
	public static string ALLChangjingName = "GameScreen";
	public static string ChangjingName = "changjing";//changjing1S
	public static string LoadingName = "loading";
	
	//目前跳转的场景类型。0为mainScreen
	public static int jumpScreenKind ;
	private Transform sign;
	private AsyncOperation async = null;
	/// <summary>
	/// Starting at -1 makes the first Update see a change and start a load.
	/// </summary>
	private int preScreenKind = -1;
	private int cnt = 0;
	private Vector3 signAngles = Vector3.zero;
	
	void Start () {
		
		preScreenKind = -1;
		
	}
	
	void OnEnable() {
	}
	
	public static bool getIsMainScreen(){
		return jumpScreenKind == 0;
	}
	void Awake () {
		sign = transform;
		// Frees unused assets and forces a garbage collection before the next scene loads.
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}
	
	void Update () {
		if(preScreenKind != jumpScreenKind){
			if(jumpScreenKind == 0){
				if(MobileLayer.isInitSamllPhone()){
					StartCoroutine(StartLoading(MainMenuSmallName));
				}
				else{
					StartCoroutine(StartLoading(MainMenuName));
				}
			}
			else{
				if(MobileLayer.isInitSamllPhone()){
					StartCoroutine(StartLoading(ChangjingName+jumpScreenKind+"S"));	
				}
				else{
					StartCoroutine(StartLoading(ChangjingName+jumpScreenKind));	
				}
			}
			cnt = 0;
		}
		
		preScreenKind = jumpScreenKind;
		
		if(async!=null){
			int curProcssValue = (int)(async.progress*100);
			SetLoadingPercentage(async.progress);
			// cnt climbs by one per frame toward the load percentage, so the indicator advances at
			// most one step per frame.
			if(cnt < curProcssValue){
				cnt++;	
			}
			SetLoadingPercentage(cnt);			
		}
	}
	
	IEnumerator StartLoading(string scene){
		async = Application.LoadLevelAsync(scene);
		yield return async;
	}
	
	private void SetLoadingPercentage(float process){
		// Each unit of progress turns the sign by -10 degrees about z.
		signAngles.z = -process*10;
		sign.localEulerAngles = signAngles;
		
	}
}
