/*
 * Drives an escaping AI car along a waypoint graph held in MapInfo. path[u] heads a linked list of
 * edges leaving waypoint u, and the code reads the edge array in pairs, taking entries 2i and 2i+1
 * as the two ends of one road. Construction snaps the car to the closest road. Each controlUpdate
 * then either re-snaps after setStuffState(true), or, once the car is near its current waypoint,
 * picks the next branch. Branches are scored by how close their direction lies to the pursuers'
 * directions, weighted by pursuer distance. setData must supply the pursuer list before the first
 * branch choice, because the scoring walks chaseAICars.
 */
using UnityEngine;

using System.Collections.Generic;
public class AIDriveControllerEscapeCar : AIDriveController {

	private MapInfo mapInfo;

	public List<Transform> chaseAICars;
	private int preWayPoint = -1;

	public  AIDriveControllerEscapeCar(GameObject AICar, float AIMaxSpeed)
		: base( AICar , AIMaxSpeed )
	{

		init();

	}
	public AIDriveControllerEscapeCar(GameObject AICar ) : base( AICar){
		init();
	}

	private void init()
	{
		// mapInfo must be found before resetPosition runs, since the waypoint search reads its
		// edges.
		mapInfo = GameObject.FindWithTag("UserControlInput").GetComponent<MapInfo>();
		resetPosition();
		preWayPoint = -1;
		routeValue = new List<RouteValue>();
	}

	public void setStuffState(bool isStuff)
	{
		isStuffing = isStuff;
	}

	/// <summary>
	/// 外界初始化完逃逸AI之后实时调用设置追击者列表
	/// </summary>
	/// <param name="aiCars"></param>
	public void setData(List<Transform> aiCars)
	{
		chaseAICars = aiCars;
	}


	/// <summary>
	/// Distance from p to the segment f–t on the XZ plane. If both dot products are positive, p
	/// projects strictly inside the segment and the cross-product term is used, divided by the
	/// segment length. Otherwise the distance to the nearer endpoint is used.
	/// </summary>
	private float getPointToEdgeDistance(Vector3 p , Vector3 f , Vector3 t)
	{


		float ret;

		Vector3 tmp1 = (p - f);
		Vector3 tmp2 = (t - f);
		float det1 = Vector2.Dot(
			new Vector2(tmp1.x, tmp1.z), new Vector2(tmp2.x, tmp2.z));
		tmp1 = (p - t);
		tmp2 = (f - t);
		float det2 = Vector2.Dot(
			new Vector2(tmp1.x, tmp1.z), new Vector2(tmp2.x, tmp2.z));

		if (det2 > 0 && det1 > 0)
		{
			// The cross product's y component divided by the segment length is the perpendicular
			// XZ distance. Example: f=(0,0,0), t=(10,0,0), p=(4,0,3) gives det1=40 and det2=60,
			// both positive, then a cross y of 30, and 30/10=3.
			ret= Mathf.Abs(Vector3.Cross(p - f, t - f).y / Vector3.Distance(f, t));
		}
		else
		{
			// The endpoint fallback uses full 3D distances, not XZ ones.
			ret = Mathf.Min(Vector3.Distance(p, f), Vector3.Distance(p, t));
		}

		return ret;
	}

	/// <summary>
	/// 获得AI车距离前方最近的点
	/// </summary>
	protected int getCarWayPointPosition()
	{

		int re;

		int index1 = 1, index2 = 1;
		int tmpF, tmpT;

		float minDis = MyMathf.INF;
		float dis = 0;
		// Keeps the endpoints of the road whose distance to the car is smallest; later roads
		// replace it only when strictly closer.
		for (int i = 0; i < mapInfo.edges.Length / 2; i++)
		{
			tmpF = mapInfo.edges[i << 1].v;
			tmpT = mapInfo.edges[(i << 1) | 1].v;

			dis = getPointToEdgeDistance(AICarTransform.position, mapInfo.getWayPoint(tmpF), mapInfo.getWayPoint(tmpT));
			if (dis < minDis)
			{
				minDis = dis;
				index1 = tmpF;
				index2 = tmpT;
			}
		}

		// If the car is already within roadWidth of either endpoint, that endpoint is returned,
		// and the facing test below is skipped.
		if (MyMathf.HuffDis(mapInfo.getWayPoint(index1) - AICarTransform.position) < roadWidth)
		{//非常近
			return index1;
		}
		else if (MyMathf.HuffDis(mapInfo.getWayPoint(index2) - AICarTransform.position) < roadWidth)
		{
			return index2;
		}

		
		// The test uses the negated forward, so the endpoint with the larger projection along
		// -forward wins.
		Vector3 forward = -AICarTransform.forward;
		float cos1 = Vector3.Dot( mapInfo.getWayPoint(index1) - AICarTransform.position, forward);
		float cos2 = Vector3.Dot( mapInfo.getWayPoint(index2) - AICarTransform.position, forward);


		if (cos1 > cos2)
		{
			re = index1;
		}
		else
		{
			re = index2;
		}

		return re;
	}

