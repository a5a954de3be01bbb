/*
 * Runs the main menu. Most buttons open a panel and push its window kind onto screenManager's
 * stack. The screen also shows a car carousel with stat bars, keeps badge sprites for daily bonus,
 * shop, achievements and more games, and handles both tutorial highlights. Awake wires the
 * listeners and handles the first visit of the run, OnEnable refreshes the car and badges each
 * time the menu appears, and Start follows GameState.jumpScreenKind after a level to reopen level
 * select or the garage. Update drives the money counter, hides the hot-sale button once its time
 * runs out and refreshes the daily-bonus sign.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIMainScreenManager : MonoBehaviour {
	public UISprite TutorBg2;
	public UISprite TutorPanel;
	public UISprite tutorSign;
	public UISprite tutorSignGarage;
	public GameObject StartButton;
	public GameObject PlayerInfoButton;
	public GameObject playerInfoGroup;
	public GameObject DailyBonusButton;
	public GameObject MoreGameButton;
	public GameObject DailyBonusPanel;
	public GameObject DailyBonusShiningSign;
	public GameObject HotSailPanel;
	public GameObject HotSailButton;
	public GameObject ShopPanel;
	public GameObject ShopButton;
	public GameObject garageButton;
	public GameObject MoneyPanel;
	public GameObject MoneyButton;
	public GameObject AchieveButton;
	public GameObject AchievePanel;
	public GameObject levelSelectScreen;
	public GameObject upgradeCarScreen;
	public List<UISprite> Attributions;
	public List<UILabel> atrributionInfo;
	public UILabel CarLevel;
	public GameObject leftArrow;
	public GameObject rightArrow;
	public CarWeaponManager carManager;
	public UIScreenManager screenManager;
	public List<TweenPosition> jumpAction;
	public UILabel moneyLabel;
	public UILabel medalLabel;
	public UISprite newCarSign;
	public UISprite storeShiningSign;
	public UISprite achieveShiningSign;
	public UISprite moreGameShiningSign;
	
	private int currentShowCarId;
	private MoneyActionManager moneyAction;
	private HotSailScreenManager hotSaleManager;
	/// <summary>
	/// Full bar length in pixels. Awake replaces this value with the first stat bar's width before
	/// initCarInfo resizes any bar.
	/// </summary>
	private float MaxProcessLenth = 131;
	
	void Awake () {
		UIEventListener.Get(StartButton).onClick = StartButtonClick;
		// During tutorial part one only Start is wired, so every other button stays inert.
		if(!Settings.isNeedTutuorPartOne()){
			UIEventListener.Get(PlayerInfoButton).onClick = PlayerInfoButtonClick;
			UIEventListener.Get(MoreGameButton).onClick = MoreGameButtonClick;
			UIEventListener.Get(DailyBonusButton).onClick = DailyBonusButtonClick;
			UIEventListener.Get(HotSailButton).onClick = HotSailButtonClick;
			UIEventListener.GetNoChangeScale(leftArrow).onClick = LeftArrowButtonClick;
			UIEventListener.GetNoChangeScale(rightArrow).onClick = RightArrowButtonClick;
			UIEventListener.Get(ShopButton).onClick = ShopButtonClick;
			UIEventListener.Get(MoneyButton).onClick = MoneyButtonClick;
			UIEventListener.Get(AchieveButton).onClick = AchieveButtonClick;
			if(Settings.isNeedTutuorPartTwo()){
				// Tutorial part two highlights the garage button above TutorBg2 until it is
				// clicked.
				addTutorBg2(garageButton);
				tutorSignGarage.enabled = true;
			}
			UIEventListener.Get(garageButton).onClick = GarageButtonClick;
		}
		
		else{	
			tutorSign.enabled = true;
			addTutorBg(StartButton);
		}
		hotSaleManager = HotSailPanel.GetComponent<HotSailScreenManager>();
		moneyAction = new MoneyActionManager(moneyLabel,medalLabel);
		
		// Runs only while isFirstGotoMainScreen is false and then sets it, so later enables of the
		// menu skip the launch handling.
		if(!Settings.isFirstGotoMainScreen){
			if(!Settings.isFirstLoad && !Settings.isShowedSecondLoadHotSail){
				Settings.isShowHotSailOnMainScreenPre = true;
			}
			Settings.isFirstGotoMainScreen = true;
			// A launch is no return from a level (GameState's jumpScreenKind starts at 1).
			GameState.Instance.jumpScreenKind = -1;
			Platform.Instance.ShowFullScreenSmall();
			// Opens the daily bonus at launch only when this is not the first load, the bonus is
			// available and tutorial part two is over.
			if(!Settings.isFirstLoad&&hasDailyBonus() && !Settings.isNeedTutuorPartTwo()){
				showDailyBonus();
			}
		}
		MaxProcessLenth =Attributions[0].width;
		
		if(Settings.isFirstLoad || Settings.isMoreGameed){
			moreGameShiningSign.enabled = false;
		}
		else
			moreGameShiningSign.enabled = true;
	}
	
	private bool hasDailyBonus(){
		//if not is net, return false
		if(!Settings.isGotNet || Settings.isNeedTutuorPartOne()){
			return false;
		}
		if(!Settings.isDailyBonusGetted){
			//show the daily window
			return true;
		}
		return false;
	}
	private void addTutorBg(GameObject button){
		TutorPanel.enabled = true;
		UIWidget[] wds = button.GetComponentsInChildren<UIWidget>();
		for(int i=0,j=wds.Length;i<j;i++){
			wds[i].depth += 200;
		}
	}
	
	private void addTutorBg2(GameObject button){
		TutorBg2.enabled = true;
		TutorBg2.transform.localPosition = Vector3.zero;
		UIWidget[] wds = button.GetComponentsInChildren<UIWidget>();
		for(int i=0,j=wds.Length;i<j;i++){
			wds[i].depth += 200;
		}
	}
	private void removeTutorBg2(){
		TutorBg2.enabled = false;
		// Moves the tutorial background 1000 units up so it no longer covers the screen.
		TutorBg2.transform.localPosition = Vector3.up*1000;	
	}	
	private void OnEnable() {
		Init();
	
		for(int i=0,j=jumpAction.Count;i<j;i++)
		{
			jumpAction[i].enabled= true;
			jumpAction[i].ResetToBeginning();
		}
		
		moneyAction.init();
		// Once the hot-sale car is bought, its button is hidden every time the menu is enabled.
		if(Settings.carGradeInfo[PriceDefine.hotSaleCarID].isBought){
			HideHotSailButton();
		}
		flushDailyBonusState();
		
		
		// Reopens the daily bonus when a hot-sale showing was flagged and a bonus is waiting.
		if(Settings.isShowHotSailOnMainScreen&&hasDailyBonus()){
			Settings.isShowHotSailOnMainScreenPre = true;
			showDailyBonus();
		}
	}
	
	private void HideHotSailButton(){
		HotSailButton.SetActiveRecursively(false);
		// The daily-bonus button moves into the freed hot-sale slot.
		DailyBonusButton.transform.localPosition = HotSailButton.transform.localPosition;
	}
	
	void Start () {
		flushShopShingSignState();
		flushAchieveShiningSignState();
		// A return from a level opens what it asks for: 1 and 3 level select, which goes on to the
		// level screen; 5 the garage with the car just driven.
		if(GameState.Instance.jumpScreenKind == 1 || GameState.Instance.jumpScreenKind == 3){
			StartButtonClick(StartButton);
		}
		else if(GameState.Instance.jumpScreenKind == 5){
			currentShowCarId = GameState.Instance.CarKind;
			GarageButtonClick(garageButton);
		}
	}
	
	void Update () {
		moneyAction.partUpdate();
		if(HotSailButton.active && Settings.getCurHotSailLeftTime()<0)
			HideHotSailButton();
		updateIsHasNetState();
	}
	
	private void updateIsHasNetState(){
		flushDailyBonusState();
	}
	
	public void Init(){
		Init(currentShowCarId);
	}
	
	public void showNewCarSign(){
	}
	
	public void flushAchieveShiningSignState(){
		bool hasClaimable = false;
		for(int idx=0,cnt =Settings.achieveLevel.Length;idx<cnt;idx++){
			// An achievement is claimable when its level is below the maximum and its value has
			// reached the threshold for that level. For example, level 1 with levelLimited[1] = 50
			// and value 60 lights the sign.
			if(Settings.achieveLevel[idx] <AttributionInfo.achivementData[idx].level && AttributionInfo.achivementData[idx].levelLimited[Settings.achieveLevel[idx]]<=Settings.achieveValue[idx]){
				hasClaimable = true;
				break;
			}
		}
		achieveShiningSign.enabled = hasClaimable;
	}
	
	public void flushShopShingSignState(bool isShow){
		// The argument is ignored, and the sign is always enabled.
		storeShiningSign.enabled = true;
	}
	
	public void flushShopShingSignState(){
		
		for(int i=0,j=Settings.vipCards.Length;i<j;i++){
			// The shop badge lights when any VIP card is owned and its gift flag is set.
			if(Settings.vipCards[i]&&Settings.isVipCardGiftRecieved[i]){
				storeShiningSign.enabled = true;
				return;	
			}
		}
		storeShiningSign.enabled = false;
	}		
	
	public void Init(int index){
		currentShowCarId = index;
		// changeToMainScreen returns the arrow state for this car, and changeToCar with false
		// switches cars without the change sound.
		flushArrowState(carManager.changeToMainScreen(currentShowCarId));
		changeToCar(currentShowCarId,false);
	}
	
	public void flushDailyBonusState(){
		// The sign is toggled only when its active state differs from the wanted one, which avoids
		// redundant SetActiveRecursively calls each frame.
		if(Settings.isDailyBonusGetted && DailyBonusShiningSign.active){
			DailyBonusShiningSign.SetActiveRecursively(false);
		}
		else if(!Settings.isDailyBonusGetted && Settings.isGotNet && !DailyBonusShiningSign.active){
			DailyBonusShiningSign.SetActiveRecursively(true);
		}
	}
	
	private bool initCarInfo(){
		CarInfo info = GameData.getCarInfo(currentShowCarId);
		if(info == null){
			return false;
		}
		CarAttribution attr = AttributionInfo.carAttributions[currentShowCarId];
		
		
		CarAttribution maxAttr = GameData.getmaxCarAttribution();
		
		// Bars 0-3 show each stat at the car's maximum level and bars 4-7 show its current value,
		// all scaled against the best value over all cars. For example, a speed of half the
		// overall maximum fills half of MaxProcessLenth.
		Attributions[0].width = (int) (attr.maxSpeed/maxAttr.maxSpeed*MaxProcessLenth);
		Attributions[4].width = (int)(info.speed/maxAttr.maxSpeed*MaxProcessLenth);
		atrributionInfo[0].text = info.speed.ToString("f0")+"m/s";
		// Acceleration time is better when lower, so this ratio is inverted: best over this car's
		// time.
		Attributions[1].width = (int) (maxAttr.maxAcTime/attr.maxAcTime*MaxProcessLenth);
		Attributions[5].width = (int)(maxAttr.maxAcTime/info.AcTime*MaxProcessLenth);
		atrributionInfo[1].text = info.AcTime.ToString("f1")+"s";
		Attributions[2].width = (int) (attr.maxHP/maxAttr.maxHP*MaxProcessLenth);
		Attributions[6].width = (int)(info.HP/maxAttr.maxHP*MaxProcessLenth);
		atrributionInfo[2].text = ((int)info.HP)+"";
		Attributions[3].width = (int) (attr.maxAtkDamage/maxAttr.maxAtkDamage*MaxProcessLenth);
		Attributions[7].width = (int)(info.AtkDamage/maxAttr.maxAtkDamage*MaxProcessLenth);
		atrributionInfo[3].text = info.AtkDamage.ToString("f1");
		CarLevel.text = attr.carLevel.ToString();
		return true;
	}
	
	private void showDailyBonus(){
		screenManager.addWinStatk(WindowKind.dailyWindow);
		DailyBonusPanel.SetActiveRecursively(true);
	}
	public void addHotSailSmallWindow(){
		// Returns early if the small hot-sale window is already on top, so it is never stacked
		// twice.
		if(screenManager.winStackPeek() == WindowKind.hotSailLittleWindow){
			return;	
		}
		// The flag is cleared before the purchase and expiry checks, so the window will not
		// reappear on later enables.
		Settings.isShowHotSailOnMainScreen=false;
		if(Settings.carGradeInfo[PriceDefine.hotSaleCarID].isBought || Settings.getCurHotSailLeftTime()<0){
			return;	
		}
		screenManager.addWinStatk(WindowKind.hotSailLittleWindow);
		hotSaleManager.openWindow(false);
	}
	
	
	#region event
	
	private void StartButtonClick(GameObject button){
		if(levelSelectScreen!=null){
			// The feature view is shown only once the rating prompt has been shown.
			if(Settings.isShowedRated){
				Platform.Instance.ShowFeatureView();
			}		
			screenManager.addWinStatk(WindowKind.levelSelectScreen);
			levelSelectScreen.SetActiveRecursively(true);
			gameObject.SetActiveRecursively(false);
		}
	}
	
	private void MoreGameButtonClick(GameObject button){
		Settings.isMoreGameed = true;
		moreGameShiningSign.enabled = false;
		FlurryManager.ExtraMoreGameLogEvent();
		Platform.Instance.ShowMoreGames();
	}
	
	private void GarageButtonClick(GameObject button){
		if(upgradeCarScreen!=null){
			screenManager.addWinStatk(WindowKind.upgradeScreen);
			upgradeCarScreen.SetActiveRecursively(true);
			gameObject.SetActiveRecursively(false);
			// The garage opens on the car currently shown in the carousel.
			upgradeCarScreen.GetComponent<UIUpgradeCarScreenManager>().init(currentShowCarId);
			newCarSign.enabled= false;
		}
		if(Settings.isNeedTutuorPartTwo()){
			// The first garage visit ends the tutorial part two highlight.
			tutorSignGarage.enabled = false;
			removeTutorBg2();
		}
	}
	
	private void ShopButtonClick(GameObject Button){
		screenManager.addWinStatk(WindowKind.storeWindow);
		ShopPanel.SetActiveRecursively(true);
	}
	
	private void MoneyButtonClick(GameObject Button){
		screenManager.addWinStatk(WindowKind.moneyWindow);
		MoneyPanel.SetActiveRecursively(true);
	}
	
	private void AchieveButtonClick(GameObject Button){
		screenManager.addWinStatk(WindowKind.achieveWindow);
		AchievePanel.SetActiveRecursively(true);
		AchievePanel.GetComponent<AchievePanelManager>().init();
	}
	
	private void PlayerInfoButtonClick(GameObject button) {
		screenManager.addWinStatk(WindowKind.playerInfoWindow);
		playerInfoGroup.SetActiveRecursively(true);
	}
	
	private void DailyBonusButtonClick(GameObject button){
		if(Settings.isGotNet){
			showDailyBonus();
		}
		else{
			HintWindowManager.Instance.showData("Cannot Connect To NetWork!");	
		}
	}
	
	private void HotSailButtonClick(GameObject button){
		screenManager.addWinStatk(WindowKind.hotsailWindow);
		// Both hot-sale window kinds are pushed, with the small window on top.
		screenManager.addWinStatk(WindowKind.hotSailLittleWindow);
		gameObject.SetActiveRecursively(false);
		HotSailPanel.SetActiveRecursively(true);
		hotSaleManager.init();
	}
	private void LeftArrowButtonClick(GameObject button){
		// The id is changed in place before the call, and changeToCar stores it again.
		changeToCar(currentShowCarId-=1);
	}
	private void RightArrowButtonClick(GameObject button){
		changeToCar(currentShowCarId+=1);
	}
	
	private bool changeToCar(int index,bool playSound){
		currentShowCarId = index;
		// The carousel id stays changed even when GameData has no car for it, but no sound plays
		// and the arrows are not updated.
		if(!initCarInfo()){
			return false;	
		}
		if(playSound){
			AudioManager.instance.play(AudioManager.AUDIO_TYPE.UI_changecar);
		}
		flushArrowState(carManager.changeToCar(index));
		return true;		
	}
	
	private bool changeToCar(int index){
		return changeToCar(index,true);
	}
	
	private void flushArrowState(int arrowState){
		// A state of -1 hides the left arrow and 1 hides the right arrow. Any other value shows
		// both.
		if(arrowState == -1){
			leftArrow.active = false;
			rightArrow.active = true;
		}
		else if(arrowState == 1){
			leftArrow.active = true;
			rightArrow.active = false;
		}
		else{
			leftArrow.active = true;
			rightArrow.active = true;
		}
	}
	#endregion
}
