using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The player's controls in a level: driving, weapon, repair kit, pause and settings, the traffic around, and what a ram sets off.</summary>
public class LevelControlTests
{
	static void Press(GameObject button, bool pressed) { LevelScene.Press(button, pressed); }
	static float Yaw(Transform t) { return t.eulerAngles.y; }
	static void Escape() { Host.SetKey(KeyCode.Escape, true); Host.RunFrame(); Host.SetKey(KeyCode.Escape, false); }

	[Fact]
	public void ButtonsAndWheelDriveTheCarAndTheChosenSchemeShowsItsButtons()
	{
		LevelScene s = LevelScene.Build(6);
		GameScreenCarCtrlManager hud = s.carCtrl;
		Host.RunFrame();
		// The saved scheme (buttons, on a first run) shows speed-up and turn buttons, no wheel.
		Assert.True(hud.SpeedUpButton.activeSelf && hud.LeftTurnButton.activeSelf && hud.RightTurnButton.activeSelf);
		Assert.False(hud.SteerWheel.activeSelf);

		// Speed-up held during the start show: the car waits for the start.
		Transform car = s.Player.transform;
		Vector3 start = car.position;
		Press(hud.SpeedUpButton, true);
		Host.RunFrames(10);
		Assert.False(GameState.Instance.isGameStart);
		Assert.Equal(start, car.position);
		s.Play();
		Host.RunFrames(90);
		Assert.True(s.Car.currentSpeed > 25);
		Assert.True(Vector3.Dot(car.position - start, -car.forward) > 10);

		float yaw = Yaw(car);
		Press(hud.LeftTurnButton, true);
		Host.RunFrames(15);
		Press(hud.LeftTurnButton, false);
		Assert.True(Mathf.DeltaAngle(yaw, Yaw(car)) < -10);

		// Brake: faster than letting go of speed-up.
		Press(hud.SpeedUpButton, false);
		Press(hud.SpeedDownButton, true);
		float speed = s.Car.currentSpeed;
		Host.RunFrames(30);
		Assert.True(speed - s.Car.currentSpeed > 15);
		Press(hud.SpeedDownButton, false);

		// The wheel scheme chosen in the pause panel: wheel instead of turn buttons.
		World.Click(s.screen.ChaseBackButton);
		World.Click(s.settings.controlItems[(int)CarControlKind.SteerWheelButtons]);
		World.Click(s.settings.backButton);
		Assert.True(hud.SteerWheel.activeSelf && hud.SpeedUpButton.activeSelf);
		Assert.False(hud.LeftTurnButton.activeSelf || hud.RightTurnButton.activeSelf);
		Press(hud.SpeedUpButton, true);
		Press(hud.SteerWheel, true);
		yaw = Yaw(car);
		for (int i = 0; i < 30; i++)
		{
			hud.SteerWheel.SendMessage("OnDrag", new Vector2(-40, 0));
			Host.RunFrame();
		}
		Assert.True(hud.carSteer < 0);
		Assert.True(Mathf.DeltaAngle(yaw, Yaw(car)) < -3);
		Press(hud.SteerWheel, false);
		Assert.Equal(0, hud.carSteer);
	}

	[Fact]
	public void AutoAccelerationSchemesDriveWithoutTheSpeedUpButtonAndTiltSteers()
	{
		LevelScene s = LevelScene.Build(6, configure: _ => Settings.carCtrlKindFight = (int)CarControlKind.AutoAccGravity);
		GameScreenCarCtrlManager hud = s.carCtrl;
		Host.RunFrame();
		Assert.False(hud.SpeedUpButton.activeSelf || hud.LeftTurnButton.activeSelf || hud.SteerWheel.activeSelf);
		s.Play();
		Host.RunFrames(60);
		Assert.True(s.Car.currentSpeed > 15);
		float yaw = Yaw(s.Player.transform);
		Input.acceleration = new Vector3(0.5f, 0, 0);
		Host.RunFrames(30);
		Input.acceleration = Vector3.zero;
		Assert.True(Mathf.DeltaAngle(yaw, Yaw(s.Player.transform)) > 5);

		// Auto-accelerate with buttons: turn buttons only, and the car still speeds up.
		World.Click(s.screen.ChaseBackButton);
		World.Click(s.settings.controlItems[(int)CarControlKind.AutoAccButtons]);
		World.Click(s.settings.backButton);
		Assert.True(hud.LeftTurnButton.activeSelf && hud.RightTurnButton.activeSelf);
		Assert.False(hud.SpeedUpButton.activeSelf || hud.SteerWheel.activeSelf);
		float speed = s.Car.currentSpeed;
		Host.RunFrames(30);
		Assert.True(s.Car.currentSpeed > speed + 3);
	}

