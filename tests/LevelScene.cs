using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Builds what a level scene ("changjing&lt;k&gt;") holds, after the start-up sequence: the engine assets
/// Resources hands out (map, cars, traffic, bullets), "UI Root" with the HUD, the object tagged
/// "UserControlInput" with the level's managers, the follow camera and the AudioManager.
/// Build wakes every object at once, as a scene load does; Start runs on the first frame.
/// </summary>
public class LevelScene
{
	/// <summary>The shipped road graph (x, z) of waypoints 1..10 and the four chase-AI flush points.</summary>
	public static readonly Vector2[] WayPoints = {
		new Vector2(-240, -150), new Vector2(-80, -150), new Vector2(80, -150), new Vector2(240, -150), new Vector2(240, 0),
		new Vector2(240, 150), new Vector2(80, 150), new Vector2(-80, 150), new Vector2(-240, 150), new Vector2(-240, 0) };
	public static readonly Vector2[] FlushPoints = { new Vector2(-240, -150), new Vector2(240, -150), new Vector2(240, 150), new Vector2(-240, 150) };
	public static readonly string[] CarNames = { "J1", "J2", "J3", "J4", "J5", "K1", "K2", "K3", "K4", "T1", "T2", "T3" };
	public const int TrafficPrefabCnt = 3;

	public GameObject uiRoot, control, cameraObject, audioObject;
	public GameScreenManager screen;
	public PlayerCarObjectManager cars;
	public MapInfo map;
	public BgCarManager bgCars;
	public ChaseAICarsManager chaseCars;
	public UserControlInput input;
	public WeaponPoolManager weapons;
	public GameScreenCarCtrlManager carCtrl;
	public GameScreenSettingManager settings;
	public PlayerBloodManager blood;
	public TaskInfoManager tasks;
	public CameraSmoothShow follow;
	public AudioManager audio;

	public GameObject Player { get { return cars.Player; } }
	public CarControl Car { get { return cars.carCtl; } }

	/// <summary>
	/// A new program start (fresh engine, saved progress in a new folder, tables and settings loaded),
	/// then the level for missionLevel with the given car and weapon, its mode from the level table as
	/// the level screen sets it. configure runs after the objects are made and before they wake: the
	/// place to change Settings or the scene's inspector fields.
	/// </summary>
	public static LevelScene Build(int missionLevel, int carKind = 0, GunKind weapon = GunKind.singleMachineGun, Action<LevelScene> configure = null)
	{
		World.Fresh();
		UnityEngine.Random.seed = 1;
		World.ResetStatics(typeof(Settings), typeof(AttributionInfo), typeof(GameState), typeof(Platform), typeof(AudioManager),
			typeof(UIRateManager), typeof(Util), typeof(GlobalDefine), typeof(MobileLayer), typeof(UILoadingScreenManager), typeof(UpGradeAndFixTimeManager));
		// Singletons whose instance field has no initialiser to re-run: a new start has none yet.
		foreach (Type t in new[] { typeof(GameState), typeof(Platform), typeof(UIRateManager), typeof(UpGradeAndFixTimeManager) })
			foreach (var f in t.GetFields(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static))
				if (f.FieldType == t) f.SetValue(null, null);
		GameState state = GameState.Instance;
		new GameObject("ReadDataManager").AddComponent<ReadDataManager>();
		Platform platform = Platform.Instance;

		state.missionLevel = missionLevel;
		state.gameModel = (GameModel)AttributionInfo.escapeModelDatas[missionLevel].LevelType;
		state.changjingKind = missionLevel / Settings.EachChangjingLevelCnt + 1;
		state.CarKind = carKind;
		state.weaponKind = weapon;
		// What the choose-car start press does on its way: it ends the first tutorial and marks
		// the level entered.
		Settings.setNoNeetTutorPartOne();
		Settings.setFirstEnterLevel(missionLevel);
		UILoadingScreenManager.jumpScreenKind = state.changjingKind;
		Application.loadedLevelName = UILoadingScreenManager.ChangjingName + state.changjingKind;
		RegisterAssets(state.changjingKind);

		// Everything wakes together, as on a scene load: the objects are made under one inactive
		// holder, woken by activating it, then set free as the scene's roots.
		var holder = new GameObject("scene");
		holder.SetActive(false);
		var scene = new LevelScene();
		scene.MakeControl(holder);
		scene.MakeUI(holder);
		scene.cameraObject = World.Child(holder, "Main Camera");
		scene.cameraObject.tag = "MainCamera";
		scene.cameraObject.AddComponent<Camera>();
		scene.follow = scene.cameraObject.AddComponent<CameraSmoothShow>();
		scene.audioObject = World.Child(holder, "AudioManager");
		scene.audio = World.AutoWire(scene.audioObject.AddComponent<AudioManager>(), ("SoundAlert", 1));
		scene.audio.bgm = new AudioClip { name = "bgm" };
		configure?.Invoke(scene);
		// The rate prompt the results may bring up, unless configure placed its own.
		if (scene.uiRoot.GetComponentsInChildren<UIRateManager>(true).Length == 0)
			World.AutoWire(Make<UIRateManager>(scene.uiRoot, "RateGroup"));
		holder.SetActive(true);
		holder.transform.DetachChildren();
		UnityEngine.Object.DestroyImmediate(holder);
		return scene;
	}

