using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Level screen of one stage: an open level sets the mission and its game mode and opens choose-car.
/// </summary>
public class UIModelScreenManager : MonoBehaviour {
	public GameObject BackButton;
	public GameObject levelSelectScreen;
	public GameObject chooseCarScreen;
	public UIScreenManager screenManager;
	/// <summary>
	/// One button and one lock per level of the stage, in level order.
	/// </summary>
	public List<GameObject> levelButtons;
	public List<GameObject> levelLocks;
	
	private int stage;
	
	void Awake () {
		UIEventListener.Get(BackButton).onClick = BackButtonClick;
		for(int i=0;i<levelButtons.Count;i++){
			UIEventListener.Get(levelButtons[i]).onClick = LevelButtonClick;
		}
	}
	
	void Update () {
		if(Input.GetKeyDown(KeyCode.Escape)){
			if(screenManager.winStackPeek() == WindowKind.gameModelSelectScreen&&!screenManager.getIsLocked()){
				BackButtonClick(BackButton);
			}
		}
	}
	
	/// <summary>
	/// stage is 0-based. Next after a won level (jumpScreenKind 3) goes on to the following level;
	/// a return request ends here.
	/// </summary>
	public void initData(int stage){
		this.stage = stage;
		for(int i=0;i<levelLocks.Count;i++){
			levelLocks[i].SetActiveRecursively(!isLevelOpen(i));
		}
		int next = GameState.Instance.missionLevel + 1 - stage*Settings.EachChangjingLevelCnt;
		if(GameState.Instance.jumpScreenKind == 3 && next < levelButtons.Count){
			LevelButtonClick(levelButtons[next]);
		}
		GameState.Instance.jumpScreenKind = -1;
	}
	
	/// <summary>
	/// Levels open in pairs: curUnlockLevel n of the stage opens its first 2n levels.
	/// </summary>
	private bool isLevelOpen(int index){
		return index < Settings.curUnlockLevel[stage]*2 || Settings.isTestModel;
	}
	
	private void LevelButtonClick(GameObject button){
		int index = levelButtons.IndexOf(button);
		if(!isLevelOpen(index)){
			return;
		}
		GameState.Instance.missionLevel = stage*Settings.EachChangjingLevelCnt + index;
		GameState.Instance.gameModel = (GameModel)AttributionInfo.escapeModelDatas[GameState.Instance.missionLevel].LevelType;
		screenManager.addWinStatk(WindowKind.chooseCarScreen);
		gameObject.SetActiveRecursively(false);
		chooseCarScreen.SetActiveRecursively(true);
		chooseCarScreen.GetComponent<UIChooseCarScreenManager>().init();
	}
	
	private void BackButtonClick(GameObject button){
		screenManager.PopStack(WindowKind.gameModelSelectScreen);
		gameObject.SetActiveRecursively(false);
		levelSelectScreen.SetActiveRecursively(true);
	}
}