	[Fact]
	public void FireButtonLoopsFireAndTheRingReloadsTheWeaponAfterTheCollisionTutorial()
	{
		// Level 3 wins at the second arrest: the tutorial car may be shot dead meanwhile.
		LevelScene s = LevelScene.Build(2, 0, GunKind.singleRocket);
		s.Play();
		GameScreenCarCtrlManager hud = s.carCtrl;
		GunFire gun = s.Player.GetComponent<GunFire>();
		WeaponInfo weapon = GameData.getWeaponInfo((int)GunKind.singleRocket);

		// On a first run the fire button waits for the player to ram the standing tutorial car.
		Press(hud.fireButton, true);
		Press(hud.fireButton, false);
		Assert.False(gun.isLoopShooting());
		GameObject tutorCar = Object.FindObjectsOfType(typeof(AIController)).Cast<AIController>()
			.OrderBy(ai => Vector3.Distance(ai.transform.position, s.Player.transform.position)).First().gameObject;
		tutorCar.SendMessage("OnCollisionEnter", new Collision { gameObject = s.Player });
		s.Player.SendMessage("OnCollisionEnter", new Collision { gameObject = tutorCar });
		Assert.True(Settings.isCollisionTutored);
		Assert.True(hud.tutorFinger.enabled);

		Press(hud.fireButton, true);
		Press(hud.fireButton, false);
		Assert.True(gun.isLoopShooting());
		Assert.False(hud.tutorFinger.enabled);
		Assert.True(Settings.isFireTutored);
		Host.RunFrame();
		Assert.Equal((weapon.clipCnt - 1f) / weapon.clipCnt, hud.gunCircle.fillAmount);

		// Empty: the ring turns grey and fills over the filling time, then the weapon is full again.
		Color ringColor = hud.gunCircle.color;
		Assert.True(Host.RunUntil(() => gun.isNoBullet(), 300));
		float emptyAt = Time.time;
		Host.RunFrames(Mathf.RoundToInt(weapon.fillingTime / 2 * 30));
		Assert.Equal(Color.gray, hud.gunCircle.color);
		Assert.InRange(hud.gunCircle.fillAmount, 0.45f, 0.55f);
		Assert.True(Host.RunUntil(() => !gun.isNoBullet(), 300));
		Assert.InRange(Time.time - emptyAt, weapon.fillingTime - 0.05f, weapon.fillingTime + 0.1f);
		Assert.Equal(1, gun.getBulletLeftPersent());
		Assert.Equal(ringColor, hud.gunCircle.color);

		// Fire goes on after the reload until the button is pressed again.
		Assert.True(Host.RunUntil(() => gun.getBulletLeftPersent() < 1, 30));
		Press(hud.fireButton, true);
		Assert.False(gun.isLoopShooting());

		// Fired again with the tutorial car dead, the rockets go for the destroy task's flagpole 30 ahead until it breaks,
		// which counts for achievement 3 (flagpoles).
		Press(hud.fireButton, false);
		Transform flag = s.cars.EscapeModelAims[0];
		Assert.Equal(30, Vector3.Dot(flag.position - s.Player.transform.position, -s.Player.transform.forward), 1);
		Press(hud.fireButton, true);
		Assert.True(Host.RunUntil(() => !s.cars.EscapeModelAims.Contains(flag), 300));
		Assert.Equal(1, Settings.getAchieveValue(3));
	}

	[Fact]
	public void AFlagpoleHasItsLevelsBloodAlsoInASceneWithoutTheSmallMap()
	{
		LevelScene s = LevelScene.Build(2, configure: scene => Object.DestroyImmediate(scene.screen.GameStateUI.transform.Find("smallMap").gameObject));
		s.Play();
		// The player rams the destroy task's flagpole once: one of its 125 blood is gone and it stands.
		Transform flag = s.cars.EscapeModelAims[0];
		missionSignPosition sign = flag.GetComponent<missionSignPosition>();
		s.Player.transform.position = flag.position;
		Host.RunFrame();
		Assert.False(sign.getIsBroken());
		Assert.False(sign.isDie(-123));
		Assert.True(sign.isDie(-125));
	}

