using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Start-up, saved progress and the menu screens, driven as a player would.</summary>
public class MenuTests
{
	/// <summary>A returning player (tutorials done) starts the program with the progress prepare sets, and the main scene loads.</summary>
	static MenuScene OpenMenu(Action prepare = null)
	{
		return MenuScene.Launch(progress: () => { MenuScene.Tutored(); prepare?.Invoke(); });
	}

	[Fact]
	public void StartLoadsTablesSetsUpFirstRunAndAsksForMainScreen()
	{
		string dir = World.Fresh();
		Assert.True(World.Launch(dir));
		Assert.Equal("MainScreen", Application.loadedLevelName);
		Assert.Equal(12, AttributionInfo.carAttributions.Count);
		Assert.Equal(48, AttributionInfo.escapeModelDatas.Count);
		Assert.Equal(6, AttributionInfo.weaponAttributions.Count);
		Assert.True(AttributionInfo.carUpgradeAttrs.Count > 0 && AttributionInfo.weaponUpGradeInfos.Count > 0);
		Assert.True(AttributionInfo.AICarDatas.Count > 0 && AttributionInfo.achivementData.Count > 0);
		Assert.True(Settings.isFirstLoad);
		Assert.Equal(800, Settings.getCointCnt());
		Assert.Equal(new[] { 0, 5 }, Enumerable.Range(0, 12).Where(i => Settings.getCarGradeInfo(i).isBought));
		// A second data loader (a scene that holds one again) reloads nothing over the progress in play.
		Settings.addCoinCnt(-300);
		new GameObject("ReadDataManager").AddComponent<ReadDataManager>();
		Assert.Equal(500, Settings.getCointCnt());
	}

	[Fact]
	public void PauseAndQuitSaveProgressThatTheNextStartRestores()
	{
		string dir = World.Fresh();
		World.Launch(dir);
		Settings.addCoinCnt(-100);
		// Coming back to the game (pause false) saves nothing: the next start is a first run again.
		Host.Pause(false);
		World.Launch(dir);
		Assert.True(Settings.isFirstLoad);
		Assert.Equal(800, Settings.getCointCnt());

		Settings.addCoinCnt(-100);
		Settings.addCar(3);
		Host.Pause(true);
		World.Launch(dir);
		Assert.False(Settings.isFirstLoad);
		Assert.Equal(700, Settings.getCointCnt());
		Assert.True(Settings.getCarGradeInfo(3).isBought);
		Assert.False(Settings.getCarGradeInfo(4).isBought);

		Settings.addCoinCnt(50);
		Settings.addWeapon(2);
		Settings.setEquipWeapon(2);
		// Quitting disposes the main scene's audio manager.
		new GameObject("AudioManager").AddComponent<AudioManager>();
		Host.Quit();
		World.Launch(dir);
		Assert.Equal(750, Settings.getCointCnt());
		Assert.Equal(0, Settings.weaponLevel[2]);
		Assert.Equal(2, Settings.geteEquipWeapon());

		// A first run ends with only the coins, written at once, stored: the rest starts afresh and saves again.
		dir = World.Fresh();
		World.Launch(dir);
		Settings.addCoinCnt(-100);
		PlayerPrefs.Save();
		World.Launch(dir);
		Assert.Equal(700, Settings.getCointCnt());
		Assert.Equal(new[] { 0, 5 }, Enumerable.Range(0, 12).Where(i => Settings.getCarGradeInfo(i).isBought));
		Assert.Equal(-1, Settings.weaponLevel[1]);
		Host.Pause(true);
		Assert.Equal(1, PlayerPrefs.GetInt("CurUnlockLevel0"));
	}