	/// <summary>Runs frames until the start show ends and the round runs; closes the control tutorial and help as a player taps them away.</summary>
	public void Play()
	{
		Host.RunUntil(() => GameState.Instance.isGameStart, 300);
		if (screen.CtrlTutorGroup.localPosition == Vector3.zero) World.Click(screen.CtrlTutorButton);
		if (screen.helpGroup.localPosition == Vector3.zero) World.Click(screen.HelpContinueButton);
	}

	/// <summary>Presses (true) or releases (false) a HUD button, as NGUI reports a touch.</summary>
	public static void Press(GameObject button, bool pressed)
	{
		Assert.True(button.activeInHierarchy, button.name + " is hidden");
		button.SendMessage("OnPress", pressed);
	}

	static GameObject Prefab(string path, params Type[] components)
	{
		GameObject go = Host.CreatePrefab(path.Substring(path.LastIndexOf('/') + 1));
		foreach (Type t in components) go.AddComponent(t);
		if (path.Contains("/")) Host.RegisterResource(path, go);
		return go;
	}
	static GameObject Points(string path, Vector2[] points)
	{
		GameObject go = Prefab(path);
		for (int i = 0; i < points.Length; i++)
		{
			GameObject p = World.Child(go, (i + 1).ToString());
			p.transform.position = new Vector3(points[i].x, 0, points[i].y);
		}
		return go;
	}

	/// <summary>The car models: blood bar child (its render child first), and what each kind carries.</summary>
	static GameObject CarPrefab(string path, params Type[] components)
	{
		GameObject car = Prefab(path, components);
		car.GetComponent<CarControl>().carY = 0.5f;
		GameObject bar = World.Child(car, "CarBlood");
		World.Child(bar, "bloodRender");
		bar.AddComponent<CarBloodInfo>();
		return car;
	}

