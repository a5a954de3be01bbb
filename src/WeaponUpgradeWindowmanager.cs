/*
 * Runs the weapon upgrade window. setCurShowWeapon draws the chosen weapon's stats and the next
 * upgrade's gains from a flat upgrade table. initButtonState switches the lower buttons between
 * "buy with coins" and "upgrade running". Settings.weaponUpgradeLeftTime holds either a negative
 * value or an end time measured against Settings.onLineTime. While an upgrade runs, Update
 * refreshes the countdown and the number of tools needed to finish it at once. Every view refresh
 * starts from init or initShowState, which require weaponID to be set.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class WeaponUpgradeWindowmanager : MonoBehaviour {
	private const string FixingText = "The weapon is in the upgrade!";
	private const string CanUpGradeText = "Upgrade Weapon with higher damage!";
	private const string TopLevelText = "The weapon is in the top level.You can upgrade others!";

	public UISprite TutorBg2;
	public UISprite tutorFinger;
	public GameObject tutorRewardGroup;
	public GameObject backButton;
	public CCScreenAnimotionManager ccScreenManager;
	public UIScreenManager screenManager;
	/// <summary>
	/// Every UITweener on this object, replayed in OnEnable.
	/// </summary>
	private UITweener[] tweenScales;

	public List<GameObject> levelList;
	public List<UISprite> process;
	public List<UILabel> processLable;
	public List<UILabel> plusNumLabel;

	public GameObject downButtons;
	public UILabel priceValue;
	public GameObject buyButton;
	public GameObject toolBuyButton;
	public UILabel upgradeLeftTimeLabel;
	public UILabel toolNumLabel;

	public GameObject UpgradingSign;
	public GameObject buttonLeftSign;
	public Transform leftPart;
	public Transform rightPart;
	public GameObject OrStateSign;
	/// <summary>
	/// The tweens of leftPart, OrStateSign, rightPart and UpgradingSign, which animate the switch
	/// into the upgrading layout.
	/// </summary>
	private List<UITweener> downButtonActions;

	public GameObject shopPanel;
	public UILabel introductionLabel;
	public UIUpgradeCarScreenManager upGradeScreenManager;
	public ShopPanelManager shopPanelManager;

	private int weaponID;
	private int price;
	private WeaponUpGradeInfo upgradeInfo;

	/// <summary>
	/// The remaining seconds last drawn. It can go negative, and it is reset to -1 so the next
	/// update always redraws.
	/// </summary>
	private int curLeftTime = -1;
	private int TotlLeftTime = -1;
	private bool isShowTimeDown = false;
	private StringBuilder leftTimeBuilder;

	private int curLevel;
	/// <summary>
	/// Starts at -1 so the first computed count always reaches the label.
	/// </summary>
	private int curToolNum = -1;
	private int TotleToolNum;


	/// <summary>
	/// Lifts every widget under the button by 200 depth so it draws above the tutorial overlay.
	/// removeTutorBg subtracts the same amount and must be paired with it exactly once.
	/// </summary>
	private void addTutorBg(GameObject button) {
		UIWidget[] render = button.GetComponentsInChildren<UIWidget>();
		for (int index = 0 , size = render.Length ; index < size ; index ++) {
			render[index].depth += 200;
		}
	}
	
	private void removeTutorBg(GameObject button) {
		UIWidget[] render = button.GetComponentsInChildren<UIWidget>();
		for (int index = 0 , size = render.Length ; index < size ; index ++) {
			render[index].depth -= 200;
		}
	}

	private void removeTutorBg2() {
		// Ends tutorial part two, shows the reward group, and hides the overlay by disabling it
		// and moving it 1000 units up.
		Settings.setNoNeetTutorPartTwo();
		tutorRewardGroup.SetActiveRecursively(true);
		TutorBg2.enabled = false;
		TutorBg2.transform.localPosition = Vector3.up * 1000.0f;
	}
	
	private void OnEnable(){
		for (int index = 0 , size = tweenScales.Length ; index < size ; index ++) {
			tweenScales[index].enabled = true;
			tweenScales[index].ResetToBeginning();
		}
		// During tutorial part two, the finger points at the buy button and the button is raised
		// above the overlay.
		if(Settings.isNeedTutuorPartTwo()) {
			tutorFinger.enabled = true;
			addTutorBg(buyButton);
		}
	}

	void Awake () {
		UIEventListener.Get(backButton).onClick = BackButtonClick;
		UIEventListener.Get(buyButton).onClick = BuyButtonClick;
		UIEventListener.Get(toolBuyButton).onClick = ToolBuyButtonClick;
		// These components are gathered here because OnEnable iterates them and runs after Awake.
		tweenScales = GetComponents<UITweener>();
		leftTimeBuilder = new StringBuilder ();
		downButtonActions = new List<UITweener>();
		downButtonActions.Add(leftPart.GetComponent<UITweener>());
		downButtonActions.Add(OrStateSign.GetComponent<UITweener>());
		downButtonActions.Add(rightPart.GetComponent<UITweener>());
		downButtonActions.Add(UpgradingSign.GetComponent<UITweener>());

		shopPanelManager = shopPanel.GetComponent<ShopPanelManager>();
	}

	void Start () {
	
	}

	void Update () {
		updateTouchBack();
		updateLeftTime();
		flushToolNumLabel();
	}

	/// <summary>
	/// Public entry point. weaponID must be set first because the countdown and button handlers
	/// read it.
	/// </summary>
	public void init(int weaponIndex) {
		weaponID = weaponIndex;
		initShowState(weaponIndex);
	}

	/// <summary>
	/// The table stores WEAPONMAXUPGRADETIME rows per weapon, so weapon 2 at level 3 reads row 2 *
	/// WEAPONMAXUPGRADETIME + 3.
	/// </summary>
	private WeaponUpGradeInfo getWeaponUpgradeInfo(int index , int level) {
		return AttributionInfo.weaponUpGradeInfos[index * GlobalDefine.WEAPONMAXUPGRADETIME + level];
	}

	private void setCurShowWeapon(int index) {
		int level = Settings.weaponLevel[index];
		if(level < 0) level = 0;
		// One level mark is shown for each reached level and the rest are hidden. A negative
		// stored level shows none.
		for (int i = 0 , size = levelList.Count ; i < level && i < size ; i ++) {
			levelList[i].SetActiveRecursively(true);
		}
		for (int i = level , size = levelList.Count ; i < size ; i ++) {
			levelList[i].SetActiveRecursively(false);
		}
		WeaponAttribution weapon = AttributionInfo.weaponAttributions[index];
		WeaponInfo weaponInfo = new WeaponInfo(weapon , Settings.weaponLevel[index]);

		// At the top level the weapon's last row is read; its gains and buttons are hidden.
		upgradeInfo = getWeaponUpgradeInfo(index , Mathf.Min(level , GlobalDefine.WEAPONMAXUPGRADETIME - 1));
		price = upgradeInfo.cost;

		if(level >= GlobalDefine.WEAPONMAXUPGRADETIME) {
			for (int index2 = 0 , size2 = plusNumLabel.Count ; index2 < size2 ; index2 ++) {
				plusNumLabel[index2].enabled = false;
			}
		}else{
			for (int index2 = 0 , size2 = plusNumLabel.Count ; index2 < size2 ; index2 ++) {
				plusNumLabel[index2].enabled = true;
			}
		}

		float value;
		value = weaponInfo.attackDamage;
		// Each bar fills in proportion to the stat's maximum: 50 damage out of 200 gives a bar a
		// quarter full.
		this.process[0].fillAmount = value * 1.0f / weapon.getMaxAtkDamage();
		processLable[0].text = value.ToString("f0") + "";
		plusNumLabel[0].text = "+ " + upgradeInfo.damage;
		Vector3 plusPosition = processLable[0].transform.localPosition;
		// Each gain label sits 14 units per character to the right of its value label, so a
		// three-character value like "125" shifts it by 42.
		plusPosition.x += processLable[0].text.Length * 14;
		plusNumLabel[0].transform.localPosition = plusPosition;

		
		value = weaponInfo.shootDistance;
		this.process[1].fillAmount = value * 1.0f / weapon.getMaxShootDistance();
		processLable[1].text = value.ToString("f0") + "m";
		plusNumLabel[1].text = " + " + upgradeInfo.shootDistance.ToString("f1");
		plusPosition = processLable[1].transform.localPosition;
		plusPosition.x += processLable[1].text.Length * 14;
		plusNumLabel[1].transform.localPosition = plusPosition;
		
		value = weaponInfo.damageRange;
		this.process[2].fillAmount = value * 1.0f / weapon.getMaxDamageRange();
		processLable[2].text = value.ToString("f0") + "m";
		plusNumLabel[2].text = " + " + upgradeInfo.boomRadius.ToString("f1");
		plusPosition = processLable[2].transform.localPosition;
		plusPosition.x += processLable[2].text.Length * 14;
		plusNumLabel[2].transform.localPosition = plusPosition;
		
		value = weaponInfo.clipCnt;
		this.process[3].fillAmount = value * 1.0f / weapon.getMaxClipCnt();
		processLable[3].text = value + "";
		plusNumLabel[3].text = "+ " + upgradeInfo.clipCnt;
		plusPosition = processLable[3].transform.localPosition;
		plusPosition.x += processLable[3].text.Length * 14;
		plusNumLabel[3].transform.localPosition = plusPosition;

		priceValue.text = price + "";
	}

	private void updateTouchBack() {
		if(Settings.isNeedTutuorPartTwo()) return;
		if( Input.GetKeyDown(KeyCode.Escape) ){
			WindowKind winKind = screenManager.winStackPeek();
			
			if( winKind == WindowKind.weaponUpgradeWindow && !screenManager.getIsLocked()) {
				BackButtonClick(backButton);
			}
		}
	}

	private void initShowState(int id) {
		setCurShowWeapon(id);
		initButtonState(id);
	}

	private void initButtonState(int index) {
		curLeftTime = -1;
		// A negative value means no upgrade is running. Otherwise the value is an end time, and
		// the remaining time is that value minus Settings.onLineTime.
		int leftTime = Settings.weaponUpgradeLeftTime[index];
		// Remembered so that updateLeftTime can tell when the stored level has changed while the
		// countdown reached zero.
		curLevel = Settings.weaponLevel[index];
		// The duration and tool cost come from the upgrade row for the current level, and they
		// drive the tool count formula.
		TotlLeftTime = upgradeInfo.time;
		TotleToolNum = upgradeInfo.toolNum;

		// Slide tweens are stopped so the layout positions set below take effect. BuyButtonClick
		// replays them only after a purchase.
		endButtonClickAction();
		if(leftTime < 0) {//初始状态
			isShowTimeDown = false;
			leftPart.localPosition = new Vector3(180 , 0 , 0 );
			rightPart.gameObject.SetActiveRecursively(false);
			buttonLeftSign.SetActiveRecursively(true);
			buyButton.SetActiveRecursively(true);
			toolBuyButton.SetActiveRecursively(false);
			UpgradingSign.SetActiveRecursively(false);
			OrStateSign.SetActiveRecursively(false);

			introductionLabel.text = CanUpGradeText;
			// When idle, the full upgrade duration is shown, so the tool label shows the full tool
			// cost.
			updateLeftTime( TotlLeftTime );
		}else{//升级中
			isShowTimeDown = true;
			leftPart.localPosition = new Vector3(40 , 0 , 0 );
			rightPart.gameObject.SetActiveRecursively(true);
			rightPart.localPosition = new Vector3(180 , 0 , 0 );
			buyButton.SetActiveRecursively(false);
			toolBuyButton.SetActiveRecursively(true);
			buttonLeftSign.SetActiveRecursively(false);
			UpgradingSign.SetActiveRecursively(true);
			OrStateSign.SetActiveRecursively(true);

			introductionLabel.text = FixingText;
			updateLeftTime( leftTime - Settings.onLineTime );
		}
		//flush toolNum Label
		flushToolNumLabel();
		int level = Settings.weaponLevel[index];
		if(level < 0) level = 0;
		// At the top level the whole lower button group is hidden and the top-level text replaces
		// the other messages.
		if( level >= GlobalDefine.WEAPONMAXUPGRADETIME) {
			downButtons.SetActiveRecursively(false);
			introductionLabel.text = TopLevelText;
		}else{
			if(!downButtons.active)
				downButtons.SetActiveRecursively(true);
		}
	}

	private void flushToolNumLabel() {
		// Rounds the remaining time up to whole tools, using EPS to get a ceiling. With 600 s and
		// 6 tools (100 s each), 250 s left needs 3 tools, exactly 200 s needs 2, and 600 s needs
		// 6.
		float timePerTool = TotlLeftTime * 1.0f / TotleToolNum;
		flushToolNumLabel((int) ( (curLeftTime + timePerTool - MyMathf.EPS) / timePerTool ));
	}
	
	private void flushToolNumLabel(int num) {
		// The label text is only rebuilt when the count changes, because this runs every frame.
		if(curToolNum == num)
			return;
		curToolNum = num;
		toolNumLabel.text = curToolNum + "";
	}
	
	public void updateLeftTime() {
		// The view is only recomputed and reformatted when the whole-second remainder changes.
		if(!isShowTimeDown) return;
		int leftTime = Settings.weaponUpgradeLeftTime[weaponID] - Settings.onLineTime;
		if(curLeftTime != leftTime) {
			updateLeftTime(leftTime);
		}
	}
	
	private void updateLeftTime(int leftTime) {
		
		curLeftTime = leftTime;
		// The raw value is kept in curLeftTime, and only the displayed time is clamped at zero.
		if(leftTime < 0) leftTime = 0;
		
		// When the countdown has ended and the stored level no longer matches curLevel, the
		// upgrade has been applied elsewhere, so the whole view is rebuilt for the new level.
		if(leftTime == 0 && curLevel != Settings.weaponLevel[weaponID]) {
			initShowState(weaponID);
			return;
		}
		
		leftTimeBuilder.Length = 0;
		// The hours field only appears when it is non-zero, and every field below 10 is padded.
		// 3725 s shows "01:02:05", 125 s shows "02:05", and 36000 s shows "10:00:00". The variable
		// hour is reused for minutes and seconds.
		int hour = leftTime / 3600;
		if(hour > 0) {
			if(hour >= 10)
				leftTimeBuilder.Append(hour);
			else{
				leftTimeBuilder.Append("0");
				leftTimeBuilder.Append(hour);
			}
			leftTimeBuilder.Append(':');
		}
		
		leftTime %= 3600;
		hour = leftTime / 60;
		if(hour >= 10)
			leftTimeBuilder.Append(hour);
		else{
			leftTimeBuilder.Append("0");
			leftTimeBuilder.Append(hour);
		}
		leftTimeBuilder.Append(':');
		
		hour = leftTime % 60;
		if(hour >= 10)
			leftTimeBuilder.Append(hour);
		else{
			leftTimeBuilder.Append("0");
			leftTimeBuilder.Append(hour);
		}
		
		upgradeLeftTimeLabel.text = leftTimeBuilder.ToString();
	}

	private void gotoShopPanel() {
		shopPanel.SetActiveRecursively(true);
		// Opens the shop, asks it for shop kind 1, and pushes the store window so Escape and back
		// navigation target it.
		shopPanelManager.addNotifyShopKindAction(1);
		screenManager.addWinStatk(WindowKind.storeWindow);
	}

	/// <summary>
	/// Returns the count last shown on the label, so the instant-finish price always matches what
	/// the player sees.
	/// </summary>
	private int getCurToolNum() {
		return curToolNum;
	}

	private void addButtonClickAction() {
		for (int index = 0 , size = downButtonActions.Count ; index < size ; index ++ ) {
			// Each tween is rewound before it is enabled so it plays from its start.
			downButtonActions[index].ResetToBeginning();
			downButtonActions[index].enabled = true;
		}
	}

	private void endButtonClickAction() {
		for (int index = 0 , size = downButtonActions.Count ; index < size ; index ++ ) {
			downButtonActions[index].enabled = false;
		}
	}

	//callback functions
	private void BackButtonClick(GameObject button) {
		// Besides closing, this restores the upgrade screen background, plays its weapon animation
		// with argument 1, and refreshes the weapon info and max-level sign there.
		screenManager.PopStack(WindowKind.weaponUpgradeWindow);
		gameObject.SetActiveRecursively(false);
		ccScreenManager.setUpgradeBgUIVisible(true);
		ccScreenManager.PlayWeaponAnimotion(1);
		upGradeScreenManager.initWeaponInfo();
		upGradeScreenManager.flushMaxLevelSign();
	}

	private void BuyButtonClick(GameObject button) {
		// Coins can only be spent when no upgrade is counting down. A false result from addCoin
		// sends the player to the money panel.
		if(!isShowTimeDown) {
			if(upGradeScreenManager.moneyAction.addCoin(-price)) {
				int newLeftTime = upgradeInfo.time;
				// The end time is stored as the duration plus the current online time, which
				// matches the subtraction in updateLeftTime.
				Settings.setWeaponUpGradeLeftTime(weaponID , newLeftTime + Settings.onLineTime);
				//总升级
				UpGradeAndFixTimeManager.getInstance().addWeaponUpgradeTime(weaponID , newLeftTime , Settings.onLineTime);
				initButtonState(weaponID);
				addButtonClickAction();
			}else {//金钱不足
				upGradeScreenManager.gotoMoneyPanel();
			}
		}
		
		// Tutorial cleanup runs on any press of the buy button, whether or not the purchase
		// succeeded.
		if(tutorFinger.enabled) {
			removeTutorBg2();
			tutorFinger.enabled = false;
			removeTutorBg(buyButton);
		}
	}

	private void ToolBuyButtonClick(GameObject button) {
		// Paying the displayed tool count levels the weapon up at once and drops its pending
		// upgrade timer. If the payment fails, the shop opens instead.
		if(upGradeScreenManager.moneyAction.addUpgradeTool(-getCurToolNum())) {
			Settings.WeaponLevelDataLevelUp(weaponID);
			UpGradeAndFixTimeManager.getInstance().popWeaponUpgradeTime(weaponID);
			initShowState(weaponID);
		}else {
			gotoShopPanel();
		}
	}
}