	[Fact]
	public void ASmallPhoneLoadsTheSmallScenesOnEveryStart()
	{
		string dir = World.Fresh();
		foreach (bool saved in new[] { false, true })
		{
			Assert.True(World.Launch(dir, 480));
			Assert.Equal(!saved, Settings.isFirstLoad);
			Assert.Equal("MainScreenSmall", Application.loadedLevelName);
			Host.Pause(true);
		}
		// The first level of the run, as the start button asks for it.
		UILoadingScreenManager.jumpScreenKind = 1;
		Application.LoadLevel(UILoadingScreenManager.LoadingName);
		Host.RunFrame();
		new GameObject("Loading").AddComponent<UILoadingScreenManager>();
		Assert.True(Host.RunUntil(() => Application.loadedLevelName != UILoadingScreenManager.LoadingName, 100));
		Assert.Equal("changjing1S", Application.loadedLevelName);
	}

	[Fact]
	public void MainScreenArrowsStepThroughTheCars()
	{
		MenuScene m = OpenMenu();
		GameObject left = m.main.leftArrow, right = m.main.rightArrow;
		Assert.False(left.active);
		Assert.True(right.active);
		// The hidden arrow takes no click.
		left.SendMessage("OnClick");
		Assert.True(m.cars.carModels[0].active);
		Assert.Equal(AttributionInfo.carAttributions[0].carLevel.ToString(), m.main.CarLevel.text);
		World.Click(right);
		CarInfo info = GameData.getCarInfo(1);
		Assert.Equal(info.speed.ToString("f0") + "m/s", m.main.atrributionInfo[0].text);
		Assert.Equal(((int)info.HP).ToString(), m.main.atrributionInfo[2].text);
		Assert.Equal(AttributionInfo.carAttributions[1].carLevel.ToString(), m.main.CarLevel.text);
		Assert.True(left.active && right.active);
		Assert.True(m.cars.carModels[1].active && !m.cars.carModels[0].active);
		for (int i = 2; i < 12; i++) World.Click(right);
		Assert.True(left.active);
		Assert.False(right.active);
		Assert.True(m.cars.carModels[11].active);
		World.Click(left);
		Assert.True(left.active && right.active);
		Assert.True(m.cars.carModels[10].active);
	}

	[Fact]
	public void LevelSelectOpensOnlyUnlockedStagesAndALevelOpensChooseCar()
	{
		// Three medals on level 11 clear stage 1, which opens stage 2.
		MenuScene m = OpenMenu(() => Settings.setMedalCnt(10, 3));
		World.Click(m.main.StartButton);
		Assert.True(m.levels.gameObject.active);
		Assert.False(m.main.gameObject.active);
		Assert.Equal(WindowKind.levelSelectScreen, m.screens.winStackPeek());
		Assert.Equal(new[] { false, false, true, true }, m.levels.LevelLock.Select(l => l.active));
		// A locked stage: the first tap selects it, the second opens nothing.
		World.Click(m.levels.levelButtons[2]);
		World.Click(m.levels.levelButtons[2]);
		Assert.True(m.levels.gameObject.active);
		Assert.False(m.modes.gameObject.active);
		World.Click(m.levels.levelButtons[1]);
		World.Click(m.levels.levelButtons[1]);
		Assert.Equal(2, GameState.Instance.changjingKind);
		Assert.True(m.modes.gameObject.active);
		Assert.Equal(WindowKind.gameModelSelectScreen, m.screens.winStackPeek());
		// Stage 2 is new: its first two levels are open, the third is locked and does nothing.
		Assert.Equal(new[] { false, false, true }, m.modes.levelLocks.Take(3).Select(l => l.active));
		World.Click(m.modes.levelButtons[2]);
		Assert.False(m.choose.gameObject.active);
		World.Click(m.modes.levelButtons[1]);
		Assert.Equal(13, GameState.Instance.missionLevel);
		Assert.Equal(GameModel.escape, GameState.Instance.gameModel);
		Assert.True(m.choose.gameObject.active);
		Assert.False(m.modes.gameObject.active);
		Assert.Equal(WindowKind.chooseCarScreen, m.screens.winStackPeek());
	}

	/// <summary>Main screen → stage 1 → its first level (a chase): the choose-car screen.</summary>
	static void ToChooseCar(MenuScene m, int level)
	{
		World.Click(m.main.StartButton);
		World.Click(m.levels.levelButtons[0]);
		World.Click(m.modes.levelButtons[level]);
	}

