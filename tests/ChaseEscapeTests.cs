using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Chase and escape levels from the start show to the win and fail panels, and the rate prompt after a game over.</summary>
public class ChaseEscapeTests
{
	/// <summary>
	/// A new program start into the level (LevelScene) with the rate prompt "UI Root" holds, played past the start show.
	/// configure runs before the scene wakes (saved progress).
	/// </summary>
	static LevelScene Level(int missionLevel, Action configure = null)
	{
		LevelScene s = LevelScene.Build(missionLevel, configure: scene =>
		{
			World.AutoWire(World.Child(scene.uiRoot, "RateGroup").AddComponent<UIRateManager>());
			// Shown only by the panels.
			scene.screen.winPanelManager.tutorFinger.enabled = scene.screen.failedPanelManager.helpSign.enabled = false;
			configure?.Invoke();
		});
		s.Play();
		return s;
	}

	static List<AIController> AICars()
	{
		return UnityEngine.Object.FindObjectsOfType(typeof(AIController)).Cast<AIController>().OrderBy(c => c.name).ToList();
	}
	static float Dis(Component a, Component b) { return MyMathf.HuffDis(a.transform.position, b.transform.position); }

	/// <summary>How far a point lies from the nearest road of the shipped graph (map 1), in the ground plane.</summary>
	static float OffRoad(Vector3 p)
	{
		string[] ends = ((TextAsset)Resources.Load("txt_WayPointEdges1")).text.Split(' ', '\n');
		float min = float.MaxValue;
		for (int i = 0; i < ends.Length; i += 2)
		{
			Vector2 a = LevelScene.WayPoints[int.Parse(ends[i]) - 1], b = LevelScene.WayPoints[int.Parse(ends[i + 1]) - 1], q = new Vector2(p.x, p.z);
			float t = Mathf.Clamp01(Vector2.Dot(q - a, b - a) / (b - a).sqrMagnitude);
			min = Mathf.Min(min, (a + (b - a) * t - q).magnitude);
		}
		return min;
	}

	static bool left, right, acc, brake;
	static void Hold(GameObject button, ref bool held, bool want) { if (held != want) { LevelScene.Press(button, want); held = want; } }
	/// <summary>Drives the player at the target with the HUD's turn, speed-up and brake buttons, a frame at a time, until done.</summary>
	static bool DriveTo(LevelScene s, Func<Vector3> target, Func<bool> done, int maxFrames = 3000)
	{
		GameScreenCarCtrlManager hud = s.carCtrl;
		bool ok = Host.RunUntil(() =>
		{
			if (done()) return true;
			Transform car = s.Player.transform;
			Vector3 d = target() - car.position;
			float angle = Mathf.Atan2(Vector3.Cross(-car.forward, d).y, Vector3.Dot(-car.forward, d)) * Mathf.Rad2Deg;
			float dis = new Vector2(d.x, d.z).magnitude;
			Hold(hud.RightTurnButton, ref right, angle > 3);
			Hold(hud.LeftTurnButton, ref left, angle < -3);
			Hold(hud.SpeedUpButton, ref acc, dis > 4 && (Mathf.Abs(angle) < 45 || s.Car.currentSpeed < 35));
			Hold(hud.SpeedDownButton, ref brake, (dis < 10 || Mathf.Abs(angle) > 45) && s.Car.currentSpeed > 40);
			return false;
		}, maxFrames);
		Hold(hud.RightTurnButton, ref right, false);
		Hold(hud.LeftTurnButton, ref left, false);
		Hold(hud.SpeedUpButton, ref acc, false);
		Hold(hud.SpeedDownButton, ref brake, false);
		return ok;
	}

	/// <summary>
	/// On a first entry of level 1 the car ahead is the tutorial's: it stands until the player rams it (the physics
	/// engine's part: both cars get the collision), which opens the fire button; the player stops and fires at it
	/// until the round is over. watch runs each frame.
	/// </summary>
	static void ArrestTutorialCar(LevelScene s, Func<bool> watch)
	{
		AIController car = AICars().OrderBy(c => Dis(c, s.Car)).First();
		Assert.True(DriveTo(s, () => car.transform.position, () => Dis(car, s.Car) < 5));
		car.SendMessage("OnCollisionEnter", new Collision { gameObject = s.Player });
		s.Player.SendMessage("OnCollisionEnter", new Collision { gameObject = car.gameObject });
		LevelScene.Press(s.carCtrl.SpeedDownButton, true);
		Host.RunUntil(() => s.Car.currentSpeed <= 0, 60);
		LevelScene.Press(s.carCtrl.SpeedDownButton, false);
		LevelScene.Press(s.carCtrl.fireButton, true);
		LevelScene.Press(s.carCtrl.fireButton, false);
		Assert.True(Host.RunUntil(() => watch() || GameState.Instance.isGameOver, 600));
		Assert.True(car.GetComponent<CarControl>().isDie);
	}

