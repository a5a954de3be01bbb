/*
 * Drives the player info window. OnEnable replays the entry tweens and fills the toggle bars, the
 * statistics labels and the name field from Settings. The music, sound and notification buttons
 * flip their Settings flag and redraw the matching bar. The credit panel is pushed onto and popped
 * from the screen manager's window stack, so the Escape key in Update closes whichever of the two
 * windows is on top.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerInfoController : MonoBehaviour {
	public GameObject backButton;
	//输入框
	public UIInput mInput;
	public UITweener mInputAction;

	public List<UITweener> jumpAction;
	public UIScreenManager screenManager;

	public GameObject musicButton;
	public UIWidget musicBar;
	public GameObject soundButton;
	public UIWidget soundBar;
	public GameObject notificationButton;
	public UIWidget notificationBar;

	public List<UILabel> gameDataLabels;

	public GameObject creditButton;
	public GameObject creditGroup;
	public Transform creditActionPart;
	/// <summary>
	/// Filled in Awake from every UITweener on creditActionPart and replayed each time the credit
	/// panel opens.
	/// </summary>
	private UITweener[] creditAction;
	/// <summary>
	/// Set as a side effect of getAllCarValue, so label 4 must be written after label 3 in
	/// initShow.
	/// </summary>
	private int carCnt;
	/*
	起始 0
	时间 XX分钟
	收入 XX
	资出 XX 
	货物价值XXX金币
	拥有车量 XX
	升级总时间 XXs
	奖杯数量 XX
	*/
	void Awake () {
		// SpecialGet is used for the toggle buttons and the credit overlay, while Get is used for
		// the plain back and credit buttons.
		UIEventListener.Get(backButton).onClick = BackButtonClick;
		UIEventListener.SpecialGet(musicButton).onClick = MusicButtonClick;
		UIEventListener.SpecialGet(soundButton).onClick = SoundButtonClick;
		UIEventListener.SpecialGet(notificationButton).onClick = NotificationButtonClick;

		UIEventListener.Get(creditButton).onClick = CreditButtonClick;
		UIEventListener.SpecialGet(creditGroup).onClick = CreditButtonBackClick;
		creditAction = creditActionPart.GetComponents<UITweener>();
	}

	void OnEnable () {
		// Tweens are rewound before the labels are filled, so the window animates in again each
		// time it is re-enabled.
		initAction();
		initShow();
	}

	void Start () {
	
	}
	
	void Update () {
		updateTouchBack();
	}

	private void initShow() {
		setBarState(musicBar , Settings.isMusicOpen);
		setBarState(soundBar , Settings.isSoundOpen);
		setBarState(notificationBar , Settings.isNotificationOpen);
		setGameDataLabel(0 , Settings.totleGameTime + Mathf.RoundToInt(Settings.gameTimeSecond / 60.0f ) + "min");
		setGameDataLabel(1 , Settings.totleIncome + "");
		setGameDataLabel(2 , Settings.totlePay + "");
		setGameDataLabel(3 , getAllCarValue());
		setGameDataLabel(4 , carCnt + "");
		setGameDataLabel(5 , Settings.totleUpgradeTime + "min");
		setGameDataLabel(6 , Settings.getMedalCnt() + "");

		mInput.value = Settings.playerName;
		// A stored name that still equals the prompt text starts the input tween, which hints the
		// player to enter a name; OnSubmit stops it again.
		if(Settings.playerName == "Enter you name") {
			mInputAction.enabled = true;
		}
	}

	/// <summary>
	/// Sums the shop price of each bought car plus the price of every upgrade step already taken on
	/// its four parts. It also counts the bought cars into carCnt.
	/// </summary>
	private string getAllCarValue() {
		carCnt = 0;
		int totleValue = 0;
		for (int index = 0 , size = Settings.carGradeInfo.Length ; index < size ; index ++) {
			if(Settings.carGradeInfo[index].isBought){
				carCnt ++;
				totleValue += AttributionInfo.carAttributions[index].price;

				// A part at grade 3 adds the prices of steps 0, 1 and 2.
				for (int grade = 0 , size2 = Settings.carGradeInfo[index].underpanGrade ; grade < size2 ; grade++ ) {
					totleValue += Settings.getCarPartUpgradePrice( index , (int)CarPartType.Underpan , grade);
				}
				for (int grade = 0 , size2 = Settings.carGradeInfo[index].eletricGrade ; grade < size2 ; grade++ ) {
					totleValue += Settings.getCarPartUpgradePrice( index , (int)CarPartType.Electric, grade);
				}
				for (int grade = 0 , size2 = Settings.carGradeInfo[index].engineGrade ; grade < size2 ; grade++ ) {
					totleValue += Settings.getCarPartUpgradePrice( index , (int)CarPartType.Engine , grade);
				}
				for (int grade = 0 , size2 = Settings.carGradeInfo[index].carBodyGrade ; grade < size2 ; grade++ ) {
					totleValue += Settings.getCarPartUpgradePrice( index , (int)CarPartType.CarBody , grade);
				}
			}
		}
		// Totals of one billion or more are shown in thousands, so 1234567890 becomes "1234567K".
		if(totleValue >= 1000000000) {
			return totleValue / 1000 + "K";
		}
		return totleValue + "";
	}

	/// <summary>
	/// Enabling the widget shows the bar for the "on" state, and disabling it hides the bar for
	/// "off".
	/// </summary>
	private void setBarState(UIWidget bar , bool isOn) {
		bar.enabled = isOn;
	}

	private void setGameDataLabel(int index , string str) {
		gameDataLabels[index].text = str;
	}

	private void updateTouchBack() {
		if( Input.GetKeyDown(KeyCode.Escape) ){
			WindowKind winKind = screenManager.winStackPeek();
			// The locked check keeps Escape from closing the window while the screen manager is
			// locked.
			if( winKind == WindowKind.playerInfoWindow && !screenManager.getIsLocked()) {
				BackButtonClick(backButton);
			}else if(winKind == WindowKind.CreditGroup && !screenManager.getIsLocked() ) {
				CreditButtonBackClick(creditGroup);
			}
		}
	}

	private void initAction() {
		// Each tween is enabled before it is rewound, so tweens that finished and turned
		// themselves off play again.
		for (int index = 0 , size = jumpAction.Count ; index < size ; index ++) {
			jumpAction[index].enabled = true;
			jumpAction[index].ResetToBeginning();
		}
	}

	private int getNextMissionLevel(int missionLevel) {
		return missionLevel;
	}

	//call back methods
	private void BackButtonClick(GameObject button) {
		screenManager.PopStack(WindowKind.playerInfoWindow);
		gameObject.SetActiveRecursively(false);
	}

	private void CreditButtonClick(GameObject button) {
		// The credit group is pushed onto the window stack so that Escape targets it instead of
		// this window.
		screenManager.addWinStatk(WindowKind.CreditGroup);
		creditGroup.SetActiveRecursively(true);
		for (int index = 0 , size = creditAction.Length ; index < size ; index ++) {
			creditAction[index].enabled = true;
			creditAction[index].ResetToBeginning();
		}
	}

	private void CreditButtonBackClick(GameObject button) {
		AudioManager.instance.play(AudioManager.AUDIO_TYPE.UI_button);
		screenManager.PopStack(WindowKind.CreditGroup);
		creditGroup.SetActiveRecursively(false);
	}

	public void OnSubmit(){
		mInputAction.enabled = false;
		string str = mInput.value;
		// Names longer than 24 characters are cut, so a 30-character entry keeps its first 24
		// characters. Shorter names pass through unchanged.
		str = str.Substring(0 , Mathf.Min(str.Length , 24 ));
		mInput.value = str;
		Settings.playerName = str;
	}

	private void MusicButtonClick(GameObject button) {
		AudioManager.instance.play(AudioManager.AUDIO_TYPE.UI_button);
		Settings.isMusicOpen = !Settings.isMusicOpen;
		setBarState(musicBar , Settings.isMusicOpen);
		// Turning music on starts the background track immediately, and turning it off stops it.
		if(Settings.isMusicOpen) {
			AudioManager.instance.PlayBgm();
		}else{
			AudioManager.instance.stopBGM();
		}
	}

	private void SoundButtonClick(GameObject button) {
		AudioManager.instance.play(AudioManager.AUDIO_TYPE.UI_button);
		Settings.isSoundOpen = !Settings.isSoundOpen;
		setBarState(soundBar , Settings.isSoundOpen);
		// Turning sound on starts nothing; sounds play on their next request. Turning it off stops
		// any sound already playing.
		if(Settings.isSoundOpen) {

		}else{
			AudioManager.instance.stopSound();
		}
	}

	private void NotificationButtonClick(GameObject button) {
		AudioManager.instance.play(AudioManager.AUDIO_TYPE.UI_button);
		Settings.isNotificationOpen = !Settings.isNotificationOpen;
		setBarState(notificationBar , Settings.isNotificationOpen);
	}
}
