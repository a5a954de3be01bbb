/*
 * Background traffic car that follows a route of MapInfo waypoints, then keeps driving by
 * extending the route itself. initData places the car at the first waypoint with a lateral offset
 * and aims it at the second. Each Update steers toward the current waypoint, slows on approach,
 * and advances on arrival. Near the end of the given route, the car picks its own branches, using
 * the waypoint lists as a ring of MaxWayPointCnt slots. Every 1.5 seconds it checks its distance
 * from the camera and deactivates itself when far enough away.
 */
using UnityEngine;
using System.Collections.Generic;
public class BackGroundAICar : MonoBehaviour
{
	private const int MaxWayPointCnt = 10;

	private const int CarMaxSpeed = 100;
	private const int CarMindSpeed = 50;

	private static readonly float roadWidth = GlobalDefine.RoadWidth;
	/// <summary>
	/// Ai的刹车控制
	/// </summary>
	public bool brakeKey = false;

	/// <summary>
	/// Ai的加速控制
	/// </summary>
	public bool accelKey = false;

	/// <summary>
	/// 车辆方向控制
	/// </summary>
	public float carSteer = 0f;

	private bool driftKey = false;
    
	/// <summary>
	/// 地图信息
	/// </summary>
	MapInfo mapInfo;

	/// <summary>
	/// 要到达的目标点
	/// </summary>
	public int currentWaypoint = 0;

	private int preWayPoint = -1;

	CarControl carController;

	/// <summary>
	/// 是否要暂停
	/// </summary>
	public bool stopCar = false;

	#region 乱进控制 脱困

	private Rigidbody rigidBody;

	private Transform carTransform;
	

	/// <summary>
	/// 是否要世界自己寻路，因为完成之前进入消失模式
	/// </summary>
	private bool isNeedToFindPointByMyself = false;
	#endregion

	/// <summary>
	/// 到达目标点的判定距离
	/// </summary>
	private float m_sqrDistanceToWaypoint = 25;
	float theEndTwoWayPoinyLenth = 1;

	private BgCarManager bgCarManager;
	private int AimWayPointIndex = 0;

	float curTime;
	float maxSpeed;
	float updateDisapearDeltaTime = 1.5f;
	bool stuffTesting;

	public List<Vector3> waypoints = new List<Vector3>();
	public List<int> waypointIndex = new List<int>();

	void Awake()
	{
		carController = GetComponent<CarControl>();


		rigidBody = rigidbody;
		carTransform = transform;
	}

	/// <summary>
	/// 每次重置时清空信息
	/// </summary>
	void Start()
	{

		accelKey = true;
		brakeKey = false;
		stopCar = false;
	}

	void Update()
	{
		RacingAI();

		curTime += Time.deltaTime;

		if (curTime > updateDisapearDeltaTime)
		{
			curTime -= updateDisapearDeltaTime;
			updateDisappear(); 
		}
	}

	public Vector3 initData(

		BgCarManager CarManager ,
		List<int> WayPoint,
		MapInfo mapinfo ,
		int To,
		bool isLeftSide
		)
	{

		bgCarManager = CarManager;

		mapInfo = mapinfo;

		AimWayPointIndex = To;

		carController.carRevive();

		isNeedToFindPointByMyself = false;

		isArriveAtAimPoint = false;



		carController.maxSpeed = Random.Range((float)CarMindSpeed, (float)CarMaxSpeed / GlobalDefine.getSmallPhoneSpeedDownScale());
		maxSpeed = carController.maxSpeed;

		waypoints.Clear();
		waypointIndex.Clear();

		// The given route is stored in reverse order, with To appended as the final entry.
		for (int i = WayPoint.Count - 1; i >= 0; i--)
		{

			addWayPoint(WayPoint[i]);
		}

		currentWaypoint = 0;
		preWayPoint = -1;

		addWayPoint(To);

		this.isLeftSide = isLeftSide;
		offset = getRightSideMoveOffset(isLeftSide);

		// The spawn height comes from the car controller, not from the waypoint.
		tmpV3 = waypoints[0] + offset;

		tmpV3.y = carController.getCarY();

		carTransform.position = tmpV3;

		if (1 < waypoints.Count)
		{

			carTransform.LookAt(waypoints[1] + offset);

			theEndTwoWayPoinyLenth = MyMathf.HuffDis(waypoints[0] - waypoints[1]);
		}

		// Starting speed is 50 km/h converted to metres per second.
		rigidBody.velocity = carTransform.forward * 50 / 3.6f;

		stopCar = false;

		stuffTesting = false;

		return carTransform.position;
	}

	void addWayPoint(int point)
	{
		waypoints.Add(mapInfo.getWayPoint(point));
		waypointIndex.Add(point);
	}

	void setWayPoint(int index, int point)
	{

		waypoints[index] = mapInfo.getWayPoint(point);
		waypointIndex[index] = point;

	}