	/// <summary>Runs the round's clock out, the player doing nothing, until the fail panel's buttons show.</summary>
	static void RunOut(LevelScene s)
	{
		Assert.True(Host.RunUntil(() => s.screen.failedPanelManager.gameObject.activeSelf, 600, 0.5f));
		Assert.False(s.screen.FailDownButtonGroup.activeSelf);
		Assert.True(Host.RunUntil(() => s.screen.FailDownButtonGroup.activeSelf, 60));
	}

	/// <summary>Clicks the result panel's buttons in turn, each checked by check, then follows the last to the scene the loading screen opens.</summary>
	static string ClickThrough(params (GameObject button, Action check)[] clicks)
	{
		foreach (var (button, check) in clicks) { World.Click(button); check(); }
		Host.RunFrame();
		Assert.Equal(UILoadingScreenManager.LoadingName, Application.loadedLevelName);
		new GameObject("Loading").AddComponent<UILoadingScreenManager>();
		Host.RunUntil(() => Application.loadedLevelName != UILoadingScreenManager.LoadingName, 100);
		return Application.loadedLevelName;
	}

	static string[] Texts(IEnumerable<Component> labels) { return labels.Select(l => l.GetComponent<UILabel>().text).ToArray(); }

	[Fact]
	public void ChaseLevelCriminalCarsFleeAlongTheRoadsAndArrestingTheTaskCountWins()
	{
		// Level 1 is a chase: arrest 1 criminal car within 160 s; its AI cars are rows 0 and 1 of AICarData (sport cars 1 and 2).
		LevelScene s = Level(0);
		Assert.Equal(GameModel.chase, GameState.Instance.gameModel);
		List<AIController> cars = AICars();
		Assert.Equal(new[] { "AICarK1", "AICarK2" }, cars.Select(c => c.name.Substring(0, 7)));
		Assert.All(cars, c => Assert.Equal(AIKind.EscapeAI, c.aiKind));
		Assert.Equal("Arrest Cars : 0/1", s.tasks.taskLabels[0].text);

		// While the player arrests the tutorial car, the other drives off along the roads, away from the player.
		AIController far = cars.OrderBy(c => Dis(c, s.Car)).Last();
		float start = Dis(far, s.Car), offRoad = 0;
		ArrestTutorialCar(s, () => { offRoad = Mathf.Max(offRoad, OffRoad(far.transform.position)); return false; });
		Assert.True(Dis(far, s.Car) > start + 30);
		Assert.True(offRoad < GlobalDefine.RoadWidth / 2);

		// The arrest reaches the task's count: a win. The dead car counts once though it stays dead for a while.
		Assert.True(GameState.Instance.isGameWin);
		Assert.True(Host.RunUntil(() => s.screen.winPanelManager.gameObject.activeSelf, 60));
		Assert.False(s.screen.failedPanelManager.gameObject.activeSelf);
		Assert.Equal("Arrest Cars : 1/1", s.tasks.taskLabels[0].text);
		// Achievements: an arrest (row 0), no crashed police car (1), a finished level (4).
		Assert.Equal(new[] { 1, 0, 1 }, new[] { 0, 1, 4 }.Select(Settings.getAchieveValue));
	}

