using UnityEngine;
using System.Collections.Generic;
using ChaseState = AIDriveControllerChaseCar.ChaseAIState;

/// <summary>
/// Drives an AI car: runs the driver of its aiKind every frame and feeds the car's throttle, steer and brake.
/// </summary>
public class AIController : MonoBehaviour {
	//方向盘打满时的角度
	private const float maxSteerAngle = 30f;
	//车子爆炸后多久收回车池
	private const float dieHideTime = 3f;

	public AIKind aiKind = AIKind.EscapeAI;
	public int RacingAIrouteIndex;
	[HideInInspector]
	public bool isRacingCarFinished;

	//追击AI的视线检测点(预设上的子物体)
	public Transform viewPoint;
	public Transform viewPointDetectAimCar;
	public Transform viewPointDetectLeftRightCar;

	private CarControl carCtl;
	private PlayerCarObjectManager carObjManager;
	private AIDriveController driver;
	private AIDriveControllerEscapeCar escapeCar;
	private AIDriveControllerChaseCar chaseCar;
	private AIDriveControllerRaceCar raceCar;

	private GameObject targetCar;
	//逃逸AI要躲开的车
	private List<Transform> pursuers = new List<Transform>();
	private int iqLevel;
	private int curWayPoint;
	private int escapeCarIndex;
	private float maxTurnTime;
	private float turnTime;
	private bool isDieCounted;
	private float dieTime;

	void Awake()
	{
		carCtl = GetComponent<CarControl>();
		carObjManager = GameObject.FindWithTag("UserControlInput").GetComponent<PlayerCarObjectManager>();
		// The player is the one to flee from until setTargetCar says otherwise.
		setTargetCar(carObjManager.Player);
	}

	void Update()
	{
		if (driver == null)
		{
			return;
		}
		if (carCtl.isDie)
		{
			updateDie();
			return;
		}
		if (!GameState.Instance.isGameStart || GameState.Instance.isGameOver || isRacingCarFinished)
		{
			drive(transform.position, false, true);
			return;
		}
		turnTime += Time.deltaTime;
		if (isCarSleeping())
		{
			drive(transform.position, false, true);
			return;
		}
		bool isEnd = driver.updateControl(carCtl.currentSpeed);
		if (driver == chaseCar)
		{
			updateChaseAI();
			return;
		}
		// After the last waypoint the race driver sprints to its finish point; crossing the end line finishes.
		if (driver == raceCar && isEnd && raceCar.updateSprintEndLine())
		{
			isRacingCarFinished = true;
		}
		drive(driver.getTargetPosition(), driver.isCarAcc(), false);
	}

	// A dead car counts once for the destroy task and goes back to the car pool after dieHideTime.
	private void updateDie()
	{
		if (!isDieCounted)
		{
			isDieCounted = true;
			dieTime = 0;
			carObjManager.addDestroyPoliceCarMission();
		}
		drive(transform.position, false, true);
		dieTime += Time.deltaTime;
		if (dieTime > dieHideTime)
		{
			gameObject.SetActiveRecursively(false);
		}
	}

	// Searching follows the road plan to the target's waypoint, Catching heads at the target, Following
	// keeps a slot beside or behind it, Attackting rams it. A car ahead of the target and facing it brakes to block.
	private void updateChaseAI()
	{
		ChaseState state = chaseCar.chaseState;
		if (state == ChaseState.Searching)
		{
			if (!chaseCar.isFarWay())
			{
				chaseCar.endChaseSearching();
				setChaseState(ChaseState.Catching);
			}
		}
		else if (state == ChaseState.Catching)
		{
			if (chaseCar.updateIsCatchingFailed(1f))
			{
				chaseCar.endCatching();
				setChaseState(ChaseState.Searching);
			}
			else if (chaseCar.updateChaseCatchAI())
			{
				chaseCar.endCatching();
				setChaseState(ChaseState.Following);
			}
		}
		else if (state == ChaseState.Following)
		{
			if (chaseCar.isFarWay())
			{
				setChaseState(ChaseState.Searching);
			}
			else if (chaseCar.updateFollowingAIState())
			{
				setChaseState(ChaseState.Attackting);
			}
		}
		else if (chaseCar.updateAttacktingFinished())
		{
			chaseCar.finishedAttacting();
			setChaseState(ChaseState.Following);
		}

		state = chaseCar.chaseState;
		Vector3 target;
		if (state == ChaseState.Searching)
		{
			chaseCar.ChaseAStarAI();
			drive(chaseCar.getRacingAISearchingTarget(), chaseCar.getLimitedSpeed(), false);
		}
		else if (state != ChaseState.Attackting && chaseCar.updateIsNeedStoping() && chaseCar.updateIsStartStoping())
		{
			drive(chaseCar.getStopingTarget(), false, true);
		}
		else if (state == ChaseState.Catching)
		{
			target = chaseCar.getCatchingTargetPosition();
			drive(target, chaseCar.isChaseCatchingAcc(target), false);
		}
		else if (state == ChaseState.Following)
		{
			target = chaseCar.getFollowAITarget();
			drive(target, chaseCar.isChaseFollowAIAcc(target), false);
		}
		else
		{
			drive(chaseCar.getAttackTarget(), chaseCar.isAttacktingAcc(), false);
		}
	}

