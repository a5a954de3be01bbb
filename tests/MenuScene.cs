using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds what the main scene ("MainScreen") holds, after a start of the program: "UI Root" with the
/// window stack, the garage models, the audio manager, the hint pop-up and the coin flight, the main
/// screen (active) and, inactive until opened, the level select, level, choose-car and garage screens
/// with the garage's upgrade windows, and the store, coin shop, hot sale, daily bonus, achievements,
/// player info, reward video and new-car windows. Build wakes every object at once, as a scene load does.
/// </summary>
public class MenuScene
{
	public UIScreenManager screens;
	public CarWeaponManager cars;
	public HintWindowManager hint;
	public MoneyFlyAction fly;
	public UIMainScreenManager main;
	public UILevelSelectScreenManager levels;
	public UIModelScreenManager modes;
	public UIChooseCarScreenManager choose;
	public UIUpgradeCarScreenManager garage;
	public CarUpgradeWindowManager carWindow;
	public WeaponUpgradeWindowmanager weaponWindow;
	public ToturRewardManager reward;
	public ShopPanelManager shop;
	public MoneyPanelManager money;
	public HotSailScreenManager hotSale;
	public DailyBonusManager daily;
	public AchievePanelManager achieve;
	public PlayerInfoController info;
	public ShowWindowManager show;
	public VideoManager video;
	public VideoGroupManager videoGroup;

	/// <summary>
	/// A start of the program on the progress saved in folder (a new one when null), with the net on or
	/// off, as example/Program.cs does it: frames run until the main scene is asked for. progress then
	/// prepares the saved progress (default: the tutorials done) and the main scene is built.
	/// </summary>
	public static MenuScene Launch(string folder = null, bool net = true, Action progress = null)
	{
		World.ResetStatics(typeof(MoneyPanelManager), typeof(HotSailScreenManager), typeof(VideoManager));
		// A start on the same folder reads only what the game saved there.
		World.Launch(folder ?? World.Fresh(), net: net);
		(progress ?? Tutored)();
		return Build();
	}

	/// <summary>A returning player: the three tutorials done.</summary>
	public static void Tutored()
	{
		Settings.setNoNeetTutorPartOne();
		Settings.setNoNeetTutorPartOneHalf();
		Settings.setNoNeetTutorPartTwo();
	}

