using UnityEngine;

/// <summary>
/// The car's place on the road graph: the waypoint it is at or last passed, and the one it heads for.
/// </summary>
public class EscapeCarInfo : MonoBehaviour {
	// Both are 1-based waypoint numbers (MapInfo.getWayPoint).
	public int curPoint;
	public int nextPoint;
	private MapInfo mapInfo;
	private Transform carTransform;

	void Awake()
	{
		mapInfo = GameObject.FindWithTag("UserControlInput").GetComponent<MapInfo>();
		carTransform = transform;
	}

	void Update()
	{
		// The level places the car after its Start, so its place is first found here.
		if (curPoint == 0)
		{
			Init();
		}
		Vector3 cur = mapInfo.getWayPoint(curPoint);
		Vector3 next = mapInfo.getWayPoint(nextPoint);
		Vector3 position = carTransform.position;
		if (Vector3.Dot(next - cur, position - next) > 0)
		{
			// Past the next waypoint: it becomes the current one.
			int prePoint = curPoint;
			curPoint = nextPoint;
			nextPoint = findNextPoint(prePoint);
		}
		else if (Vector3.Dot(next - cur, position - cur) < 0)
		{
			// Behind the current waypoint (turned back or not there yet): find the place again.
			Init();
		}
	}

	/// <summary>
	/// curPoint is the nearest waypoint, nextPoint its neighbour most in the car's heading.
	/// </summary>
	public void Init()
	{
		float minDis = MyMathf.INF;
		for (int u = 1; u <= mapInfo.PointCnt; u++)
		{
			float dis = MyMathf.HuffDis(mapInfo.getWayPoint(u) - carTransform.position);
			if (dis < minDis)
			{
				minDis = dis;
				curPoint = u;
			}
		}
		nextPoint = findNextPoint(curPoint);
	}

	/// <summary>
	/// The neighbour of curPoint other than prePoint that lies most in the car's heading; prePoint
	/// at a dead end.
	/// </summary>
	private int findNextPoint(int prePoint)
	{
		int ret = prePoint;
		float maxCos = float.MinValue;
		Vector3 cur = mapInfo.getWayPoint(curPoint);
		for (int i = mapInfo.path[curPoint]; i != -1; i = mapInfo.edges[i].next)
		{
			int v = mapInfo.edges[i].v;
			if (v == prePoint)
			{
				continue;
			}
			// The car models face -Z.
			float cos = Vector3.Dot(-carTransform.forward, (mapInfo.getWayPoint(v) - cur).normalized);
			if (cos > maxCos)
			{
				maxCos = cos;
				ret = v;
			}
		}
		return ret;
	}

	/// <summary>
	/// Puts the car back on curPoint, standing and facing nextPoint.
	/// </summary>
	public void resetCarPosition()
	{
		Vector3 position = mapInfo.getWayPoint(curPoint);
		Vector3 next = mapInfo.getWayPoint(nextPoint);
		position.y = carTransform.position.y;
		next.y = position.y;
		carTransform.position = position;
		carTransform.LookAt(next);
		carTransform.Rotate(carTransform.up, 180);
		rigidbody.velocity = Vector3.zero;
	}
}