	public void resetPosition()
	{
		currentWaypoint = getCarWayPointPosition();
	}

	public override UnityEngine.Vector3 getTargetPosition()
	{
		return mapInfo.getWayPoint(currentWaypoint);
	}

	protected override bool controlUpdate()
	{
		Vector3 delta = mapInfo.getWayPoint(currentWaypoint) - AICarTransform.position;

		float distance  = delta.sqrMagnitude;

		// A pending stuck flag is cleared and the car re-snaps to the nearest road instead of
		// advancing.
		if (isStuffing)
		{
			
			setStuffState(false);
			
			currentWaypoint = getCarWayPointPosition();

		}
		else if (distance < m_sqrDistanceToWaypoint)
		{
			// preWayPoint must be updated after the choice, because findNextMidFarEscapepoint
			// compares branches with the previous waypoint.
			int WayPointIndex = findNextMidFarEscapepoint(currentWaypoint);

			preWayPoint = currentWaypoint;
			currentWaypoint = WayPointIndex;

		}

		return false;
	}

	/// <summary>
	/// 找到目前AI车距离逃逸目标最远的点，如果有多个分叉口
	/// </summary>
	public int findNextFarEscapepoint(int u)
	{
		// Starting from u means a waypoint with no outgoing edges returns u itself.
		int branchIndex = u;
		int bestIndex = u;
		float minDis = MyMathf.INF;
		float tmpDis = 0;

		Vector3 localAIPosition;
		float currentAngle;
		float escapeAngle;

		for (int i = mapInfo.path[u] ; i != -1; i = mapInfo.edges[i].next)
		{
			tmpDis = 0;
			branchIndex = mapInfo.edges[i].v;
			localAIPosition = AICarTransform.InverseTransformPoint(mapInfo.getWayPoint(branchIndex));

			// Branch angles use negated local coordinates while pursuer angles do not, so a branch
			// pointing straight away from a pursuer scores 0. The lowest weighted sum is kept.
			currentAngle = Mathf.Atan2(-localAIPosition.x, -localAIPosition.z) * Mathf.Rad2Deg;
			for (int j = 0; j < chaseAICars.Count; j++)
			{
				localAIPosition = AICarTransform.InverseTransformPoint(chaseAICars[j].position);
				float escapeFactor = getEscapeFactor(localAIPosition.sqrMagnitude);
				escapeAngle = Mathf.Atan2(localAIPosition.x, localAIPosition.z) * Mathf.Rad2Deg;
				//huff距离
				tmpDis += Mathf.Abs(Mathf.DeltaAngle(currentAngle, escapeAngle)) * escapeFactor;
			}

			if (tmpDis < minDis)
			{
				minDis = tmpDis;
				bestIndex = branchIndex;
			}
		}

		return bestIndex;
	}

	/// <summary>
	/// 找到目前AI车距离逃逸目标最近的点，如果有多个分叉口
	/// </summary>
	private int findNextNearEscapepoint(int u)
	{
		int branchIndex = u;
		int bestIndex = u;
		float minDis = MyMathf.INF;
		float tmpDis = 0;

		Vector3 localAIPosition;
		float currentAngle;

		for (int i = mapInfo.path[u]; i != -1; i = mapInfo.edges[i].next)
		{
			tmpDis = 0;

			branchIndex = mapInfo.edges[i].v;
			localAIPosition = AICarTransform.InverseTransformPoint(mapInfo.getWayPoint(branchIndex));
			currentAngle = Mathf.Atan2(-localAIPosition.x, -localAIPosition.z) * Mathf.Rad2Deg;

			//huff距离
			tmpDis = localAIPosition.magnitude;

			// Skips the previous waypoint and keeps the closest remaining neighbour; returns u if
			// none qualify.
			if (preWayPoint != branchIndex &&  tmpDis < minDis )
			{
				minDis = tmpDis;
				bestIndex = branchIndex;
			}

			
		}

		return bestIndex;
	}

