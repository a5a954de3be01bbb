/*
 * Shows the mission result panel. Start writes the current mission's three task descriptions. A
 * caller passes the per-task success flags and rewards to initData, which sets the check or cross
 * signs, starts the reward counters and credits the summed reward to the player's coins. The
 * buttons set jump kinds and load the loading scene.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class WinPanelManager : MonoBehaviour {
	public UISprite tutorFinger;
	public GameObject returnButton;
	public GameObject retryButton;
	public GameObject upgradeButton;
	public List<TweenNumScrollAction> taskRewardLables;
	public List<UISprite> taskFinishedSign;//dui  cuo
	public List<UILabel> taskDistructions;
	public List<UISprite> taskBack;
	public UILabel totleStar;
	public UILabel totleMoney;
	private EscapeModelData gameData;
	private StringBuilder tmpBuilder;

	void Awake () {
		UIEventListener.Get( returnButton ).onClick = ReturnButtonClick;
		// During tutorial part two, only the return button gets a handler and the finger is shown.
		if(!Settings.isNeedTutuorPartTwo()) {
			UIEventListener.Get( retryButton ).onClick = RetryButtonClick;
			UIEventListener.Get( upgradeButton ).onClick = NextButtonClick;
		}else {
			tutorFinger.enabled = true;
		}
		tmpBuilder = new StringBuilder();
	}

	void OnEnable () {

	}

	void Start () {
		gameData = AttributionInfo.escapeModelDatas[GameState.Instance.missionLevel];
		initLabel( 0 , gameData.Task1 , gameData.Task1Num);
		initLabel( 1 , gameData.Task2 , gameData.Task2Num);
		initLabel( 2 , gameData.Task3 , gameData.Task3Num);		
	}

	private void initLabel(int index , int taskId , int value) {
		tmpBuilder.Length = 0;
		// Task ids start at 1. The "[ ]" placeholder in the task text is replaced by the target
		// number.
		tmpBuilder.Append(PriceDefine.TaskString[taskId - 1]);
		tmpBuilder.Replace("[ ]", value + "");
		// Texts longer than 26 characters get a taller label (66) and a taller background (56).
		if(tmpBuilder.Length > 26) {
			taskDistructions[index].height = 66;
			taskBack[index].height = 56;
		}
		taskDistructions[index].text = tmpBuilder.ToString();
	}
	
	void Update () {
	
	}

	private void updateTotleValues(int addStar , int addMoney) {
		totleStar.text = addStar + "";
		totleMoney.text = addMoney + "";
		// Coins are credited here, so each call to initData adds the rewards again.
		Settings.addCoinCnt(addMoney);
	}

	public void initData( bool[] TaskState , List<int> values) {
		int totleStarCnt = 0;
		int totleMoneyCnt = 0;
		// The sign and reward lists must hold at least as many entries as TaskState and values.
		// The star count is the number of true flags.
		for (int index = 0 ; index < TaskState.Length ; index ++) {
			if(TaskState[index]) {
				totleStarCnt ++;
				taskFinishedSign[index].spriteName = "dui";
			}else{
				taskFinishedSign[index].spriteName = "cuo";
			}
		}
		for (int index = 0, size = values.Count ; index < size ; index++) {
			totleMoneyCnt += values[index];
			taskRewardLables[index].setEndValue(values[index]);
			taskRewardLables[index].resetToBegin();
		}
		updateTotleValues(totleStarCnt , totleMoneyCnt);
	}

	//
	// callback functions
	//
	private void ReturnButtonClick(GameObject Button){
		// Each button sets jump kinds before loading the loading scene, which reads them to pick
		// the next scene.
		GameState.Instance.jumpScreenKind = 1;
		UILoadingScreenManager.jumpScreenKind = 0;
		Application.LoadLevel(UILoadingScreenManager.LoadingName);
		Platform.Instance.HideFeatureView();
	}

	private void RetryButtonClick(GameObject Button) {
		UILoadingScreenManager.jumpScreenKind = GameState.Instance.changjingKind;
		Application.LoadLevel(UILoadingScreenManager.LoadingName);
		Platform.Instance.HideFeatureView();
	}

	private void NextButtonClick(GameObject Button) {
		UILoadingScreenManager.jumpScreenKind = 0;
		GameState.Instance.jumpScreenKind = 3;
		Platform.Instance.HideFeatureView();
		Application.LoadLevel(UILoadingScreenManager.LoadingName);
	}

	private void gameContinue(GameObject button){
		// Shrinks the pressed button to 0.8 scale and hides this panel.
		button.transform.localScale = new Vector3( 0.8f , 0.8f , 0.8f );
		gameObject.SetActiveRecursively(false);
	}

	private void gameExit(GameObject button){
	}
}