	static void RegisterAssets(int k)
	{
		Points("Screen/changjing" + k + "/WayPoints", WayPoints);
		Points("Screen/changjing" + k + "/ChaseAICarFlushPoints", FlushPoints);
		Prefab("Screen/changjing" + k + "/Ground").tag = "Ground";
		foreach (string name in CarNames)
		{
			CarPrefab("PlayerCarLoad/PlayerCar" + name, typeof(CarControl), typeof(EscapeCarInfo), typeof(GunFire));
			GameObject ai = CarPrefab("AICarLoad/AICar" + name, typeof(CarControl), typeof(AIController));
			AIController aiCtrl = ai.GetComponent<AIController>();
			aiCtrl.viewPoint = World.Child(ai, "viewPoint").transform;
			aiCtrl.viewPointDetectAimCar = World.Child(ai, "viewPointDetectAimCar").transform;
			aiCtrl.viewPointDetectLeftRightCar = World.Child(ai, "viewPointDetectLeftRightCar").transform;
		}
		for (int i = 1; i <= TrafficPrefabCnt; i++) Prefab("npcCarLoad/npcCar" + i, typeof(CarControl), typeof(BackGroundAICar)).GetComponent<CarControl>().carY = 0.5f;
		foreach (string name in new[] { "selfZidan", "selfMissile", "selfDaodan" }) Prefab("WeaponEffectLoad/" + name);
	}

	void MakeControl(GameObject holder)
	{
		control = World.Child(holder, "UserControlInput");
		control.tag = "UserControlInput";
		map = control.AddComponent<MapInfo>();
		cars = control.AddComponent<PlayerCarObjectManager>();
		chaseCars = control.AddComponent<ChaseAICarsManager>();
		bgCars = control.AddComponent<BgCarManager>();
		input = control.AddComponent<UserControlInput>();
		weapons = control.AddComponent<WeaponPoolManager>();
		// The effect fields hold prefabs.
		foreach (var field in typeof(WeaponPoolManager).GetFields())
			if (field.FieldType == typeof(GameObject)) field.SetValue(weapons, Prefab(field.Name));

		GameObject mapPanel = World.Child(control, "RacingMapPanel");
		cars.mapDrawPath = World.Child(mapPanel, "MapDrawPath").AddComponent<MapDrawPath>();
		cars.RacingMap = World.Child(mapPanel, "RacingMap").transform;
		cars.smallMapSign = new List<GameObject> { Prefab("smallMapSign") };
		cars.CarLightPrafebs = new List<GameObject>();
		foreach (string name in CarNames) cars.CarLightPrafebs.Add(Prefab("CarLight" + name));
		cars.AudioManagerPrefeb = Prefab("AudioManagerPrefeb");
		cars.RacingGameInfoPrefeb = Prefab("RacingGameInfo");
		cars.arrowMat = new Material();
		cars.lightProbeProfeb = Prefab("LightProbes");
		// The targets: a collect badge breaks at the player's touch; a flag carries blood (its bar).
		cars.AimRobber = Prefab("AimRobber", typeof(missionSignPosition));
		World.Child(cars.AimRobber, "badge").AddComponent<JointBrokenPoliceAim>();
		cars.AimPolice = Prefab("AimPolice", typeof(missionSignPosition));
		World.Child(cars.AimPolice, "flag").AddComponent<JointBrokenTest>();
		GameObject flagBar = World.Child(cars.AimPolice, "FlagBlood");
		World.Child(flagBar, "bloodRender");
		flagBar.AddComponent<CarBloodInfo>();
		GameObject missionSign = Prefab("missionSign");
		cars.AimRobber.GetComponent<missionSignPosition>().missionSign = missionSign;
		cars.AimPolice.GetComponent<missionSignPosition>().missionSign = missionSign;
	}

	static T Make<T>(GameObject parent, string name) where T : Component { return World.Child(parent, name).AddComponent<T>(); }
	static TweenScale Tween(GameObject go) { return go.AddComponent<TweenScale>(); }
	/// <summary>A hint finger, hidden until shown, and its tween.</summary>
	static UISprite Finger(GameObject parent, string name, out UITweener action)
	{
		UISprite finger = Make<UISprite>(parent, name);
		finger.enabled = false;
		action = Tween(finger.gameObject);
		return finger;
	}

