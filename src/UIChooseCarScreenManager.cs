/*
 * Drives the choose-car screen, a two-page picker that lists cars on one page and weapons on the
 * other using one shared row of select buttons. On enable it restores the last used car, then each
 * click flows through changeToCar or changeToWeapon, which redraw the attribute bars, tint the
 * select buttons and set a start-button state. That state (start, buy, coin repair or tool repair)
 * decides what StartGameClick does, and Update keeps the repair countdown and tool count current.
 * The shared StringBuilder buyLabelStr is reused by every label writer, so its text must be read
 * right after it is built.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System;

public class UIChooseCarScreenManager : MonoBehaviour {
	/// <summary>
	/// Tutorial overlay and the four hint signs; the order in which the handlers below switch the
	/// signs on and off forms the tutorial flow.
	/// </summary>
	public UISprite TutorBg;
	public UISprite TutorSign1, TutorSign2, TutorSign3,TutorSign4;
	public UIGrid uiGrid;
	public GameObject MoneyPanel,ShopPanel;
	private ShopPanelManager shopPanelManager;
	public GameObject MoneyButton;
	public UIPanel scrollPanel;
	public GameObject startGame, backButton, gameModelSelectScreen;
	public List<UISprite> Attributions;
	public List<UILabel> atrributionInfo;
	public List<GameObject> selectButtons;
	public List<UISprite> selectButtonsSprite;
	public List<UILabel> selectCarNames;
	public UILabel carLevel;
	public CarWeaponManager carWeaponManager;
	public List<UITweener> jumpAction;
	public GameObject equipButton;
	public Transform equipState;
	public GameObject fixGroup;
	public UILabel fixStateLabel;
	public GameObject carLevelObj, moneyFixState;
	public UILabel moneyFixStateLabel;
	public GameObject toolFixState;
	public UILabel startStateLabel,fixToolNumLabel,coinNumLabel;
	public Camera curCamera;
	public List<UISprite> AttributionSigns;
	public CCScreenAnimotionManager animotionManager;
	public GameObject weaponButton, carButton;
	public UIScrollView scrollView;
	public UIScreenManager screenManager;
	public UILabel moneyLabel, fixToolLabel;
	public List<GameObject> needFixShiningSign;
	public List<UIWidget> carSuos;
	public List<UISprite> fixProcess;
	public Transform fixProcessBarFather;
	/// <summary>
	/// Parent objects of the fixProcess sprites, filled in Awake in the same order, so index i in
	/// both lists is the same repair slot.
	/// </summary>
	List<GameObject> fixProcessBars;
	public List<UILabel> carNameLabels;
	public GameObject buyWindowButtonNo, buyWindowButtonYes,buyWindowPanel,buyWindow;
	public UILabel buyWindowLabel;
	public TweenAlpha windowBgAction;
	public UISprite buyItemSign,newCarSign;
	TweenScale[] windowScaleActions;
	StringBuilder buyLabelStr;
	TweenScale equipAction;
	StartButtonState startButtonState;
	int currentShowCarIndex;
	int currentShowCarID;
	int currentShowWeaponKind;
	PageKind currentPage;
	float startTime;
	TweenPosition weaponButtonT2, carButtonT2;

	Vector3 lookCarCameraPosition = new Vector3(0.5369396f, 0.8112297f, 11.86137f);
	Color redFixBarColor = new Color(1-0.01568628f,1 - 0.6980392f,1- 0.6980392f);
	/// <summary>
	/// Replaced in Awake by the width of Attributions[0], so every attribute bar is scaled against
	/// the designed width of the first bar.
	/// </summary>
	float MaxProcessLenth = 131;
	
	string[] carAttrNames = new string[]{"sudu", "jiasu", "HP", "shanghai"};
	string[] weaponAttrNames = new string[]{"wuqishanghai", "shecheng", "fanwei", "danjia" };
	string[] carSignName = new string[]{"J", "F", "T"};
	/// <summary>
	/// Per select button, the UIWidget children tinted together to mark it selected (white) or not
	/// (gray); built once in Awake.
	/// </summary>
	List<List<UIWidget>> buttonMaterailContain;
	
	MoneyActionManager moneyAction;
	Vector3 fixBarsPosition = new Vector3();
	Color prefixColor;

	int curTutorWeaponId;

	string goodState = "HEALTHY";
	string badState = "BROKEN";
	
	void Awake(){		
		// During tutorial part one the back, money and car buttons get no click handlers, and only
		// the first select button responds, so the player can only pick the first item and press
		// start.
		UIEventListener.Get(startGame).onClick = StartGameClick;
		UIEventListener.Get(weaponButton).onClick = WeaponButtonClick;
		UIEventListener.Get(equipButton).onClick = EquipButtonClick;

		if (!Settings.isNeedTutuorPartOne()) {
			UIEventListener.Get(backButton).onClick = BackButtonClick;
			UIEventListener.Get(MoneyButton).onClick = MoneyButtonClick;
			UIEventListener.Get(carButton).onClick = CarButtonClick;
		} else {
			TutorSign4.enabled=true;
			// Raises the start button group above the tutorial background by adding 200 to each
			// widget depth.
			addTutorBg(startGame.transform.parent.gameObject);
		}

		buttonMaterailContain = new List<List<UIWidget>>();
		Transform father;
		for(int i = 0; i < selectButtons.Count; ++i ) {
			if((Settings.isNeedTutuorPartOne() && i == 0) || !Settings.isNeedTutuorPartOne()) {
				UIEventListener.GetNoClickSound(selectButtons[i]).onClick = selectButtonsClick;
			}
			List<UIWidget> childWidgets = new List<UIWidget>();
			father = selectButtons[i].transform;
			// Caches every direct child's UIWidget; a child without one adds null here.
			for(int j = 0,n = father.GetChildCount(); j < n; ++j ) {
				childWidgets.Add(father.GetChild(j).GetComponent<UIWidget>());
			}
			buttonMaterailContain.Add(childWidgets);
		}

		weaponButtonT2 = weaponButton.GetComponent<TweenPosition>();
		carButtonT2 = carButton.GetComponent<TweenPosition>();
		equipAction = equipState.GetComponent<TweenScale>();

		moneyAction = new MoneyActionManager(moneyLabel, null, null, fixToolLabel, null);
		fixProcessBars = new List<GameObject>();
		windowScaleActions = buyWindow.GetComponents<TweenScale>();

		for(int i = 0; i < fixProcess.Count; ++i) {
			fixProcessBars.Add(fixProcess[i].parent.gameObject);
		}
		buyLabelStr = new StringBuilder();
		prefixColor = fixProcess[0].color;
		// Read here, before initCarInfo or initWeaponInfo first resize Attributions[0].
		MaxProcessLenth = Attributions[0].width;

		shopPanelManager = ShopPanel.GetComponent<ShopPanelManager>();
	}
	
	void Start(){
		var perfectWidth = 800f;
		// Widens the scroll clip on screens wider than 800x480. For 1280x600 the ratio 0.46875 is
		// below 0.6, so the width becomes 1280*480/600 = 1024 and the clip is 844 wide; at 800x480
		// the ratio is equal, so the width stays 800 and the clip is 620 wide.
		if( (Convert.ToSingle(Screen.height)/Screen.width) < ( Convert.ToSingle(480)/800 ) ) {
			perfectWidth = Convert.ToSingle(Screen.width) * ( 480 ) / Screen.height;
		}

		scrollPanel.baseClipRegion = new Vector4( 0 , 0 , perfectWidth - 180 , 90 / transform.localScale.z);
	}

	/// <summary>
	/// Selects the first car in list order whose id matches either the last used police car or the
	/// last used sports car; if none matches, index 0 is shown.
	/// </summary>
	void initLastShowCarId(){
		currentShowCarIndex = 0;
		preSelectButtonIndex = 0;
		SeletedId = 0;
		currentShowWeaponKind = Settings.lastUseWeaponId;
		int carId;
		for( int i = 0,max = carWeaponManager.getCarIdLenth(); i < max ; ++ i ) {
			carId = carWeaponManager.getCarId(i);
			if(carId == Settings.lastUsePoliceCarId) {
				currentShowCarIndex = i;
				preSelectButtonIndex = i;
				SeletedId = i;
				break;
			} else if(carId == Settings.lastUseSportCarId) {
				currentShowCarIndex = i;		
				preSelectButtonIndex = i;	
				SeletedId = i;
				break;
			}
		}
	}

	/// <summary>
	/// Rebuilds the whole screen each time it is shown: resets the manager to this screen, restores
	/// the last car, redraws info, buttons and repair state, and then checks for a weapon bought
	/// elsewhere.
	/// </summary>
	void OnEnable(){
		UIEventListener.Get(buyWindowButtonYes).onClick = BuyWindowButtonYesClick;
		UIEventListener.Get(buyWindowButtonNo).onClick = BuyWindowButtonNoClick;
		
		carWeaponManager.changeToChooseCarScreen();

		initLastShowCarId();
		carWeaponManager.changeToCar(currentShowCarIndex);
		initCarInfo(currentShowCarIndex);
		// isInit true puts the camera at its far position and shows the weapon page toggle instead
		// of the car page toggle.
		initCarKind(carWeaponManager.getChooseCarScreenCarNum(), true);
		initSelectButtonState(currentShowCarIndex);
		initAction();
		moneyAction.init();

		flushCarButtonStates();
		flushFixProcess(currentShowCarID);		
		flushDownButtonState(currentShowCarID);
		GameState.Instance.ScreenKind = ScreenKind.ChooseCarScreen;
		newCarSign.enabled = false;

		// A non-negative curBoughtWeaponId is consumed once here and starts the equip tutorial by
		// showing TutorSign2 over the weapon button.
		if (Settings.curBoughtWeaponId >= 0) {
			curTutorWeaponId = Settings.curBoughtWeaponId;
			Settings.curBoughtWeaponId = -1;
			TutorSign2.enabled = true;
		}
	}
	
	/// <summary>
	/// Each frame: Escape handling, money label animation, repair countdown and the number of tools
	/// still needed.
	/// </summary>
	void Update(){
		updateTouchBack ();
		moneyAction.update();
		updateLeftTime();
		flushCurFixTool();
	}

	void addTutorBg(GameObject button){
		TutorBg.enabled = true;
		var rootWs = button.GetComponentsInChildren<UIWidget>();
		for( int i = 0, max = rootWs.Length; i < max ; ++ i ) {
			rootWs[i].depth += 200;
		}
	}

	/// <summary>
	/// Undoes addTutorBg; each call must pair with an earlier addTutorBg on the same object, or the
	/// widget depths drift by 200.
	/// </summary>
	void removeTutorBg(GameObject button){
		var rootWs = button.GetComponentsInChildren<UIWidget>();
		for( int i = 0, max = rootWs.Length; i < max; ++ i ) {
			rootWs[i].depth -= 200;
		}
	}

	public void init(){
		initEquipSignState();
	}
	
	/// <summary>
	/// Escape is ignored during tutorial part one and while the screen manager is locked; otherwise
	/// it acts on the top window only, leaving the screen or closing the buy window.
	/// </summary>
	void updateTouchBack (){
		if(Input.GetKeyDown(KeyCode.Escape)){
			if(Settings.isNeedTutuorPartOne()) {
				return ;
			}
			WindowKind kind = screenManager.winStackPeek();
			if(!screenManager.getIsLocked()){				
				if(kind == WindowKind.chooseCarScreen)
					BackButtonClick(backButton);
				else if(kind == WindowKind.buyWindow){
					BuyWindowButtonNoClick(buyWindowButtonNo);
				}
			}
		}
	}

	void initAction(){
		for(int i = 0,max = jumpAction.Count; i < max ; ++ i){
			jumpAction[i].enabled = true;
			jumpAction[i].ResetToBeginning();
		}	
	}
	int preSelectButtonIndex;
	/// <summary>
	/// Loops to the larger of the car count and the weapon count, so every button either page uses
	/// is tinted, and the given index becomes the remembered selection.
	/// </summary>
	void initSelectButtonState(int index){
		for(int i = 0 ,max = Mathf.Max(carWeaponManager.getChooseCarScreenCarNum(), Settings.weaponLevel.Length); i < max ; ++ i){			
			if(i == index){
				setSelectButtonColor(i, Color.white);
			} else {
				setSelectButtonColor(i, Color.gray);
			}
		}		
		preSelectButtonIndex = index;
	}

	/// <summary>
	/// On the weapon page the equip marker is moved under the select button of the equipped weapon
	/// and its scale tween is stopped so it sits still.
	/// </summary>
	void initEquipSignState(){
		if(currentPage == PageKind.car){
			equipState.gameObject.SetActiveRecursively(false);
		} else {
			equipState.gameObject.SetActiveRecursively(true);			
			equipState.parent = selectButtons[Settings.geteEquipWeapon()].transform;
			equipState.localPosition = Vector3.zero;
			equipState.localScale = Vector3.one;
			equipAction.enabled = false;
		}
		flushEquipButtonState();
	}

	void setEquiButtonShow(bool isShow){
		equipButton.SetActiveRecursively(isShow);
	}

	/// <summary>
	/// The equip button is shown only on the weapon page, for a weapon that is bought (level zero
	/// or more) but not yet equipped.
	/// </summary>
	void flushEquipButtonState(){
		if(currentPage == PageKind.weapon){
			if(Settings.weaponLevel[currentShowWeaponKind] >= 0){
				if(currentShowWeaponKind != Settings.geteEquipWeapon())
					setEquiButtonShow(true);
				else
					setEquiButtonShow(false);
			} else {
				equipButton.SetActiveRecursively(false);
			}
		} else {
			equipButton.SetActiveRecursively(false);
		}
	}

	//搜索期间所有可购买的汽车的价钱显示
	void flushCarButtonStates(){		
		// Refreshes the lock, price and needs-repair glow of every car button.
		for(int i = 0, cnt=carWeaponManager.getChooseCarScreenCarNum(); i < cnt; ++ i){
			flushCarButtonState(i);
		}		
	}

	void flushCarButtonState(int i){		
		var carid = carWeaponManager.getCarId(i);		
		//需要修车的汽车闪烁
		if(Settings.carFixLevel[carid] == 0){
			// A fix level of exactly zero makes this car's button glow to ask for repair.
			needFixShiningSign[i].SetActiveRecursively(true);
		} else {
			needFixShiningSign[i].SetActiveRecursively(false);
		}

		//已购买的汽车小锁子消失
		carNameLabels[i].alpha = 1;
		// Alpha is reset to 1 because buying an item fades the lock and price to 0.
		carSuos[i].alpha = 1;
		if(!Settings.carGradeInfo[carid].isBought) {
			carSuos[i].enabled = true;
		} else {
			carSuos[i].enabled = false;
		}

		//显示的价钱
		if(!Settings.carGradeInfo[carid].isBought) {
			// Unbought cars show their price in place of the name label.
			carNameLabels[i].text = "$" + AttributionInfo.carAttributions[carid].price;
			carNameLabels[i].enabled = true;
		} else {
			carNameLabels[i].enabled = false;
		}		
	}

	void flushWeaponButtonStates(){
		for(int i = 0; i < Settings.weaponLevel.Length; ++ i){
			flushWeaponButtonState(i);
		}		
	}

	void flushWeaponButtonState(int i){
		// A negative weapon level means the weapon is not owned, so its lock and price are shown.
		var isNotBought = Settings.weaponLevel[i] < 0;

		//显示的价钱
		carNameLabels[i].alpha = 1;
		carSuos[i].alpha = 1;
		if(isNotBought){
			carNameLabels[i].enabled = true;
			carNameLabels[i].text = "$" + AttributionInfo.weaponAttributions[i].price;
		} else {
			carNameLabels[i].enabled = false;
		}
		//小锁子模型		
		carSuos[i].enabled = isNotBought;		
		//修车闪光效果
		if(needFixShiningSign[i].active){
			needFixShiningSign[i].SetActiveRecursively(false);
		}

	}

	void setSelectButtonColor(int index, Color color){
		for(int j = 0; j < buttonMaterailContain[index].Count; ++ j){
			buttonMaterailContain[index][j].color = color;
		}
	}

	int tmpIndex;
	/// <summary>
	/// Returns the car group (0, 1 or 2, an index into carSignName) for a position in the car list
	/// and writes the 1-based position inside that group to tmpIndex. With 3 police and 4 sports
	/// cars, index 5 returns 1 and sets tmpIndex to 3; index 8 returns 2 and sets tmpIndex to 2.
	/// </summary>
	int getCarIdKind(int index){
		if(index >= GlobalDefine.POLICECARNUM + GlobalDefine.SPORTCARNUM){
			tmpIndex = (index - 
                        (GlobalDefine.POLICECARNUM + GlobalDefine.SPORTCARNUM) + 1);
			return 2;
		} else if (index >= GlobalDefine.POLICECARNUM){
			tmpIndex = index - GlobalDefine.POLICECARNUM + 1;
			return 1;

		}
		tmpIndex = index + 1;
		return 0;
	}
	
	/// <summary>
	/// Shows one car's attribute bars. Bars 0-3 show the car's base attribute maximums and bars 4-7
	/// its current values, each scaled against the best value of any car. For maxSpeed 40, a best
	/// of 50 and a bar length of 131, bar 0 is 104 wide.
	/// </summary>
	bool initCarInfo(int index){		
		currentShowCarID = carWeaponManager.getCarId(index);
		CarInfo carInfo = GameData.getCarInfo(currentShowCarID);
		// On a missing car the method returns false before any widget changes, so callers skip the
		// sound and model swap.
		if( carInfo == null ){
			Debug.Log("no such currentShowCarKind!" + index +":"+
				carWeaponManager.getCarId(currentShowCarID));
			return false;
		}

		var preCarIndex = carWeaponManager.getCarId(preSelectButtonIndex);
		initPreSelectButtonState(index, Settings.getCarGradeInfo(preCarIndex).isBought);

		initCarFixState(currentShowCarID);
		CarAttribution carAttriInit = AttributionInfo.carAttributions[currentShowCarID];
		CarAttribution carAttributionMax = GameData.getmaxCarAttribution();
		Attributions[0].width = (int)(carAttriInit.maxSpeed/carAttributionMax.maxSpeed * MaxProcessLenth);
		Attributions[4].width = (int)(carInfo.speed/carAttributionMax.maxSpeed * MaxProcessLenth);
		atrributionInfo[0].text = carInfo.speed.ToString("f0") +"m/s";

		// Acceleration is a time, so the ratio is inverted: a shorter time gives a longer bar.
		Attributions[1].width = (int)(carAttributionMax.maxAcTime/carAttriInit.maxAcTime * MaxProcessLenth);
		Attributions[5].width = (int)(carAttributionMax.maxAcTime/carInfo.AcTime * MaxProcessLenth);
		atrributionInfo[1].text = carInfo.AcTime.ToString("f1") +"s";

		Attributions[2].width = (int)(carAttriInit.maxHP/carAttributionMax.maxHP * MaxProcessLenth);
		Attributions[6].width =	(int)(carInfo.HP/carAttributionMax.maxHP *MaxProcessLenth);
		atrributionInfo[2].text = carInfo.HP +"";

		
		Attributions[3].width = (int)(carAttriInit.maxAtkDamage/carAttributionMax.maxAtkDamage * MaxProcessLenth);
		Attributions[7].width = (int)(carInfo.AtkDamage /carAttributionMax.maxAtkDamage *MaxProcessLenth);
		atrributionInfo[3].text = carInfo.AtkDamage.ToString("f0");

		initSignState(PageKind.car);
		carLevel.text = carAttriInit.carLevel.ToString();
		return true;
	}

	/// <summary>
	/// Does nothing when the selection has not changed. Otherwise it clears the lock and price on
	/// the previous button if that item is owned, tints the new and old buttons, and records the
	/// new index.
	/// </summary>
	void initPreSelectButtonState(int curIndex, bool isPreItemBought){
		if(preSelectButtonIndex == curIndex) {
			return;
		}

		if(isPreItemBought) {
			carSuos[preSelectButtonIndex].enabled = false;
			carNameLabels[preSelectButtonIndex].enabled = false;
		}

		TweenColor.Begin(selectButtons[curIndex], 0.2f, Color.white);
		TweenColor.Begin(selectButtons[preSelectButtonIndex], 0.1f, Color.gray);

		for(int i = 0; i < buttonMaterailContain[curIndex].Count; ++i) {
			buttonMaterailContain[curIndex][i].color = Color.white;
		}

		for(int i = 0; i < buttonMaterailContain[preSelectButtonIndex].Count; ++i) {
			buttonMaterailContain[preSelectButtonIndex][i].color = Color.gray;
		}

		preSelectButtonIndex = curIndex;
	}		

	void initCarKind(int cnt, bool isInit){		
		currentPage = PageKind.car;
		initScrollLenth(cnt);		

		for(int i = 0; i < cnt; ++ i){//判断是否购买了
			// getCarIdKind runs before tmpIndex is read, because C# evaluates operands left to
			// right, so a sprite name such as "F2" uses the group and position from that same
			// call.
			selectButtonsSprite[i].spriteName = carSignName[getCarIdKind(carWeaponManager.getCarId(i))] + tmpIndex;
			selectButtonsSprite[i].MakePixelPerfect();
		}

		if(!isInit) {
			// Releases any press held on the scroll view after the buttons are rebuilt.
			scrollView.Press(false);
		} else {
			setVisibel2(PageKind.car, true);
			setVisibel2(PageKind.weapon, false);
			equipButton.SetActiveRecursively(false);
			curCamera.transform.position = GlobalDefine.CameraFarPosition;
			curCamera.transform.rotation = Quaternion.Euler(GlobalDefine.CameraFarRotation);
		}
	}

	void initCarKind(int cnt){
		initCarKind(cnt, false);
	}

	/// <summary>
	/// Shows the first cnt select buttons and hides the rest.
	/// </summary>
	void initScrollLenth(int cnt){
		for(int i = 0; i < cnt; ++ i){
			selectButtons[i].SetActiveRecursively(true);
		}
		for(int i = cnt, max = selectButtons.Count; i < max; ++ i){
			selectButtons[i].SetActiveRecursively(false);
		}
	}

	bool initWeaponInfo(){
		WeaponInfo weaponInfo = GameData.getWeaponInfo(currentShowWeaponKind);
		if( weaponInfo == null ){
			Debug.LogError("no such currentShowWeaponKind!");
			return false;
		}
		bool isPreBought = false;
		// The remembered selection can be a car index past the weapon count when switching from
		// the car page, so it is treated as not bought.
		if(preSelectButtonIndex >= Settings.weaponLevel.Length) {
			isPreBought = false;
		} else {
			isPreBought = Settings.weaponLevel[preSelectButtonIndex] >= 0;
		}

		initPreSelectButtonState(currentShowWeaponKind, isPreBought);

		WeaponAttribution weaponAttributionInit = AttributionInfo.weaponAttributions[currentShowWeaponKind];
		WeaponInfo weaponInfoMax = GameData.getmaxWeaponInfo();
		
		// Weapon kinds 0 and 1 get their damage bars stretched tenfold against the shared maximum.
		var scaleTime = 10; 		
		if(currentShowWeaponKind < 2) {
			scaleTime = 10;
		} else {
			scaleTime = 1;
		}
		Attributions[ 0 ].width = (int)(weaponAttributionInit.getMaxAtkDamage() * 1.0f / weaponInfoMax.attackDamage * MaxProcessLenth * scaleTime);
		var atkDamageValue = weaponInfo.attackDamage;
		// Odd weapon kinds show twice their stored damage on the bar and in the label.
		if(currentShowWeaponKind % 2 == 1) {
			atkDamageValue *= 2;
		}
		Attributions[ 4 ].width = (int)(atkDamageValue * 1.0f / weaponInfoMax.attackDamage * MaxProcessLenth * scaleTime);
		atrributionInfo[0].text = atkDamageValue.ToString("f0");

		Attributions[ 1 ].width = (int)(weaponAttributionInit.getMaxShootDistance() * 1.0f / weaponInfoMax.shootDistance * MaxProcessLenth);
		Attributions[ 5 ].width = (int)(weaponInfo.shootDistance * 1.0f / weaponInfoMax.shootDistance * MaxProcessLenth);
		atrributionInfo[1].text = weaponInfo.shootDistance.ToString("f1") + "m";

		Attributions[ 2 ].width = (int)(weaponAttributionInit.getMaxDamageRange() * 1.0f / weaponInfoMax.damageRange * MaxProcessLenth);
		Attributions[ 6 ].width = (int)(weaponInfo.damageRange * 1.0f / weaponInfoMax.damageRange * MaxProcessLenth);
		
		atrributionInfo[2].text = weaponInfo.damageRange.ToString("f1") + "m";

		// A zero damage range hides the matching bar rather than drawing it at zero width.
		if(weaponAttributionInit.getMaxDamageRange() == 0) {
			Attributions[ 2 ].enabled = false;
		} else {
			Attributions[ 2 ].enabled = true;
		}

		if(weaponInfo.damageRange == 0) {
			Attributions[ 6 ].enabled = false;
		} else {
			Attributions[ 6 ].enabled = true;
		}

		Attributions[ 3 ].width = (int)(weaponAttributionInit.getMaxClipCnt() * 1.0f / weaponInfoMax.clipCnt * MaxProcessLenth);
		Attributions[ 7 ].width = (int)(weaponInfo.clipCnt * 1.0f / weaponInfoMax.clipCnt * MaxProcessLenth);
		
		atrributionInfo[3].text = weaponInfo.clipCnt + "";
		
		initSignState(PageKind.weapon);
		return true;
	}

	void initSignState(PageKind pageKind){
		if(pageKind == PageKind.weapon) {
			for(int i = 0, max = AttributionSigns.Count; i < max; ++ i) {
				AttributionSigns[i].spriteName = weaponAttrNames[i];
			}
		} else {
			for(int i = 0, max = AttributionSigns.Count; i < max; ++i) {
				AttributionSigns[i].spriteName = carAttrNames[i];
			}
		}

		for(int i = 0, max = AttributionSigns.Count; i < max; ++i ) {
			AttributionSigns[i].MakePixelPerfect();
		}
	}

	/// <summary>
	/// Same as the one-argument version, but it also names each button sprite prefix plus its
	/// 1-based position, for example W1 to W6.
	/// </summary>
	void initScrollLenth(int cnt, string prefix){
		for(int i = 0; i < cnt; ++ i){
			selectButtons[i].SetActiveRecursively(true);
		}
		for(int i = cnt, max = selectButtons.Count; i < max; ++ i){
			selectButtons[i].SetActiveRecursively(false);
		}

		for(int i = 0; i < cnt; ++i ){
			selectButtonsSprite[i].spriteName = prefix + (i + 1);
			selectButtonsSprite[i].MakePixelPerfect();
		}
	}

	void initWeaponKind(){
		// Always lists six weapon buttons.
		initScrollLenth(6, "W");
		scrollView.Press(false);
	}

	enum StartButtonState{
		StartGame,
		BuyCar,
		CoinFixCar,
		ToolFixCar,
	}

	/// <summary>
	/// Index of the last clicked select button; it is not a car id.
	/// </summary>
	int SeletedId;
	/// <summary>
	/// Works out what the start button should do for a car and redraws its repair bars and label. A
	/// negative stored fix level counts as full. Time left is the stored finish time minus online
	/// time: below zero means no repair is running, giving CoinFixCar at level 1 or lower and
	/// StartGame otherwise; anything else gives ToolFixCar with a countdown. An unbought car gives
	/// BuyCar regardless.
	/// </summary>
	StartButtonState flushFixButtonState(int carId){
		var result = StartButtonState.StartGame;
		var nowFixLevel = Settings.carFixLevel[carId];
		if(nowFixLevel < 0) {
			nowFixLevel = AttributionInfo.carAttributions[carId].fixLimited;
		}
		var carFixLeftTime = Settings.carFixLeftTime[carId] - Settings.onLineTime;
		// Shifts the bar group 34 units for each slot the car lacks. With 5 slots and a fixLimited
		// of 3 it moves by 68.
		fixBarsPosition.Set(34 * (fixProcess.Count - AttributionInfo.carAttributions[carId].fixLimited), 0, 0);
		fixProcessBarFather.localPosition = fixBarsPosition;
		//调整修车进度条
		for(int i = 0,max = nowFixLevel; i < max ; ++ i) {
			fixProcess[i].enabled = true;
		}
		for(int i = nowFixLevel, max = AttributionInfo.carAttributions[carId].fixLimited; i < max;  ++ i) {
			fixProcess[i].enabled = false;
		}

		//修车
		if(nowFixLevel <= 1){
			// These loops use the stored level, not the adjusted one, so a negative stored level
			// colors nothing.
			for(int i = 0,max = Settings.carFixLevel[carId]; i < max ; ++ i ){
				fixProcess[i].color = redFixBarColor;
			}
		} else {
			for(int i = 0, max = Settings.carFixLevel[carId]; i < max ; ++ i){
				fixProcess[i].color = prefixColor;
			}
		}
		
		if(carFixLeftTime < 0) {
			//修好了
			if(nowFixLevel <= 1){
				fixStateLabel.text = badState;
				result = StartButtonState.CoinFixCar;
			} else {
				fixStateLabel.text = goodState;
				result = StartButtonState.StartGame;
			}
		} else {
			result = StartButtonState.ToolFixCar;
			updateTimeLabel(carFixLeftTime);
			fixStateLabel.text = buyLabelStr.ToString();
		}

		if(nowFixLevel <= 1){
			fixStateLabel.color = redFixBarColor;
		} else {
			fixStateLabel.color = Color.green;
		}

		//判断是否已经购买
		if(!Settings.getCarGradeInfo(carId).isBought) {
			result = StartButtonState.BuyCar;
		}

		return result;
	}

	/// <summary>
	/// Writes the time as HH:MM:SS into buyLabelStr, leaving the hour part out when it is zero.
	/// 3725 gives "01:02:05", 125 gives "02:05", and negative input gives "00:00".
	/// </summary>
	void updateTimeLabel(int leftTime){
		if(leftTime < 0) {
			leftTime = 0;
		}
		buyLabelStr.Length = 0;
		int h = leftTime / 3600;		
		if(h > 0){
			if(h >= 10) {
				buyLabelStr.Append(h);
			} else {
				buyLabelStr.Append("0");
				buyLabelStr.Append(h);
			}				
			buyLabelStr.Append(':');
		}
		leftTime %= 3600;
		var tmp = leftTime / 60;
		if(tmp >= 10) {
			buyLabelStr.Append(tmp);
		}else {
			buyLabelStr.Append("0");
			buyLabelStr.Append(tmp);
		}		
		
		buyLabelStr.Append(':');
		tmp = leftTime % 60;
		if(tmp >= 10) {
			buyLabelStr.Append(tmp);
		} else {
			buyLabelStr.Append("0");
			buyLabelStr.Append(tmp);
		}
	}

	/// <summary>
	/// Shows only the repair slots the car can have, switching objects only when their state
	/// actually changes.
	/// </summary>
	void flushFixProcess(int index){
		//更新修车等级进度之
		var carFixLimit = AttributionInfo.carAttributions[index].fixLimited;
		for(int i = 0; i < carFixLimit; ++i){
			if(!fixProcessBars[i].active){
				fixProcessBars[i].SetActiveRecursively(true);
			}
		}
		for(int i = carFixLimit, max = fixProcessBars.Count ; i < max; ++i){
			if(fixProcessBars[i].active){
				fixProcessBars[i].SetActiveRecursively(false);
			}
		}
	}

	/// <summary>
	/// Recomputes and applies the start button state, then refreshes the button of the current
	/// selection.
	/// </summary>
	void flushDownButtonState(int carId){		
		startButtonState = flushFixButtonState(carId);	
		flushStartButtonState(startButtonState, true);			
		flushCarButtonState(SeletedId);
	}

	/// <summary>
	/// Does nothing when the page is already shown; the page is switched first so that the page
	/// routines and initEquipSignState read the new value.
	/// </summary>
	void gotoPage(PageKind index){
		if(currentPage == index){
			return;
		}

		currentPage = index;
		
		if(currentPage == PageKind.car){
			gotoCarPage();
		} else if (currentPage == PageKind.weapon) {
			gotoWeaponPage();
		}

		initEquipSignState();
	}

	void gotoWeaponPage(){
		PlayWeaponAnimotion2(1);
		// The camera moves by -2 toward the weapon view and by 2 back in gotoCarPage.
		carWeaponManager.startCameraAction(- 2);
		initWeaponInfo();
		initWeaponKind();
		flushWeaponButtonStates();
	}

	void gotoCarPage(){
		carWeaponManager.startCameraAction(2); 
		PlayUpgradeAnimotion2(1);		
		flushFixProcess(currentShowCarID);
		initCarInfo(currentShowCarIndex);
		initCarKind(carWeaponManager.getChooseCarScreenCarNum());
		flushCarButtonStates();
		flushDownButtonState(currentShowCarID);
		uiGrid.Reposition();
	}

	public void PlayWeaponAnimotion2(int groupKind){
		setVisibel2(PageKind.car, false);
		setVisibel2(PageKind.weapon, true);
		carButtonT2.enabled = true;
		carButtonT2.ResetToBeginning();
		equipButton.SetActiveRecursively(true);
		fixGroup.SetActiveRecursively(false);
		carLevelObj.SetActiveRecursively(false);
	}

	public void PlayUpgradeAnimotion2(int groupKind){
		setVisibel2(PageKind.car, true);
		setVisibel2(PageKind.weapon, false);
		weaponButtonT2.enabled = true;
		weaponButtonT2.ResetToBeginning();
		equipButton.SetActiveRecursively(false);
		fixGroup.SetActiveRecursively(true);
		carLevelObj.SetActiveRecursively(true);
	}

	/// <summary>
	/// The car page shows weaponButton, the way to the weapons, and the weapon page shows
	/// carButton, the way back.
	/// </summary>
	void setVisibel2(PageKind pageKind, bool isVisibel){
		if(pageKind == PageKind.car) {
			weaponButton.SetActiveRecursively(isVisibel);
		} else {
			carButton.SetActiveRecursively(isVisibel);
		}
	}
	
	/// <summary>
	/// The index is stored before the info check, so it stays changed even when false is returned.
	/// </summary>
	bool changeToCar(int index){
		currentShowCarIndex = index;
		if(!initCarInfo(index)){
			return false;
		}
		
		AudioManager.instance.play(AudioManager.AUDIO_TYPE.UI_changecar);
		carWeaponManager.changeToCar(index);
		flushFixProcess(currentShowCarID);
		flushDownButtonState(currentShowCarID);
		return true;
	}

	bool changeToWeapon(int index){
		currentShowWeaponKind = index;
		
		if(!initWeaponInfo()){
			return false;
		}

		AudioManager.instance.play(AudioManager.AUDIO_TYPE.UI_changeweapon);
		carWeaponManager.changeToWeaPon(index);
		flushEquipButtonState();
		// The weapon page only switches between Start and Buy, and passes false so the weapon
		// button stays hidden.
		if(Settings.weaponLevel[currentShowWeaponKind] >= 0) {
			flushStartButtonState(StartButtonState.StartGame, false);
		} else {
			flushStartButtonState(StartButtonState.BuyCar, false);
		}
		return true;
	}

	/// <summary>
	/// fixCurLeftTime is set to -1 when no repair is running; curFixLevel is updated only while a
	/// repair is running, and updateLeftTime compares against it.
	/// </summary>
	void initCarFixState(int carId){
		fixTotleNeedTime = AttributionInfo.carAttributions[carId].fixTime;
		fixTotleNeedToolNum = AttributionInfo.carAttributions[carId].fixToolNum;
		if(Settings.carFixLeftTime[carId] < 0) {
			fixCurLeftTime = -1;
		} else {
			fixCurLeftTime = Settings.carFixLeftTime[carId];
			curFixLevel = Settings.carFixLevel[carId];
		}
	}

	int curNeedFixToolNum = -1;
	int fixTotleNeedTime;
	int fixTotleNeedToolNum = 1;
	int fixCurLeftTime;
	int preLeftTime = -1;
	int curFixLevel = -1;

	/// <summary>
	/// Tools needed to finish the current repair, rounded up: remaining time over time per tool,
	/// with EPS keeping exact multiples from rounding up. With fixTime 600 and 3 tools (200 each),
	/// 450 seconds left needs 3 tools and 400 seconds needs 2. The label is rewritten only when the
	/// count changes.
	/// </summary>
	void flushCurFixTool() {
		//每个工具的修复时间
		var onePerToolTime = fixTotleNeedTime * 1.0f / fixTotleNeedToolNum;
		var result = (int)( (fixCurLeftTime - Settings.onLineTime + onePerToolTime - MyMathf.EPS)/onePerToolTime);
		if( result != curNeedFixToolNum) {
			curNeedFixToolNum = result;
			buyLabelStr.Length = 0;
			buyLabelStr.Append(curNeedFixToolNum);
			fixToolNumLabel.text = buyLabelStr.ToString();
		}
	}

	/// <summary>
	/// Runs only in ToolFixCar. When the time runs out and the stored fix level differs from the
	/// level recorded at repair start, the whole state is recomputed instead of the countdown being
	/// drawn.
	/// </summary>
	public void updateLeftTime(){
		if(startButtonState != StartButtonState.ToolFixCar) {
			return ;
		}
		var result = (fixCurLeftTime - Settings.onLineTime);
		if(preLeftTime != result) {
			preLeftTime = result;
			if(result <= 0 && curFixLevel != Settings.carFixLevel[currentShowCarID]) {
				flushDownButtonState(currentShowCarID);
				return ;
			}
			updateTimeLabel(result);
			fixStateLabel.text = buyLabelStr.ToString();
		}
	}

	void flushStartButtonState(StartButtonState state, bool isCarPage){
		startButtonState = state;
		// The weapon page button is hidden first and shown again only for StartGame on the car
		// page, so weapons are reachable only once the shown car is ready to drive.
		weaponButton.SetActiveRecursively(false);

		if(state == StartButtonState.StartGame) {
			if(isCarPage) {
				weaponButton.SetActiveRecursively(true);
			}
			startStateLabel.text = "Start";
			startStateLabel.enabled = true;

			moneyFixState.SetActiveRecursively(false);
			toolFixState.SetActiveRecursively(false);

		} else if (state == StartButtonState.BuyCar) {
			startStateLabel.text = "Buy";
			startStateLabel.enabled = true;

			moneyFixState.SetActiveRecursively(false);
			toolFixState.SetActiveRecursively(false);
		} else if (state == StartButtonState.CoinFixCar) {
			buyLabelStr.Length = 0;
			buyLabelStr.Append(AttributionInfo.carAttributions[currentShowCarID].fixPrice);
			coinNumLabel.text = buyLabelStr.ToString();
			
			startStateLabel.enabled = false;
			moneyFixState.SetActiveRecursively(true);
			toolFixState.SetActiveRecursively(false);

			// Coin repair shows the price and the full repair time before the repair is paid for.
			updateTimeLabel(AttributionInfo.carAttributions[currentShowCarID].fixTime);
			moneyFixStateLabel.text = buyLabelStr.ToString(); 
		} else if (state == StartButtonState.ToolFixCar) {
			flushCurFixTool();

			startStateLabel.enabled = false;
			moneyFixState.SetActiveRecursively(false);
			toolFixState.SetActiveRecursively(true);
		}
	}
	string buttonName;

	void selectButtonsClick(GameObject button){		
		buttonName = button.name;
		int index;
		// The index comes from the last character of the button name, so only names ending in one
		// digit map to indexes 0-9; anything else falls back to 0.
		if(!int.TryParse(buttonName.Substring(buttonName.Length - 1, 1), out index)) {
			index = 0;
		}

		SeletedId = index;

		if(PageKind.car == currentPage){
			changeToCar(index);
		} else {
			changeToWeapon(index);
		}

		// Tutorial step: after picking the bought weapon, the hint moves on to the equip button.
		if(TutorSign1.enabled) {
			TutorSign1.enabled = false;
			TutorSign3.enabled = true;
		}
	}
	
	/// <summary>
	/// Pushes the buy window onto the window stack, restarts its open tweens and builds a label
	/// such as "COST $500 TO BUY IT ?".
	/// </summary>
	void showBuyWindow(int cost, string name){
		screenManager.addWinStatk(WindowKind.buyWindow);
		buyWindowPanel.SetActiveRecursively(true);
		windowBgAction.enabled = true;
		windowBgAction.ResetToBeginning();
		for(int i = 0; i < windowScaleActions.Length; ++ i) {
			windowScaleActions[i].enabled = true;
			windowScaleActions[i].ResetToBeginning();
		}
		
		buyLabelStr.Length = 0;
		buyLabelStr.Append("COST $");
		buyLabelStr.Append(cost);
		buyLabelStr.Append(" TO BUY IT ?");
		buyWindowLabel.text = buyLabelStr.ToString();

		buyItemSign.spriteName = name;
		buyItemSign.MakePixelPerfect();
	}

	void gotoMoneyPanel(){
		screenManager.addWinStatk(WindowKind.moneyWindow);
		MoneyPanel.SetActiveRecursively(true);
	}

	void gotoShopPanel(){
		screenManager.addWinStatk(WindowKind.storeWindow);
		ShopPanel.SetActiveRecursively(true);
		shopPanelManager.addNotifyShopKindAction(0);
	}

	/// <summary>
	/// Fades the lock and price out over 0.8 seconds and turns the start button to StartGame,
	/// showing the weapon toggle only when on the car page.
	/// </summary>
	void addSuoDisapearAction(int index){
		AudioManager.instance.play(AudioManager.AUDIO_TYPE.UI_unlock);
		TweenAlpha.Begin(carSuos[index].gameObject, 0.8f, 0);
		TweenAlpha.Begin(carNameLabels[index].gameObject, 0.8f, 0);
		flushStartButtonState(StartButtonState.StartGame, PageKind.car == currentPage);
	}

	/// <summary>
	/// Acts only in the StartGame state: it saves the car as last used for its kind (both kinds
	/// when it is neither police nor sports), saves the weapon, loads the loading scene and logs
	/// mission entry. It returns false in any other state so the caller can handle buying or
	/// repair.
	/// </summary>
	bool StartGame(){
		if(startButtonState == StartButtonState.StartGame){
			CarKind kind = carWeaponManager.getCarKind(currentShowCarID);
			if(kind == CarKind.sportsCar){
				Settings.lastUseSportCarId = currentShowCarID;
			} else if(kind == CarKind.policeCar) {
				Settings.lastUsePoliceCarId = currentShowCarID;
			} else{
				Settings.lastUseSportCarId = currentShowCarID;
				Settings.lastUsePoliceCarId = currentShowCarID;
			}

			Settings.lastUseWeaponId = currentShowWeaponKind;
			GameState.Instance.CarKind = currentShowCarID;
			UILoadingScreenManager.jumpScreenKind = GameState.Instance.changjingKind;
			Application.LoadLevel(UILoadingScreenManager.LoadingName);
			FlurryManager.MissionEnterLogEvent(GameState.Instance.missionLevel);
			// Levels past the end of isFirstEnterLevel count as already entered.
			if(GameState.Instance.missionLevel < Settings.isFirstEnterLevel.Length) {
				GameState.Instance.isFirstEnterLevel = Settings.isFirstEnterLevel[GameState.Instance.missionLevel];
			} else {
				GameState.Instance.isFirstEnterLevel = false;
			}
			if(GameState.Instance.isFirstEnterLevel) {
				FlurryManager.FirstEnterLogEvent(GameState.Instance.missionLevel);
			}
			Settings.setFirstEnterLevel(GameState.Instance.missionLevel);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Builds the buy window sprite name from the group letter and a 1-based index, for example J1.
	/// </summary>
	string getCarSignName(CarKind carKind, int index){
		if(carKind == CarKind.policeCar) {
			return "J" + (index + 1);
		} else if(carKind == CarKind.sportsCar) {
			return "F" + (index + 1);			
		}
		return "T" + (index + 1);
	}

	string getWeaponSignName(int index){
		return "W" + (index + 1);
	}
	
	void StartGameClick(GameObject root){
		if(!StartGame()){
			// Buying: on the weapon page, an odd weapon kind can only be bought once the weapon
			// before it has reached the maximum upgrade level; otherwise a hint is shown and the
			// method returns before the tutorial check.
			if(startButtonState == StartButtonState.BuyCar) {
				if(PageKind.car == currentPage) {
					showBuyWindow(AttributionInfo.carAttributions[currentShowCarID].price, 
                        getCarSignName(carWeaponManager.getCarKind(currentShowCarID),
                        carWeaponManager.getCarIndex(currentShowCarID)));
				} else if(currentShowWeaponKind % 2 == 1) {
					//如果当前为特殊武器
					if(Settings.weaponLevel[currentShowWeaponKind - 1] < GlobalDefine.WEAPONMAXUPGRADETIME) {
						//如果优先级在前的武器没有满级
						if(currentShowWeaponKind == 1) {
							HintWindowManager.Instance.showData("Need Single Machine Gun Full Level!");
						} else if(currentShowWeaponKind == 3) {
							HintWindowManager.Instance.showData("Need Single Rocket Full Level!");
						} else if(currentShowWeaponKind == 5) {
							HintWindowManager.Instance.showData("Need Single Guided Missile Full Level!");
						}
						return ;
					}
					showBuyWindow(AttributionInfo.weaponAttributions[currentShowWeaponKind].price,
					getWeaponSignName(currentShowWeaponKind));
				} else {
					showBuyWindow(AttributionInfo.weaponAttributions[currentShowWeaponKind].price,
					getWeaponSignName(currentShowWeaponKind));
				}
			} else if(startButtonState == StartButtonState.CoinFixCar) {
				// A coin repair starts a timer that ends fixTime seconds from now in online time,
				// records that time and the current level for updateLeftTime, registers it with
				// the time manager and moves to ToolFixCar.
				if(moneyAction.addCoin(-AttributionInfo.carAttributions[currentShowCarID].fixPrice)){
					Settings.setCarFixLeftTime(currentShowCarID, AttributionInfo.carAttributions[currentShowCarID].fixTime + Settings.onLineTime);
					fixCurLeftTime = Settings.carFixLeftTime[currentShowCarID];
					curFixLevel = Settings.carFixLevel[currentShowCarID];

					UpGradeAndFixTimeManager.getInstance().addTime(false, currentShowCarID, 0, AttributionInfo.carAttributions[currentShowCarID].fixTime, Settings.onLineTime);

					flushStartButtonState(StartButtonState.ToolFixCar, true);
				} else {
					gotoMoneyPanel();
				}
			} else if(startButtonState == StartButtonState.ToolFixCar) {
				// Spending the shown number of tools ends the repair at once: the timer is
				// cleared, fix power restored, the timer removed and the state recomputed. If
				// there are too few tools the shop opens instead.
				if(moneyAction.addFixTool(-curNeedFixToolNum)) {
					Settings.setCarFixLeftTime(currentShowCarID, -1);
					Settings.fullFixPower(currentShowCarID);
						
					UpGradeAndFixTimeManager.getInstance().PopCarTime(false, currentShowCarID, 0);

					flushDownButtonState(currentShowCarID);
				} else {
					gotoShopPanel();
				}
			} 
		}



		// Ends tutorial part one after any press of the start button while its hint is shown,
		// whatever the press did.
		if (Settings.isNeedTutuorPartOne() && TutorSign4.enabled) {
			Settings.setNoNeetTutorPartOne();		
		}

	}
	
	/// <summary>
	/// When the buy window is on top, Back only closes it; otherwise this screen hides, the mode
	/// select screen shows and this screen leaves the window stack.
	/// </summary>
	void BackButtonClick(GameObject root){
		if(screenManager.winStackPeek() == WindowKind.buyWindow){
			BuyWindowButtonNoClick(buyWindowButtonNo);
			return ;
		}

		gameObject.SetActiveRecursively(false);
		gameModelSelectScreen.SetActiveRecursively(true);
		screenManager.PopStack(WindowKind.chooseCarScreen);
	}

	void EquipButtonClick(GameObject obj){
		AudioManager.instance.play(AudioManager.AUDIO_TYPE.UI_equipweapon);
		equipAction.enabled = true;
		equipAction.ResetToBeginning();
		
		// Moves the equip marker under the chosen weapon's button and plays its scale tween before
		// saving the choice.
		equipState.transform.parent = selectButtons[currentShowWeaponKind].transform;
		equipState.transform.localPosition = Vector3.zero;
		setEquiButtonShow(false);

		Settings.setEquipWeapon(currentShowWeaponKind);

		// Last tutorial step: equipping clears the hint and the bought-weapon marker.
		if(TutorSign3.enabled) {
			TutorSign3.enabled = false;
			Settings.curBoughtWeaponId = -1;
		}
	}		
	
	void WeaponButtonClick(GameObject root){
		// Tutorial step: the weapon-page hint moves onto the button of the weapon that was bought.
		if(TutorSign2.enabled) {
			TutorSign2.enabled = false;
			setTutorWeaponSignTrue(curTutorWeaponId);
		}
		gotoPage(PageKind.weapon);
	}

	void setTutorWeaponSignTrue(int id){
		TutorSign1.enabled = true;
		TutorSign1.transform.parent = selectButtons[id].transform;
		TutorSign1.transform.localPosition = Vector3.zero;
	}

	void CarButtonClick(GameObject root){
		gotoPage(PageKind.car);
	}

	void MoneyButtonClick(GameObject button){
		gotoMoneyPanel();
	}
	
	void BuyWindowButtonNoClick(GameObject root){
		screenManager.PopStack(WindowKind.buyWindow);				
		buyWindowPanel.SetActiveRecursively(false);
	}	

	void BuyWindowButtonYesClick(GameObject root){
		//交钱
		//保存钱，增加选项
		
		if(PageKind.car == currentPage){
			
			// Coins are taken first; if adding the item then fails they are refunded. The window
			// closes either way, but with too few coins it stays open and the money panel opens
			// over it.
			if(moneyAction.addCoin(-AttributionInfo.carAttributions[currentShowCarID].price)){
				if(!Settings.addCar(currentShowCarID)) {
					//添加汽车失败，返回钱的数量
					moneyAction.addCoin(AttributionInfo.carAttributions[currentShowCarID].price);
				} else {
					addSuoDisapearAction(currentShowCarIndex);
				}
								
				screenManager.PopStack(WindowKind.buyWindow);
				buyWindowPanel.SetActiveRecursively(false);
			} else {
				gotoMoneyPanel();
			}
		} else {			
			if(moneyAction.addCoin(-AttributionInfo.weaponAttributions[currentShowWeaponKind].price)){
				
				if(!Settings.addWeapon(currentShowWeaponKind)) {
					//添加武器失败，返回钱的数量
					moneyAction.addCoin(AttributionInfo.weaponAttributions[currentShowWeaponKind].price);
				} else {
					// Weapons share the button index with their kind, so the kind is passed
					// straight to the fade.
					addSuoDisapearAction(currentShowWeaponKind);
					setEquiButtonShow(true);		

					TutorSign3.enabled = true;			
				}
				screenManager.PopStack(WindowKind.buyWindow);
				buyWindowPanel.SetActiveRecursively(false);
			} else {
				gotoMoneyPanel();
			}
		}
	}
}
