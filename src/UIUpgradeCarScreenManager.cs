/*
 * Runs the car and weapon upgrade screen. It shows a scrollable row of select buttons for either
 * the cars of one kind or the six weapons. It fills the attribute bars and labels for the chosen
 * item, and the main button opens either an upgrade window or a buy confirmation. Clicks reach the
 * UIEventListener handlers wired in Awake and OnEnable; each handler updates the shared page, car
 * kind, car ID, button index and weapon kind, then calls init and flush methods that redraw from
 * Settings and AttributionInfo. Opened windows are pushed on screenManager's window stack, which
 * Escape and the back button read to decide what to close.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class UIUpgradeCarScreenManager : MonoBehaviour 
{
	public UISprite TutorBg2;
	public UISprite tutorFinger;
	public UISprite tutorFingerWeapon;
	
	public UIScreenManager screenManager;
	public GameObject upgradeButton;
	
	public GameObject MoneyPanel;
	public GameObject MoneyButton;
	public GameObject PoliceCarButton;
	public GameObject SportCarButton;
	public GameObject OffRoadCarButton;
	public GameObject weaponButton;
	public GameObject carButton;
	public GameObject backButton;
	
	public CCScreenAnimotionManager animotionManager;
	
	public GameObject mainScreen;
	public UIMainScreenManager MainScreenManager;
	
	/// <summary>
	/// Indices 0 to 3 are bars scaled from the item's own maximum values and 4 to 7 from its
	/// current values, each relative to the global maximum; the info methods write both ranges
	/// directly, so the list needs at least eight entries.
	/// </summary>
	public List<UISprite> Attributions;
	public List<UILabel> atrributionInfo;
	public List<UISprite> AttributionSigns;
	/// <summary>
	/// Sprite names given to AttributionSigns by position in initSignState, so each array needs at
	/// least as many entries as AttributionSigns.
	/// </summary>
	string[] carAttrNames = new string[]{"sudu","jiasu","HP","shanghai"};
	string[] weaponAttrNames = new string[]{"wuqishanghai","shecheng","fanwei","danjia"};
	
	
	public List<GameObject> selectButtons;
	public List<UISprite> selectButtonsSprite;
	public List<UISprite> maxSign;
	/// <summary>
	/// Full bar width in pixels; Awake replaces this value with Attributions[0]'s width before any
	/// bar is resized, so every bar is scaled against that width.
	/// </summary>
	float MaxProcessLenth = 131f;
	
	public UILabel carLevel;
	public CarWeaponManager carWeaponManager;
	
	public UIPanel scrollPanel;
	public UIScrollView scrollView;
	public UIWidget scrollFather;
	/// <summary>
	/// A negative value marks these as not yet computed; initScrollPanel fills both once and keeps
	/// them.
	/// </summary>
	float PanelZ = -1f;
	float PanelW = -1f;
	
	public List<UITweener> jumpAction;
	
	public GameObject weaponUpgradeWindow;
	public GameObject carUpgradeWindow;
	
	WeaponUpgradeWindowmanager WUWManager;
	CarUpgradeWindowManager CUWManager;
	
	public UILabel moneyLabel;
	public UILabel medalLabel;
	public UILabel upgradeLabel;
	
	public List<UIWidget> carSuos;
	public List<UILabel> carNameLabels;
	
	public UIWidget BuySign;
	public UIWidget UpgradeSign;
	public UILabel BuyButtonLabel;
	
	public GameObject buyWindowButtonNo;
	public GameObject buyWindowButtonYes;
	public GameObject buyWindowPanel;
	public GameObject buyWindow;
	public UILabel buyWindowLabel;
	public UISprite buyItemSign;
	
	public TweenAlpha windowBgAction;
	
	public GameObject equipButton;
	public Transform equipState;
	private TweenScale equipAction;
	private TweenScale[] windowScaleActions;
	
	/// <summary>
	/// Global car ID across all kinds, while the three per-kind indices remember the last button
	/// picked in each kind so switching kinds returns to it.
	/// </summary>
	private int currentShowCarID;
	int curSportCarIndex;
	int curPoliceCarIndex;
	int curOffRoadCarIndex;
	
	CarKind currentCarKind;
	int currentShowCarIndex;
	int currentShowWeaponKind;

	PageKind currentPage;
	
	/// <summary>
	/// One list per select button holding the UIWidget of each direct child, so colour changes can
	/// reach the children as well as the button itself.
	/// </summary>
	List<List<UIWidget>> buttonMaterailContain;
	
	void Awake()
	{
		// Upgrade, back and kind buttons are wired once here; the buy window buttons are rewired
		// on every OnEnable.
		UIEventListener.Get(upgradeButton).onClick = UpgradeButtonClick;
		
		UIEventListener.Get(backButton).onClick = BackButtonClick;
		
		UIEventListener.Get(PoliceCarButton).onClick = PoliceCarButtonClick;
		UIEventListener.Get(SportCarButton).onClick = SportsCarButtonClick;
		UIEventListener.Get(OffRoadCarButton).onClick = Off_RoadCarButtonClick;
		UIEventListener.Get(weaponButton).onClick = WeaponButtonClick;
		UIEventListener.Get(carButton).onClick = CarButtonClick;
		
		UIEventListener.Get(MoneyButton).onClick = MoneyButtonClick;
		UIEventListener.Get(equipButton).onClick = EquipButtonClick;
		
		
		// Tutorial part two starts by pointing at the upgrade button and lifting it above the
		// tutorial backdrop.
		if (Settings.isNeedTutuorPartTwo())
		{
			tutorFinger.enabled = true;
			addTutorBg2(upgradeButton);
		}
		
		
		equipAction = equipState.GetComponent<TweenScale>();
		
		buttonMaterailContain = new List<List<UIWidget>>();
		for(int i=0,max=selectButtons.Count; i<max; ++i)
		{
			// GetNoClickSound with += adds this handler without the default click sound; each
			// button's children are collected below for setSelectButtonColor.
			UIEventListener.GetNoClickSound(selectButtons[i]).onClick += selectButtonsClick;
			List<UIWidget> childWidgets = new List<UIWidget>();
			Transform trans = selectButtons[i].transform;
			for(int j=0,jMax=trans.GetChildCount(); j<jMax; ++j)
			{
				childWidgets.Add(trans.GetChild(j).GetComponent<UIWidget>());
			}
			buttonMaterailContain.Add(childWidgets);
		}
		
		WUWManager = weaponUpgradeWindow.GetComponent<WeaponUpgradeWindowmanager>();
		CUWManager = carUpgradeWindow.GetComponent<CarUpgradeWindowManager>();
		windowScaleActions = buyWindow.GetComponents<TweenScale>();
		moneyAction = new MoneyActionManager(moneyLabel,medalLabel,upgradeLabel,null,null);
	
		buyLabelStr = new StringBuilder();
		
		// Read before any bar width is changed, so it is the unscaled full width.
		MaxProcessLenth = Attributions[0].width;
	}

	// Use this for initialization
	void Start () 
	{
		
	}
	
	void OnEnable()
	{
		
		UIEventListener.Get(buyWindowButtonYes).onClick = BuyWindowButtonYesClick;
		UIEventListener.Get(buyWindowButtonNo).onClick = BuyWindowButtonNoClick;
		
		currentPage = PageKind.car;
		
		// When GameState's jumpScreenKind equals 5 the screen is rebuilt from GameState's car
		// kind, and the field is set to -1 so later enables skip the rebuild.
		if(GameState.Instance.jumpScreenKind == 5)
		{
			init();
			GameState.Instance.jumpScreenKind = -1;
		}
		// Resets the remembered previous selection so the next initPreSelectButtonState tweens
		// from this button.
		initSelectButtonState(currentShowCarIndex);
		initAction();
		moneyAction.init();
		flushCarButtonStates();
		
		GameState.Instance.ScreenKind = ScreenKind.UpgradeScreen;
	}
	// Update is called once per frame
	void Update () 
	{
		updateTouchBack();
		
		moneyAction.update();
	}
	
	/// <summary>
	/// Escape is ignored during tutorial part two and while screenManager is locked; otherwise it
	/// closes only the buy window or the screen itself, depending on the top of the window stack.
	/// </summary>
	void updateTouchBack()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			if (Settings.isNeedTutuorPartTwo())
			{
				return;
			}
			
			WindowKind top = screenManager.winStackPeek();
			
			if(!screenManager.getIsLocked())
			{
				if(top == WindowKind.upgradeScreen)
				{
					BackButtonClick(backButton);
				}
				else if(top == WindowKind.buyWindow)
				{
					BuyWindowButtonNoClick(buyWindowButtonNo);
				}
			}	
		}	
	}
	
	public void addTutorPartTwoStep2()
	{
		addTutorBg2(weaponButton);
		tutorFingerWeapon.enabled = true;
	}
	
	/// <summary>
	/// Shows TutorBg2 at the origin and raises every widget under the button by 200 depth so the
	/// button draws above the backdrop.
	/// </summary>
	void addTutorBg2(GameObject button)
	{
		TutorBg2.enabled = true;
		TutorBg2.transform.localPosition = Vector3.zero;
		UIWidget[] widgets = button.GetComponentsInChildren<UIWidget>();
		
		for (int i = 0, max = widgets.Length; i < max; i++)
		{
			widgets[i].depth += 200;
		}
	}
	
	/// <summary>
	/// Lowers each widget by 200 but stops at the first one whose depth is below 150, taking it as
	/// not raised; earlier widgets in the array are still lowered, e.g. depths 210 and 5 become 10
	/// and 5.
	/// </summary>
	void removeTutorBg(GameObject button)
	{
		UIWidget[] widgets = button.GetComponentsInChildren<UIWidget>();
		
		for (int i = 0, max = widgets.Length; i < max; i++)
		{
			if (widgets[i].depth < 150)
			{
				return;
			}
			
			widgets[i].depth -= 200;
		}
	}
	
	void removeTutorBg2()
	{
		TutorBg2.enabled = false;
		// Moved 1000 units up as well as disabled, which takes it off the visible area.
		TutorBg2.transform.localPosition = Vector3.up * 1000;
	}
	
	/// <summary>
	/// Fits the clip width to an 800-wide layout at 480 height. For 800x600 the ratio 0.75 is at
	/// least 0.6, so wide stays 800 and PanelZ is 640; for 1280x720 the ratio 0.5625 is lower, so
	/// wide is 1280*480/720 = 853.3 and PanelZ is 693.3.
	/// </summary>
	void initScrollPanel()
	{
		if(PanelZ < 0)
		{
			float wide = 800;
			if(Screen.height * 1f / Screen.width >= 480f / 800f)
			{
			
			}
			else
			{
				wide = Screen.width * 480f /Screen.height;
			}
			
			PanelZ = wide - 160;
			PanelW = 90/ transform.localScale.z;
		}
	}
	
	/// <summary>
	/// Full-screen mode, used when the item is fully upgraded, hides the upgrade button, widens the
	/// clip to 800 and anchors the list at 400. The normal mode restores width PanelZ and anchor
	/// 320. The EPS checks keep the clip region unchanged when it already has the right width.
	/// </summary>
	void setScrollSize(bool fullScreen)
	{
	
		initScrollPanel();
		if(fullScreen)
		{
			if(scrollPanel.baseClipRegion.z < 800f - MyMathf.EPS)
			{
				scrollPanel.baseClipRegion = new Vector4(0, 0, 800, PanelW);
			}
			upgradeButton.SetActiveRecursively(false);
			scrollFather.leftAnchor.absolute = 400;
			scrollPanel.hasChanged = true;
		}
		else if(!fullScreen)
		{
			if(scrollPanel.baseClipRegion.z > 800f - MyMathf.EPS)
			{
				scrollPanel.baseClipRegion = new Vector4(0, 0, PanelZ, PanelW);
			}
			upgradeButton.SetActiveRecursively(true);
			scrollFather.leftAnchor.absolute = 320;
			scrollPanel.hasChanged = true;
		}		
	}
	
	
	void initAction()
	{
		// Restarts every jump tween from its start so the intro animation plays on each enable.
		for(int i=0,max=jumpAction.Count; i<max; ++i)
		{
			jumpAction[i].enabled = true;
			jumpAction[i].ResetToBeginning();
		}
	}
	
	/// <summary>
	/// Moves the car and weapon view to GameState's car kind, then builds the page for that value
	/// as a car ID.
	/// </summary>
	public void init()
	{
		carWeaponManager.changeToMainScreen(GameState.Instance.CarKind);
		init(GameState.Instance.CarKind);
		if(GameState.Instance.isNeedFailTutor)
		{
			tutorFinger.enabled = true;
		}
	}
	
	/// <summary>
	/// Order matters: initCarKind sets how many buttons are active before initCarInfo and
	/// gotoCarPage fill them, and windows are hidden before the equip sign and upgrade button
	/// states are set.
	/// </summary>
	public void init(int curShowCarId)
	{
		currentPage = PageKind.car;
	
		initCarKind(carWeaponManager.getCarKind(curShowCarId));
		
		initCarInfo(curShowCarId);
		gotoCarPage();
		
		initWindows();
		
		initEquipSignState();
		
		flushUpgradeButtonState(curShowCarId);
	}
	
	/// <summary>
	/// Besides colouring, records the index and kind that initPreSelectButtonState and initCarInfo
	/// later treat as the previous selection.
	/// </summary>
	void initSelectButtonState(int index)
	{
		preSelectButtonIndex = index;
		preCarKind = currentCarKind;
		for(int i=0;i<selectButtons.Count ;i++)
		{
			if(i == index)
			{
				setSelectButtonColor(i,Color.white);
			}
			else
			{
				setSelectButtonColor(i,Color.gray);
			}
		}
	}
	
	void setSelectButtonColor(int index,Color color)
	{
		selectButtons[index].GetComponent<UIWidget>().color = color;
		for(int j=0; j<buttonMaterailContain[index].Count; ++j)
		{
			buttonMaterailContain[index][j].color = color;
		}
	}
	
	int preSelectButtonIndex;
	CarKind preCarKind;
	/// <summary>
	/// Tweens the new button to white and the previous one to gray, and sets their child widgets at
	/// once. The early return means reselecting the same index changes nothing. When the previous
	/// item is bought and isShowPreState is true, its carSuos sprite and price label are hidden.
	/// </summary>
	void initPreSelectButtonState(int curIndex,bool isPreButtonBought,bool isShowPreState)
	{
		if(preSelectButtonIndex == curIndex)
		{
			return;
		}
		
		TweenColor.Begin(selectButtons[curIndex],0.2f,Color.white);
		TweenColor.Begin(selectButtons[preSelectButtonIndex],0.1f,Color.gray);
		if(isPreButtonBought && isShowPreState)
		{
			carSuos[preSelectButtonIndex].enabled = false;
			carNameLabels[preSelectButtonIndex].enabled = false;
		}
		
		for(int j=0; j<buttonMaterailContain[curIndex].Count; ++j)
		{
			buttonMaterailContain[curIndex][j].color = Color.white;
		}
		for(int j=0; j<buttonMaterailContain[preSelectButtonIndex].Count; ++j)
		{
			buttonMaterailContain[preSelectButtonIndex][j].color = Color.gray;
		}
		
		
		preSelectButtonIndex = curIndex;
		preCarKind = currentCarKind;
	}
	
	void initWindows()
	{
		weaponUpgradeWindow.SetActiveRecursively(false);
		carUpgradeWindow.SetActiveRecursively(false);
		
		buyWindowPanel.SetActiveRecursively(false);
	}
	
	/// <summary>
	/// Splits a global car ID into kind and index, with police IDs first, then sports, then
	/// off-road; e.g. ID POLICECARNUM + SPORTCARNUM + 1 maps to off-road index 1.
	/// </summary>
	void initCurShowCarId(int carId)
	{
		if(carId >= GlobalDefine.POLICECARNUM + GlobalDefine.SPORTCARNUM)
		{
			currentCarKind = CarKind.offRoadCar;
			currentShowCarIndex = carId - GlobalDefine.POLICECARNUM - GlobalDefine.SPORTCARNUM;
			curOffRoadCarIndex = currentShowCarIndex;
		}
		else if(carId >= GlobalDefine.POLICECARNUM)
		{
			currentCarKind = CarKind.sportsCar;
			currentShowCarIndex = carId - GlobalDefine.POLICECARNUM;
			curSportCarIndex = currentShowCarIndex;
		}
		else
		{	
			currentCarKind = CarKind.policeCar;
			currentShowCarIndex = carId;
			curPoliceCarIndex = currentShowCarIndex;
		}
	}
	
	/// <summary>
	/// The selected kind button fades to white over 0.2 s and the other two to gray over 0.1 s.
	/// </summary>
	void initCurSHowCarKind(CarKind currentCarKind)
	{
		if(currentCarKind == CarKind.offRoadCar)
		{
			TweenColor.Begin(PoliceCarButton,0.1f,Color.gray);
			TweenColor.Begin(SportCarButton,0.1f,Color.gray);
			TweenColor.Begin(OffRoadCarButton,0.2f,Color.white);
		}
		else if(currentCarKind == CarKind.sportsCar)
		{
			TweenColor.Begin(PoliceCarButton,0.1f,Color.gray);
			TweenColor.Begin(SportCarButton,0.2f,Color.white);
			TweenColor.Begin(OffRoadCarButton,0.1f,Color.gray);
		}
		else
		{
			TweenColor.Begin(PoliceCarButton,0.2f,Color.white);
			TweenColor.Begin(SportCarButton,0.1f,Color.gray);
			TweenColor.Begin(OffRoadCarButton,0.1f,Color.gray);
		}
	}
	
	/// <summary>
	/// Refreshes the max-level sign of the current car's button before redrawing its info.
	/// </summary>
	public bool initCarInfo()
	{
		flushMaxLevelSign(currentShowCarID,currentShowCarIndex);
		return initCarInfo(currentShowCarID);
	}
	
	void flushMaxLevelSign(int ID,int index)
	{
		if(isFullLevel(ID))
		{
			// Only the index is bounds-checked; an index past maxSign leaves all signs unchanged.
			if(index < maxSign.Count)
				maxSign[index].enabled = true;
		}
		else
		{
			if(index < maxSign.Count)
			maxSign[index].enabled = false;
		}
	}
	
	public void flushMaxLevelSign()
	{
		// Uses the weapon kind as both ID and button index; isFullLevel reads it as a weapon only
		// while currentPage is weapon.
		flushMaxLevelSign(currentShowWeaponKind,currentShowWeaponKind);
	}
	
	bool initCarInfo(int carId)
	{
		
		currentShowCarID = carId;
		CarInfo carInfo = GameData.getCarInfo(currentShowCarID);
		if(carInfo == null)
		{
			Debug.LogError("no such currentShowCarKind!");
			return false;
		}
		
		initCurShowCarId(currentShowCarID);
		
		// Within the same kind, this is the ID of the previously selected button; across kinds it
		// is 0, and isShowPreState is false then, so that car's bought flag does not hide
		// anything.
		int preCarID;
		if(preCarKind == currentCarKind)
		{
			preCarID = carWeaponManager.getCarId(preSelectButtonIndex,currentCarKind);
		}
		else
		{
			preCarID = 0;
		}
		
		
		initPreSelectButtonState(currentShowCarIndex,Settings.getCarGradeInfo(preCarID).isBought,
			preCarKind == currentCarKind);
		
		preCarKind = currentCarKind;
		
		initCurSHowCarKind(currentCarKind);
		
		setStartLabel(Settings.carGradeInfo[currentShowCarID].isBought,true);
		CarAttribution carAttribution = AttributionInfo.carAttributions[currentShowCarID];
		CarAttribution maxCarAttribution = GameData.getmaxCarAttribution();
		// E.g. speed 30 against a global maximum of 60 with a 131 px bar gives (int)65.5 = 65 px.
		Attributions[0].width = (int) (carAttribution.maxSpeed / maxCarAttribution.maxSpeed * MaxProcessLenth);
		Attributions[4].width = (int) (carInfo.speed / maxCarAttribution.maxSpeed  * MaxProcessLenth);
		atrributionInfo[0].text = carInfo.speed.ToString("f0") + "m/s";
	
		// Acceleration time is inverted, with the maximum divided by the car's value, so a shorter
		// time gives a longer bar; e.g. a maximum of 2 s against a car's 4 s fills half the bar.
		Attributions[1].width = (int) (maxCarAttribution.maxAcTime / carAttribution.maxAcTime * MaxProcessLenth);
		Attributions[5].width = (int) (maxCarAttribution.maxAcTime / carInfo.AcTime * MaxProcessLenth);
		atrributionInfo[1].text = carInfo.AcTime.ToString("f1") + "s";
		
		Attributions[2].width = (int) (carAttribution.maxHP / maxCarAttribution.maxHP * MaxProcessLenth);
		Attributions[6].width = (int) (carInfo.HP / maxCarAttribution.maxHP * MaxProcessLenth);
		atrributionInfo[2].text = carInfo.HP + "";
			
		Attributions[3].width = (int) (carAttribution.maxAtkDamage / maxCarAttribution.maxAtkDamage * MaxProcessLenth);
		Attributions[7].width = (int) (carInfo.AtkDamage / maxCarAttribution.maxAtkDamage * MaxProcessLenth);
		atrributionInfo[3].text = carInfo.AtkDamage.ToString("f0");
		
		
		initSignState(PageKind.car);
		
		
		carLevel.text = carAttribution.carLevel.ToString();
		
		return true;
	}
	
	/// <summary>
	/// Redraws the bars for currentShowWeaponKind; it returns false, and leaves the bars as they
	/// were, when GameData has no info for that kind.
	/// </summary>
	public bool initWeaponInfo()
	{
		WeaponInfo weaponInfo = GameData.getWeaponInfo(currentShowWeaponKind);
		if(weaponInfo == null)
		{
			Debug.LogError("no such currentShowWeaponKind!");
			return false;
		}
		
		// A weapon level of 0 or more counts as bought, so the previous button is hidden only for
		// a bought weapon.
		initPreSelectButtonState(currentShowWeaponKind,Settings.weaponLevel[preSelectButtonIndex] >= 0,true);
		
		WeaponAttribution weaponAttribution = AttributionInfo.weaponAttributions[currentShowWeaponKind];
		WeaponInfo maxWeaponInfo = GameData.getmaxWeaponInfo();
		
		// Damage bars of weapon kinds 0 and 1 are stretched by 10 and all others by 1.
		int buffNum = 10;
		if(currentShowWeaponKind < 2)
		{
			buffNum = 10;
		}
		else
		{
			buffNum = 1;
		}
		Attributions[0].width = (int) (weaponAttribution.getMaxAtkDamage() * 1f / maxWeaponInfo.attackDamage * MaxProcessLenth * buffNum);
		float curDamage = weaponInfo.attackDamage;
		// Odd weapon kinds show twice their base damage, both in the bar and the label; e.g. base
		// 5 with a maximum of 100 and buffNum 10 gives 10/100*131*10 = 131 px.
		if(currentShowWeaponKind % 2 == 1) curDamage *= 2;
		Attributions[4].width = (int) (curDamage * 1f / maxWeaponInfo.attackDamage * MaxProcessLenth * buffNum);
		atrributionInfo[0].text = curDamage.ToString("f0");
		
		Attributions[1].width =(int) (weaponAttribution.getMaxShootDistance() * 1f / maxWeaponInfo.shootDistance  * MaxProcessLenth);
		Attributions[5].width =(int) (weaponInfo.shootDistance  * 1f / maxWeaponInfo.shootDistance * MaxProcessLenth);
		atrributionInfo[1].text =weaponInfo.shootDistance.ToString("f1") + "m";
		
		Attributions[2].width = (int) (weaponAttribution.getMaxDamageRange() * 1f / maxWeaponInfo.damageRange  * MaxProcessLenth);
		Attributions[6].width = (int) (weaponInfo.damageRange* 1f / maxWeaponInfo.damageRange * MaxProcessLenth);
		atrributionInfo[2].text = weaponInfo.damageRange.ToString("f1") + "m";
		// Range bars are hidden when the value is zero, since such a weapon has no damage range to
		// show.
		if(weaponAttribution.getMaxDamageRange() != 0)
		{
			Attributions[2].enabled = true;
		}
		else{
			Attributions[2].enabled = false;
		}
		if(weaponInfo.damageRange != 0)
		{
			Attributions[6].enabled = true;
		}
		else{
			Attributions[6].enabled = false;
		}
		
		Attributions[3].width = (int) (weaponAttribution.getMaxClipCnt()* 1f / maxWeaponInfo.clipCnt  * MaxProcessLenth);
		Attributions[7].width =(int) (weaponInfo.clipCnt * 1f / maxWeaponInfo.clipCnt  * MaxProcessLenth);
		atrributionInfo[3].text = weaponInfo.clipCnt + "";
		
		initSignState(PageKind.weapon);
		
		return true;
	}
	
	/// <summary>
	/// On the weapon page the equip marker is moved under the equipped weapon's button with reset
	/// position and scale, and its tween is stopped so it appears without animation; on the car
	/// page it is hidden.
	/// </summary>
	void initEquipSignState()
	{
		if(currentPage == PageKind.car)
		{
			if(equipState.gameObject.active)
			{
				equipState.gameObject.SetActiveRecursively(false);
			}	
		}
		else
		{
			equipState.gameObject.SetActiveRecursively(true);
			equipState.parent = selectButtons[Settings.geteEquipWeapon()].transform;
			equipState.localPosition = Vector3.zero;
			equipState.localScale = Vector3.one;
			equipAction.enabled = false;
		}
		flushEquipButtonState();
	}
	
	void initSignState(PageKind pageKind)
	{
		if(pageKind == PageKind.weapon)
		{
			for(int i=0,max=AttributionSigns.Count; i<max; ++i)
			{
				AttributionSigns[i].spriteName = weaponAttrNames[i];
			}
		}
		else 
		{
			for(int i=0,max=AttributionSigns.Count; i<max; ++i)
			{
				AttributionSigns[i].spriteName = carAttrNames[i];
			}
		}
		
		for(int i=0,max=AttributionSigns.Count; i<max; ++i)
		{
			AttributionSigns[i].MakePixelPerfect();
		}
	}
	
	int curShowCarCnt = 0;
	
	/// <summary>
	/// Activates the first cnt select buttons, deactivates the rest and names their sprites prefix
	/// plus a 1-based number, e.g. "J1" to "J3" for three police cars; cnt must not exceed
	/// selectButtons.Count.
	/// </summary>
	void initScrollLenth(int cnt, string prefix)
	{
		curShowCarCnt = cnt;
		for(int i=0; i<cnt; ++i)
        {
          	selectButtons[i].SetActiveRecursively(true);
        }
		for(int i=cnt,max=selectButtons.Count; i<max; ++i)
        {
			selectButtons[i].SetActiveRecursively(false);
        }
		for(int i=0; i<cnt; ++i)
		{
			selectButtonsSprite[i].spriteName = prefix + (i + 1);
			selectButtonsSprite[i].MakePixelPerfect();
		}
	}
	
	void initCarKind(CarKind carKind)
	{
		if(carKind == CarKind.policeCar)
		{
			initScrollLenth(GlobalDefine.POLICECARNUM,"J");
		}
		else if(carKind == CarKind.sportsCar)
		{
			initScrollLenth(GlobalDefine.SPORTCARNUM,"F");
		}
		else
		{
			initScrollLenth(GlobalDefine.OFFROADCARNUM,"T");
		}
		
		scrollView.Press(false);
	}
	
	void initWeaponKind()
	{
		// Weapons always use six buttons, sprites "W1" to "W6".
		initScrollLenth(6,"W");
		
		scrollView.Press(false);
	}
	
	/// <summary>
	/// A weapon is full at WEAPONMAXUPGRADETIME levels; a car is full only when every part reaches
	/// MaxCarPartUpgradeLevel, returning false at the first part below it.
	/// </summary>
	bool isFullLevel(int id)
	{
		if(currentPage == PageKind.weapon)
		{
			if(Settings.weaponLevel[id] >= GlobalDefine.WEAPONMAXUPGRADETIME)
			{
				return true;
			}
			return false;
		}		
		
		CarGradeInfo carGradeInfo = Settings.getCarGradeInfo(id);
		for(int j=0; j<(int)CarPartType.CarPartCnt; j++)
		{
			if(carGradeInfo.getCarUpgradeLevel(j) < GlobalDefine.MaxCarPartUpgradeLevel)
			{
				return false;
			}
		}	
		return true;
	}
	
	/// <summary>
	/// Fully upgraded items get the wide list with no upgrade button, since nothing remains to buy
	/// or upgrade.
	/// </summary>
	void flushUpgradeButtonState(int carId)
	{
		if(isFullLevel(carId))
		{
			setScrollSize(true);
		}
		else
		{
			setScrollSize(false);
		}
		
	}
	
	/// <summary>
	/// Names match the sprite prefixes used by initCarKind, so the buy window shows the same
	/// picture as the button.
	/// </summary>
	string getCarSignName(CarKind carKind, int index)
	{
		if(carKind == CarKind.policeCar)
		{
			return "J" + (index + 1);	
		}
		else if(carKind == CarKind.sportsCar)
		{
			return "F" + (index + 1);
		}
		else 
		{
			return "T" + (index + 1);
		}
	}
	
	string getWeaponSignName(int index)
	{
		return "W" + (index + 1);
	}

	/// <summary>
	/// Sound, model change and labels are skipped when the weapon info is missing.
	/// </summary>
	bool changeToWeapon(int index)
	{
		currentShowWeaponKind = index;
		if(!initWeaponInfo())
		{
			return false;
		}
        AudioManager.instance.play(AudioManager.AUDIO_TYPE.UI_changeweapon);
		carWeaponManager.changeToWeaPon(index);
		flushEquipButtonState();
		setStartLabel(Settings.weaponLevel[currentShowWeaponKind] >= 0,false);
		return true;
	}
	
	/// <summary>
	/// The equip button shows only on the weapon page, for a bought weapon that is not already
	/// equipped.
	/// </summary>
	void flushEquipButtonState()
	{
		if(currentPage == PageKind.weapon)
		{
			if(Settings.weaponLevel[currentShowWeaponKind] >= 0)
			{
				equipButton.SetActiveRecursively(true);
				if(currentShowWeaponKind != Settings.geteEquipWeapon())
				{
					setEquiButtonShow(true);
				}
				else
				{
					setEquiButtonShow(false);
				}
			}
			else
			{
				equipButton.SetActiveRecursively(false);
			}	
		}
		else
		{
			equipButton.SetActiveRecursively(false);
		}
		
	}
	
	/// <summary>
	/// A bought item gets the upgrade sign and "Upgrade" text; one not yet bought gets the buy sign
	/// and "Buy".
	/// </summary>
	void setStartLabel(bool isStart,bool isCarPage)
	{
		if(isStart)
		{
			BuySign.enabled = false;
			UpgradeSign.enabled = true;
			BuyButtonLabel.text = "Upgrade";
		}
		else
		{
			BuySign.enabled = true;
			UpgradeSign.enabled = false;
			BuyButtonLabel.text = "Buy";
		}
	}

	/// <summary>
	/// The ID is derived from the button index and kind, then the info, sound, 3D view and
	/// upgrade-button layout follow; a missing car info stops before any of them.
	/// </summary>
	bool changeToCar(int index,CarKind carKind)
	{
		currentShowCarID = carWeaponManager.getCarId(index,carKind);
		if(!initCarInfo(currentShowCarID))
		{
			return false;
		}
        AudioManager.instance.play(AudioManager.AUDIO_TYPE.UI_changecar);
		
		currentCarKind = carKind;
		carWeaponManager.changeToCar(index,carKind);
		flushUpgradeButtonState(currentShowCarID);
		return true;
	}
	
	void changeToCarKind(CarKind carKind)
	{
		initCarKind(carKind);
	}

	/// <summary>
	/// Switching to the page already shown does nothing, so repeated tab clicks don't restart
	/// camera moves.
	/// </summary>
	void gotoPage(PageKind index)
	{
		if(currentPage == index)
		{
			return ;
		}
		currentPage = index;
		if(currentPage == PageKind.car)
		{
			gotoCarPage();
		}
		else if(currentPage == PageKind.weapon)
		{
			gotoWeaponPage();
		}
		
		initEquipSignState();
	}
	
	/// <summary>
	/// Redraws the info before relayouting the buttons, then refreshes lock signs, the start label
	/// and the upgrade button from the current weapon.
	/// </summary>
	void gotoWeaponPage()
	{
		animotionManager.PlayWeaponAnimotion(1);
		carWeaponManager.startCameraAction(- 2);
		initWeaponInfo();
		initWeaponKind();
		flushWeaponButtonStates();
		setStartLabel(Settings.weaponLevel[currentShowWeaponKind] >= 0, false);
		
		flushUpgradeButtonState(currentShowWeaponKind);
	}
	
	void gotoCarPage()
	{
		carWeaponManager.startCameraAction(2);
		animotionManager.PlayUpgradeAnimotion(1);
		
		initCarInfo(currentShowCarID);
		initCarKind(currentCarKind);
		
		
		flushCarButtonStates();
		flushUpgradeButtonState(currentShowCarID);
	}
	
	/// <summary>
	/// Returns false for an item not yet bought, which UpgradeButtonClick uses to offer the buy
	/// window instead; otherwise it pushes the matching upgrade window and hides the background UI.
	/// </summary>
	bool gotoUpgradePage(PageKind pageKind)
	{
		if(pageKind == PageKind.car)
		{
			if(!Settings.getCarGradeInfo(currentShowCarID).isBought)
			{
				return false;
			}
			screenManager.addWinStatk(WindowKind.carUpgradeWindow);
			carUpgradeWindow.SetActiveRecursively(true);
			CUWManager.init(currentShowCarID);
			animotionManager.setUpgradeBgUIVisible(false);
		}
		else
		{
			if(Settings.weaponLevel[currentShowWeaponKind] < 0)
			{
				return false;
			}
			
			screenManager.addWinStatk(WindowKind.weaponUpgradeWindow);
			weaponUpgradeWindow.SetActiveRecursively(true);
			
			WUWManager.init(currentShowWeaponKind);
			animotionManager.setUpgradeBgUIVisible(false);
		}
		return true;		
	}


	StringBuilder buyLabelStr;
	/// <summary>
	/// Pushes the buy window, restarts its background and scale tweens and reuses one
	/// StringBuilder; e.g. cost 500 gives "COST $500 TO BUY IT ?".
	/// </summary>
	void showBuyWindow(int cost,string name)
	{
		screenManager.addWinStatk(WindowKind.buyWindow);
		buyWindowPanel.SetActiveRecursively(true);
		windowBgAction.enabled = true;
		windowBgAction.ResetToBeginning();
		
		for(int i=0,max=windowScaleActions.Length; i<max; ++i)
		{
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
	
	/// <summary>
	/// curShowCarCnt is set by kind here, so carNameLabels, carSuos and maxSign are read only for
	/// the active buttons.
	/// </summary>
	void flushCarButtonStates()
	{
		if(currentCarKind == CarKind.policeCar)
		{
			curShowCarCnt = GlobalDefine.POLICECARNUM;
		}
		else if(currentCarKind == CarKind.sportsCar)
		{
			curShowCarCnt = GlobalDefine.SPORTCARNUM;
		}
		else
		{
			curShowCarCnt = GlobalDefine.OFFROADCARNUM;
		}
		
		for(int i=0; i< curShowCarCnt; i++)
		{
			flushCarButtonState(i);
		}
	}
	
	void flushCarButtonState(int i)
	{
		int id = carWeaponManager.getCarId(i,currentCarKind);
	
		flushMaxLevelSign(id,i);
		
		// Alpha is reset to 1 because addSuoDisapearAction fades these widgets to 0 after a
		// purchase.
		carNameLabels[i].alpha = 1f;
		carSuos[i].alpha = 1f;
		
		// Bought cars hide the carSuos sprite and price; others show the price from
		// AttributionInfo.
		if(Settings.carGradeInfo[id].isBought)
		{
			carNameLabels[i].enabled = false;
		}
		else
		{
			carNameLabels[i].enabled = true;
			carNameLabels[i].text = "$" + AttributionInfo.carAttributions[id].price;
		}
		carSuos[i].enabled = !Settings.carGradeInfo[id].isBought;
	}
	
	void flushWeaponButtonStates()
	{
		// Loops over every entry of Settings.weaponLevel, so carSuos and carNameLabels need at
		// least that many entries.
		for(int i=0; i< Settings.weaponLevel.Length; i++)
		{
			flushWeaponButtonState(i);
		}
	}
	
	void flushWeaponButtonState(int i)
	{
		flushMaxLevelSign(i,i);
		// A negative level marks a weapon not yet bought, which shows the carSuos sprite and its
		// price.
		carSuos[i].enabled = Settings.weaponLevel[i] < 0;
		carNameLabels[i].alpha = 1f;
		carSuos[i].alpha = 1f;
		if(carSuos[i].enabled)
		{
			carNameLabels[i].text= "$" + AttributionInfo.weaponAttributions[i].price;
			carNameLabels[i].enabled = true;
		}
		else
		{
			carNameLabels[i].enabled = false;
		}
	}
	
	public void gotoMoneyPanel()
	{
		MoneyPanel.SetActiveRecursively(true);
		screenManager.addWinStatk(WindowKind.moneyWindow);
		
	}
	
	/// <summary>
	/// Fades the carSuos sprite and price label out over 0.8 s after a purchase and switches the
	/// main button to upgrade.
	/// </summary>
	void addSuoDisapearAction(int index)
	{
        AudioManager.instance.play(AudioManager.AUDIO_TYPE.UI_unlock);
		TweenAlpha.Begin(carSuos[index].gameObject, 0.8f, 0.0F);
		TweenAlpha.Begin(carNameLabels[index].gameObject, 0.8f, 0.0F);
		setStartLabel(true, PageKind.car == currentPage);
	}
	
	void setEquiButtonShow(bool isShow)
	{
		equipButton.SetActiveRecursively(isShow);
	}
	
	/// <summary>
	/// Created in Awake and driven each frame from Update to animate the money labels.
	/// </summary>
	[HideInInspector]
	public MoneyActionManager moneyAction;

	void WeaponButtonClick(GameObject root)
	{
		gotoPage(PageKind.weapon);
		
		// Tutorial step: after the weapon tab is pressed, the finger and raised depth move from
		// the weapon button to the upgrade button.
		if (tutorFingerWeapon.enabled)
		{
			tutorFingerWeapon.enabled = false;
			removeTutorBg(weaponButton);
			tutorFinger.enabled = true;
			addTutorBg2(upgradeButton);
		}
	}
	
	void CarButtonClick(GameObject root)
	{
		gotoPage(PageKind.car);
	}
	
	void UpgradeButtonClick(GameObject root)
	{
		// When the item is not bought, a car goes straight to the buy window.
		if(!gotoUpgradePage(currentPage))
		{
			if(currentPage == PageKind.car)
			{
				showBuyWindow(AttributionInfo.carAttributions[currentShowCarID].price,
					getCarSignName(currentCarKind,currentShowCarIndex));
			}
			else
			{
				// Odd weapon kinds can be bought only after the even kind before them is fully
				// upgraded; e.g. kind 3 needs weaponLevel[2] at WEAPONMAXUPGRADETIME, otherwise a
				// hint is shown and nothing opens.
				if(currentShowWeaponKind % 2 == 1 && Settings.weaponLevel[currentShowWeaponKind - 1] < GlobalDefine.WEAPONMAXUPGRADETIME)
				{
					if(currentShowWeaponKind == 1) 
					{
						HintWindowManager.Instance.showData("Need Single Machine Gun Full Level!");
					}
					else if(currentShowWeaponKind == 3)
					{
						HintWindowManager.Instance.showData("Need Single Rocket Full Level!");
					}
					else if(currentShowWeaponKind == 5)
					{
						HintWindowManager.Instance.showData("Need Single Guided Missile Full Level!");
					}
					return;
				}
				
				showBuyWindow(AttributionInfo.weaponAttributions[currentShowWeaponKind].price,
					getWeaponSignName(currentShowWeaponKind));
			}
		}
		// The tutorial finger is cleared on any press, whether it opened an upgrade window, the
		// buy window or a hint.
		if (tutorFinger.enabled)
		{
			tutorFinger.enabled = false;
			removeTutorBg(upgradeButton);
		}
	}

	/// <summary>
	/// An open buy window is closed first and the method stops there; otherwise any upgrade window
	/// on top is popped, then the screen itself, and the main screen opens on currentShowCarID.
	/// </summary>
	void BackButtonClick(GameObject root)
	{
		if (Settings.isNeedTutuorPartTwo())
		{
			return;
		}
		
		if(screenManager.winStackPeek() == WindowKind.buyWindow)
		{
			BuyWindowButtonNoClick(buyWindowButtonNo);			
			return;
		}
		
		if(screenManager.winStackPeek() == WindowKind.carUpgradeWindow)
		{
			screenManager.PopStack(WindowKind.carUpgradeWindow);
		}
		if(screenManager.winStackPeek() == WindowKind.weaponUpgradeWindow)
		{
			screenManager.PopStack(WindowKind.weaponUpgradeWindow);
		}
		GameState.Instance.ScreenKind = ScreenKind.MainScreen;
		carWeaponManager.startCameraAction(1);
		screenManager.PopStack(WindowKind.upgradeScreen);
		gameObject.SetActiveRecursively(false);
		
		mainScreen.SetActiveRecursively(true);
		MainScreenManager.Init(currentShowCarID);
	}
	
	void BuyWindowButtonNoClick(GameObject root)
	{
		screenManager.PopStack(WindowKind.buyWindow);
		buyWindowPanel.SetActiveRecursively(false);
	}
	
	/// <summary>
	/// Plays the equip tween, moves the marker under the current weapon button, hides the equip
	/// button and stores the choice; curBoughtWeaponId is reset to -1 once that weapon is equipped.
	/// </summary>
	void EquipButtonClick(GameObject obj)
	{
		equipAction.enabled = true;
		equipAction.ResetToBeginning();
		equipState.transform.parent = selectButtons[currentShowWeaponKind].transform;
		equipState.transform.localPosition = Vector3.zero;
		setEquiButtonShow(false);
        AudioManager.instance.play(AudioManager.AUDIO_TYPE.UI_equipweapon);
		Settings.setEquipWeapon(currentShowWeaponKind);
		if(currentShowWeaponKind == Settings.curBoughtWeaponId)
		{
			Settings.curBoughtWeaponId = -1;
		}
	}
	
	void BuyWindowButtonYesClick(GameObject root)
	{
		if(currentPage == PageKind.car)
		{
			// addCoin with a negative price returns false when the coins fall short; the buy
			// window then stays open and the money panel opens over it.
			if(moneyAction.addCoin(-AttributionInfo.carAttributions[currentShowCarID].price))
			{
				if(!Settings.addCar(currentShowCarID))
				{
					//若是添加失败 那么仍要补充
					moneyAction.addCoin(AttributionInfo.carAttributions[currentShowCarID].price);
				}
				else
				{
					addSuoDisapearAction(currentShowCarIndex);
				}
				screenManager.PopStack(WindowKind.buyWindow);
				buyWindowPanel.SetActiveRecursively(false);
			}
			else
			{
				gotoMoneyPanel();
			}
		}
		else
		{
			if(moneyAction.addCoin(-AttributionInfo.weaponAttributions[currentShowWeaponKind].price))
			{
				if(!Settings.addWeapon(currentShowWeaponKind))
				{
					//若是添加失败 那么仍要补充
					moneyAction.addCoin(AttributionInfo.weaponAttributions[currentShowWeaponKind].price);
				}
				else
				{
					addSuoDisapearAction(currentShowWeaponKind);
					// A newly bought weapon shows its equip button at once.
					setEquiButtonShow(true);
				}
				screenManager.PopStack(WindowKind.buyWindow);
				buyWindowPanel.SetActiveRecursively(false);
			}
			else
			{
				gotoMoneyPanel();
			}
		}
	}

	string buttonName;
	
	/// <summary>
	/// The button index is the last character of the object's name, used as a 0-based position,
	/// e.g. "Item3" gives 3; a name ending in anything but a digit falls back to 0, so only indices
	/// 0 to 9 can be reached.
	/// </summary>
	void selectButtonsClick(GameObject button)
	{
		buttonName = button.name;
		int length = buttonName.Length;
		int index;
		if(!int.TryParse(buttonName.Substring(length-1, 1),out index))
		{
			index = 0;
		}
		if(currentPage == PageKind.car)
		{
			// The per-kind index is stored so that switching back to this kind reselects this
			// button.
			currentShowCarID = carWeaponManager.getCarId(index,currentCarKind);
			changeToCar(index, currentCarKind);
			
			if(currentCarKind == CarKind.policeCar)
			{
				curPoliceCarIndex = index;
			}
			else if(currentCarKind == CarKind.sportsCar)
			{
				curSportCarIndex = index;
			}
			else
			{
				curOffRoadCarIndex = index;
			}
			flushUpgradeButtonState(currentShowCarID);
		}
		else
		{
			
			changeToWeapon(index);
			flushUpgradeButtonState(currentShowWeaponKind);
		}
	}
	
	/// <summary>
	/// Does nothing when police cars are already shown; otherwise it selects the last police index,
	/// relayouts the buttons, refreshes their signs and hides the equip marker. The sports and
	/// off-road handlers below follow the same steps.
	/// </summary>
	void PoliceCarButtonClick(GameObject button)
	{
		if(currentCarKind != CarKind.policeCar)
		{
			changeToCar(curPoliceCarIndex,CarKind.policeCar);
			initCarKind(CarKind.policeCar);
			flushCarButtonStates();
			initEquipSignState();
		}
	}
	
	void SportsCarButtonClick(GameObject button)
	{
		if(currentCarKind != CarKind.sportsCar)
		{
			changeToCar(curSportCarIndex,CarKind.sportsCar);
			initCarKind(CarKind.sportsCar);
			flushCarButtonStates();
			initEquipSignState();
		}
	}
	
	void Off_RoadCarButtonClick(GameObject button)
	{
		if(currentCarKind != CarKind.offRoadCar)
		{
			changeToCar(curOffRoadCarIndex,CarKind.offRoadCar);
			initCarKind(CarKind.offRoadCar);
			flushCarButtonStates();
			initEquipSignState();
		}
	}
	
	void MoneyButtonClick(GameObject button)
	{
		gotoMoneyPanel();
	}
}