	/// <summary>The main scene as it loads; one frame runs.</summary>
	public static MenuScene Build()
	{
		var m = new MenuScene();
		var root = new GameObject("UI Root");
		root.SetActive(false);
		Fill(World.Child(root, "AudioManager").AddComponent<AudioManager>());
		m.screens = World.Child(root, "UIScreenManager").AddComponent<UIScreenManager>();
		m.cars = Fill(World.Child(root, "CarWeaponManager").AddComponent<CarWeaponManager>(), ("carModels", 12), ("weaponModels", 6));
		m.fly = Fill(World.Child(root, "MoneyFlyAction").AddComponent<MoneyFlyAction>(), ("moneys", 1));
		foreach (Type t in new[] { typeof(TweenAlpha), typeof(TweenScale), typeof(TweenPosition) }) m.fly.moneys[0].gameObject.AddComponent(t);
		m.hint = Fill(World.Wire(World.Child(root, "HintWindow").AddComponent<HintWindowManager>(), ("screenManager", m.screens)));
		m.hint.gameObject.AddComponent<TweenScale>();
		var chooseAnim = World.Child(root, "ChooseCarAnimation").AddComponent<CCScreenAnimotionManager>();
		var garageAnim = World.Child(root, "UpgradeAnimation").AddComponent<CCScreenAnimotionManager>();
		m.video = Fill(World.Child(root, "VideoButton").AddComponent<VideoManager>());
		m.main = World.Child(root, "MainScreen").AddComponent<UIMainScreenManager>();

		m.levels = Inactive<UILevelSelectScreenManager>(root, "LevelSelectScreen");
		m.modes = Inactive<UIModelScreenManager>(root, "GameModelSelectScreen");
		m.choose = Inactive<UIChooseCarScreenManager>(root, "ChooseCarScreen");
		m.garage = Inactive<UIUpgradeCarScreenManager>(root, "UpgradeScreen");
		m.carWindow = Inactive<CarUpgradeWindowManager>(root, "CarUpgradeWindow");
		m.weaponWindow = Inactive<WeaponUpgradeWindowmanager>(root, "WeaponUpgradeWindow");
		m.reward = Inactive<ToturRewardManager>(root, "TutorRewardGroup");
		m.show = Inactive<ShowWindowManager>(root, "ShowWindow");
		m.shop = Inactive<ShopPanelManager>(root, "ShopPanel");
		m.money = Inactive<MoneyPanelManager>(root, "MoneyPanel");
		m.hotSale = Inactive<HotSailScreenManager>(root, "HotSailPanel");
		m.daily = Inactive<DailyBonusManager>(root, "DailyBonusPanel");
		m.achieve = Inactive<AchievePanelManager>(root, "AchievePanel");
		m.info = Inactive<PlayerInfoController>(root, "PlayerInfo");
		m.videoGroup = Inactive<VideoGroupManager>(root, "VideoRewardGroup");
		GameObject shop = m.shop.gameObject, moneyPanel = m.money.gameObject;

		World.Wire(m.main, ("carManager", m.cars), ("screenManager", m.screens), ("ShopPanel", shop), ("MoneyPanel", moneyPanel),
			("HotSailPanel", m.hotSale.gameObject), ("DailyBonusPanel", m.daily.gameObject), ("AchievePanel", m.achieve.gameObject), ("playerInfoGroup", m.info.gameObject),
			("levelSelectScreen", m.levels.gameObject), ("upgradeCarScreen", m.garage.gameObject));
		Fill(m.main, ("Attributions", 8), ("atrributionInfo", 4));
		Hide(m.main.TutorBg2, m.main.TutorPanel, m.main.tutorSign, m.main.tutorSignGarage);

		World.Wire(m.levels, ("screenManager", m.screens), ("mainScreen", m.main.gameObject), ("gameModelSelectScreen", m.modes.gameObject), ("MoneyPanel", moneyPanel));
		Fill(m.levels, ("levelButtons", 4), ("LevelLock", 4), ("Points", 4), ("Lines", 4), ("kuosan", 4), ("stageMedalNum", 4));
		for (int i = 0; i < 4; i++)
		{
			m.levels.levelButtons[i].name = "Level" + (i + 1);
			m.levels.levelButtons[i].AddComponent<UITexture>();
			m.levels.Points[i].AddComponent<UISprite>();
		}
		Hide(m.levels.TutorBg);
		World.Wire(m.modes, ("screenManager", m.screens), ("levelSelectScreen", m.levels.gameObject), ("chooseCarScreen", m.choose.gameObject));
		Fill(m.modes, ("levelButtons", Settings.EachChangjingLevelCnt), ("levelLocks", Settings.EachChangjingLevelCnt));

		UIChooseCarScreenManager c = m.choose;
		World.Wire(c, ("screenManager", m.screens), ("carWeaponManager", m.cars), ("gameModelSelectScreen", m.modes.gameObject),
			("ShopPanel", shop), ("MoneyPanel", moneyPanel), ("animotionManager", chooseAnim));
		// Each repair bar sits in a frame widget.
		var bars = new List<UISprite>();
		for (int i = 0; i < 5; i++) bars.Add(World.Child(World.Child(c.gameObject, "fixBar" + i).AddComponent<UIWidget>().gameObject, "fix").AddComponent<UISprite>());
		World.Wire(c, ("fixProcess", bars));
		Fill(c, ("Attributions", 8), ("atrributionInfo", 4), ("selectButtons", 8), ("selectButtonsSprite", 8), ("selectCarNames", 8),
			("AttributionSigns", 4), ("needFixShiningSign", 8), ("carSuos", 8), ("carNameLabels", 8));
		c.equipState.gameObject.AddComponent<TweenScale>();
		PageAnimation(chooseAnim, c.weaponButton, c.carButton);
		Hide(c.TutorBg, c.TutorSign1, c.TutorSign2, c.TutorSign3, c.TutorSign4);

		UIUpgradeCarScreenManager g = m.garage;
		CarUpgradeWindowManager cw = m.carWindow;
		WeaponUpgradeWindowmanager ww = m.weaponWindow;
		World.Wire(g, ("screenManager", m.screens), ("carWeaponManager", m.cars), ("animotionManager", garageAnim), ("mainScreen", m.main.gameObject),
			("MainScreenManager", m.main), ("MoneyPanel", moneyPanel), ("carUpgradeWindow", cw.gameObject), ("weaponUpgradeWindow", ww.gameObject));
		foreach (MonoBehaviour w in new MonoBehaviour[] { cw, ww })
			World.Wire(w, ("screenManager", m.screens), ("ccScreenManager", garageAnim), ("shopPanel", shop), ("upGradeScreenManager", g));
		World.Wire(ww, ("tutorRewardGroup", m.reward.gameObject), ("shopPanelManager", m.shop));
		World.Wire(m.reward, ("upGradeScreenManager", g));
		Fill(g, ("Attributions", 8), ("atrributionInfo", 4), ("AttributionSigns", 4), ("selectButtons", 6), ("selectButtonsSprite", 6),
			("maxSign", 6), ("carSuos", 6), ("carNameLabels", 6));
		foreach (GameObject b in g.selectButtons) b.AddComponent<UISprite>();
		g.equipState.gameObject.AddComponent<TweenScale>();
		PageAnimation(garageAnim, g.weaponButton, g.carButton);
		Fill(cw, ("levelList", 6));
		Fill(ww, ("levelList", 8), ("process", 4), ("processLable", 4), ("plusNumLabel", 4));
		Fill(m.reward);
		foreach (Transform t in new[] { cw.leftPart, cw.rightPart, cw.OrStateSign.transform, cw.UpgradingSign.transform, ww.leftPart, ww.rightPart, ww.OrStateSign.transform, ww.UpgradingSign.transform })
			t.gameObject.AddComponent<TweenPosition>();
		Hide(g.TutorBg2, g.tutorFinger, g.tutorFingerWeapon, cw.TutorBg2, cw.tutorFinger, cw.tutorFingerToolBuy, cw.tutorFingerExit, ww.TutorBg2, ww.tutorFinger);

		// The windows: the new-car pop-up hides with a tween of its own group; the achievement rows come from a prefab.
		Fill(m.show);
		var hide = m.show.ActionPart.gameObject.AddComponent<TweenScale>();
		hide.tweenGroup = 1;
		hide.enabled = false;
		m.show.BlackBg.AddComponent<TweenAlpha>().enabled = false;
		World.Wire(m.shop, ("screenManager", m.screens), ("MoneyPanel", moneyPanel), ("showWindowManager", m.show),
			("notifyActions", new List<UITweener> { World.Child(shop, "RepairNotify").AddComponent<TweenScale>(), World.Child(shop, "UpgradeNotify").AddComponent<TweenScale>() }));
		Fill(m.shop, ("toolButtons", 6), ("toolButtonValue", 6), ("vipButtons", 3), ("vipGiftButtons", 3), ("bagButtons", 3));
		Fill(World.Wire(m.money, ("screenManager", m.screens)), ("moneyButtons", 6), ("moneyButtonValue", 6));
		for (int i = 0; i < 6; i++) m.money.moneyButtons[i].name = "Money" + (i + 1);
		World.Wire(m.hotSale, ("screenManager", m.screens), ("carManager", m.cars), ("MainScreen", m.main.gameObject), ("MoneyPanel", moneyPanel), ("showWindowManager", m.show));
		Fill(m.hotSale, ("Attributions", 8), ("atrributionInfo", 4));
		Fill(World.Wire(m.daily, ("screenManager", m.screens)));
		GameObject row = Host.CreatePrefab("AchieveItem");
		var rowItem = World.Wire(row.AddComponent<AchieveItemManager>(), ("FlashShiningAction", World.Child(row, "Flash").AddComponent<TweenScale>()));
		Fill(rowItem, ("lightStar", 5), ("darkStar", 5));
		Fill(World.Wire(m.achieve, ("ScreenManager", m.screens), ("mainScreenManager", m.main), ("MoneyPanel", moneyPanel), ("achieveItem", row)));
		var inputHint = World.Child(m.info.gameObject, "InputHint").AddComponent<TweenAlpha>();
		inputHint.enabled = false;
		Fill(World.Wire(m.info, ("screenManager", m.screens), ("mInputAction", inputHint)), ("gameDataLabels", 7));
		Fill(World.Wire(m.videoGroup, ("screenManager", m.screens)));
		World.Wire(m.video, ("VideoRewardGroup", m.videoGroup.gameObject));

		root.SetActive(true);
		Host.RunFrame();
		return m;
	}