	[Fact]
	public void BloodButtonSpendsARepairKitAndRefillsTheCar()
	{
		LevelScene s = LevelScene.Build(4);
		s.Play();
		PlayerBloodManager button = s.blood;
		GameObject aiCar = ((AIController)Object.FindObjectOfType(typeof(AIController))).gameObject;
		System.Action hitUntilLow = () =>
		{
			while (button.carBloodCircle.fillAmount >= 0.8f) s.Player.SendMessage("OnCollisionEnter", new Collision { gameObject = aiCar });
		};
		hitUntilLow();
		Assert.True(s.Car.getBloodPersent() < 0.8f);
		Assert.Equal(1, Settings.getBloodToolCnt());

		Press(button.gameObject, true);
		Assert.Equal(0.93f, button.transform.localScale.x);
		Press(button.gameObject, false);
		Assert.Equal(0, Settings.getBloodToolCnt());
		Assert.Equal("0", button.CarBloodLabel.text);
		Host.RunFrames(20);
		Assert.Equal(1, s.Car.getBloodPersent());
		Assert.Equal(1, button.carBloodCircle.fillAmount);
		Assert.Equal(Vector3.one, button.transform.localScale);

		// No kit left: nothing is spent or refilled, the count shakes.
		hitUntilLow();
		float blood = s.Car.getBloodPersent();
		UITweener countShake = button.CarBloodLabel.GetComponent<UITweener>();
		Assert.False(countShake.enabled);
		Press(button.gameObject, true);
		Press(button.gameObject, false);
		Host.RunFrames(20);
		Assert.Equal(0, Settings.getBloodToolCnt());
		Assert.Equal(blood, s.Car.getBloodPersent());
		Assert.True(button.carBloodCircle.fillAmount < 0.8f);
		Assert.True(countShake.enabled);
	}

	[Fact]
	public void BloodRingFlashesWithAHintBelowAQuarterAndAHealthyCarKeepsItsKit()
	{
		LevelScene s = LevelScene.Build(4);
		s.Play();
		PlayerBloodManager button = s.blood;
		Press(button.gameObject, true);
		Press(button.gameObject, false);
		Assert.Equal(1, Settings.getBloodToolCnt());

		GameObject aiCar = ((AIController)Object.FindObjectOfType(typeof(AIController))).gameObject;
		while (button.carBloodCircle.fillAmount >= 0.25f) s.Player.SendMessage("OnCollisionEnter", new Collision { gameObject = aiCar });
		Assert.True(button.tutorFinger.enabled);
		Assert.Equal(1, Settings.NotifyAddBloodTime);
		Assert.Equal(Color.red, button.GetComponent<UISprite>().color);
		Host.RunFrames(5);
		Assert.NotEqual(Color.red, button.GetComponent<UISprite>().color);

		Press(button.gameObject, true);
		Assert.False(button.tutorFinger.enabled);
		Press(button.gameObject, false);
		Host.RunFrames(30);
		Assert.Equal(0, Settings.getBloodToolCnt());
		Assert.Equal(button.carBloodCircle.color, button.GetComponent<UISprite>().color);
	}

