using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>Buying, repairs, part and weapon upgrades and their timers, driven through the menus.</summary>
public class EconomyTests
{
	static UIScreenManager screens;
	static CarWeaponManager cars;
	static HintWindowManager hint;
	static ShopPanelManager shop;

	/// <summary>A start of the program as example/Program.cs does it, with saved progress in folder
	/// (a new one when null); the main scene's AudioManager stands here from the start.</summary>
	static void Launch(string folder = null)
	{
		if (folder == null) World.Fresh();
		else { Host.Reset(); PlayerPrefs.folder = folder; }
		World.ResetStatics(World.ProgramStatics);
		screens = null;
		Build<AudioManager>("AudioManager", new (string, object)[0]).gameObject.SetActive(true);
		GameState state = GameState.Instance;
		new GameObject("ReadDataManager").AddComponent<ReadDataManager>();
		Platform platform = Platform.Instance;
	}

	/// <summary>A returning player: tutorials done, coins as given.</summary>
	static void Player(int coins)
	{
		Settings.setNoNeetTutorPartOne();
		Settings.setNoNeetTutorPartOneHalf();
		Settings.setNoNeetTutorPartTwo();
		Settings.addCoinCnt(coins - Settings.getCointCnt());
	}

	static T Build<T>(string name, (string, object)[] wires, params (string, int)[] sizes) where T : MonoBehaviour
	{
		var go = new GameObject(name);
		go.SetActive(false);
		T c = go.AddComponent<T>();
		World.Wire(c, wires);
		World.AutoWire(c, sizes);
		foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public))
			if (f.FieldType.IsGenericType && f.GetValue(c) == null) f.SetValue(c, Activator.CreateInstance(f.FieldType));
		return c;
	}
	static void Tween<T>(params Component[] on) where T : Component { foreach (Component c in on) c.gameObject.AddComponent<T>(); }
	static T Hidden<T>() where T : Component { var go = new GameObject(typeof(T).Name); go.SetActive(false); return go.AddComponent<T>(); }

	/// <summary>The menu scene's shared parts, made once per start: window stack, garage models, hint pop-up, store.</summary>
	static void MenuScene()
	{
		if (screens != null) return;
		screens = new GameObject("UI Root").AddComponent<UIScreenManager>();
		cars = Build<CarWeaponManager>("Garage", new (string, object)[0], ("carModels", 12), ("weaponModels", 6));
		cars.gameObject.SetActive(true);
		hint = Build<HintWindowManager>("HintWindow", new (string, object)[] { ("screenManager", screens) });
		Tween<TweenScale>(hint);
		hint.gameObject.SetActive(true);
		shop = Build<ShopPanelManager>("ShopPanel", new (string, object)[] { ("screenManager", screens), ("showWindowManager", Hidden<ShowWindowManager>()) });
		shop.notifyActions = new List<UITweener> { World.Child(shop.gameObject, "n0").AddComponent<TweenScale>(), World.Child(shop.gameObject, "n1").AddComponent<TweenScale>() };
	}

	/// <summary>The choose-car screen, opened (as the mode select screen does) on the first car.</summary>
	static UIChooseCarScreenManager ChooseCarScreen()
	{
		MenuScene();
		var s = Build<UIChooseCarScreenManager>("ChooseCarScreen", new (string, object)[] { ("screenManager", screens), ("carWeaponManager", cars),
				("ShopPanel", shop.gameObject), ("animotionManager", Hidden<CCScreenAnimotionManager>()) },
			("Attributions", 8), ("atrributionInfo", 4), ("selectButtons", 8), ("selectButtonsSprite", 8), ("selectCarNames", 8),
			("AttributionSigns", 4), ("needFixShiningSign", 8), ("carSuos", 8), ("carNameLabels", 8));
		// Each repair bar sits in a frame widget.
		for (int i = 0; i < 5; i++) s.fixProcess.Add(World.Child(World.Child(s.gameObject, "bar" + i).AddComponent<UIWidget>().gameObject, "fix" + i).AddComponent<UISprite>());
		Tween<TweenScale>(s.equipState);
		Tween<TweenPosition>(s.weaponButton.transform, s.carButton.transform);
		screens.addWinStatk(WindowKind.chooseCarScreen);
		s.gameObject.SetActive(true);
		Host.RunFrame();
		return s;
	}

	/// <summary>The garage with its car and weapon upgrade windows, opened (as the main screen's
	/// garage button does) on car 0.</summary>
	static UIUpgradeCarScreenManager GarageScreen()
	{
		MenuScene();
		var cc = Build<CCScreenAnimotionManager>("UpgradeBg", new (string, object)[0]);
		Tween<TweenPosition>(cc.DownUI.transform, cc.CarBody0.transform, cc.CarBody1.transform, cc.CarBody2.transform, cc.weaponButton.transform, cc.carButton.transform);
		cc.gameObject.SetActive(true);
		var g = Build<UIUpgradeCarScreenManager>("UpgradeScreen", new (string, object)[] { ("screenManager", screens), ("carWeaponManager", cars),
				("animotionManager", cc), ("MainScreenManager", Hidden<UIMainScreenManager>()) },
			("Attributions", 8), ("atrributionInfo", 4), ("AttributionSigns", 4), ("selectButtons", 6), ("selectButtonsSprite", 6),
			("maxSign", 6), ("carSuos", 6), ("carNameLabels", 6));
		Tween<TweenScale>(g.equipState);
		foreach (GameObject b in g.selectButtons) b.AddComponent<UISprite>();
		var common = new (string, object)[] { ("screenManager", screens), ("ccScreenManager", cc), ("shopPanel", shop.gameObject), ("upGradeScreenManager", g) };
		var cw = Build<CarUpgradeWindowManager>("CarUpgradeWindow", common, ("levelList", 6));
		var ww = Build<WeaponUpgradeWindowmanager>("WeaponUpgradeWindow", common.Append(("shopPanelManager", shop)).ToArray(),
			("levelList", 8), ("process", 4), ("processLable", 4), ("plusNumLabel", 4));
		Tween<TweenPosition>(cw.leftPart, cw.rightPart, cw.OrStateSign.transform, cw.UpgradingSign.transform, ww.leftPart, ww.rightPart, ww.OrStateSign.transform, ww.UpgradingSign.transform);
		World.Wire(g, ("carUpgradeWindow", cw.gameObject), ("weaponUpgradeWindow", ww.gameObject));
		screens.addWinStatk(WindowKind.upgradeScreen);
		g.gameObject.SetActive(true);
		g.init(0);
		Host.RunFrame();
		return g;
	}

	static void Buy(GameObject buyButton, GameObject yes)
	{
		World.Click(buyButton);
		World.Click(yes);
	}

	[Fact]
	public void BuyCarAndWeaponOnChooseCarScreen()
	{
		Launch();
		Player(10000);
		var s = ChooseCarScreen();
		World.Click(s.selectButtons[2]);
		Assert.Equal("Buy", s.startStateLabel.text);
		Buy(s.startGame, s.buyWindowButtonYes);
		// Car 2 costs 12000: the money panel opens over the buy window and nothing is taken.
		Assert.True(s.MoneyPanel.activeSelf);
		Assert.Equal(WindowKind.moneyWindow, screens.winStackPeek());
		Assert.False(Settings.isGotCar(2));
		Assert.Equal(10000, Settings.getCointCnt());
		World.Click(s.buyWindowButtonNo);

		World.Click(s.selectButtons[1]);
		Buy(s.startGame, s.buyWindowButtonYes);
		Assert.True(Settings.isGotCar(1));
		Assert.Equal(10000 - AttributionInfo.carAttributions[1].price, Settings.getCointCnt());
		Assert.False(s.buyWindowPanel.activeSelf);
		Assert.Equal("Start", s.startStateLabel.text);

		World.Click(s.weaponButton);
		World.Click(s.selectButtons[2]);
		Assert.Equal("Buy", s.startStateLabel.text);
		Buy(s.startGame, s.buyWindowButtonYes);
		Assert.Equal(0, Settings.weaponLevel[2]);
		Assert.Equal(10000 - AttributionInfo.carAttributions[1].price - AttributionInfo.weaponAttributions[2].price, Settings.getCointCnt());
		Assert.True(s.equipButton.activeSelf);
	}

	[Fact]
	public void BuyCarAndWeaponInGarage()
	{
		Launch();
		Player(20000);
		var g = GarageScreen();
		World.Click(g.selectButtons[1]);
		Assert.Equal("Buy", g.BuyButtonLabel.text);
		Buy(g.upgradeButton, g.buyWindowButtonYes);
		Assert.True(Settings.isGotCar(1));
		Assert.Equal("Upgrade", g.BuyButtonLabel.text);
		int coins = 20000 - AttributionInfo.carAttributions[1].price;
		Assert.Equal(coins, Settings.getCointCnt());

		World.Click(g.weaponButton);
		World.Click(g.selectButtons[1]);
		World.Click(g.upgradeButton);
		// The double machine gun needs the single one at full level.
		Assert.Equal("Need Single Machine Gun Full Level!", hint.label.text);
		Assert.Equal(WindowKind.HintGroup, screens.winStackPeek());
		Assert.False(g.buyWindowPanel.activeSelf);
		Assert.Equal(-1, Settings.weaponLevel[1]);
		World.Click(hint.button);

		Settings.weaponLevel[0] = GlobalDefine.WEAPONMAXUPGRADETIME;
		Buy(g.upgradeButton, g.buyWindowButtonYes);
		Assert.Equal(0, Settings.weaponLevel[1]);
		Assert.Equal(coins - AttributionInfo.weaponAttributions[1].price, Settings.getCointCnt());
		Assert.Equal("Upgrade", g.BuyButtonLabel.text);
	}

	[Fact]
	public void RepairCarWithCoinsOnTimerOrWithTools()
	{
		Launch();
		Player(1000);
		Settings.carFixLevel[0] = 1;	// worn down by rounds
		var s = ChooseCarScreen();
		CarAttribution car = AttributionInfo.carAttributions[0];
		Assert.True(s.moneyFixState.activeSelf);
		Assert.Equal(car.fixPrice.ToString(), s.coinNumLabel.text);

		World.Click(s.startGame);
		Assert.Equal(1000 - car.fixPrice, Settings.getCointCnt());
		Assert.True(s.toolFixState.activeSelf);
		Assert.Equal("1", s.fixToolNumLabel.text);
		Host.RunFrames(car.fixTime / 10 - 1, 10f);
		Assert.Equal(1, Settings.carFixLevel[0]);
		Assert.True(Host.RunUntil(() => s.startStateLabel.enabled && s.startStateLabel.text == "Start", 3, 10f));
		Assert.Equal(car.fixLimited, Settings.carFixLevel[0]);

		Settings.carFixLevel[0] = 1;
		s.gameObject.SetActiveRecursively(false);
		s.gameObject.SetActiveRecursively(true);
		World.Click(s.startGame);
		// The repair runs; without repair tools the store opens on them.
		World.Click(s.startGame);
		Assert.True(s.ShopPanel.activeSelf);
		Assert.Equal(WindowKind.storeWindow, screens.winStackPeek());
		Assert.Equal(1, Settings.carFixLevel[0]);
		World.Click(shop.BackButton);

		Settings.addFixToolCnt(1);
		World.Click(s.startGame);
		Assert.Equal(car.fixLimited, Settings.carFixLevel[0]);
		Assert.Equal(0, Settings.getFixToolCnt());
		Assert.Equal(-1, Settings.carFixLeftTime[0]);
		Assert.Equal("Start", s.startStateLabel.text);
		World.Click(s.startGame);
		Host.RunFrame();
		Assert.Equal(UILoadingScreenManager.LoadingName, Application.loadedLevelName);
		Assert.Equal(0, GameState.Instance.CarKind);
	}

	[Fact]
	public void UpgradeCarPartsWithCoinsOnTimerOrWithTools()
	{
		Launch();
		Player(5000);
		Settings.carGradeInfo[0].eletricGrade = GlobalDefine.MaxCarPartUpgradeLevel - 1;
		var g = GarageScreen();
		var w = g.carUpgradeWindow.GetComponent<CarUpgradeWindowManager>();
		CarUpgradeAttribution row0 = AttributionInfo.carUpgradeAttrs[0];
		double speed = GameData.getCarInfo(0).speed, hp = GameData.getCarInfo(0).HP;
		World.Click(g.upgradeButton);
		Assert.True(w.gameObject.activeSelf);
		Assert.Equal("ENGINE", w.titleLabel.text);
		World.Click(w.buyButton);
		Assert.Equal(5000 - row0.engineUpgrade.cost, Settings.getCointCnt());
		Assert.True(w.toolBuyButton.activeSelf);
		Assert.Equal("02:00", w.upgradeLeftTimeLabel.text);
		Host.RunFrames(row0.engineUpgrade.time / 10 - 1, 10f);
		Assert.Equal(0, Settings.carGradeInfo[0].engineGrade);
		Assert.True(Host.RunUntil(() => w.buyButton.activeSelf, 3, 10f));
		Assert.Equal(1, Settings.carGradeInfo[0].engineGrade);
		Assert.Equal(speed + row0.engineUpgrade.speedUp, GameData.getCarInfo(0).speed, 6);
		Assert.Equal(GameData.getCarInfo(0).speed.ToString("f0") + "km/h", w.item2value.text);
		Assert.True(w.levelList[0].activeSelf);

		World.Click(w.carBody);
		World.Click(w.buyButton);
		Assert.Equal("1", w.toolNumLabel.text);
		World.Click(w.toolBuyButton);
		Assert.Equal(1, Settings.carGradeInfo[0].carBodyGrade);
		Assert.Equal(0, Settings.getUpgradeToolCnt());
		Assert.Equal(hp + row0.carBodyUpgrade.hpUp, GameData.getCarInfo(0).HP, 6);
		Assert.True(w.buyButton.activeSelf);

		World.Click(w.eletricGrade);
		World.Click(w.buyButton);
		// No upgrade tools: the store opens on the upgrade tools.
		World.Click(w.toolBuyButton);
		Assert.True(w.shopPanel.activeSelf);
		Assert.Equal(WindowKind.storeWindow, screens.winStackPeek());
		Assert.Equal(GlobalDefine.MaxCarPartUpgradeLevel - 1, Settings.carGradeInfo[0].eletricGrade);
		World.Click(shop.BackButton);
		Settings.addUpGradeToolCnt(10);
		World.Click(w.toolBuyButton);
		// Level 6 is the top: no more buying.
		Assert.Equal(GlobalDefine.MaxCarPartUpgradeLevel, Settings.carGradeInfo[0].eletricGrade);
		Assert.False(w.DownButtons.activeSelf);
		Assert.True(w.levelList[5].activeSelf);
	}

	[Fact]
	public void UpgradeWeaponWithCoinsOnTimerOrWithTools()
	{
		Launch();
		Player(1000);
		var g = GarageScreen();
		var w = g.weaponUpgradeWindow.GetComponent<WeaponUpgradeWindowmanager>();
		WeaponUpGradeInfo row0 = AttributionInfo.weaponUpGradeInfos[0];
		float damage = new WeaponInfo(AttributionInfo.weaponAttributions[0], 0).attackDamage;
		World.Click(g.weaponButton);
		World.Click(g.selectButtons[0]);
		World.Click(g.upgradeButton);
		Assert.True(w.gameObject.activeSelf);
		World.Click(w.buyButton);
		Assert.Equal(1000 - row0.cost, Settings.getCointCnt());
		Assert.True(w.toolBuyButton.activeSelf);
		Host.RunFrames(row0.time / 10 - 1, 10f);
		Assert.Equal(0, Settings.weaponLevel[0]);
		Assert.True(Host.RunUntil(() => w.buyButton.activeSelf, 3, 10f));
		Assert.Equal(1, Settings.weaponLevel[0]);
		Assert.Equal(damage + row0.damage, new WeaponInfo(AttributionInfo.weaponAttributions[0], 1).attackDamage);
		Assert.Equal((damage + row0.damage).ToString("f0"), w.processLable[0].text);

		World.Click(w.buyButton);
		World.Click(w.toolBuyButton);
		Assert.Equal(2, Settings.weaponLevel[0]);
		Assert.Equal(0, Settings.getUpgradeToolCnt());

		Settings.addCoinCnt(-Settings.getCointCnt());
		World.Click(w.buyButton);
		// Too few coins: the money panel opens.
		Assert.True(g.MoneyPanel.activeSelf);
		Assert.Equal(WindowKind.moneyWindow, screens.winStackPeek());
		Assert.False(w.toolBuyButton.activeSelf);

		Settings.weaponLevel[0] = GlobalDefine.WEAPONMAXUPGRADETIME - 1;
		Settings.addCoinCnt(5000);
		Settings.addUpGradeToolCnt(10);
		World.Click(w.backButton);
		World.Click(g.upgradeButton);
		World.Click(w.buyButton);
		World.Click(w.toolBuyButton);
		// Level 8 is the top.
		Assert.Equal(GlobalDefine.WEAPONMAXUPGRADETIME, Settings.weaponLevel[0]);
		Assert.False(w.downButtons.activeSelf);
		Assert.Equal("The weapon is in the top level.You can upgrade others!", w.introductionLabel.text);
	}

	[Fact]
	public void TimersCompleteAfterRestartEarliestFirstAndNotifyOnQuit()
	{
		Launch();
		string folder = PlayerPrefs.folder;
		Player(5000);
		Settings.carFixLevel[0] = 1;
		var g = GarageScreen();
		World.Click(g.weaponButton);
		World.Click(g.upgradeButton);
		World.Click(g.weaponUpgradeWindow.GetComponent<WeaponUpgradeWindowmanager>().buyButton);
		Host.RunFrames(6, 10f);
		World.Click(g.weaponUpgradeWindow.GetComponent<WeaponUpgradeWindowmanager>().backButton);
		World.Click(g.carButton);
		World.Click(g.upgradeButton);
		World.Click(g.carUpgradeWindow.GetComponent<CarUpgradeWindowManager>().buyButton);
		World.Click(ChooseCarScreen().startGame);
		int now = Settings.onLineTime;
		int weapon = Settings.weaponUpgradeLeftTime[0] - now, engine = Settings.carGradeInfo[0].engineLeftTime - now, repair = Settings.carFixLeftTime[0] - now;
		Assert.True(weapon < engine && engine < repair);

		Host.Quit();
		var notes = AndroidActivity.current.notifications;
		Assert.StartsWith(engine * 1000 + " ", notes[2]);
		Assert.StartsWith(weapon * 1000 + " ", notes[3]);
		Assert.StartsWith(repair * 1000 + " ", notes[4]);
		Assert.StartsWith("259200000 ", notes[1]);

		// Back after engine + 10 seconds off-line: both upgrades are due, the repair is not.
		File.WriteAllText(Path.Combine(folder, "laststop.txt"), (DateTime.UtcNow.Ticks - (engine + 10) * TimeSpan.TicksPerSecond).ToString());
		Launch(folder);
		Host.RunFrame();
		Assert.Equal(1, Settings.weaponLevel[0]);
		Assert.Equal(1, Settings.carGradeInfo[0].engineGrade);
		Assert.Equal(1, Settings.carFixLevel[0]);
		var done = AndroidActivity.current.events.Where(e => e.Contains("upgrade") || e.Contains("repair")).ToList();
		Assert.Equal(2, done.Count);
		Assert.Contains("weapon", done[0]);
		Assert.Contains("car", done[1]);
		Host.RunFrames(repair - engine, 1f);
		Assert.Equal(AttributionInfo.carAttributions[0].fixLimited, Settings.carFixLevel[0]);
	}
}