	[Fact]
	public void ChaseLevelCriminalCarAtAJunctionRanksTheRoadsByTheirAngleToThePlayer()
	{
		// A criminal car stands on waypoint 2 (roads west to 1, east to 3, north to 8) heading 10° north of east, the
		// player 100 away to its north-east: the road west leads away from the player, the road north towards it.
		LevelScene s = Level(0);
		AIController car = AICars().OrderBy(c => Dis(c, s.Car)).Last();
		Transform t = car.transform;
		t.position = new Vector3(-80, t.position.y, -150);
		t.LookAt(t.position - new Vector3(1, 0, 0.18f));
		s.Player.transform.position = new Vector3(-30, s.Player.transform.position.y, -63);
		Assert.Equal(1, car.findNextFarEscapepoint(2));

		// Driving on from there it takes a road at random past the best one and never the worst: on east, not north.
		car.setCurrentWayPoint(2);
		car.initGameData(1);
		Host.RunFrames(210);
		Assert.True(t.position.x > -40 && Mathf.Abs(t.position.z + 150) < 10);
	}

	[Fact]
	public void EscapeLevelPoliceSpawnAtTheFlushPointsAndHuntThePlayerWhileBadgesCountToTheWin()
	{
		// Level 2 is an escape: collect 3 badges within 185 s; a police car (rows 4, 5) comes every 8 s.
		LevelScene s = Level(1);
		Assert.Equal(GameModel.escape, GameState.Instance.gameModel);
		Assert.DoesNotContain(AICars(), c => c.gameObject.activeInHierarchy);
		Assert.Equal("Collect Badges : 0/3", s.tasks.taskLabels[0].text);

		// The weapon aims at cars and flagpoles, not at badges: with the first badge 30 ahead and no car about, a shot
		// (fire on for a frame, then off) flies on straight ahead to the weapon's range.
		Transform player = s.Player.transform;
		Assert.Equal(30, Vector3.Dot(s.cars.EscapeModelAims[0].position - player.position, -player.forward), 1);
		LevelScene.Press(s.carCtrl.fireButton, true);
		LevelScene.Press(s.carCtrl.fireButton, false);
		Host.RunFrame();
		LevelScene.Press(s.carCtrl.fireButton, true);
		LevelScene.Press(s.carCtrl.fireButton, false);
		PoolItem shot = s.weapons.bulletPool.itemList.Single(b => b.obj.activeSelf);
		float reach = 0;
		Assert.True(Host.RunUntil(() =>
		{
			reach = Mathf.Max(reach, Vector3.Dot(shot.objTransform.position - player.position, -player.forward));
			return !shot.obj.activeSelf;
		}, 60));
		Assert.Equal(GameData.getWeaponInfo((int)GunKind.singleMachineGun).shootDistance, reach, 1);

		EscapeCarInfo place = s.Player.GetComponent<EscapeCarInfo>();
		string[] rules = ((TextAsset)Resources.Load("txt_ChaseAIFlushRule1")).text.Split(' ', '\n');
		AIController chaser = null;
		float spawnDis = 0, offRoad = 0;
		Vector3 spawn = Vector3.zero;
		int from = 0, to = 0, collected = 0;
		// Watches for the first police car: where it appears, and that it keeps to the roads while far from the player.
		Func<bool> watch = () =>
		{
			if (chaser == null)
			{
				chaser = AICars().FirstOrDefault(c => c.gameObject.activeInHierarchy);
				if (chaser == null) { from = place.curPoint; to = place.nextPoint; return false; }
				spawn = chaser.transform.position;
				spawnDis = Dis(chaser, s.Car);
			}
			else if (Dis(chaser, s.Car) > 60) offRoad = Mathf.Max(offRoad, OffRoad(chaser.transform.position));
			return false;
		};
		while (!GameState.Instance.isGameOver && Time.time < 120)
		{
			Transform badge = s.cars.EscapeModelAims.OrderBy(a => MyMathf.HuffDis(a.position, s.Player.transform.position)).First();
			Assert.True(DriveTo(s, () => badge.position, () => watch() || !s.cars.EscapeModelAims.Contains(badge) || GameState.Instance.isGameOver));
			Assert.Equal("Collect Badges : " + ++collected + "/3", s.tasks.taskLabels[0].text);
		}
		int point = 0;
		for (int i = 0; i < rules.Length; i += 3) if (rules[i] == from + "" && rules[i + 1] == to + "") point = int.Parse(rules[i + 2]);
		Assert.Equal(LevelScene.FlushPoints[point - 1], new Vector2(spawn.x, spawn.z));
		Assert.Equal(AIKind.ChaseAI, chaser.aiKind);
		Assert.True(Dis(chaser, s.Car) < spawnDis - 100);
		Assert.True(offRoad < GlobalDefine.RoadWidth / 2);
		Assert.True(GameState.Instance.isGameWin);
		Assert.True(Host.RunUntil(() => s.screen.winPanelManager.gameObject.activeSelf, 60));
		// Achievements: 3 badges collected (row 2), no flagpole (3), a finished level (4).
		Assert.Equal(new[] { 3, 0, 1 }, new[] { 2, 3, 4 }.Select(Settings.getAchieveValue));

		// Once the round is over no more police come.
		int police = AICars().Count(c => c.gameObject.activeInHierarchy);
		Host.RunFrames(600);
		Assert.Equal(police, AICars().Count(c => c.gameObject.activeInHierarchy));
		// The pool of two cars (rows 4, 5) grew; the cars beyond it carry the level's rows too (mass 1600 or 1650, not row 0's 1300).
		Assert.True(AICars().Count > 2);
		Assert.All(AICars(), c => Assert.Contains(c.rigidbody.mass, new[] { 1600f, 1650f }));

		// A police car rammed to death (the physics engine's part: the car gets the collisions) counts for the level's
		// destroy task: a crashed police car (achievement row 1), no arrest (row 0).
		CarControl rammed = AICars().First().GetComponent<CarControl>();
		while (!rammed.isDie) rammed.SendMessage("OnCollisionEnter", new Collision { gameObject = s.Player });
		Host.RunFrame();
		Assert.Equal(1, Settings.getAchieveValue(1));
		Assert.Equal(0, Settings.getAchieveValue(0));
	}

