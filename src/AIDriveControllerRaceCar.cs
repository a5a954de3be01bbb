/*
 * Race AI that follows a looped list of waypoint Transforms for a set number of laps. It keeps two
 * lap-spanning counters, reduced modulo WPCnt when indexing. currentWaypoint advances when the car
 * crosses the line through a waypoint, and it drives rank scoring and corner speed limits.
 * curWayPoint advances when the car comes within a speed-scaled radius, and it drives the steering
 * target. setData must run before any update, because it sizes the per-waypoint arrays. After
 * RoundTotleNum crossings the car enters sprinting and targets a randomized point on the end line.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// 
/// AI司机
/// 
/// </summary>

public class AIDriveControllerRaceCar : AIDriveController
{
	private const float speedDis = 40;

	public bool isUseWayPointSpeed = false;

	int RoundTotleNum = 0;
	float curRankScore = 0;
	float preScore = -1;
	private Transform endLine;//终点线

	float curPointScore = 0;
	List<Transform> waypoints = new List<Transform>();//路径点
	int WPCnt;

	int preWayPoint = 0;
	private bool preRightDirection;//上个路点可通行位置

	int[] WayPointScale;

	private int curWayPoint = 0;
	private bool isSprinting;//是否进入终点线
	float moreAIMaxSpeed = 200;
	public AIDriveControllerRaceCar(GameObject AICar, float AIMaxSpeed)
		: base(AICar, AIMaxSpeed)
	{
		// Boosted top speed is 20% above the base, capped at 280; 200 becomes 240, and 250 becomes
		// 280.
		moreAIMaxSpeed = Mathf.Min(280, AIMaxSpeed * 1.2f);
	}
	public AIDriveControllerRaceCar(GameObject AICar)
		: base(AICar)
	{
		moreAIMaxSpeed = Mathf.Min(280, AIMaxSpeed * 1.2f);
	}

	public void setData(List<Transform> waypoints , int roundCnt , Transform end)
	{
		endLine = end;
		// Integer Random.Range shifts the finish target by -10..9 units along the end line's
		// forward axis.
		EndPosition = endLine.forward * Random.Range(-10, 10) + endLine.position;

		this.waypoints = waypoints;
		WPCnt = waypoints.Count;

		//圈数
		RoundTotleNum = WPCnt * roundCnt;
		initData();
	}
	 /// <summary>
	 /// 初始化数据
	 /// </summary>
	private void initData()
	{
		isSprinting = false;

		curRankScore = 0;
		currentWaypoint = 0;

		preScore = -1;


		curPointScore = 0;
		// Makes the first scoring segment run from the last waypoint to waypoint 0.
		preWayPoint = WPCnt - 1;
		preRightDirection = getIsRightDirection(currentWaypoint);

		// 初始化每个路点的可行走方向
		initWayPointScale();

		wayDirections = new bool[WPCnt];
		for (int i = 0; i < WPCnt; i++)
		{
			// 预先求出下一个点是左离计算点近还是右离计算点近
			wayDirections[i] = getIsRightDirection(waypoints[(i - 1 + WPCnt) % WPCnt].position, i);
		}
	}

	/// <summary>
	/// 初始化每个路点的可行走方向
	/// </summary>
	private void initWayPointScale()
	{
		WayPointScale = new int[WPCnt];
		for (int i = 0; i < WPCnt; i++)
		{
			// Angle between the directions to both neighbours: 180 on a straight, 90 at a
			// right-angle turn. Anything above 90 is stored as 0, so only sharp corners keep a
			// nonzero value for updateMaxSpeed.
			WayPointScale[i] = (int)getBending(
				waypoints[(i - 1 + WPCnt) % WPCnt].position,
				waypoints[i].position,
				waypoints[(i + 1) % WPCnt].position
				);
			if (WayPointScale[i] > 90)
			{
				WayPointScale[i] = 0;
			}

		}



	}

	private float getBending(Vector3 pre, Vector3 cur, Vector3 next)
	{
		return Mathf.Acos(
			Vector3.Dot(
			(pre - cur).normalized, (next - cur).normalized
			)
			) * Mathf.Rad2Deg;
	}

	protected override void controlEnter()
	{
		currentWaypoint = 0;
		curWayPoint = 0;
	}
	protected override bool controlUpdate()
	{
		return RacingAI();
	}

	public float getCarSteer()
	{
		return -Vector3.Cross(endLine.right, AICarTransform.forward).y;
	}

	private Vector3 EndPosition;
	public Vector3 getEndLinePosition()
	{
		return EndPosition;
	}

	public bool updateSprintEndLine()
	{
		// The signed side values have opposite signs, so the product is negative, once the car and
		// the last waypoint lie on opposite sides of the end line.
		return getIsRightDirection(AICarTransform.position, endLine) * getIsRightDirection(waypoints[WPCnt - 1].position, endLine) < 0;
	}

	public override UnityEngine.Vector3 getCurrentWayPoint()
	{
		return waypoints[(curWayPoint + WPCnt) % WPCnt].position;
	}

	public Transform getCurrentWayPointTransform()
	{
		return waypoints[(curWayPoint + WPCnt) % WPCnt];
	}

	public override UnityEngine.Vector3 getNextWayPoint()
	{
		isNextWayPointExit = true;

		return waypoints[(curWayPoint + 1) % WPCnt].position ;
	}

	public bool updateIsDriftNeed()
	{
		return isSameDirection(0.4f);
	}

	private bool isSameDirection(float delta)
	{
		return getDirectionDiff(-AICarTransform.forward, getRacingAimDirection()) < delta;
	}

	private float getDirectionDiff(Vector3 a, Vector3 b)
	{
		return MyMathf.HuffDis(a, b);
	}

	private Vector3 getRacingAimDirection()
	{
		return (waypoints[currentWaypoint % WPCnt].position - waypoints[preWayPoint % WPCnt].position).normalized;
	}


	public float getRacingRankScore()
	{
		if (!isSprinting)
		{
			segment = waypoints[getRealWayPointIndex(currentWaypoint)].position - waypoints[getRealWayPointIndex(preWayPoint)].position;
		}
		else
		{
			segment = EndPosition - waypoints[getRealWayPointIndex(preWayPoint)].position;
		}
		// The projection of the car onto the segment gives the fraction travelled, clamped to
		// 0..1. With 50 already scored, 10 for this segment and the car halfway along, the score
		// is 55. curPointScore stays 0 until the first crossing.
		float segmentFraction = Mathf.Clamp01(Mathf.Abs(Vector3.Dot(AICarTransform.position - waypoints[getRealWayPointIndex(preWayPoint)].position, segment) / segment.sqrMagnitude));
		return curRankScore + curPointScore * segmentFraction;
	}

	Vector3 segment;

	Transform curWayPointTransform;

	private bool RacingAI()
	{
		if (currentWaypoint < RoundTotleNum)
		{
			// A destroyed waypoint is skipped by counting it as crossed without scoring.
			if (waypoints[currentWaypoint % WPCnt] == null)
			{
				currentWaypoint++;
				return false;
			}

			// A side flip relative to the precomputed side means the car has passed this waypoint.
			if(getIsRightDirection(currentWaypoint) != wayDirections[getRealWayPointIndex(currentWaypoint)])
			{
				curRankScore += curPointScore;

				preWayPoint = currentWaypoint;
				currentWaypoint++;
				curPointScore = GlobalDefine.ScoreWP;
			}
		}

		curWayPointTransform = waypoints[curWayPoint % WPCnt];
		if (curWayPoint < RoundTotleNum && curWayPointTransform != null)
		{
			// The arrival radius shrinks at low speed: at speed 40 it is half of RoadWidth, and it
			// is never below 0.4 of it.
			if (MyMathf.HuffDis(curWayPointTransform.position , AICarTransform.position) < GlobalDefine.RoadWidth * Mathf.Clamp(m_currentSpeed / 80f, 0.4f, 1f))
			{
				curWayPoint++;
			}
			return false;
		}
		else if(currentWaypoint >= RoundTotleNum)
		{
			// Returning true signals that all laps are counted and the car should head for
			// EndPosition.
			isSprinting = true;
			return true;
		}

		return false;
	}

	private bool[] wayDirections;

	private bool  getIsRightDirection(int index)
	{
		return getIsRightDirection(AICarTransform.position, index);
	}

	private bool getIsRightDirection(Vector3 p, int index)
	{
		return Vector3.Cross(waypoints[getRealWayPointIndex(index)].forward, p - waypoints[getRealWayPointIndex(index)].position).y < 0;
	}

	private float  getIsRightDirection(Vector3 p , Transform endLine )
	{
		return Vector3.Cross(endLine.forward, p - endLine.position).y;
	}

	/// <summary>
	/// 获得正确的路径点的下标
	/// </summary>
	private int getRealWayPointIndex(int index)
	{
		// The double modulo maps negatives into range; with 10 waypoints, -1 becomes 9.
		return ((index % WPCnt) + WPCnt) % WPCnt;
	}

	/// <summary>
	/// 获得AI车当前目标路线的路径位置
	/// </summary>
	public override int getcurWayPoint()
	{
		return curWayPoint;
	}

	public override UnityEngine.Vector3 getTargetPosition()
	{
		if (curWayPoint < RoundTotleNum && waypoints[curWayPoint % WPCnt] != null)
		{
			return waypoints[curWayPoint % WPCnt].position;
		}
		else
		{
			return EndPosition;
		}
	}

	public override bool isCarAcc()
	{
		updateMaxSpeed();
		return m_currentSpeed < m_maxSpeed ;
	}

	/// <summary>
	/// 更新最大速度，如果目标路径需要拐弯
	/// </summary>
	private void updateMaxSpeed()
	{
		int wayPointIndex = currentWaypoint % WPCnt;

		// The threshold is 80% of one lap's waypoint count, not of the whole race; with 10
		// waypoints the boost starts at crossing 8.
		if (currentWaypoint >= WPCnt * 0.8f)
		{
			AIMaxSpeed = moreAIMaxSpeed;
		}

		// Gentle corners, plus a 1-in-5 random chance (integer 0..4), skip corner braking.
		if (WayPointScale[wayPointIndex] == 0 || Random.Range(0 , 5) == 0)
		{
			m_maxSpeed = AIMaxSpeed;
			return;
		}
		float dis = MyMathf.HuffDis(AICarTransform.position - waypoints[wayPointIndex].position);

		// The braking zone grows with speed: at speed 160 the cap drops to 60 within 40 units of a
		// sharp corner.
		if (dis < m_currentSpeed / 160 * speedDis)
			m_maxSpeed = 60;
		else
			m_maxSpeed = AIMaxSpeed;

	}
}