	List<RouteValue> routeValue;
	/// <summary>
	/// 找到目前AI车距离逃逸目标最远的点，如果有多个分叉口
	/// </summary>
	public int findNextMidFarEscapepoint(int u)
	{
		int branchIndex = u;
		int bestIndex = u;

		Vector3 localAIPosition;

		float tmpDis = 0;
		
		routeValue.Clear();
		//随机方向选择

		float currentAngle;

		float escapeAngle;

		for (int i = mapInfo.path[u]; i != -1; i = mapInfo.edges[i].next)
		{
			tmpDis = 0;

			branchIndex = mapInfo.edges[i].v;


			localAIPosition = AICarTransform.InverseTransformPoint(mapInfo.getWayPoint(branchIndex));

			currentAngle = Mathf.Atan2(-localAIPosition.x, -localAIPosition.z) * Mathf.Rad2Deg;

			

			for (int j = 0; j < chaseAICars.Count; j++)
			{
				localAIPosition = AICarTransform.InverseTransformPoint(chaseAICars[j].position);

				float escapeFactor = getEscapeFactor(localAIPosition.sqrMagnitude);

				escapeAngle =  Mathf.Atan2(localAIPosition.x, localAIPosition.z) * Mathf.Rad2Deg;

				//huff距离
				tmpDis += Mathf.Abs(Mathf.DeltaAngle(currentAngle, escapeAngle)) * escapeFactor;
			}

			// Each pursuer adds at most 180, so this sorts the way back last.
			if (preWayPoint == branchIndex)
			{
				// 有可能进入死胡同，不允许回头
				tmpDis += 500 + 180 * chaseAICars.Count;
			}

			// Each branch gets one entry, sorted ascending by score below, so low scores mean
			// directions aligned with the pursuers.
			routeValue.Add (new RouteValue(tmpDis, branchIndex));

		}

		routeValue.Sort(delegate(RouteValue x, RouteValue y) { return x.value.CompareTo(y.value); });


		//随机数

		if(routeValue.Count == 0)
			return u;
		// With one or two branches, the highest score is taken unless it is the previous waypoint,
		// in which case the lowest is taken.
		if (routeValue.Count <= 2)
		{
			if (preWayPoint == routeValue[routeValue.Count - 1].v)
			{
				return routeValue[0].v;
			}
			else
			{
				return routeValue[routeValue.Count - 1].v;
			}
		}
		else
		{


			// The integer Random.Range excludes its upper bound, so this picks an index in
			// 1..Count-2 and never the lowest or highest score. With 4 branches, indices 1 or 2
			// are possible.
			return routeValue[Random.Range(0, routeValue.Count - 2) + 1].v;
		}

	}

	/// <summary>
	/// Maps squared pursuer distance to a weight. It is 1 within 20 units. Between 20 and 50 it
	/// rises along a sine from 0.3 to 1.0; at squared distance 1450 the angle is 45°, giving about
	/// 0.79. It is 0.3 beyond 50 and 0.01 beyond 200.
	/// </summary>
	private float getEscapeFactor(float sqrDistance)
	{
		float re = 1;

		if (sqrDistance > 40000)//距离大于200米，没啥卵用
		{
			re = 0.01f;
		}
		else if (sqrDistance > 2500)//距离大于50米，基本上距离越大越没用
		{
			re = 0.3f;
		}
		else if (sqrDistance > 400)//距离大于20米，基本上距离越大越没用
		{
			re = 0.3f + Mathf.Sin((sqrDistance - 400)/2100 * 90 *Mathf.Deg2Rad) * 0.7f;
		}
		else
		{
			re = 1;
		}

		return re;
	}


	public override bool isCarAcc()
	{

		// Accelerates whenever the current speed is below AIMaxSpeed; there is no braking logic
		// here.
		if (m_currentSpeed < AIMaxSpeed)
		{
			return true;
		}
		return false;
	}



	private bool isStuffing;

	private static System.Comparison<RouteValue> ad;



	/// <summary>
	/// Pairs a branch's score with its waypoint index so the list can be sorted by score.
	/// </summary>
	public class RouteValue
	{
		public RouteValue(float x, int u)
		{
			value = x;
			v = u;
		}
		public float value { get; set; }
		public int v { get; set; }
	}

}