	[Fact]
	public void WinPanelShowsTheStarsRollsUpTheRewardCreditsItOnceAndItsButtonsLoadWhatTheyName()
	{
		LevelScene s = Level(0);
		int coins = Settings.getCointCnt();
		ArrestTutorialCar(s, () => false);
		WinPanelManager panel = s.screen.winPanelManager;
		Assert.True(Host.RunUntil(() => panel.gameObject.activeSelf, 60));
		Assert.Equal(new[] { "0", "0", "0", "0" }, Texts(panel.taskRewardLables));
		Assert.False(s.screen.WinDownButtonGroup.activeSelf);
		// The buttons come once the game UI has faded; the rewards have rolled up by then.
		Assert.True(Host.RunUntil(() => s.screen.WinDownButtonGroup.activeSelf, 60));
		Host.RunFrames(15);
		// Level 1: base 100; win 200, doubled on the level's first win; 50 per task done (the arrest and the blood
		// left, not the 2 badges); extra 10 per arrest.
		Assert.Equal(new[] { "Arrest 1 Criminal Cars", "Collect 2 Badges", "Remaining 40% Blood" }, Texts(panel.taskDistructions));
		Assert.Equal(new[] { "dui", "cuo", "dui" }, panel.taskFinishedSign.Select(x => x.spriteName));
		Assert.Equal(new[] { "100", "400", "100", "10" }, Texts(panel.taskRewardLables));
		Assert.Equal("2", panel.totleStar.text);
		Assert.Equal("610", panel.totleMoney.text);
		Assert.Equal(coins + 610, Settings.getCointCnt());
		Host.RunFrames(60);
		Assert.Equal(coins + 610, Settings.getCointCnt());
		// Two medals; the next pair of levels opens.
		Assert.Equal(2, Settings.getMedalCnt());
		Assert.Equal(2, Settings.curUnlockLevel[0]);

		// The garage tutorial comes next: the finger points at Return, and Retry and Next do nothing.
		Assert.True(panel.tutorFinger.enabled);
		World.Click(panel.retryButton);
		World.Click(panel.upgradeButton);
		Host.RunFrame();
		Assert.Equal("changjing1", Application.loadedLevelName);
		Assert.Equal("MainScreen", ClickThrough((panel.returnButton, () =>
		{
			Assert.Equal(1, GameState.Instance.jumpScreenKind);
			Assert.Equal(0, UILoadingScreenManager.jumpScreenKind);
		})));

		// Past that tutorial, Next asks the menu for the next level and Retry loads the level again.
		s = Level(0, () => Settings.setNoNeetTutorPartTwo());
		ArrestTutorialCar(s, () => false);
		panel = s.screen.winPanelManager;
		Assert.True(Host.RunUntil(() => panel.gameObject.activeSelf, 60));
		Assert.True(Host.RunUntil(() => s.screen.WinDownButtonGroup.activeSelf, 60));
		Assert.False(panel.tutorFinger.enabled);
		Assert.Equal("changjing1", ClickThrough(
			(panel.upgradeButton, () => { Assert.Equal(3, GameState.Instance.jumpScreenKind); Assert.Equal(0, UILoadingScreenManager.jumpScreenKind); }),
			(panel.retryButton, () => Assert.Equal(1, UILoadingScreenManager.jumpScreenKind))));
	}

