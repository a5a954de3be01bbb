/*
 * Drives the menu scenes through their buttons as a player would, and checks coins, owned cars and
 * weapons, repair and upgrade levels and their timers as Settings holds them. Each test starts
 * with MenuScene.Launch, whose progress callback sets saved state through Player and Settings
 * before the menu opens. World.Click presses buttons and Host advances frames; a step such as 10f
 * runs long timers out in a few frames. The last test also quits, rewrites laststop.txt in the
 * PlayerPrefs folder and relaunches from it, to check how time spent away is taken off running
 * timers.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Buying, repairs, part and weapon upgrades and their timers, driven through the menus.</summary>
public class EconomyTests
{
	/// <summary>A returning player: tutorials done, coins as given.</summary>
	static void Player(int coins)
	{
		// Tutorials come first, then the balance: addCoinCnt takes a difference, so adding the
		// target minus the current count sets it exactly, e.g. 300 held and 1000 wanted adds 700,
		// while 1200 held adds -200.
		MenuScene.Tutored();
		Settings.addCoinCnt(coins - Settings.getCointCnt());
	}

	/// <summary>The garage, opened by the main screen's garage button (on car 0).</summary>
	static UIUpgradeCarScreenManager Garage(MenuScene m)
	{
		// The frame after the click lets the garage screen come up before the caller uses its
		// buttons.
		World.Click(m.main.garageButton);
		Host.RunFrame();
		return m.garage;
	}

	/// <summary>
	/// Presses the given buy button and then Yes in the confirm window; callers check what
	/// followed, which may be the money panel or a hint rather than a purchase.
	/// </summary>
	static void Buy(GameObject buyButton, GameObject yes)
	{
		World.Click(buyButton);
		World.Click(yes);
	}

	[Fact]
	public void BuyCarAndWeaponOnChooseCarScreen()
	{
		var m = MenuScene.Launch(progress: () => Player(10000));
		var s = m.OpenChooseCar();
		World.Click(s.selectButtons[2]);
		Assert.Equal("Buy", s.startStateLabel.text);
		Buy(s.startGame, s.buyWindowButtonYes);
		// Car 2 costs 12000: the money panel opens over the buy window and nothing is taken.
		Assert.True(s.MoneyPanel.activeSelf);
		Assert.Equal(WindowKind.moneyWindow, m.screens.winStackPeek());
		Assert.False(Settings.isGotCar(2));
		Assert.Equal(10000, Settings.getCointCnt());
		World.Click(s.buyWindowButtonNo);

		World.Click(s.selectButtons[1]);
		Buy(s.startGame, s.buyWindowButtonYes);
		Assert.True(Settings.isGotCar(1));
		// The price is read from AttributionInfo, so the check holds whatever car 1 costs,
		// provided it fits in the 10000 held.
		Assert.Equal(10000 - AttributionInfo.carAttributions[1].price, Settings.getCointCnt());
		Assert.False(s.buyWindowPanel.activeSelf);
		Assert.Equal("Start", s.startStateLabel.text);
		// The spend counts down on the label, which keeps its place.
		Host.RunFrames(40);
		// After 40 frames the rolling count has reached the new balance, and the label must still
		// be centred.
		Assert.Equal(Settings.getCointCnt().ToString(), s.moneyLabel.text);
		Assert.Equal(UIWidget.Pivot.Center, s.moneyLabel.pivot);

		World.Click(s.weaponButton);
		World.Click(s.selectButtons[2]);
		Assert.Equal("Buy", s.startStateLabel.text);
		Buy(s.startGame, s.buyWindowButtonYes);
		// A bought weapon starts at level 0; -1 marks one not owned, as the garage test checks for
		// weapon 1 before buying it.
		Assert.Equal(0, Settings.weaponLevel[2]);
		// The balance is cumulative: both the car bought above and this weapon are taken off the
		// 10000.
		Assert.Equal(10000 - AttributionInfo.carAttributions[1].price - AttributionInfo.weaponAttributions[2].price, Settings.getCointCnt());
		Assert.True(s.equipButton.activeSelf);
	}

	[Fact]
	public void BuyCarAndWeaponInGarage()
	{
		// Car 0 has all four parts at 6, the top level, which is why the garage shows no upgrade
		// button for it.
		var m = MenuScene.Launch(progress: () => { Player(20000); Settings.saveCarLevelData(0, true, 6, 6, 6, 6); });
		var g = Garage(m);
		// Car 0 is at the top and has no upgrade button; the sports car shown next can be bought.
		Assert.False(g.upgradeButton.activeSelf);
		World.Click(g.SportCarButton);
		Assert.True(g.upgradeButton.activeSelf);
		World.Click(g.PoliceCarButton);
		// Under the police tab, select button 1 is car 1, as the isGotCar(1) check below shows.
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
		Assert.Equal("Need Single Machine Gun Full Level!", m.hint.label.text);
		Assert.Equal(WindowKind.HintGroup, m.screens.winStackPeek());
		Assert.False(g.buyWindowPanel.activeSelf);
		// The refused upgrade neither buys the weapon nor opens the buy window.
		Assert.Equal(-1, Settings.weaponLevel[1]);
		World.Click(m.hint.button);

		// Meets the requirement directly in Settings; the same button then goes through to the
		// confirm window.
		Settings.weaponLevel[0] = GlobalDefine.WEAPONMAXUPGRADETIME;
		Buy(g.upgradeButton, g.buyWindowButtonYes);
		Assert.Equal(0, Settings.weaponLevel[1]);
		Assert.Equal(coins - AttributionInfo.weaponAttributions[1].price, Settings.getCointCnt());
		Assert.Equal("Upgrade", g.BuyButtonLabel.text);
	}

	[Fact]
	public void RepairCarWithCoinsOnTimerOrWithTools()
	{
		// Car 0 worn down by rounds.
		var m = MenuScene.Launch(progress: () => { Player(1000); Settings.carFixLevel[0] = 1; });
		var s = m.OpenChooseCar();
		CarAttribution car = AttributionInfo.carAttributions[0];
		Assert.True(s.moneyFixState.activeSelf);
		Assert.Equal(car.fixPrice.ToString(), s.coinNumLabel.text);

		// With a repair due, Start spends fixPrice and starts the repair timer instead of starting
		// a round.
		World.Click(s.startGame);
		Assert.Equal(1000 - car.fixPrice, Settings.getCointCnt());
		Assert.True(s.toolFixState.activeSelf);
		Assert.Equal("1", s.fixToolNumLabel.text);
		// Steps of 10f, fixTime / 10 - 1 of them, stop one step short of the repair time (e.g. a
		// fixTime of 600 gives 59 steps, 590 s), so the level must still be 1; up to 3 more steps
		// let it finish.
		Host.RunFrames(car.fixTime / 10 - 1, 10f);
		Assert.Equal(1, Settings.carFixLevel[0]);
		Assert.True(Host.RunUntil(() => s.startStateLabel.enabled && s.startStateLabel.text == "Start", 3, 10f));
		Assert.Equal(car.fixLimited, Settings.carFixLevel[0]);

		// Wears the car again and turns the screen off and on so it shows the repair state for the
		// new level.
		Settings.carFixLevel[0] = 1;
		s.gameObject.SetActiveRecursively(false);
		s.gameObject.SetActiveRecursively(true);
		World.Click(s.startGame);
		// The repair runs; without repair tools the store opens on them.
		World.Click(s.startGame);
		Assert.True(s.ShopPanel.activeSelf);
		Assert.Equal(WindowKind.storeWindow, m.screens.winStackPeek());
		// Opening the store finishes nothing: the level stays worn until a tool is used.
		Assert.Equal(1, Settings.carFixLevel[0]);
		World.Click(m.shop.BackButton);

		Settings.addFixToolCnt(1);
		World.Click(s.startGame);
		Assert.Equal(car.fixLimited, Settings.carFixLevel[0]);
		Assert.Equal(0, Settings.getFixToolCnt());
		// Finishing with a tool leaves no timer running, which -1 marks.
		Assert.Equal(-1, Settings.carFixLeftTime[0]);
		Assert.Equal("Start", s.startStateLabel.text);
		// Start on a repaired car begins the round: the loading scene comes after a frame, with
		// car 0 chosen.
		World.Click(s.startGame);
		Host.RunFrame();
		Assert.Equal(UILoadingScreenManager.LoadingName, Application.loadedLevelName);
		Assert.Equal(0, GameState.Instance.CarKind);
	}

	[Fact]
	public void UpgradeCarPartsWithCoinsOnTimerOrWithTools()
	{
		// Car 0's electric part is one below the top, so one upgrade reaches it; car 11 is owned
		// with its engine already at the top.
		var m = MenuScene.Launch(progress: () => { Player(5000); Settings.carGradeInfo[0].eletricGrade = GlobalDefine.MaxCarPartUpgradeLevel - 1; Settings.addCar(11); Settings.carGradeInfo[11].engineGrade = GlobalDefine.MaxCarPartUpgradeLevel; });
		var g = Garage(m);
		var w = g.carUpgradeWindow.GetComponent<CarUpgradeWindowManager>();
		CarUpgradeAttribution row0 = AttributionInfo.carUpgradeAttrs[0];
		// Base stats are taken before any upgrade so the raised values can be checked against
		// them.
		double speed = GameData.getCarInfo(0).speed, hp = GameData.getCarInfo(0).HP;
		World.Click(g.upgradeButton);
		Assert.True(w.gameObject.activeSelf);
		Assert.Equal("ENGINE", w.titleLabel.text);
		World.Click(w.buyButton);
		Assert.Equal(5000 - row0.engineUpgrade.cost, Settings.getCointCnt());
		Assert.True(w.toolBuyButton.activeSelf);
		// Right after buying, the timer reads the full time in mm:ss.
		Assert.Equal("02:00", w.upgradeLeftTimeLabel.text);
		// Same timing as the repair: one 10f step short of the upgrade time the grade is still 0,
		// and the last steps complete it.
		Host.RunFrames(row0.engineUpgrade.time / 10 - 1, 10f);
		Assert.Equal(0, Settings.carGradeInfo[0].engineGrade);
		Assert.True(Host.RunUntil(() => w.buyButton.activeSelf, 3, 10f));
		Assert.Equal(1, Settings.carGradeInfo[0].engineGrade);
		// Compared to six decimal places, since speed is a double.
		Assert.Equal(speed + row0.engineUpgrade.speedUp, GameData.getCarInfo(0).speed, 6);
		Assert.Equal(GameData.getCarInfo(0).speed.ToString("f0") + "km/h", w.item2value.text);
		Assert.True(w.levelList[0].activeSelf);

		World.Click(w.carBody);
		World.Click(w.buyButton);
		Assert.Equal("1", w.toolNumLabel.text);
		// The tool finishes the running upgrade at once and is used up, so the grade and HP rise
		// without waiting.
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
		Assert.Equal(WindowKind.storeWindow, m.screens.winStackPeek());
		Assert.Equal(GlobalDefine.MaxCarPartUpgradeLevel - 1, Settings.carGradeInfo[0].eletricGrade);
		World.Click(m.shop.BackButton);
		// With tools in hand the same button now finishes the electric upgrade.
		Settings.addUpGradeToolCnt(10);
		World.Click(w.toolBuyButton);
		// Level 6 is the top: no more buying.
		Assert.Equal(GlobalDefine.MaxCarPartUpgradeLevel, Settings.carGradeInfo[0].eletricGrade);
		// At the top level the buying buttons are hidden, and the sixth level marker is lit.
		Assert.False(w.DownButtons.activeSelf);
		Assert.True(w.levelList[5].activeSelf);
		// The last car's window opens on its engine, already at the top.
		World.Click(w.backButton);
		// Select button 2 under the off-road tab is car 11, set up with its engine at the top; its
		// window shows the car's acceleration time to one decimal and no buying buttons.
		World.Click(g.OffRoadCarButton);
		World.Click(g.selectButtons[2]);
		World.Click(g.upgradeButton);
		Assert.Equal(GameData.getCarInfo(11).AcTime.ToString("f1"), w.item1value.text);
		Assert.False(w.DownButtons.activeSelf);
	}

	[Fact]
	public void UpgradeWeaponWithCoinsOnTimerOrWithTools()
	{
		var m = MenuScene.Launch(progress: () => Player(1000));
		var g = Garage(m);
		var w = g.weaponUpgradeWindow.GetComponent<WeaponUpgradeWindowmanager>();
		WeaponUpGradeInfo row0 = AttributionInfo.weaponUpGradeInfos[0];
		// The damage of weapon 0 at level 0; WeaponInfo takes a level as its second argument, so
		// level 1 is checked the same way below.
		float damage = new WeaponInfo(AttributionInfo.weaponAttributions[0], 0).attackDamage;
		World.Click(g.weaponButton);
		World.Click(g.selectButtons[0]);
		World.Click(g.upgradeButton);
		Assert.True(w.gameObject.activeSelf);
		World.Click(w.buyButton);
		Assert.Equal(1000 - row0.cost, Settings.getCointCnt());
		Assert.True(w.toolBuyButton.activeSelf);
		// One 10f step short of row 0's time the weapon is still level 0, and the last steps raise
		// it to 1.
		Host.RunFrames(row0.time / 10 - 1, 10f);
		Assert.Equal(0, Settings.weaponLevel[0]);
		Assert.True(Host.RunUntil(() => w.buyButton.activeSelf, 3, 10f));
		Assert.Equal(1, Settings.weaponLevel[0]);
		Assert.Equal(damage + row0.damage, new WeaponInfo(AttributionInfo.weaponAttributions[0], 1).attackDamage);
		Assert.Equal((damage + row0.damage).ToString("f0"), w.processLable[0].text);

		// The tool finishes the second upgrade at once: level 2 and no upgrade tools left.
		World.Click(w.buyButton);
		World.Click(w.toolBuyButton);
		Assert.Equal(2, Settings.weaponLevel[0]);
		Assert.Equal(0, Settings.getUpgradeToolCnt());

		// Adding the negative balance leaves exactly 0 coins.
		Settings.addCoinCnt(-Settings.getCointCnt());
		World.Click(w.buyButton);
		// Too few coins: the money panel opens.
		Assert.True(g.MoneyPanel.activeSelf);
		Assert.Equal(WindowKind.moneyWindow, m.screens.winStackPeek());
		// Nothing was bought, so no timer runs and the tool button stays hidden.
		Assert.False(w.toolBuyButton.activeSelf);

		// One level below the top with coins and tools to spare; Back and Upgrade reopen the
		// window so it shows the new level.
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
		// The last weapon reaches the top too.
		Settings.weaponLevel[5] = GlobalDefine.WEAPONMAXUPGRADETIME - 1;
		World.Click(w.backButton);
		// Select button 5 is weapon 5, the last one.
		World.Click(g.selectButtons[5]);
		World.Click(g.upgradeButton);
		World.Click(w.buyButton);
		World.Click(w.toolBuyButton);
		Assert.Equal(GlobalDefine.WEAPONMAXUPGRADETIME, Settings.weaponLevel[5]);
		Assert.False(w.downButtons.activeSelf);
	}

	[Fact]
	public void TimersCompleteAfterRestartEarliestFirstAndNotifyOnQuit()
	{
		// Car 0 is worn, so Start on the choose-car screen begins a repair below.
		var m = MenuScene.Launch(progress: () => { Player(5000); Settings.carFixLevel[0] = 1; });
		// Kept for the relaunches, which read the saved state and laststop.txt from it.
		string folder = PlayerPrefs.folder;
		var g = Garage(m);
		World.Click(g.weaponButton);
		World.Click(g.upgradeButton);
		World.Click(g.weaponUpgradeWindow.GetComponent<WeaponUpgradeWindowmanager>().buyButton);
		// Six 10f steps pass after the weapon upgrade starts and before the engine upgrade and the
		// repair start; the asserted order weapon < engine < repair also rests on their configured
		// durations.
		Host.RunFrames(6, 10f);
		World.Click(g.weaponUpgradeWindow.GetComponent<WeaponUpgradeWindowmanager>().backButton);
		World.Click(g.carButton);
		World.Click(g.upgradeButton);
		World.Click(g.carUpgradeWindow.GetComponent<CarUpgradeWindowManager>().buyButton);
		World.Click(m.OpenChooseCar().startGame);
		// The stored left times are end moments on the onLineTime clock, so subtracting it gives
		// the seconds still to run.
		int now = Settings.onLineTime;
		int weapon = Settings.weaponUpgradeLeftTime[0] - now, engine = Settings.carGradeInfo[0].engineLeftTime - now, repair = Settings.carFixLeftTime[0] - now;
		Assert.True(weapon < engine && engine < repair);
		// A pause and a resume leave the running timers as they were.
		Host.Pause(true);
		Host.Pause(false);
		Assert.Equal(repair, Settings.carFixLeftTime[0] - now);

		// Each notification starts with its delay in milliseconds and a space, e.g. an engine
		// upgrade with 120 s left gives "120000 ".
		Host.Quit();
		var notes = AndroidActivity.current.notifications;
		Assert.StartsWith(engine * 1000 + " ", notes[2]);
		Assert.StartsWith(weapon * 1000 + " ", notes[3]);
		Assert.StartsWith(repair * 1000 + " ", notes[4]);
		Assert.StartsWith("259200000 ", notes[1]);

		// Back after engine + 10 seconds off-line: both upgrades are due, the repair is not.
		File.WriteAllText(Path.Combine(folder, "laststop.txt"), (DateTime.UtcNow.Ticks - (engine + 10) * TimeSpan.TicksPerSecond).ToString());
		// Relaunching from the same folder applies the time away: both upgrades end within engine
		// + 10 seconds, the repair does not.
		MenuScene.Launch(folder);
		Host.RunFrame();
		Assert.Equal(1, Settings.weaponLevel[0]);
		Assert.Equal(1, Settings.carGradeInfo[0].engineGrade);
		Assert.Equal(1, Settings.carFixLevel[0]);
		var done = AndroidActivity.current.events.Where(e => e.Contains("upgrade") || e.Contains("repair")).ToList();
		// Only the two finished upgrades report, weapon first since it ended earlier.
		Assert.Equal(2, done.Count);
		Assert.Contains("weapon", done[0]);
		Assert.Contains("car", done[1]);

		// The phone closes the game in the background: the next start goes on from what was left at the pause, less the time away.
		int left = Settings.carFixLeftTime[0] - Settings.onLineTime, away = left / 2;
		// The pause comes before laststop.txt is rewritten, so the relaunch must take away exactly
		// away seconds from what was left.
		Host.Pause(true);
		File.WriteAllText(Path.Combine(folder, "laststop.txt"), (DateTime.UtcNow.Ticks - away * TimeSpan.TicksPerSecond).ToString());
		MenuScene.Launch(folder);
		Assert.Equal(left - away, Settings.carFixLeftTime[0] - Settings.onLineTime);
		// Steps of 1f over the remaining seconds finish the repair, restoring car 0 to its
		// fixLimited level.
		Host.RunFrames(left - away, 1f);
		Assert.Equal(AttributionInfo.carAttributions[0].fixLimited, Settings.carFixLevel[0]);
	}
}