	void MakeUI(GameObject holder)
	{
		uiRoot = World.Child(holder, "UI Root");
		GameObject gameUI = World.Child(uiRoot, "gameUI");
		GameObject hud = World.Child(gameUI, "AfterCountDownUI");
		UIWidget gameStateUI = Make<UIWidget>(hud, "GameStateUI");
		Make<UISprite>(gameStateUI.gameObject, "smallMap");

		// Driving buttons, fire button with its reload ring, wheel, and the blood button (CarBlood).
		carCtrl = hud.AddComponent<GameScreenCarCtrlManager>();
		blood = Make<UISprite>(hud, "CarBlood").gameObject.AddComponent<PlayerBloodManager>();
		UITweener tween;
		blood.tutorFinger = Finger(blood.gameObject, "tutorFinger", out tween);
		blood.tuturAction = tween;
		blood.CarBloodLabel = Make<UILabel>(blood.gameObject, "CarBloodLabel");
		Tween(blood.CarBloodLabel.gameObject);
		GameObject bloodUp = World.Child(blood.gameObject, "bloodUpAction");
		World.Child(bloodUp, "up").AddComponent<TweenAlpha>().gameObject.AddComponent<TweenPosition>();
		blood.bloodUpActionParent = bloodUp.transform;
		World.AutoWire(blood);
		carCtrl.tutorFinger = Finger(hud, "tutorFinger", out tween);
		carCtrl.tutorAction = tween;
		carCtrl.tutorFingerAcc = Finger(hud, "tutorFingerAcc", out tween);
		carCtrl.tutorActionAcc = tween;
		carCtrl.CarBlood = blood.gameObject;
		World.AutoWire(carCtrl);

		screen = uiRoot.AddComponent<GameScreenManager>();
		screen.GameStateUI = gameStateUI;
		screen.playerBloodManager = blood;
		tasks = Make<TaskInfoManager>(hud, "TaskInfo");
		World.AutoWire(tasks, ("taskLabels", 3));
		screen.taskInfoManager = tasks;

		// The pause panel is hidden until shown; its manager wakes on the first show.
		GameObject settingGroup = World.Child(gameUI, "SettingGroup");
		settingGroup.SetActive(false);
		settings = settingGroup.AddComponent<GameScreenSettingManager>();
		settings.gameScreenManager = screen;
		settings.GameStateUI = gameStateUI;
		settings.BlackShowAction = settingGroup.AddComponent<TweenAlpha>();
		World.AutoWire(settings, ("controlItems", 5));
		Tween(settings.ShowActionPart.gameObject);
		screen.SettingGroup = settingGroup;
		screen.gameScreenSettingManager = settings;

		screen.winPanelManager = ResultPanel<WinPanelManager>(gameUI, "WinPanel");
		screen.failedPanelManager = ResultPanel<FailedPanelManager>(gameUI, "FailedPanel");
		World.AutoWire(screen, ("TaskValue", 2), ("TaskName", 2));
		UnityEngine.Object.DestroyImmediate(screen.carCtrl.gameObject);
		screen.carCtrl = null;
		// The tutorial panels wait off screen (y 1000) until shown.
		screen.helpGroup.localPosition = screen.CtrlTutorGroup.localPosition = new Vector3(0, 1000, 0);
	}

	static T ResultPanel<T>(GameObject parent, string name) where T : MonoBehaviour
	{
		GameObject panel = World.Child(parent, name);
		panel.SetActive(false);
		T manager = panel.AddComponent<T>();
		var rewards = new List<TweenNumScrollAction>();
		for (int i = 0; i < 4; i++) rewards.Add(Make<UILabel>(panel, "reward" + i).gameObject.AddComponent<TweenNumScrollAction>());
		World.Wire(manager, ("taskRewardLables", rewards));
		World.AutoWire(manager, ("taskFinishedSign", 3), ("taskDistructions", 3), ("taskBack", 3));
		// The win panel's tutorial finger is hidden until its tutorial shows it.
		var finger = typeof(T).GetField("tutorFinger");
		if (finger != null) ((UISprite)finger.GetValue(manager)).enabled = false;
		return manager;
	}
}