	[Fact]
	public void ChaseLevelWhoseTimeRunsOutLosesAndTheFailPanelCreditsTheBaseRewardAndItsButtonsLoadWhatTheyName()
	{
		LevelScene s = Level(0);
		int coins = Settings.getCointCnt();
		FailedPanelManager panel = s.screen.failedPanelManager;
		RunOut(s);
		Assert.Equal("00:00", s.screen.ChaseLeftTime.text);
		Assert.False(GameState.Instance.isGameWin);
		Assert.False(s.screen.winPanelManager.gameObject.activeSelf);
		Host.RunFrames(15);
		// Base 100, no win reward, 50 for the one task done (the blood left), no extra; the first failure's help sign.
		Assert.Equal(new[] { "cuo", "cuo", "dui" }, panel.taskFinishedSign.Select(x => x.spriteName));
		Assert.Equal(new[] { "100", "0", "50", "0" }, Texts(panel.taskRewardLables));
		Assert.Equal("1", panel.totleStar.text);
		Assert.Equal(coins + 150, Settings.getCointCnt());
		Assert.True(panel.helpSign.enabled);
		Assert.Equal(0, Settings.getAchieveValue(4));

		// Upgrade opens the garage's upgrade page once the menu is loaded.
		Assert.Equal("MainScreen", ClickThrough(
			(panel.returnButton, () => { Assert.Equal(1, GameState.Instance.jumpScreenKind); Assert.Equal(0, UILoadingScreenManager.jumpScreenKind); }),
			(panel.retryButton, () => Assert.Equal(1, UILoadingScreenManager.jumpScreenKind)),
			(panel.upgradeButton, () => Assert.Equal(0, UILoadingScreenManager.jumpScreenKind))));
		Assert.Equal(5, GameState.Instance.jumpScreenKind);
	}

	[Fact]
	public void RatePromptShowsAfterTheFirstGameOverAndAtTheSixthMissionUntilRated()
	{
		// The first game over brings the prompt instead of the full-screen ad; Later closes it.
		LevelScene s = Level(0);
		UIRateManager rate = (UIRateManager)UnityEngine.Object.FindObjectOfType(typeof(UIRateManager));
		RunOut(s);
		Assert.True(rate.rateWindow.activeSelf);
		Assert.Equal(0, AndroidActivity.current.fullScreenShown);
		World.Click(rate.laterButton);
		Assert.False(rate.rateWindow.activeSelf);
		Assert.Equal(-1, Settings.isAddRate);

		// Once shown, a later game over gets the ad.
		s = Level(0, () => Settings.isShowedRated = true);
		rate = (UIRateManager)UnityEngine.Object.FindObjectOfType(typeof(UIRateManager));
		RunOut(s);
		Assert.False(rate.rateWindow.activeSelf);
		Assert.Equal(1, AndroidActivity.current.fullScreenShown);

		// Mission 25 (the SixMission part) asks again; Rate rates the game.
		s = Level(24, () => Settings.isShowedRated = true);
		rate = (UIRateManager)UnityEngine.Object.FindObjectOfType(typeof(UIRateManager));
		RunOut(s);
		Assert.True(rate.rateWindow.activeSelf);
		World.Click(rate.rateButton);
		Assert.False(rate.rateWindow.activeSelf);
		Assert.True(Settings.isRated);
		Assert.Equal(1, Settings.isAddRate);
		Assert.Equal(1, AndroidActivity.current.ratingShown);

		// Rated: never again.
		s = Level(24, () => { Settings.isShowedRated = true; Settings.isRated = true; });
		rate = (UIRateManager)UnityEngine.Object.FindObjectOfType(typeof(UIRateManager));
		RunOut(s);
		Assert.False(rate.rateWindow.activeSelf);
		Assert.Equal(1, AndroidActivity.current.fullScreenShown);
	}
}