	[Fact]
	public void ChooseCarAndWeaponThenStartTheLevel()
	{
		MenuScene m = OpenMenu(() => { Settings.addCar(2); Settings.addCar(9); Settings.carFixLevel[9] = 1; Settings.addWeapon(2); });
		ToChooseCar(m, 0);
		UIChooseCarScreenManager c = m.choose;
		// Police cars then off-road cars in a chase; the last police car (0) is shown.
		Assert.True(m.cars.carModels[0].active);
		Assert.Equal("Start", c.startStateLabel.text);
		// A car not owned asks to be bought instead of starting.
		World.Click(c.selectButtons[1]);
		Assert.Equal("Buy", c.startStateLabel.text);
		World.Click(c.startGame);
		Assert.True(c.buyWindowPanel.active);
		World.Click(c.buyWindowButtonNo);
		// An owned but broken car offers a repair instead.
		World.Click(c.selectButtons[5]);
		Assert.True(m.cars.carModels[9].active);
		Assert.Equal("BROKEN", c.fixStateLabel.text);
		Assert.True(c.moneyFixState.active);
		Assert.False(c.weaponButton.active);
		World.Click(c.startGame);
		Host.RunFrame();
		Assert.Equal("MainScreen", Application.loadedLevelName);

		World.Click(c.selectButtons[2]);
		Assert.Equal("Start", c.startStateLabel.text);
		Assert.True(c.weaponButton.active);
		World.Click(c.weaponButton);
		// A weapon not owned shows Buy; back on the car page the owned car starts again.
		World.Click(c.selectButtons[1]);
		Assert.Equal("Buy", c.startStateLabel.text);
		World.Click(c.carButton);
		Assert.Equal("Start", c.startStateLabel.text);
		World.Click(c.weaponButton);
		World.Click(c.selectButtons[2]);
		Assert.True(m.cars.weaponModels[2].active);
		World.Click(c.startGame);
		Assert.Equal(2, Settings.lastUsePoliceCarId);
		Assert.Equal(2, Settings.lastUseWeaponId);
		Assert.Equal(2, GameState.Instance.CarKind);
		Assert.True(GameState.Instance.isFirstEnterLevel);
		Assert.False(Settings.isFirstEnterLevel[0]);
		Assert.Equal(1, UILoadingScreenManager.jumpScreenKind);
		Host.RunFrame();
		Assert.Equal("loading", Application.loadedLevelName);
	}

	[Fact]
	public void GarageBrowsesCarKindsAndWeaponsAndEquipsAWeapon()
	{
		MenuScene m = OpenMenu(() => { Settings.addWeapon(2); Settings.weaponLevel[3] = GlobalDefine.WEAPONMAXUPGRADETIME; });
		UIUpgradeCarScreenManager g = m.garage;
		World.Click(m.main.garageButton);
		Assert.True(g.gameObject.active);
		Assert.Equal(WindowKind.upgradeScreen, m.screens.winStackPeek());
		Assert.Equal("Upgrade", g.BuyButtonLabel.text);
		World.Click(g.SportCarButton);
		Assert.True(m.cars.carModels[5].active);
		Assert.Equal(AttributionInfo.carAttributions[5].carLevel.ToString(), g.carLevel.text);
		World.Click(g.selectButtons[2]);
		Assert.True(m.cars.carModels[7].active);
		Assert.Equal("Buy", g.BuyButtonLabel.text);
		Assert.True(g.carSuos[2].enabled);
		World.Click(g.OffRoadCarButton);
		Assert.True(m.cars.carModels[9].active);
		World.Click(g.PoliceCarButton);
		Assert.True(m.cars.carModels[0].active);

		World.Click(g.weaponButton);
		// A weapon not owned cannot be equipped.
		World.Click(g.selectButtons[1]);
		Assert.True(m.cars.weaponModels[1].active);
		Assert.False(g.equipButton.active);
		World.Click(g.selectButtons[2]);
		Assert.True(g.equipButton.active);
		World.Click(g.equipButton);
		Assert.Equal(2, Settings.geteEquipWeapon());
		Assert.Equal((GunKind)2, GameState.Instance.weaponKind);
		Assert.False(g.equipButton.active);
		// A weapon at the top hides the upgrade button; the car page shows it again for car 0.
		World.Click(g.selectButtons[3]);
		Assert.False(g.upgradeButton.active);
		World.Click(g.carButton);
		Assert.True(g.upgradeButton.active);
		Host.Pause(true);
		World.Launch(PlayerPrefs.folder);
		Assert.Equal(2, Settings.geteEquipWeapon());
	}