	/// <summary>Opens the choose-car screen on the level in GameState, as the level screen does on a level's tap.</summary>
	public UIChooseCarScreenManager OpenChooseCar()
	{
		screens.addWinStatk(WindowKind.chooseCarScreen);
		choose.gameObject.SetActive(true);
		Host.RunFrame();
		return choose;
	}

	/// <summary>The back key, pressed for one frame.</summary>
	public static void Escape()
	{
		Host.SetKey(KeyCode.Escape, true);
		Host.RunFrame();
		Host.SetKey(KeyCode.Escape, false);
	}

	/// <summary>A page animation that slides the screen's page buttons and its own parts, each with a tween.</summary>
	static void PageAnimation(CCScreenAnimotionManager anim, GameObject weaponButton, GameObject carButton)
	{
		World.AutoWire(World.Wire(anim, ("weaponButton", weaponButton), ("carButton", carButton)));
		foreach (GameObject g in new[] { weaponButton, carButton, anim.DownUI, anim.CarBody0, anim.CarBody1, anim.CarBody2 }) g.AddComponent<TweenPosition>();
	}

	static T Inactive<T>(GameObject root, string name) where T : Component
	{
		GameObject go = World.Child(root, name);
		go.SetActive(false);
		return go.AddComponent<T>();
	}

	/// <summary>Tutorial signs, hidden until a tutorial shows them.</summary>
	static void Hide(params UIWidget[] signs) { foreach (UIWidget w in signs) w.enabled = false; }

	/// <summary>Fills the inspector fields the scene wires to the object's own parts; lists not sized (tweens among them) are empty.</summary>
	static T Fill<T>(T c, params (string field, int size)[] sizes) where T : Component
	{
		World.AutoWire(c, sizes);
		foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public))
			if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>) && f.GetValue(c) == null)
				f.SetValue(c, Activator.CreateInstance(f.FieldType));
		return c;
	}
}