	private void setChaseState(ChaseState state)
	{
		chaseCar.chaseState = state;
		if (state == ChaseState.Searching)
		{
			chaseCar.initChaseSearching();
		}
		else if (state == ChaseState.Catching)
		{
			chaseCar.initCatching();
			chaseCar.initStopingState();
		}
		else if (state == ChaseState.Following)
		{
			chaseCar.initFollowAI();
		}
		else
		{
			chaseCar.initAttacking();
		}
	}

	// The cars drive along -forward (as the drivers take it): steer is the signed angle from that heading to
	// the target (positive to the right) over maxSteerAngle, clamped to -1..1. The brake is let go once the
	// car stands, as holding it backs off.
	private void drive(Vector3 target, bool isAcc, bool isBrake)
	{
		Vector3 forward = -transform.forward;
		Vector3 direction = target - transform.position;
		float angle = Mathf.Atan2(Vector3.Cross(forward, direction).y, Vector3.Dot(forward, direction)) * Mathf.Rad2Deg;
		carCtl.steer = Mathf.Clamp(angle / maxSteerAngle, -1f, 1f);
		carCtl.throttle = isAcc ? 1f : 0f;
		carCtl.brakeKey = isBrake && carCtl.currentSpeed > 0;
	}

	private void createDriver()
	{
		if (aiKind == AIKind.EscapeAI)
		{
			driver = escapeCar = new AIDriveControllerEscapeCar(gameObject);
			escapeCar.setData(pursuers);
			escapeCar.setCurrentWayPoint(curWayPoint);
		}
		else if (aiKind == AIKind.ChaseAI)
		{
			driver = chaseCar = new AIDriveControllerChaseCar(gameObject);
			chaseCar.setData(targetCar, viewPoint, viewPointDetectAimCar, iqLevel);
			chaseCar.setVewPointDetectLeftRightCar(viewPointDetectLeftRightCar);
			// Pursuers spread round the target by index: 0 behind, 1 forward, 2 right, 3 left.
			chaseCar.setChaseDirection((ChaseDirection)(3 - escapeCarIndex % 4));
			setChaseState(ChaseState.Searching);
		}
		else
		{
			// The race driver is made by setRacingData, once the route is known.
			driver = null;
			return;
		}
		driver.enterControl();
	}

	public void initGameData(int iqLevel)
	{
		this.iqLevel = iqLevel;
		turnTime = 0;
		maxTurnTime = 0;
		isDieCounted = false;
		isRacingCarFinished = false;
		createDriver();
	}

	public void setToChaseAI()
	{
		aiKind = AIKind.ChaseAI;
		createDriver();
	}

	public void setTargetCar(GameObject car)
	{
		targetCar = car;
		pursuers.Clear();
		pursuers.Add(car.transform);
	}

	public void setCurrentWayPoint(int wayPoint)
	{
		curWayPoint = wayPoint;
	}

	public void setEscapeCarIndex(int index)
	{
		escapeCarIndex = index;
	}

	// The car sleeps for this many seconds of play before it starts.
	public void setMaxTurnTime(float time)
	{
		maxTurnTime = time;
		turnTime = 0;
	}

	public bool isCarSleeping()
	{
		return turnTime < maxTurnTime;
	}

	// The road branch out of waypoint u that leads away from the target car; -1 when u has none.
	public int findNextFarEscapepoint(int u)
	{
		if (escapeCar == null)
		{
			escapeCar = new AIDriveControllerEscapeCar(gameObject);
			escapeCar.setData(pursuers);
		}
		int next = escapeCar.findNextFarEscapepoint(u);
		return next == u ? -1 : next;
	}

	public void setRacingData(List<Transform> wayPoints, int roundCnt, Transform endLine)
	{
		driver = raceCar = new AIDriveControllerRaceCar(gameObject);
		raceCar.setData(wayPoints, roundCnt, endLine);
		raceCar.enterControl();
	}

	public float getRacingRankScore()
	{
		if (raceCar == null)
		{
			return 0;
		}
		return raceCar.getRacingRankScore();
	}
}
