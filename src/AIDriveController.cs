using UnityEngine;

/// <summary>
/// Base of the AI drivers: the car, its speeds and the road sizes; each driver picks its waypoints and throttle.
/// </summary>
public class AIDriveController {

	protected GameObject AICar;
	protected Transform AICarTransform;

	//最大速度,竞速AI冲刺时会改
	protected float AIMaxSpeed;
	protected float m_currentSpeed;
	protected float m_maxSpeed;

	//到达路点的距离平方(一个路宽,20米)
	protected float m_sqrDistanceToWaypoint = 400f;
	protected float carWidth = 2f;
	protected float roadWidth = GlobalDefine.RoadWidth;
	protected float followDistance = 20f;
	protected float minChasingSpeed = 10f;

	protected int currentWaypoint;
	protected bool isNextWayPointExit;

	// The top speed is the car's own maxSpeed.
	public AIDriveController(GameObject AICar) : this(AICar, AICar.GetComponent<CarControl>().maxSpeed)
	{
	}

	public AIDriveController(GameObject AICar, float AIMaxSpeed)
	{
		this.AICar = AICar;
		AICarTransform = AICar.transform;
		this.AIMaxSpeed = AIMaxSpeed;
		m_maxSpeed = AIMaxSpeed;
	}

	public void enterControl()
	{
		controlEnter();
	}

	// Runs one frame of the driver with the car's current speed; true when the driver has reached its end.
	public bool updateControl(float currentSpeed)
	{
		m_currentSpeed = currentSpeed;
		return controlUpdate();
	}

	public void setCurrentWayPoint(int wayPoint)
	{
		currentWaypoint = wayPoint;
	}

	protected virtual void controlEnter()
	{
	}

	protected virtual bool controlUpdate()
	{
		return false;
	}

	public virtual Vector3 getCurrentWayPoint()
	{
		return AICarTransform.position;
	}

	public virtual Vector3 getNextWayPoint()
	{
		return getCurrentWayPoint();
	}

	public virtual Vector3 getTargetPosition()
	{
		return getCurrentWayPoint();
	}

	public virtual int getcurWayPoint()
	{
		return currentWaypoint;
	}

	public virtual bool isCarAcc()
	{
		return m_currentSpeed < m_maxSpeed;
	}
}
