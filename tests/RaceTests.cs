using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class RaceTests
{
	const string WayPointName = "WayPoint";
	const int RankLevel = 5, RoundLevel = 10;
	// The shipped races of stage 1 start and end on the line at z -60 between waypoints 10 and 1.
	static readonly Vector2 StartLine = new Vector2(-240, -60);
	/// <summary>
	/// The road's waypoints as placed by hand: the shipped graph with the points halfway along a
	/// straight 2 units inwards, so each has a bend whose bisector crosses the road.
	/// </summary>
	static readonly Vector2[] Road = LevelScene.WayPoints.Select(p => Mathf.Abs(p.x) == 240 && Mathf.Abs(p.y) == 150 ? p
		: p - 2 * new Vector2(Mathf.Abs(p.x) == 240 ? Mathf.Sign(p.x) : 0, Mathf.Abs(p.y) == 150 ? Mathf.Sign(p.y) : 0)).ToArray();

	/// <summary>
	/// A racing level's scene: the level scene plus the racing extras, the road's waypoint objects
	/// (named "WayPoint_n" with their AIWaypoint, as the waypoint editor leaves them; MapPointEditor
	/// on the control object) and the RacingGameInfo prefab (RacingGameDataCreater, its Dangban and
	/// RacingCars holders, line, sign and arrow prefabs). The map panel's path line gets its renderer;
	/// the UI gets the rate prompt the result offers.
	/// </summary>
	static LevelScene Race(int level, Action<LevelScene> configure = null)
	{
		// A new start has no GameState or Platform yet.
		foreach (var (t, f) in new[] { (typeof(GameState), "_instance"), (typeof(Platform), "_instance") })
			t.GetField(f, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		return LevelScene.Build(level, 0, GunKind.singleMachineGun, s =>
		{
			s.control.AddComponent<MapPointEditor>().preName = WayPointName;
			GameObject road = new GameObject("WayPoints");
			for (int i = 0; i < Road.Length; i++)
			{
				GameObject p = World.Child(road, WayPointName + "_" + (i + 1));
				p.transform.position = new Vector3(Road[i].x, 0, Road[i].y);
				p.AddComponent<AIWaypoint>();
			}
			World.Child(s.cars.mapDrawPath.gameObject, "PathLine").AddComponent<LineRenderer>();
			World.AutoWire(World.Child(s.uiRoot, "RateGroup").AddComponent<UIRateManager>());
			GameObject info = Host.CreatePrefab("RacingGameInfo");
			RacingGameDataCreater race = info.AddComponent<RacingGameDataCreater>();
			race.isSavingRacingGame = false;
			race.DangbanParent = World.Child(info, "Dangban").transform;
			race.RacingCarPrefeb = World.Child(info, "RacingCars").transform;
			race.DangbanPrefeb = Host.CreatePrefab("dangban");
			race.QidianPrefeb = Host.CreatePrefab("qidian");
			race.ZhongDianPrefeb = Host.CreatePrefab("zhongdian");
			World.Child(race.ZhongDianPrefeb, "line");
			race.RacingSmallMapPlayerProfeb = Host.CreatePrefab("playerSign");
			race.RacingSmallMapEnermyProfeb = Host.CreatePrefab("enemySign");
			race.RacingJianTou = Host.CreatePrefab("RacingJianTou");
			race.RacingJianTou_Small = Host.CreatePrefab("RacingJianTou_Small");
			s.cars.RacingGameInfoPrefeb = info;
			configure?.Invoke(s);
		});
	}

	static RacingGameDataCreater Creater() { return (RacingGameDataCreater)UnityEngine.Object.FindObjectOfType(typeof(RacingGameDataCreater)); }

	/// <summary>One lap of the shipped route: waypoints 1 to 10, then over the start line (places are checked each 0.1 s).</summary>
	static Vector2[] Lap() { return Road.Concat(new[] { StartLine - new Vector2(0, 20) }).ToArray(); }

	/// <summary>
	/// The player drives through the points (x, z) at speed units per second, one frame at a time,
	/// facing the way it goes (the car's nose is its -forward).
	/// </summary>
	static void Drive(LevelScene s, float speed, params Vector2[] points)
	{
		Transform car = s.Player.transform;
		foreach (Vector2 p in points)
		{
			Vector3 target = new Vector3(p.x, car.position.y, p.y);
			while ((target - car.position).sqrMagnitude > 0.01f)
			{
				car.LookAt(2 * car.position - target);
				car.position = Vector3.MoveTowards(car.position, target, speed / 30f);
				Host.RunFrame();
				target.y = car.position.y;
			}
		}
	}

	[Fact]
	public void RankRace_AICarsDriveThePlayerOvertakesAndWinsAtRankOne()
	{
		// Stage 1 level 6: a rank race, 2 laps against 2 AI cars, task rank 2 or better.
		LevelScene s = Race(RankLevel);
		s.Play();
		RacingGameDataCreater race = Creater();
		UILabel rank = s.screen.TaskValue[1];
		Assert.Equal(2, race.AICarCtrls.Count);
		Assert.Equal("3", rank.text);
		// The cars start facing the route, towards the start line (a car's nose is its -forward).
		Assert.All(race.AICarCtrls.Select(ai => ai.transform).Concat(new[] { s.Player.transform }),
			car => Assert.True(Vector3.Dot(-car.forward, Vector3.back) > 0.99f));

		// The AI cars drive off along the route and leave the waiting player last.
		Host.RunFrames(10 * 30);
		Assert.All(race.AICarCtrls, ai => Assert.True(ai.transform.position.z < -150 + 20 && ai.getRacingRankScore() > 100));
		Assert.Equal("3", rank.text);

		// The player drives faster and passes both within the first lap.
		Drive(s, 120, Lap());
		Assert.Equal("1", rank.text);
		// The route arrow on the car points along the road to the next waypoint: down the start straight to waypoint 1,
		// and near it already along the next road, to waypoint 2.
		Transform arrow = s.Player.transform.Find("RacingJianTou(Clone)");
		Func<Vector2, Vector2, float> offRoute = (from, to) => Vector3.Angle(arrow.forward, new Vector3(to.x - from.x, 0, to.y - from.y));
		Assert.True(offRoute(Road[9], Road[0]) < 2);
		// The end line crossed after the first lap does not end the race.
		Drive(s, 120, Road[0]);
		Assert.True(offRoute(Road[0], Road[1]) < 2);
		Assert.False(GameState.Instance.isGameOver);
		Assert.DoesNotContain(race.AICarCtrls, ai => ai.isRacingCarFinished);

		Drive(s, 120, Lap().Skip(1).ToArray());
		Assert.True(GameState.Instance.isGameOver);
		Host.RunFrames(60);
		Assert.True(s.screen.winPanelManager.gameObject.activeSelf);
		Assert.False(s.screen.failedPanelManager.gameObject.activeSelf);
		Assert.Equal(1, Settings.getAchieveValue(5));

		// A race driver's next waypoint is a world position, as its current one, also on a route under a moved, turned parent.
		GameObject route = new GameObject("Route");
		route.transform.position = new Vector3(0, 0, 30);
		route.transform.eulerAngles = new Vector3(0, 90, 0);
		var points = Road.Select(p => { Transform w = World.Child(route, WayPointName).transform; w.position = new Vector3(p.x, 0, p.y); return w; }).ToList();
		var driver = new AIDriveControllerRaceCar(race.AICarCtrls[0].gameObject, 100);
		driver.setData(points, 2, points[0]);
		Assert.Equal(points[0].position, driver.getCurrentWayPoint());
		Assert.Equal(points[1].position, driver.getNextWayPoint());
	}

	[Fact]
	public void RoundRace_LapsCountAndAllAICarsFinishingFirstLoses()
	{
		// Stage 1 level 11: a round race, 3 laps against 3 AI cars, task rank 3 or better.
		LevelScene s = Race(RoundLevel);
		s.Play();
		RacingGameDataCreater race = Creater();
		UILabel lap = s.screen.TaskValue[0], rank = s.screen.TaskValue[1];
		Assert.Equal(3, race.AICarCtrls.Count);
		Assert.Equal("/3LAP", s.screen.TaskName[0].text);

		// A lap stopped short of the line is not yet counted; over the line it is.
		Drive(s, 120, Road);
		Host.RunFrames(30);
		Assert.Equal("", lap.text);
		Drive(s, 120, Lap().Skip(Road.Length).ToArray());
		Assert.Equal("1", lap.text);
		Drive(s, 120, Lap());
		Assert.Equal("2", lap.text);
		Assert.Equal("1", rank.text);

		// The player stops on the last lap: the AI cars pass and all finish first.
		Drive(s, 120, Road.Take(5).ToArray());
		Assert.True(Host.RunUntil(() => rank.text == "4", 200 * 15, 1f / 15));
		Assert.False(GameState.Instance.isGameOver);
		Assert.True(Host.RunUntil(() => s.screen.failedPanelManager.gameObject.activeSelf, 200 * 15, 1f / 15));
		Assert.All(race.AICarCtrls, ai => Assert.True(ai.isRacingCarFinished));
		Assert.Equal("2", lap.text);
		Assert.False(s.screen.winPanelManager.gameObject.activeSelf);
		Assert.Equal(0, Settings.getAchieveValue(5));
	}

	[Fact]
	public void WrongWay_DrivingAgainstTheRouteShowsTheWarning()
	{
		LevelScene s = Race(RankLevel);
		s.Play();
		UILabel warning = s.screen.wrongDirectionLabel;
		Drive(s, 30, StartLine, new Vector2(-240, -120));
		Assert.False(warning.enabled);

		// Driving back towards the start for over a second shows it; driving on hides it.
		Drive(s, 10, new Vector2(-240, -100));
		Assert.True(warning.enabled);
		Drive(s, 10, new Vector2(-240, -110));
		Assert.False(warning.enabled);

		// Backing off with the brake held is no wrong way.
		LevelScene.Press(s.carCtrl.SpeedDownButton, true);
		Host.RunFrames(3 * 30);
		Assert.True(s.Player.transform.position.z > -100);
		Assert.False(warning.enabled);
	}

	[Fact]
	public void RaceTraffic_CarsKeepTheSideOfTheRoadTheySpawnOn()
	{
		// In a race traffic spawns on either side. The cars on "2 1 10 9" drive the road from 2 to 1 (z -150, towards -x),
		// where the left side is z below -150, then the road from 10 to 9 (x -240, towards +z), where it is x below -240.
		LevelScene s = Race(RankLevel);
		s.Play();
		var leftSide = new Dictionary<BackGroundAICar, bool>();
		var seen = new HashSet<bool>();
		Assert.True(Host.RunUntil(() =>
		{
			foreach (PoolItem item in s.bgCars.poolManager.itemList.Where(i => i.obj.activeSelf))
			{
				BackGroundAICar car = item.obj.GetComponent<BackGroundAICar>();
				Vector3 p = item.objTransform.position;
				if (!car.waypointIndex.Take(3).SequenceEqual(new[] { 2, 1, 10 })) continue;
				if (car.currentWaypoint == 1 && p.x > -200 && p.x < -100) leftSide[car] = p.z < -150;
				else if (car.currentWaypoint == 3 && p.z > 30 && p.z < 120 && leftSide.ContainsKey(car))
				{
					Assert.Equal(leftSide[car], p.x < -240);
					seen.Add(leftSide[car]);
				}
			}
			return seen.Count == 2;
		}, 90 * 30));
	}

	[Fact]
	public void SaveRacingData_TheEditorsRaceIsWrittenAndReadBackAsTheSameRace()
	{
		string folder = World.Fresh();
		Directory.CreateDirectory(Path.Combine(folder, "Assets", "Resources", "GameData"));
		string saved = Path.Combine(folder, "Assets", "Resources", "GameData", "RacingRankData1.txt");
		string cwd = Directory.GetCurrentDirectory();
		Directory.SetCurrentDirectory(folder);
		// The editor and the phone use a culture whose decimal separator is a comma.
		CultureInfo culture = CultureInfo.CurrentCulture, comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
		comma.NumberFormat.NumberDecimalSeparator = ",";
		CultureInfo.CurrentCulture = comma;
		try
		{
			// The editor scene "RacingRankData1": the race laid out by hand under RacingGameInfo.
			GameObject editorInfo = null;
			Race(RankLevel, s =>
			{
				Application.platform = RuntimePlatform.WindowsEditor;
				Application.loadedLevelName = "RacingRankData1";
				new GameObject("changjing1");
				// Scene objects wake with the scene, after the control object.
				GameObject info = editorInfo = new GameObject("RacingGameInfo");
				info.SetActive(false);
				RacingGameDataCreater race = info.AddComponent<RacingGameDataCreater>();
				race.roundCount = 3;
				race.GameTime = 150;
				GameObject dangban = World.Child(info, "Dangban");
				World.Child(dangban, "d1").transform.position = new Vector3(-80, 3, -135);
				World.Child(dangban, "d2").transform.position = new Vector3(80.5f, 3, 135.25f);
				dangban.transform.GetChild(1).eulerAngles = new Vector3(0, 90, 0);
				Transform qidian = World.Child(info, "qidian").transform;
				qidian.position = new Vector3(-240, 0, -60);
				qidian.eulerAngles = new Vector3(0, 0, 90);
				qidian.localScale = new Vector3(1, 20, 1);
				Transform zhongdian = World.Child(info, "zhongdian").transform;
				zhongdian.position = new Vector3(-240, 0, -70);
				zhongdian.eulerAngles = new Vector3(0, 0, 90);
				zhongdian.localScale = new Vector3(1, 20, 1);
				GameObject racingCars = World.Child(info, "RacingCars");
				EditorCar(racingCars, "Player", 0, 0, 0, 0, new Vector3(-240, 1, -25));
				EditorCar(racingCars, "AICarK2", 1600, 3000, 140, 1, new Vector3(-245, 1, -40));
				EditorCar(racingCars, "AICarJ1", 1500, 2800, 130, 0, new Vector3(-235, 1, -40));
				Func<int, Transform> point = n => GameObject.Find("WayPoints/" + WayPointName + "_" + n).transform;
				race.WayPoints = Enumerable.Range(1, 10).Select(point).ToList();
				race.WayPoints1 = new[] { 10, 1, 2, 3, 4, 5, 6, 7, 8, 9 }.Select(point).ToList();
				for (int n = 1; n <= 10; n++) point(n).GetComponent<AIWaypoint>().speed = 50 + n;
			});
			editorInfo.SetActive(true);
			// The editor scene has no small map, so its LateUpdate throws; the engine logs that and goes on.
			Host.throwErrors = false;
			Host.RunFrames(2);

			// RightControl alone saves nothing; held LeftControl and then RightControl saves.
			Host.SetKey(KeyCode.RightControl, true);
			Host.RunFrame();
			Host.SetKey(KeyCode.RightControl, false);
			Assert.False(File.Exists(saved));
			Host.SetKey(KeyCode.LeftControl, true);
			Host.RunFrame();
			Host.SetKey(KeyCode.RightControl, true);
			Host.RunFrame();
			Host.SetKey(KeyCode.RightControl, false);
			Host.SetKey(KeyCode.LeftControl, false);
			Assert.True(File.Exists(saved));
			Host.throwErrors = true;

			// The level reads the saved race, as the editor's import makes it the resource.
			string text = File.ReadAllText(saved);
			LevelScene level = Race(RankLevel, s =>
			{
				var asset = new TextAsset();
				typeof(TextAsset).GetProperty("text").SetValue(asset, text);
				Host.RegisterResource("GameData/RacingRankData1", asset);
			});
			level.Play();
			RacingGameDataCreater loaded = Creater();
			Transform info2 = loaded.transform;
			Assert.Equal(3, loaded.roundCount);
			Assert.Equal(150, loaded.GameTime);
			// The tables keep their decimals on that system too: AI car row 2 takes 9.5 s to its top speed, car 0 5.98 s at its best.
			Assert.Equal(9.5, AttributionInfo.AICarDatas[2].AccTime);
			Assert.Equal(5.98, AttributionInfo.carAttributions[0].maxAcTime);
			Assert.Equal(2, loaded.DangbanParent.childCount);
			Assert.Equal(new Vector3(80.5f, 2.75f + GameState.Instance.groundY, 135.25f), loaded.DangbanParent.GetChild(1).position);
			Assert.Equal(90, loaded.DangbanParent.GetChild(1).eulerAngles.y, 3);
			Transform end = info2.Find("zhongdian");
			Assert.Equal(new Vector3(-240, 0, -70), end.position);
			Assert.Equal(new Vector3(1, 20, 1), end.localScale);
			Assert.Equal(new Vector3(-240, 0, -60), info2.Find("qidian").position);
			Assert.Equal(new Vector2(-240, -25), XZ(level.Player.transform.position));

			Transform cars = loaded.RacingCarPrefeb;
			AIController k2 = cars.Find("AICarK2").GetComponent<AIController>(), j1 = cars.Find("AICarJ1").GetComponent<AIController>();
			Assert.Equal(new[] { k2, j1 }, loaded.AICarCtrls);
			Assert.Equal(1, k2.RacingAIrouteIndex);
			Assert.Equal(0, j1.RacingAIrouteIndex);
			Assert.Equal(140, k2.GetComponent<CarControl>().maxSpeed * GlobalDefine.getSpeedScale(), 3);
			Assert.Equal(1600, k2.GetComponent<CarControl>().maxTorque);
			Assert.Equal(2800, j1.GetComponent<CarControl>().maxBrakeTorque);
			Assert.Equal(new Vector2(-245, -40), XZ(k2.transform.position));

			Assert.Equal(Enumerable.Range(1, 10).Select(n => WayPointName + "_" + n), loaded.WayPoints.Skip(1).Select(t => t.name));
			Assert.Equal(new[] { 10, 1, 2, 3, 4, 5, 6, 7, 8, 9 }.Select(n => WayPointName + "_" + n), loaded.WayPoints1.Select(t => t.name));
			Assert.Null(loaded.WayPoints2);
			Assert.Equal(Enumerable.Range(51, 10), loaded.WayPoints.Skip(1).Select(t => t.GetComponent<AIWaypoint>().speed));
		}
		finally
		{
			Host.throwErrors = true;
			Directory.SetCurrentDirectory(cwd);
			CultureInfo.CurrentCulture = culture;
		}
	}

	static Vector2 XZ(Vector3 v) { return new Vector2(v.x, v.z); }

	/// <summary>A car laid out in the editor: its controller's torques, top speed and route.</summary>
	static void EditorCar(GameObject parent, string name, float torque, float brakeTorque, float maxSpeed, int route, Vector3 position)
	{
		CarControl car = World.Child(parent, name).AddComponent<CarControl>();
		car.maxTorque = torque;
		car.maxBrakeTorque = brakeTorque;
		car.maxSpeed = maxSpeed;
		car.RacingAIrouteIndex = route;
		car.transform.position = position;
	}
}