	[Fact]
	public void BackAndEscapeCloseTheTopWindowOnly()
	{
		MenuScene m = OpenMenu();
		ToChooseCar(m, 0);
		World.Click(m.choose.selectButtons[1]);
		World.Click(m.choose.startGame);
		Assert.Equal(WindowKind.buyWindow, m.screens.winStackPeek());
		MenuScene.Escape();
		Assert.False(m.choose.buyWindowPanel.active);
		Assert.True(m.choose.gameObject.active);
		MenuScene.Escape();
		Assert.False(m.choose.gameObject.active);
		Assert.True(m.modes.gameObject.active);
		MenuScene.Escape();
		Assert.True(m.levels.gameObject.active);
		Assert.False(m.modes.gameObject.active);
		MenuScene.Escape();
		Assert.True(m.main.gameObject.active);
		Assert.False(m.levels.gameObject.active);
		// The garage's Back button returns to the main screen showing the garage's car.
		World.Click(m.main.garageButton);
		World.Click(m.garage.SportCarButton);
		World.Click(m.garage.backButton);
		Assert.True(m.main.gameObject.active);
		Assert.False(m.garage.gameObject.active);
		Assert.True(m.cars.carModels[5].active);
		Assert.Equal((WindowKind)(-1), m.screens.winStackPeek());
		// A hint over the garage: one Escape closes the hint, the next the garage.
		World.Click(m.main.garageButton);
		Host.RunFrame();
		World.Click(m.garage.weaponButton);
		World.Click(m.garage.selectButtons[1]);
		World.Click(m.garage.upgradeButton);
		Assert.Equal(WindowKind.HintGroup, m.screens.winStackPeek());
		MenuScene.Escape();
		Assert.False(m.hint.gameObject.activeSelf);
		Assert.True(m.garage.gameObject.active);
		MenuScene.Escape();
		Assert.False(m.garage.gameObject.active);
		Assert.True(m.main.gameObject.active);
	}

	[Fact]
	public void AReturnFromALevelOpensTheScreenItNames()
	{
		MenuScene m = OpenMenu();
		// A launch is no return: GameState's jumpScreenKind starts at 1, yet the main screen stays.
		Assert.True(m.main.gameObject.active);
		Assert.False(m.levels.gameObject.active);
		foreach (int jump in new[] { 1, 3, 5 })
		{
			Application.LoadLevel("changjing1");
			Host.RunFrame();
			GameState.Instance.missionLevel = 0;
			GameState.Instance.CarKind = 5;
			GameState.Instance.jumpScreenKind = jump;
			m = MenuScene.Build();
			Assert.False(m.main.gameObject.active);
			if (jump == 1)
			{
				Assert.True(m.modes.gameObject.active);
				Assert.Equal(WindowKind.gameModelSelectScreen, m.screens.winStackPeek());
			}
			else if (jump == 3)
			{
				Assert.True(m.choose.gameObject.active);
				Assert.Equal(1, GameState.Instance.missionLevel);
				Assert.Equal(WindowKind.chooseCarScreen, m.screens.winStackPeek());
			}
			else
			{
				Assert.True(m.garage.gameObject.active);
				Assert.True(m.cars.carModels[5].active);
				Assert.Equal(WindowKind.upgradeScreen, m.screens.winStackPeek());
			}
		}
	}
}