	void RacingAI()
	{
		if (currentWaypoint < waypoints.Count)
		{


			tmpV3 = waypoints[currentWaypoint] + offset;


			//AIのまでの方向

			Vector3 directionToMovePosition = tmpV3 - carTransform.position;

			float offWayDis = Vector3.Cross(carTransform.forward, directionToMovePosition.normalized).y;
			// The y component of the cross product gives the signed sideways error, doubled and
			// clamped to a full steering range.
			carSteer = Mathf.Clamp(offWayDis * 2f, -1, 1);


			//加速减速控制高精度曲线逃逸
			float tmpDis = directionToMovePosition.sqrMagnitude;

			if (tmpDis < 625)
			{
				// Within 25 units (625 squared), the speed cap falls linearly to 10 at the
				// waypoint. With maxSpeed 80 and a squared distance of 312.5, the cap is
				// 10+60*0.5=40.
				carController.maxSpeed = 10 + (maxSpeed - 20) * (tmpDis)/625;
			}
			else
			{
				carController.maxSpeed = maxSpeed;
			}


			//AIのまでの距離
			float distance = directionToMovePosition.sqrMagnitude;

			if (distance < m_sqrDistanceToWaypoint)
			{
				if (waypointIndex[currentWaypoint] == AimWayPointIndex)
				{
					isArriveAtAimPoint = true;
				}

				NextWayPoint();
			}
		}
		else
		{
			stopCar = true;
			stuffTesting = true;
		}
	}

	Vector3 offset;

	Vector3 getRightSideMoveOffset(bool isLeft)
	{
		// The offset is perpendicular to the current segment, one third of roadWidth long. It is
		// zero when the next slot has not been filled yet.
		int nextIndex = (currentWaypoint + 1) % MaxWayPointCnt;
		if (nextIndex < waypoints.Count)
		{
			Vector3 orig = waypoints[nextIndex] - waypoints[currentWaypoint];

			Vector3 re;

			if(isLeft)
			{
				re = new Vector3(-orig.z, orig.y, orig.x);

			}else{

				re = new Vector3(orig.z, orig.y, -orig.x);
			}
			re = re.normalized * roadWidth / 3;
			return re;
		}

		return Vector3.zero;
	}

	bool isLeftSide;

	Vector3 tmpV3;

	/// <summary>
	/// In racing modes the side is chosen at random; otherwise the right-hand side is used.
	/// </summary>
	Vector3 getRightSideMoveOffset()
	{
		if (GameState.Instance.gameModel == GameModel.racingRound || GameState.Instance.gameModel == GameModel.racingRank)
{
	isLeftSide = Random.Range(0, 2) == 0;
}
else
{
	isLeftSide = false;
}

return getRightSideMoveOffset(isLeftSide);

	}

	bool isArriveAtAimPoint = false;

	Transform tmpTransform;

void updateStuff()
{
	if (stuffTesting)
    {
        updateDisappear();
    }
}

void updateDisappear()
{
    float dis = MyMathf.HuffDis(carTransform.position - GameState.Instance.getCameraTransform().position);
    // && binds tighter than ||, so the car is removed if it has arrived and is over 100 from the
    // camera, or if it has not arrived, is over 300 away, and the manager accepts its target
    // point.
    if (
        isArriveAtAimPoint
        && dis > 100
        ||
        !isArriveAtAimPoint
        && dis > 300
        && bgCarManager != null
        && bgCarManager.isPointCanUse(AimWayPointIndex)
      )
    {
        removeCar();
    }

}

/// <summary>
/// 让车辆消失
/// </summary>
void removeCar()
{
    this.gameObject.SetActiveRecursively(false);

}

void NextWayPoint()
{

    preWayPoint = currentWaypoint;
    currentWaypoint++;

    // Reaching the last listed waypoint switches the car to extending its own route from then on.
    if (currentWaypoint == waypoints.Count - 1 && !isNeedToFindPointByMyself)
    {
        isNeedToFindPointByMyself = true;
    }

    currentWaypoint %= MaxWayPointCnt;

    if (isNeedToFindPointByMyself)
    {
        // Slots are appended until there are 10; after that, the slot after the current one is
        // overwritten, keeping one waypoint ahead.
        if (waypoints.Count < MaxWayPointCnt)
        {
            addWayPoint(
                findNextWayPointBySelf(
                waypointIndex[preWayPoint], waypointIndex[currentWaypoint]
                )
                );
        }
        else
        {
            setWayPoint((currentWaypoint + 1) % MaxWayPointCnt,
                findNextWayPointBySelf(
                waypointIndex[preWayPoint], waypointIndex[currentWaypoint]
                )
                );
        }

    }

    offset = getRightSideMoveOffset(isLeftSide);

}

int findNextWayPointBySelf(int pre, int cur)
{
    float maxCos = float.MinValue;
    float tmpCos;

    int re = pre;
    int tmpPoint;
    int safePoint = pre;
    Vector3 curDirection = mapInfo.getWayPoint(cur) - mapInfo.getWayPoint(pre);

    // Keeps the neighbour whose direction best continues the current heading, ignoring the
    // waypoint just left. If cur has no other neighbour, pre is returned and the car turns back.
    for (int i = mapInfo.path[cur]; i != -1; i = mapInfo.edges[i].next)
    {

        tmpPoint = mapInfo.edges[i].v;

        if (tmpPoint == pre)
            continue;

        Vector3 nextDirection = mapInfo.getWayPoint(tmpPoint) - mapInfo.getWayPoint(cur);

        tmpCos = Vector3.Dot(curDirection.normalized, nextDirection.normalized);

        if (tmpCos > maxCos)
        {
            maxCos = tmpCos;
            re = tmpPoint;
        }
    }


    return re;
}

void updateStuffState()
{
    // Reversing starts stuck testing, after which every call runs the disappearance check.
    if (!stuffTesting && carController.isBackOff)
    {
        stuffTesting = true;
    }


    updateStuff();
}

public bool BrakeKey
{
    get { return brakeKey; }
}

public bool AccelKey
{
    get { return accelKey; }
}


/// <summary>
/// 自动操纵主角车的移动方向
/// </summary>
public float CarSteer
{
    get { return carSteer; }
}

public bool DriftKey
{
    get { return driftKey; }
}
}