	[Fact]
	public void PausePanelSwitchesTakeEffectAreSavedAndContinueAndRetryWork()
	{
		LevelScene s = LevelScene.Build(1);
		GameScreenManager screen = s.screen;
		GameScreenSettingManager panel = s.settings;
		Assert.True(Host.RunUntil(() => GameState.Instance.isGameStart, 100));
		// The control tutorial of the first levels holds time; Escape closes it as its button
		// does, bringing up the help of a first run, and Escape again closes that.
		Assert.Equal(Vector3.zero, screen.CtrlTutorGroup.localPosition);
		// Back from the background, settings sit over it: Escape closes them and time stays held.
		Host.Pause(true);
		Host.Pause(false);
		Escape();
		Assert.False(screen.SettingGroup.activeSelf);
		Assert.Equal(Vector3.zero, screen.CtrlTutorGroup.localPosition);
		Assert.Equal(0, Time.timeScale);
		Escape();
		Assert.NotEqual(Vector3.zero, screen.CtrlTutorGroup.localPosition);
		Assert.Equal(Vector3.zero, screen.helpGroup.localPosition);
		Assert.Equal(0, Time.timeScale);
		Escape();
		Assert.NotEqual(Vector3.zero, screen.helpGroup.localPosition);
		Assert.Equal(1, Time.timeScale);

		Escape();
		Assert.True(screen.SettingGroup.activeSelf);
		Assert.Equal(0, Time.timeScale);
		Assert.Equal(0, screen.GameStateUI.alpha);
		Assert.True(s.audio.BGM.audio.isPlaying);
		Press(panel.musicButton, true);
		Assert.False(Settings.isMusicOpen || panel.musicScrollBar.enabled || s.audio.BGM.audio.isPlaying);
		Press(panel.soundButton, true);
		Assert.False(Settings.isSoundOpen || panel.soundScrollBar.enabled);
		Press(panel.CameraChange, true);
		Assert.False(Settings.isThirdPersonCamera || panel.CameraChangeBar.enabled);
		Host.RunFrame();
		Assert.Equal(s.Player.transform.TransformPoint(s.Car.firstPersonCameraPosition), Camera.main.transform.position);
		World.Click(panel.controlItems[(int)CarControlKind.SteerWheelButtons]);
		Assert.True(s.carCtrl.SteerWheel.activeSelf);
		Assert.False(s.carCtrl.LeftTurnButton.activeSelf);
		Assert.Equal(panel.controlItems[1].transform, panel.RightIcon.transform.parent);

		World.Click(panel.backButton);
		Assert.False(screen.SettingGroup.activeSelf);
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(1, screen.GameStateUI.alpha);

		// Going to the background pauses the round and saves the choices.
		Host.Pause(true);
		Assert.True(screen.SettingGroup.activeSelf);
		Assert.Equal(0, Time.timeScale);
		Assert.Equal(-1, PlayerPrefs.GetInt("IsMusicOpen"));
		Assert.Equal(-1, PlayerPrefs.GetInt("IsSoundOpen"));
		Assert.Equal(-1, PlayerPrefs.GetInt("IsThirdPersonCamera"));
		Assert.Equal((int)CarControlKind.SteerWheelButtons, PlayerPrefs.GetInt("CarCtrlFight"));

		// Retry goes through the loading scene back into this level.
		World.Click(panel.retryButton);
		Assert.Equal(1, Time.timeScale);
		Host.RunFrame();
		Assert.Equal(UILoadingScreenManager.LoadingName, Application.loadedLevelName);
		Assert.Null(GameObject.Find("UI Root"));
		new GameObject("Loading").AddComponent<UILoadingScreenManager>();
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "changjing1", 10));
		Assert.Equal(-1, GameState.Instance.jumpScreenKind);

		// Past the help, Escape on the control tutorial lets the round run; Escape again opens settings.
		screen = LevelScene.Build(1, configure: l => Settings.setNoNeetTutorPartOneHalf()).screen;
		Assert.True(Host.RunUntil(() => GameState.Instance.isGameStart, 100));
		Escape();
		Assert.NotEqual(Vector3.zero, screen.CtrlTutorGroup.localPosition);
		Assert.NotEqual(Vector3.zero, screen.helpGroup.localPosition);
		Assert.Equal(1, Time.timeScale);
		Escape();
		Assert.True(screen.SettingGroup.activeSelf);
	}

	[Fact]
	public void EscapeTogglesThePausePanelHelpHoldsTimeAndHomeLeavesForTheMainScreen()
	{
		LevelScene s = LevelScene.Build(6);
		s.Play();
		Escape();
		Assert.Equal(0, Time.timeScale);
		Escape();
		Assert.False(s.screen.SettingGroup.activeSelf);
		Assert.Equal(1, Time.timeScale);

		// Help from the pause panel keeps time stopped until the help is closed.
		World.Click(s.screen.ChaseBackButton);
		World.Click(s.screen.HelpButton);
		Assert.False(s.screen.SettingGroup.activeSelf);
		Assert.Equal(Vector3.zero, s.screen.helpGroup.localPosition);
		Assert.Equal(0, Time.timeScale);
		World.Click(s.screen.HelpContinueButton);
		Assert.Equal(1, Time.timeScale);

		World.Click(s.screen.ChaseBackButton);
		World.Click(s.settings.homeButton);
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(1, GameState.Instance.jumpScreenKind);
		Host.RunFrame();
		new GameObject("Loading").AddComponent<UILoadingScreenManager>();
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == UILoadingScreenManager.MainMenuName, 10));
	}

	[Fact]
	public void TrafficCarsDriveTheRoadGraphAndAreRevived()
	{
		LevelScene s = LevelScene.Build(6);
		s.Play();
		// The player starts between waypoints 4 and 5: of the routes into 4 ("5 6" and "3 2") only
		// the one ending 80-320 away gets a car, which drives 6 → 5 → 4 on the right of the road.
		Assert.True(Host.RunUntil(() => s.bgCars.poolManager.itemList.Any(i => i.obj.active), 60));
		PoolItem[] active = s.bgCars.poolManager.itemList.Where(i => i.obj.active).ToArray();
		Assert.Single(active);
		GameObject car = active[0].obj;
		BackGroundAICar traffic = car.GetComponent<BackGroundAICar>();
		Assert.Equal(new[] { 6, 5, 4 }, traffic.waypointIndex);
		Assert.Equal(240 - GlobalDefine.RoadWidth / 3f, car.transform.position.x, 1);
		float z = car.transform.position.z;
		Host.RunFrames(30);
		Assert.True(car.transform.position.z < z - 10);
		Assert.Equal(240 - GlobalDefine.RoadWidth / 3f, car.transform.position.x, 1);

		// Past its end point it finds its own way on (4 → 3), and once far off it leaves the road.
		Assert.True(Host.RunUntil(() => traffic.currentWaypoint == 3, 900));
		Assert.Equal(3, traffic.waypointIndex[3]);
		Host.RunFrames(30);
		Assert.True(car.transform.position.x < 235);
		Assert.True(Host.RunUntil(() => !car.active, 300));

		// Rammed to death the car comes back whole on the next route.
		car.GetComponent<CarControl>().addBlood(-1000);
		Assert.True(car.GetComponent<CarControl>().isDie);
		Assert.True(Host.RunUntil(() => car.active, 900));
		Assert.False(car.GetComponent<CarControl>().isDie);
		Assert.Equal(1, car.GetComponent<CarControl>().getBloodPersent());
		Assert.Equal(new[] { 6, 5, 4 }, traffic.waypointIndex);
	}

	[Fact]
	public void WithoutItsTrafficRouteFileTheMapWorksTheRoutesOutSavesThemAndUsesThem()
	{
		string folder = World.Fresh(), cwd = System.IO.Directory.GetCurrentDirectory();
		string saved = System.IO.Path.Combine(folder, "Assets", "Resources", "txt_BgCarFlushRule1.txt");
		string shipped = ((TextAsset)Resources.Load("txt_BgCarFlushRule1")).text;
		System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(saved));
		System.IO.Directory.SetCurrentDirectory(folder);
		try
		{
			LevelScene s = LevelScene.Build(6, configure: _ => Host.RegisterResource("txt_BgCarFlushRule1", null));
			// The routes worked out from the roads are those of the shipped file, and the traffic drives them.
			Assert.Equal(shipped, System.IO.File.ReadAllText(saved).TrimEnd('\n'));
			s.Play();
			Assert.True(Host.RunUntil(() => s.bgCars.poolManager.itemList.Any(i => i.obj.active), 60));
			Assert.Equal(new[] { 6, 5, 4 }, s.bgCars.poolManager.itemList.Single(i => i.obj.active).obj.GetComponent<BackGroundAICar>().waypointIndex);
		}
		finally
		{
			System.IO.Directory.SetCurrentDirectory(cwd);
		}
	}

	[Fact]
	public void ARammedPoleHidesFourSecondsAfterTheFirstHitEachTimeItStands()
	{
		World.Fresh();
		GameObject pole = new GameObject("pole");
		pole.AddComponent<ElectricPole>();
		GameObject car = new GameObject("car") { layer = GlobalDefine.CARLAYER };
		System.Action ram = () => pole.SendMessage("OnCollisionEnter", new Collision { gameObject = car });
		ram();
		Host.RunFrames(3 * 30);
		ram();
		Assert.True(Host.RunUntil(() => !pole.activeSelf, 35));
		// Shown again (as a pool reuses it), it stands until a hit and falls for four seconds from that hit.
		pole.SetActive(true);
		Host.RunFrames(5 * 30);
		ram();
		Host.RunFrames(3 * 30);
		Assert.True(pole.activeSelf);
		Assert.True(Host.RunUntil(() => !pole.activeSelf, 35));
	}

	[Fact]
	public void ACollisionShakeStartedDuringAnotherLeavesTheCameraWhereItWas()
	{
		World.Fresh();
		Transform camera = new GameObject("camera").transform;
		Vector3 start = camera.position = new Vector3(1, 2, 3);
		CameraCollisionShake shake = camera.gameObject.AddComponent<CameraCollisionShake>();
		Host.RunFrame();
		shake.addShakeAction(0.6f);
		Host.RunFrame();
		Assert.False(start == camera.position);
		shake.addShakeAction(0.3f);
		Host.RunFrames(15);
		Assert.False(shake.addingShakeAction);
		Assert.True(start == camera.position);
	}

	[Fact]
	public void ATimedPoolHidesItsItemsAfterTheirTimeAlsoThoseItGrew()
	{
		World.Fresh();
		PoolManager pool = new PoolManager(Host.CreatePrefab("spark"), 2f);
		GameObject[] shown = Enumerable.Range(0, 4).Select(_ => pool.getObject()).ToArray();
		Assert.Equal(4, pool.itemList.Count);
		Host.RunUntil(() => { pool.update(); return false; }, 70);
		Assert.All(shown, o => Assert.False(o.activeSelf));
	}
}
