/*
 * Steers a pursuing car over a waypoint graph toward a target car. A caller polls it each frame in
 * one of several modes: searching, stopping, catching, following and attacking. Each mode has an
 * init method, update methods that report whether to leave the mode, an acceleration predicate and
 * a target-position getter. All of these share the timers, the side-following flags and the
 * ready/go attack sub-state kept in fields. Searching plans a route with a best-first search over
 * mapInfo's linked edge lists, running from the target's waypoint back to the AI's, so the pre[]
 * chain leads from the AI toward the target. Timers add Time.deltaTime on every call, so each
 * update method counts one frame per call.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using zentalin.Substance;
using zentalin.Util;
using System;

public class AIDriveControllerChaseCar : AIDriveController {

    #region ai data
    //the car length of car 1
    private const int heavyAtkValue = 3;
    /// <summary>
    /// Vehicle length used to shift the side-view linecast back by half a car and to place the
    /// 2*carLenth look-ahead point in front of the target.
    /// </summary>
    private const float carLenth = 4.4f;

    //speed limit dis   10s * 3m/s
    private const float speedLimitedDis = 30f;

    //stopping distance 
    private const float StopingDis = 150f;

    //检测目标移动距离
    private const float CatchDetectDistance = 40f;

    /// <summary>
    /// Capacity of the pathfinding arrays: every waypoint index given to AStar or held in
    /// currentWaypoint must be below 75, because dist, used and pre are indexed by it directly.
    /// </summary>
    private const int N = 75;
    /// <summary>
    /// Start cost for unreached waypoints in AStar; any real route cost is smaller, so a waypoint
    /// keeps this value only while no edge has reached it.
    /// </summary>
    private const float inf = 1e10f;
    #endregion


    #region the waiting time if the target car is too far
    //if the aicar is between follow distance,the max waiting time.
    //the max waiting time is different for different difficult level
    private float MaxWaitingTime;
    #endregion

    //the aimcar position
    private GameObject targetCar;
    /// <summary>
    /// Read by getTargetCarSpeed and updateIsMustAtkState; it stays null if setData got a null
    /// target, and then speed reads as 0 with an error log.
    /// </summary>
    private CarControl targetCarControl;

    //the aimcar transform
    public Transform targetCarTransform;

    //the AIcarș´˛»łöČĄ
    public bool isChased;

    //the AIcar Çż×▄
    public bool isCarNotMovingLongTime;
    //the AI car  is in the SearchingState<->stopping  state
    public bool isStuffState;

    //the map infomation
    MapInfo mapInfo;

    //the target car information
    EscapeCarInfo targetCarInfo;

    //the start point
    protected Transform viewPoint;

    //the point for detecting the target car
    protected Transform viewPointDetectAimCar;

    //for following ai 
    //for chase ai in attack state
    protected Transform viewPointDetectLeftRightCar;

    #region for chase ai
    public enum ChaseAIState
    {
        Searching, Catching, Following, Attackting
    }
    #region searching waiting time
    //the max time waiting time if the target car is too far
    private float maxWaitingTime;

    //the current time of waiting time if the target car is too far
    private float curWaitingTime;
    #endregion

    #region searching
    //the ai car steering angle
    float aimSteeringAngle;

    //the ai car position
    Vector3 AICarPosition;

    #endregion


    public ChaseAIState chaseState;


    #region stoping

  

    //the offset scale to TargetCar,0 or 1
    float offsetScale;

    //the pre state
    bool preState;
    #endregion


    #region searching failed decide
    /// <summary>
    /// Cached line-of-sight result from updateIsCatchingFailed, where true means the ground layers
    /// block the line from AI car to target. initChaseSearching sets it to true, so isFarWay's
    /// fallback reports far until the first new check.
    /// </summary>
    private bool isCatchingFailed;

    //catching failed passtime
    private float catchingFailPassTime;
    #endregion

    #region catching

    //为了调整加速度
    public enum CatchingState { Nearing, Turning };

    //catching state
    public CatchingState catchState;

    /// <summary>
    /// Per-level continuous side-sighting time set by setCarIQLevel. initFollowAI copies it into
    /// maxWatchingTime, one second shorter for forward cars.
    /// </summary>
    private float MaxWatchingTime = 2f;
    //the current watching time
    private float watchingTime;

    //the next target need direction
    Vector3 followDirection;

    //the next target need speed
    float followSpeed;

    //the side-state flag
    bool isSideFollowing;

    //the drift flag
    private bool isDriftNeed = true;

    //the deltaTest flag
    [SerializeField]
    bool isDeltaTest = true;

    //the detect delta
    [SerializeField]
    float detectDeltaTime = 0.5f;

    //curTime
    float curDetectTime;


    //the aAI car is behind the target car
    public bool isBehind;

    //the ai car direction difference
    private float directionDis;

    #region catch find point
    private List<Transform> ChaseAICars = new List<Transform>();
    #endregion

    #region for catching or following
    /// <summary>
    /// the chae direction .left <->0,right<->1, behind<->2,foward<->3
    /// </summary>
    [SerializeField]
    private ChaseDirection chaseDirection = ChaseDirection.Behind;
    #endregion

    #endregion

    #endregion

    #region following

    /// <summary>
    /// In the moving state the car heads for getNearestSidePosition. In the adjust state, entered
    /// from updateForwardFollow, it aims five car widths behind the target and runs the
    /// side-sighting timer.
    /// </summary>
    public enum ForwardFollowState { moving, adjust }

    //the follow chase car difference 
    private float followChaseDiffSpeed = 40f;
    //the max difference
    private float followChaseMaxDiffSpeed = 50f;
    #endregion

    #region attacking

    /// <summary>
    /// In the ready state the car lines up without charging; in the go state it drives at the
    /// target. updateFreedomAtkState, updateAttacktingFinished and readyAtk switch between them.
    /// </summary>
    public enum FreedomAttackState { ready, go };

    //preCurPoint
    int preCurPoint = -1;
    //preCurWayPoint
    public int preCurrentWaypoint = -1;

    //the preIsFarWay
    bool preIsFarWay = true;

    //the max wacthing time
    private float maxWatchingTime = 2f;

    //for attacking
    //the passTime
    private float FreeAtkReadyPassTime;
    //the free attacking delta time
    private float FreeAtkGoDeltaTime = 10f;

    //the free attack
    private bool isMustAtkState;
    FreedomAttackState freeAtkState = FreedomAttackState.go;

    //the time must stop when chase ai
    bool isNotMovingState;
    //the time must stop when chase ai distance
    float readyDistance;

    /// <summary>
    /// Chosen once in initFollowAI from getIsLeftSide and passed to getNearestSidePosition for the
    /// rest of that follow.
    /// </summary>
    bool isLeftSide = true;
    //is heavy attack
    bool isHeavyAtk = false;

    //the detected distance
    public float detectedDistance = 12f;

    //the bool stoping directiom
    Vector3 ViewFrom;
    /// <summary>
    /// With ViewFrom, the segment last passed to detectSideFollow; both are rewritten on every
    /// follow update before use.
    /// </summary>
    Vector3 ViewEnd;

    //the cur attack passtime
    private float curAttackingTime = 0f;

    //the attacking max time
    private float AttackingMaxTime = 3.5f;

    //the target car position
    Vector3 targetCarPosition;
    //the target car forward
    Vector3 targetCarForward;
    //generate the attack state
    public ForwardFollowState followState;


    //the canseeDelta
    private float canSeeDelta = 1f;

    //the canseeTarget passTIme
    private float canSeePassTime;
    //the current target
    Vector3 tmpTarget;

    //is can see aim car
    bool isCanSeeTarget = true;

    //if the ai car is on the  attack state
    bool isAIAtkState = false;

    #endregion

    #region pathfinding
    //the distance factor
    int[] que = new int[N];
    /// <summary>
    /// Best known route cost from the search source to each waypoint.
    /// </summary>
    float[] dist = new float[N];
    /// <summary>
    /// Set when a waypoint is popped; after that, edges into it no longer relax it.
    /// </summary>
    bool[] used = new bool[N];
    /// <summary>
    /// After AStar(s, t), pre[v] is the waypoint v was reached from. The search runs from the
    /// target's waypoint to the AI's, so following pre from currentWaypoint steps toward the target
    /// and ends with -1 at the source.
    /// </summary>
    public int[] pre = new int[N];
    /// <summary>
    /// Reused across searches and cleared at the start of each AStar.
    /// </summary>
    PriorityQueue<Node> pq = new PriorityQueue<Node>(new NodeComparer());
    /// <summary>
    /// Extra cost AStar adds to a route that reaches the AI's current waypoint from
    /// preCurrentWaypoint.
    /// </summary>
    private float rotationDis = 100f;
    #endregion

    #region odd car init
    /// <summary>
    /// Both constructors look up the map at once, so the tagged map object must already exist when
    /// the controller is built.
    /// </summary>
    public AIDriveControllerChaseCar(GameObject AICar, float AIMaxSpeed) : base(AICar, AIMaxSpeed) {
        getMapInfo();
    }

    public AIDriveControllerChaseCar(GameObject AICar) : base(AICar) {
        getMapInfo();
    }
    private void getMapInfo()
    {
        // When no object carries the tag, mapInfo stays null and getCarWayPointPosition falls back
        // to waypoint 0.
        GameObject scannerObject = GameObject.FindWithTag("UserControlInput");
        //if the map is not loaded, find it,because the order is wrong,the map must set;
        if (scannerObject != null)
        {
            mapInfo = scannerObject.GetComponent<MapInfo>();
        }
    }
    #endregion

    public void setVewPointDetectLeftRightCar(Transform position) {
        this.viewPointDetectLeftRightCar = position;
    }

    #region for together
    public void setChaseDirection(ChaseDirection chaseDirection) {
        this.chaseDirection = chaseDirection;
    }
    #endregion

    /// <summary>
    /// Stores the view points and the target, snaps currentWaypoint to a nearby road waypoint,
    /// caches the target's CarControl, transform and EscapeCarInfo, then applies the difficulty
    /// level. With a null target those cached fields are left unset.
    /// </summary>
    public void setData(GameObject target, Transform viewPoint, Transform viewPointDetectAimCar, int carIQLevel) {
        this.viewPointDetectAimCar = viewPointDetectAimCar;
        this.viewPoint = viewPoint;
       
        this.targetCar = target;
        //移动为waypoint
        initAICarWayPointPosition();
        if (target != null)
        {
            targetCarControl = targetCar.GetComponent<CarControl>();
            this.targetCarTransform = target.transform;
            this.targetCarInfo = target.GetComponent<EscapeCarInfo>();
        }
        setCarIQLevel(carIQLevel);
    }
    /// <summary>
    /// Level 3 gives no waiting window and 2 s of sighting; level 2 gives 8 s and 2.5 s; any other
    /// value gives 8 s and 3 s. MaxWaitingTime only takes effect once updateForwardFollow or
    /// finishedAttacting copies it into maxWaitingTime.
    /// </summary>
    public void setCarIQLevel(int carIQLevel){
        //judge the level
        if (carIQLevel == 3)
        {
            this.MaxWatchingTime = 2f;
            this.MaxWaitingTime = 0f;
        }
        else if (carIQLevel == 2)
            {
                //normal
                this.MaxWaitingTime = 8f;
                this.MaxWatchingTime = 2.5f;
            }
            else
            {
                //easy car
                this.MaxWaitingTime = 8f;
                this.MaxWatchingTime = 3f;
            }
    }
    #region car init
    /// <summary>
    /// init for the background
    /// </summary>
    public void initAICarWayPointPosition() {
        // Re-snapping to the nearest waypoint is how searching, isFarWay and ChaseNextWayPoint
        // recover when the car is off its planned route.
        currentWaypoint = getCarWayPointPosition();
    }
    #endregion


    #region car common 
    public int getTargetCarCurWayPoint() {
        // The target's current waypoint index, used by AStar as its search source.
        return this.targetCarInfo.curPoint;
    }
    public float getTargetCarSpeed() {
        if (targetCarControl != null)
        {
            return targetCarControl.currentSpeed;
        }
        else
        {
            Debug.LogError("no target Car");
            return 0f;
        }
    }
    #endregion


    #region chase ai common
    /// <summary>
    /// get the ai car distance waypoint position
    /// </summary>
    /// <returns></returns>
    protected int getCarWayPointPosition() {
          // Without a map, waypoint 0 is used.
          if (mapInfo == null) {
               return 0;
          }
          // The loop reads edges in pairs: the v of entry 2i and the v of entry 2i+1 are the two
          // ends of one segment. It keeps the segment nearest the car, then returns an end within
          // roadWidth if there is one, otherwise the end lying further behind the car.
          int ret;
          // If the map has no edges, x and y both stay 1.
          int x = 1, y = 1;
          int waypoint_x, waypoint_y;
          float min_distance = MyMathf.INF, cur_distance = 0f;
          AICarPosition = AICarTransform.position;
          //find min distance in all
          for (int i = 0; i < mapInfo.edges.Length / 2; i++) {
               waypoint_x = mapInfo.edges[i << 1].v;
               waypoint_y = mapInfo.edges[(i << 1) | 1].v;
               //get the point to the line;
               cur_distance = Util.getPointToEdgeDistance(AICarPosition, mapInfo.getWayPoint(waypoint_x), mapInfo.getWayPoint(waypoint_y));
               if (cur_distance < min_distance) {
                    min_distance = cur_distance;
                    x = waypoint_x;
                    y = waypoint_y;
               }
          }
          //x or y is not valid
          if (MyMathf.HuffDis(mapInfo.getWayPoint(x) - AICarPosition) < roadWidth) {
               return x;
          }
          if (MyMathf.HuffDis(mapInfo.getWayPoint(y) - AICarPosition) < roadWidth) {
               return y;
          }
          //x,y is not in front of the aic
          Vector3 backward = -AICarTransform.forward;
          float forwardDis = Vector3.Dot(mapInfo.getWayPoint(x) - AICarPosition, backward);
          float secondDis = Vector3.Dot(mapInfo.getWayPoint(y) - AICarPosition, backward);
          if (forwardDis > secondDis) {
               ret =  x;
          } else {
               ret =  y;
          }
          return ret;
     }

    #endregion

    /// <summary>
     /// end chase state
     /// </summary>
    public void endChaseSearching() {
        // Resets the far-away hysteresis to far and clears the cached sight failure and the stuck
        // flag. It also wipes the route, so the next ChaseNextWayPoint sees -1 and replans.
        preIsFarWay = true;
        isCatchingFailed = false;
        isStuffState = false;
        for (int i = 0; i < dist.Length; i++) {
            pre[i] = -1;
        }
    }
    #region searching
    public void initChaseSearching() {
        // Setting this to true makes isFarWay's fallback report far until updateIsCatchingFailed
        // runs its first linecast after one accumulated second. Setting preCurPoint to -1 lets
        // ChaseAStarAI treat the target waypoint as changed.
        isCatchingFailed = true;
        this.preCurPoint = -1;
        catchingFailPassTime = 0f;
        // The waypoint is re-snapped only when stuck; otherwise the car keeps its current
        // waypoint.
        if (isStuffState) {
            initAICarWayPointPosition();
        }
    }
    public bool updateStuffState() {
        return isStuffState;
    }
    public bool isFarWay() {
        // Returns true when searching should continue; the result is kept in preIsFarWay as
        // hysteresis for the next call.
        if (targetCarInfo == null) {
            return true;
        }
        if (updateStuffState()) {
            return true;
        }

        // Within 20 units the answer is false, and preIsFarWay is left unchanged.
        float aiCarToTargetDis = MyMathf.HuffDis(AICarTransform.position - targetCarTransform.position);
        //AI car is too close to target
        if (aiCarToTargetDis < 20f)
        {
            return false;
        }

        bool ret = false;
        // Coming from near, the car counts as far only beyond 150 units and when the target has
        // moved to a waypoint other than the last planned one; on that switch the car re-snaps its
        // waypoint.
        if (!preIsFarWay)
        {
            ret = aiCarToTargetDis > StopingDis && targetCarInfo.curPoint != preCurrentWaypoint;
            if (ret)
            {
                initAICarWayPointPosition();
            }
        }
        else
        {
            // Already far, it stays far as long as the target's waypoint differs from the last
            // planned one.
            ret = targetCarInfo.curPoint != preCurrentWaypoint;
        }
        // A blocked line of sight, checked once per second, forces far even when the distance
        // tests say near.
        if (!ret && updateIsCatchingFailed(1f))
        {
            ret = true;
        }
        preIsFarWay = ret;
        return ret;
    }
    /// <summary>
    /// AI move,need deltaTime;
    /// </summary>
    public bool ChaseAStarAI() {
        // Replans only when both the target's waypoint and the AI's current waypoint differ from
        // those of the last plan; between plans the car walks pre. The result is false on a frame
        // where a broken route forced a replan.
        if (this.preCurPoint != targetCarInfo.curPoint && preCurrentWaypoint != currentWaypoint) {
            AStar(this.targetCarInfo.curPoint, currentWaypoint);
            this.preCurPoint = targetCarInfo.curPoint;
            preCurrentWaypoint = currentWaypoint;
        }
        return ChaseRacingAI();
    }
    public Vector3 getRacingAISearchingTarget() {
        return mapInfo.getWayPoint(this.currentWaypoint);
    }

    /// <summary>
    /// AI Racing
    /// set the next waypoint position
    /// </summary>
    private bool ChaseRacingAI() {
        // m_sqrDistanceToWaypoint is compared with a squared distance, so it is a squared radius;
        // inside it the car advances one step along pre.
        Vector3 target_position = mapInfo.getWayPoint(this.currentWaypoint);
        Vector3 relatedPosition = target_position - AICarTransform.position;
        float distanceToWayPoint = relatedPosition.sqrMagnitude;
        if (distanceToWayPoint < m_sqrDistanceToWaypoint) {
            return this.ChaseNextWayPoint();
        } else {
            return true;
        }
    }

    private bool ChaseNextWayPoint() {
        // A value of -1 means currentWaypoint is the search source or was never reached, so the
        // car re-snaps and replans and reports false for that frame.
        int nextWayPoint = pre[currentWaypoint];
        if (nextWayPoint < 0) {
            initAICarWayPointPosition();
            this.AStar(this.targetCarInfo.curPoint, currentWaypoint);
            return false;
        }
        this.currentWaypoint = pre[this.currentWaypoint];
        return true;
    }
    public override Vector3 getCurrentWayPoint() {
        return mapInfo.getWayPoint(this.currentWaypoint);
    }
    public override Vector3 getNextWayPoint() {
        // Only a successor index above 0 is returned as a waypoint; otherwise isNextWayPointExit
        // is cleared and the target's position is returned instead.
        int nextWayPoint = pre[currentWaypoint];
        if (nextWayPoint > 0) {
            isNextWayPointExit = true;
            return mapInfo.getWayPoint(nextWayPoint);
        }
        isNextWayPointExit = false;
        return this.targetCarTransform.position;
    }
    #endregion

    #region stop ai

    /// <summary>
    /// init the stopping state
    /// </summary>
    public void initStopingState() {
        preState = false;
        // Random.Range over ints excludes 2, so the offset is +carWidth or -carWidth with equal
        // odds. It fixes which side of the target getStopingTarget uses.
        offsetScale = (UnityEngine.Random.Range(0, 2) == 0 ? 1 : -1) * (carWidth);
    }

    /// <summary>
    /// update the stoping state
    /// </summary>
    public bool updateIsNeedStoping() {
        // A forced attack overrides stopping; updateIsMustAtkState sets it when the target is
        // slow.
        if (isMustAtkState) {
            return false;
        }
        bool ret = true;
        if (isCarNotMovingLongTime) {
            ret = false;
        } else if (preState == false) {
            // With unit forward vectors, a dot product below -0.5 means headings more than 120
            // degrees apart. Stopping begins only when the cars roughly face each other and
            // isInFrontOfTarget holds.
            if (Vector3.Dot(targetCarTransform.forward, AICarTransform.forward) < -0.5f && isInFrontOfTarget(AICarTransform.position)) {
                ret = true;
            } else {
                ret = false;
            }
        } else {
            // Once stopping, only the isInFrontOfTarget test keeps it going, so turning away does
            // not end the stop.
            ret = isInFrontOfTarget(AICarTransform.position);
        }
        preState = ret;
        return ret;

    }

    public bool updateIsCarStoped() {
        // Reports true unless the car is moving backward along its own axis faster than 5 units
        // per second.
        if (AICarTransform.InverseTransformDirection(AICar.rigidbody.velocity).z > -5f) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// update the start stoping
    /// if the ai distance between the target is close
    /// ai car set speed = 0; then ai stop
    /// </summary>
    /// <returns></returns>
    public bool updateIsStartStoping() {
        float otherCarSpeed = getTargetCarSpeed();
        // Example: target speed 100 plus own speed 150 gives 250/500 = 0.5, a 75 unit threshold.
        // Both cars at rest give the 0.2 floor, a 30 unit threshold.
        float distanceFactor = Mathf.Clamp((otherCarSpeed + m_currentSpeed) / 500f, 0.2f, 1f);
        if (getChaseCarToAimCarDistance(targetCarTransform.position) < distanceFactor * StopingDis) {
            return true;
        }
        return false;
    }

    public Vector3 getStopingTarget() {
        // The target's centre shifted one car width to the side chosen in initStopingState.
        return targetCarTransform.position + offsetScale * targetCarTransform.right;
    }

    public float getStopingSteer() {
        // In Unity's left-handed, y-up frame, a positive cross y means the target lies to the
        // right of the heading, so the result is 1 for right and -1 for left.
        return (Vector3.Cross(AICarTransform.forward, (targetCarTransform.position - AICarTransform.position)).y > 0f) ? 1 : -1;
    }
    #endregion



    #region catch ai

    public void initCatching() {
        catchState = CatchingState.Nearing;
        catchingFailPassTime = 0f;
        isCatchingFailed = false;
        // A zero window turns off the waiting branch of isChaseFollowAIAcc until
        // updateForwardFollow or finishedAttacting sets it again.
        maxWaitingTime = 0;
    }

    public void endCatching() {
        isCatchingFailed = false;
    }

    /// <summary>
    /// Determine whether the catch fails
    /// </summary>
    /// <param name="Delta">the time judged per second</param>
    /// <returns></returns>
    public bool updateIsCatchingFailed(float Delta) {
        // The linecast runs at most once per Delta seconds, and the cached result is returned in
        // between. Subtracting Delta keeps the leftover time, for example 1.02 becomes 0.02 with
        // Delta 1, so the checks keep their pace.
        catchingFailPassTime += Time.deltaTime;
        if (catchingFailPassTime >= Delta) {
            catchingFailPassTime -= Delta;
            this.isCatchingFailed = DetectHide(AICarTransform.position, targetCarTransform.position, GlobalDefine.getAllBigGroundLayer());
            return isCatchingFailed;
        }
        return isCatchingFailed;
    }

    public Vector3 getCatchingTargetPosition() {
        return targetCarTransform.position;
    }

    /// <summary>
    /// update catchAIState
    /// </summary>
    public bool updateChaseCatchAI() {
        //the ai car position
        if (isCarNotMovingLongTime) {
            // A car stuck for a long time leaves catching at once.
            return true;
        }
        // In the Nearing state drift stays on, and Turning starts within 40 units, or within 80
        // when the headings point apart.
        if (catchState == CatchingState.Nearing) {
            isDriftNeed = true;
            float aiCarToTargetDis = MyMathf.HuffDis(this.targetCarTransform.position - AICarTransform.position);
            if (aiCarToTargetDis < CatchDetectDistance * getNearingScaleFactor(AICarTransform.forward,targetCarTransform.forward)) {
                    catchState = CatchingState.Turning;
                }
        } else if (this.catchState == CatchingState.Turning && updateCatchingTurningOver()) {
                return true;
        }
        return false;
    }
    public bool getIsDriftNeed()
    {
        return isDriftNeed;
    }
    /// <summary>
    /// judge if aicar accelerate
    /// <param name="target_position">target_position</param>
    /// <returns></returns>
    public bool isChaseCatchingAcc(Vector3 target_position) {
        // While turning, the car does not accelerate when isInFrontOfTarget holds for its
        // position, and otherwise accelerates only up to the nearing speed cap. While nearing it
        // accelerates up to AIMaxSpeed.
        if (catchState == CatchingState.Turning) {

            if (isInFrontOfTarget(AICarTransform.position)) {
                return false;
            }

            if (m_currentSpeed < getMaxSpeedNearingTarget(target_position))  {
                return true;
            }
            return false;
        } else {
            return getLimitedSpeed();
        }
    }
    private float getMaxSpeedNearingTarget(Vector3 target_position)
    {
        // Within 30 units the cap rises linearly from the target's speed. Example: target speed
        // 100, AIMaxSpeed 200 and distance 15 give 100 + 0.5 * min(100, 40) = 120. At distance 0
        // the cap equals the target's speed.
        float setSpeed;
        float otherSpeed = getTargetCarSpeed();
        float huffDis = getChaseCarToAimCarDistance(target_position);
        if (huffDis < speedLimitedDis)
        {
            setSpeed = otherSpeed + huffDis / speedLimitedDis * Mathf.Min(AIMaxSpeed - otherSpeed, CatchDetectDistance);
        }
        else
        {
            setSpeed = AIMaxSpeed;
        }
        return setSpeed;
    }


    public float getNearingScaleFactor(Vector3 carForward, Vector3 targetForward)
    {
        float ret = 1f;
        // Opposite headings (dot below 0) double the trigger distance, leaving more room to turn
        // around.
        if (Vector3.Dot(carForward, targetForward) < 0)
        {
            ret = 2f;
        }
        return ret;
    }

    /// <summary>
    /// 获取对应点的距离
    /// </summary>
    /// <returns></returns>
    public float getChaseCarToAimCarDistance(Vector3 target)
    {
        return MyMathf.HuffDis(AICarTransform.position, target);
    }
    private bool updateCatchingTurningOver()
    {
        // Heading difference below 0.4 turns drift off, and below 0.2 ends the turn.
        float  directionDif= getDirectionDiff(AICarTransform.forward, targetCarTransform.forward);
        if (directionDif < 0.4f)
        {
            isDriftNeed = false;
        }
        else
        {
            isDriftNeed = true;
        }
        if (directionDif < 0.2f) {
            return true;
        }
        return false;
    }
    #endregion

    #region  common
    //the bool stoping directiom
    private bool isSameDirection(float delta)
    {
        return getDirectionDiff(AICarTransform.forward, targetCarTransform.forward)  < delta;
    }
    private float getDirectionDiff(Vector3 a,Vector3 b)
    {
        // Heading gaps are measured with MyMathf.HuffDis between two direction vectors; the
        // thresholds 0.2, 0.4 and 1 used here are in that measure.
        return MyMathf.HuffDis(a, b);
    }
    #endregion

    #region following ai

    /// <summary>
    /// get the left or right follow direction
    /// </summary>
    /// <returns></returns>
    public Vector3 getFollowAITarget() {
        // Forward cars use their own target; otherwise slow cars (below 10) and Behind cars aim at
        // the target's centre.
        if (isForwardCar()) {
             return getForwardFollowTarget();
        }
        Vector3 followTarget = targetCarTransform.position;
        //if the car speed is less than 10,then return
        if (m_currentSpeed < 10f) {
            followTarget = targetCarTransform.position;
        } else if (chaseDirection == ChaseDirection.Behind)
            {
                followTarget = targetCarTransform.position;
            }
            else
            {
                if (!isSideOK())
                {
                    // When the car is not yet on its assigned side, it aims one car width behind
                    // itself.
                    return AICarTransform.position - AICarTransform.forward * carWidth;
                }
                // After the side linecast has seen the target, the direction cached at that
                // sighting is used; otherwise the offset goes toward the target's rear.
                if (isSideFollowing)
                {
                    followTarget = getLeftRightChaseTarget(followDirection);
                }
                else
                {
                    followTarget = getLeftRightChaseTarget(-targetCarTransform.forward);
                }
            }
        return followTarget;
    }

    private Vector3 getLeftRightChaseTarget(float car_width,Vector3 direction)
    {
        // Left offsets +car_width and Right offsets -car_width along the target's right axis, then
        // both move detectedDistance along direction. Example with direction = -target.forward:
        // Left gives car_width to the right and 12 units behind. Any other mode gives a point
        // detectedDistance opposite to direction.
        if (chaseDirection == ChaseDirection.Left)
        {
            return this.targetCarTransform.position + this.targetCarTransform.right * car_width + direction * detectedDistance;
        }
        else if (chaseDirection == ChaseDirection.Right)
        {
            return this.targetCarTransform.position + this.targetCarTransform.right * (-car_width) + direction * detectedDistance;
        }
        else
        {
            return targetCarTransform.position + direction * (-detectedDistance);
        }
    }
    private Vector3 getLeftRightChaseTarget(Vector3 direction)
    {
        return getLeftRightChaseTarget(carWidth, direction);

    }
    private float getDistanceFactorSpeed(float huffDis)
    {
        // Beyond followDistance + 12 the full 50 is added; below that it scales from 0 at 12 units
        // to 50 at followDistance + 12, so halfway gives 25.
        if (huffDis > followDistance + detectedDistance)
        {
            return followChaseMaxDiffSpeed;
        }
        return Mathf.Clamp01((huffDis - detectedDistance) / followDistance) * followChaseMaxDiffSpeed;
    }
    private bool isSideOK()
    {
        bool ret;
        // Behind and Forward always count as on side; Left and Right check the car against its own
        // edges.
        if (chaseDirection == ChaseDirection.Left)
        {
            ret = this.isAICarAtLeftSide();
        }
        else if (chaseDirection == ChaseDirection.Right)
        {
            ret = this.isAICarAtRightSide();
        }
        else
        {
            ret = true;
        }
        return ret;
    }
    /// <summary>
    /// judge if the follow ai accelerate
    /// </summary>
    /// <param name="target">the car new target</param>
    /// <returns></returns>
    public bool isChaseFollowAIAcc(Vector3 target) {
        
        // While the waiting window is open, the car accelerates only when the point 12 units ahead
        // of the target passes isTargetInFrontOfAICar. Once the window has run out, the
        // mode-specific rules apply.
        this.curWaitingTime += Time.deltaTime;
        if (this.curWaitingTime <= maxWaitingTime) {
            bool ret = false;
            if (this.isTargetInFrontOfAICar(this.targetCarTransform.position + this.targetCarTransform.forward * detectedDistance)) {
                ret = true;
            } else {
                ret = false;
            }
            return ret;
        }

        if (isForwardCar()) {
            return isForwardFollowAcc();
        } else {

            bool ret = false;
            //judge the left or right
            if (chaseDirection == ChaseDirection.Behind)
            {
                Vector3 relatedPosition = target - AICarTransform.position;
                float huffDistance = MyMathf.HuffDis(relatedPosition);
                //太近就不变
                if (huffDistance < (followDistance + detectedDistance) * getFollowDetectedFactor(followSpeed))
                {
                    ret = false;
                }
                else if (m_currentSpeed < followSpeed + followChaseDiffSpeed && m_currentSpeed < AIMaxSpeed)
                {
                    ret = true;
                }
                else
                {
                    ret = false;
                }
            }
            else
            {
                if (!isSideOK())
                {
                    // Off its side, the car accelerates only when the point two car lengths ahead
                    // of the target passes isTargetInFrontOfAICar.
                    if (isTargetInFrontOfAICar(this.targetCarTransform.position + 2 * (targetCarTransform.forward) * (carLenth)))
                    {
                        ret = true;
                    }
                    else
                    {
                        ret = false;
                    }
                }
                else
                {

                    if (m_currentSpeed > AIMaxSpeed)
                    {
                        ret = false;
                    }
                    else if (isInFrontOfTarget(AICarTransform.position))
                    {
                        ret = false;
                    }
                    else if (m_currentSpeed < this.followSpeed + this.getDistanceFactorSpeed(MyMathf.HuffDis(target - AICarTransform.position)))
                    {
                        ret = true;
                    }
                    else
                    {
                        ret = false;
                    }
                }
            }
            return ret;
        }
    }
    //the bool stoping directiom
    private bool isSameDirection()
    {
        // True when the headings are less than 90 degrees apart.
        return Vector3.Dot(AICarTransform.forward, targetCarTransform.forward) > 0f;
    }
    private bool isInFrontOfTarget(Vector3 CarPosition)
    {
        // True when CarPosition projects negatively onto the target's forward axis, that is, when
        // it lies behind the target's centre along that axis.
        return Vector3.Dot(CarPosition - targetCarTransform.position, targetCarTransform.forward) < 0f;
    }
    private bool isTargetInFrontOfAICar(Vector3 targetPosition)
    {
        // True when targetPosition projects negatively onto the AI car's forward axis, that is,
        // when it lies behind the AI car.
        return Vector3.Dot((targetPosition - AICarTransform.position), AICarTransform.forward) < 0f;
    }
    private bool isAICarAtSide(Vector3 position)
    {
        // True when the target lies to the right of the AI's heading line drawn through position.
        // Example: heading +z, target at +x gives cross y = 1.
        return (Vector3.Cross(AICarTransform.forward, (targetCarTransform.position - position)).y > 0f);
    }
    private bool isAICarAtSide()
    {
        return this.isAICarAtSide(AICarTransform.position);
    }
    private bool isAICarAtRightSide()
    {
        // The same test taken from the AI car's left edge, half a car width to its left.
        return this.isAICarAtSide(AICarTransform.position - AICarTransform.right * carWidth * 0.5f);
    }
    private bool isAICarAtLeftSide()
    {
        // True when the target is not to the right of the line through the AI car's right edge.
        return !this.isAICarAtSide(AICarTransform.position + AICarTransform.right * carWidth * 0.5f);
    }
    #endregion

    #region follow ai

    /// <summary>
    /// for adjsut the follow ai init
    /// </summary>
    public void initFollowAI()
    {
        // Clears the sighting, detection and waiting timers, so each follow starts from zero.
        this.watchingTime = 0f;
        this.curDetectTime = 0f;
        this.curWaitingTime = 0;
        if (isForwardCar())
        {
            followState = ForwardFollowState.moving;
            isLeftSide = getIsLeftSide();
            // Forward cars get one second less of sighting; level 3's 2 s becomes 1 s.
            maxWatchingTime = MaxWatchingTime - 1f;
        }
        else
        {
            maxWatchingTime = MaxWatchingTime;
        }
    }

    public bool isForwardCar()
    {
        return chaseDirection == ChaseDirection.Forward;
    }

    public bool isMoveOn()
    {
        return this.m_currentSpeed > 0f;
    }

    public bool getIsAdjusting() {
        return isForwardCar() && followState == ForwardFollowState.adjust;
    }
    public bool updateIsDriftNeed()
    {
        //AttackAI can use this
        if (getIsAdjusting()) {
            return true;
        }
        if (isSameDirection(0.4f)) {
            return true;
        }
        return false;
    }

    private bool isDirectionDisTooFar(float dis)
    {
        // Used with directionDis, which isFreedomAttacktingAcc updates; values over 1 mean the car
        // points well away from the target.
        return dis > 1f;
    }
    #endregion


    #region for attackingAI





    #region freedom attackting

    /// <summary>
    /// judge if the ai car accelerate
    /// </summary>
    public bool isFreedomAttacktingAcc() {
        // directionDis compares the heading with the direction from the target to the car. It is
        // stored in a field because updateAttacktingFinished reads it, so that check uses the
        // value from the last call here.
        directionDis = getDirectionDiff(AICarTransform.forward, (AICarTransform.position - targetCarTransform.position).normalized);
        //is direction ok
        if (freeAtkState == FreedomAttackState.ready) {
            // In the ready state the car never charges: when badly misaligned it drifts and creeps
            // below 20 to turn; otherwise it coasts without drift.
            if (isDirectionDisTooFar(directionDis)) {
                isDriftNeed = true;
                if (m_currentSpeed < 20f) {
                    return true;
                }
                return false;
            } else {
                isDriftNeed = false;
            }


            return false;
        }
        else
        {
            //isOnAttackingState
            //方向正确先冲刺：
            if (getChaseCarToAimCarDistance(targetCarTransform.position) > detectedDistance && m_currentSpeed - getTargetCarSpeed() > 200f) {
                return false;
            }
            return getLimitedSpeed();

        }
    }


    public Vector3 getFreedomAttackTarget() {
        return targetCarTransform.position;
    }
    public void setMustAtkState(bool isOk)
    {
        isMustAtkState = isOk;
    }
    /// <summary>
    /// update FreedomAttacking
    /// </summary>
    public void updateFreedomAtkState() {
        // The ready state lasts up to FreeAtkGoDeltaTime (10 s), or ends sooner once the cars are
        // more than 10 units apart. The go state lasts up to AttackingMaxTime (3.5 s), or until
        // isChased is set.
        if (freeAtkState == FreedomAttackState.ready) {
            this.curAttackingTime = 0f;
            this.FreeAtkReadyPassTime += Time.deltaTime;
            if (this.FreeAtkReadyPassTime >= this.FreeAtkGoDeltaTime || MyMathf.HuffDis(targetCarTransform.position, AICarTransform.position) > 10f) {
                freeAtkState = FreedomAttackState.go;
            }
        }
        else {
            this.curAttackingTime += Time.deltaTime;
            this.FreeAtkReadyPassTime = 0f;
            if (isChased || curAttackingTime >= AttackingMaxTime) {
                curAttackingTime = 0f;
                freeAtkState = FreedomAttackState.ready;
            }
        }
    }
    #endregion

    #region Following



    /// <summary>
    /// update the state of folloing ai
    /// </summary>
    public bool updateFollowingAIState() {
        // Returns true after the target has been seen beside the car for maxWatchingTime without a
        // break. Forward cars use their own state machine.
        if (isCarNotMovingLongTime) {
            return true;
        }
        if (isForwardCar()) {
            return updateForwardFollow();
        }


        // Behind cars cast from viewPoint to the aim-car detector; side cars use the side
        // detector, with both ends moved half a car length back.
        if (chaseDirection == ChaseDirection.Behind) {
            ViewFrom = viewPoint.position;
            ViewEnd = this.viewPointDetectAimCar.position;
        }
        else
        {
            ViewFrom = viewPoint.position - viewPoint.forward * (carLenth) / 2;
            ViewEnd = this.viewPointDetectLeftRightCar.position - viewPoint.forward * carLenth / 2;
        }
        if (isDeltaTest) {
            //jusing the delta time
            if (curDetectTime + detectDeltaTime < Time.time) {
                curDetectTime = Time.time;
                detectSideFollow(ViewFrom, ViewEnd);
            }
        }
        else {
            detectSideFollow(ViewFrom, ViewEnd);
        }

        // Any frame without a sighting resets the timer, so only an unbroken sighting counts.
        if (isSideFollowing) {
            watchingTime += Time.deltaTime;
        } else {
            watchingTime = 0f;
        }
        if (this.watchingTime >= maxWatchingTime) {
            return true;
        } else {
            return false;
        }
    }

    private void detectSideFollow(Vector3 ViewFrom,Vector3 ViewEnd) {
        //the aicar is in side
        if (DetectAimCar(ViewFrom, ViewEnd) || m_currentSpeed < minChasingSpeed) {
            isSideFollowing = true;
            this.followDirection = -targetCarTransform.forward;
            this.followSpeed = getTargetCarSpeed();
        } else {
            isSideFollowing = false;
            this.followSpeed = getTargetCarSpeed();
        }
    }
    private void detectSideState()
    {
        // Unlike detectSideFollow, this marks side-following with no linecast; it always uses the
        // target's rear direction and current speed.
        this.followDirection = -targetCarTransform.forward;
        this.followSpeed = getTargetCarSpeed();
        isSideFollowing = true;
    }
    private float getFollowDetectedFactor(float targetCarSpeed)
    {
        // Example: a target at half AIMaxSpeed gives 0.25 + 0.3 = 0.55; the value reaches 1 at 1.4
        // times AIMaxSpeed and is capped there.
        return Mathf.Min(targetCarSpeed / AIMaxSpeed * 0.5f + 0.3f, 1f);
    }
    private bool getIsLeftSide() {
        AICarPosition = AICarTransform.position;
        targetCarPosition = targetCarTransform.position;
        // True when taking one car width off the offset along the target's right axis shortens it,
        // as HuffDis measures it.
        return MyMathf.HuffDis((AICarPosition - targetCarPosition) - targetCarTransform.right * carWidth) < MyMathf.HuffDis(AICarPosition - targetCarPosition);
    }
    private Vector3 getNearestSidePosition(bool isLeft) {
        if (isLeft) {
            // Two car widths behind the target and one car width to its right (isLeft) or its
            // left.
            return targetCarTransform.position + targetCarTransform.forward * (-carWidth) * 2 + targetCarTransform.right * carWidth;
        } else {
            return targetCarTransform.position + targetCarTransform.forward * (-carWidth) * 2 - targetCarTransform.right * carWidth;
        }
    }
    private bool updateForwardFollow()
    {
        if (followState == ForwardFollowState.moving) {
            // The car switches to adjust once the point two car widths ahead of it passes
            // isInFrontOfTarget.
            if (isInFrontOfTarget(AICarTransform.position + AICarTransform.forward * carWidth * 2)) {
                followState = ForwardFollowState.adjust;
            }
            
        }  else if (followState == ForwardFollowState.adjust) {
            // When the car itself no longer passes isInFrontOfTarget, it returns to moving and
            // starts the waiting window used by isChaseFollowAIAcc.
            if (!isInFrontOfTarget(this.AICarTransform.position))
            {
                // the car is forward
                
                followState = ForwardFollowState.moving;
                maxWaitingTime = MaxWaitingTime;
                curWaitingTime = 0f;
            } else {
                //the car is in front ,adjust 
                ViewFrom = viewPoint.position + AICarTransform.forward * carWidth / 2;
                ViewEnd = this.viewPointDetectAimCar.position;
                if (isDeltaTest) {
                    //using the deltaTime
                    if (curDetectTime + detectDeltaTime < Time.time) {
                        curDetectTime = Time.time;
                        detectSideFollow(ViewFrom, ViewEnd);
                    }
                } else {
                    detectSideFollow(ViewFrom, ViewEnd);
                }
                if (isSideFollowing) {
                    watchingTime += Time.deltaTime;
                } else {
                    watchingTime = 0;
                }
                if (watchingTime >= maxWatchingTime) {
                    return true;
                }
            }
        }
        return false;
    }

    private bool  isForwardFollowAcc()
     {
        if (followState == ForwardFollowState.moving) {
             //判断加速度
             if (m_currentSpeed < this.AIMaxSpeed && 
               this.getLimitedSpeed(getTargetCarSpeed() + Mathf.Clamp(getChaseCarToAimCarDistance(targetCarTransform.position - 4 * carWidth * targetCarTransform.forward) / followDistance,0.1f,1f) * followChaseDiffSpeed)) {
                    return true;
               }
               return false;
        } else if (followState == ForwardFollowState.adjust)
            {
                // While adjusting, the car accelerates only when the point four car widths along
                // followDirection passes isTargetInFrontOfAICar, and then only to 3 over
                // followSpeed.
                if (!isTargetInFrontOfAICar(targetCarTransform.position + followDirection * 4 * carWidth))
                {
                    return false;
                }
                return this.getLimitedSpeed(followSpeed + 3f);
            }
            else
            {
                return this.getLimitedSpeed();
            }
    }
    public bool getLimitedSpeed() {
        return getLimitedSpeed(AIMaxSpeed);
    }
    public bool getLimitedSpeed(float speed) {
        // True while the current speed is strictly below the cap.
        if (m_currentSpeed < speed) {
            return true;
        } else {
            return false;
        }
    }
    private Vector3 getForwardFollowTarget()
    {
        if (followState != ForwardFollowState.adjust) {
            return getNearestSidePosition(isLeftSide);
        } else {
            // While adjusting, the car aims five car widths behind the target.
            return targetCarTransform.position - targetCarTransform.forward * carWidth * 5;
        }
    }
    #endregion

    #region common follow attack func
    private bool DetectAimCar(Vector3 ViewBeginPosition, Vector3 ViewEndPosition) {
        // The target is always the player (the only setTargetCar passes Player), so every mode looks on PLAYERLAYER.
        return DetectHide(ViewBeginPosition, ViewEndPosition, (1 << GlobalDefine.PLAYERLAYER));
    }
    private bool DetectHide(Vector3 ViewBeginPosition, Vector3 ViewEndPosition, int layer) {
        RaycastHit hit;
        // A hit on any collider in the layer mask counts; the hit details are not used.
        if (Physics.Linecast(ViewBeginPosition, ViewEndPosition, out hit, layer)) {
            return true;
        }
        return false;
    }
    #endregion

    #endregion 

    #region attacking

    #region stoping AI
    //init the stoping state for stoping ai
    public void initAttacking() {
        // Resets the attack timers and flags, then works out the forced-attack state, arms the
        // ready sub-state and rolls for a heavy attack.
        curDetectTime = 0f;
        curAttackingTime = 0f;
        isChased = false;
        isSideFollowing = false;
        isHeavyAtk = false;
        readyDistance = carWidth * 1.5f;
        // setNotMovingState writes isMustAtkState, and updateIsMustAtkState then overwrites it
        // from the target's speed, so the speed rule wins.
        setNotMovingState(isCarNotMovingLongTime);
        updateIsMustAtkState();
        this.readyAtk();

        canSeePassTime = 0f;
        isCanSeeTarget = true;
        isAIAtkState = true;
    }

    public bool IsAIAtkState()
    {
        return isAIAtkState;
    }
    private void updateIsMustAtkState()
    {
        // Example: a target with maxSpeed 200 moving at 90 forces a freedom attack; at 100 or more
        // it does not.
        if (getTargetCarSpeed() < targetCarControl.maxSpeed/2)
        {
            this.setMustAtkState(true);
        }
        else
        {
            this.setMustAtkState(false);
        }
    }
    public void setNotMovingState(bool state) {
        isNotMovingState  = state;
        // Also sets the stuck flag that the catch, follow and stop checks read.
        isCarNotMovingLongTime = state;
        this.setMustAtkState(state);
    }

    public void finishedAttacting() {
        //restore the min waiting time
        this.maxWaitingTime = this.MaxWaitingTime;
        isAIAtkState = false;
        this.setMustAtkState(false);
    }

    private void readyAtk()
    {
        freeAtkState = FreedomAttackState.ready;
        // Random.Range over ints gives 0–9, so values below 3 make 3 out of 10 attacks heavy.
        this.isHeavyAtk = (UnityEngine.Random.Range(0, 10) < heavyAtkValue);
    }

    /// <summary>
    /// judge if the ai car accelerate
    /// </summary>
    /// <returns></returns>
    public bool isAttacktingAcc() {
        // Forced or stuck attacks use the freedom-attack rules; forward cars accelerate only when
        // facing the target head-on.
        if (isNotMovingState || isMustAtkState) {
            return isFreedomAttacktingAcc();
        }
        if (isForwardCar()) {
            return isForwardCarAttackAcc();
        }
        if (isHeavyAtk && freeAtkState == FreedomAttackState.ready) {
            // A heavy attack in ready tests a point half a car width ahead, so it stops
            // accelerating a little earlier than a light one.
            tmpTarget = AICarTransform.position + AICarTransform.forward * 0.5f * carWidth;
        } else {
            tmpTarget = AICarTransform.position;
        }


        // When the test point passes isInFrontOfTarget, the car charges only if the headings are
        // more than 120 degrees apart; otherwise it accelerates up to AIMaxSpeed.
        if (isInFrontOfTarget(tmpTarget)) {
            if (Vector3.Dot(targetCarTransform.forward, AICarTransform.forward) < -0.5f) {
                return isFreedomAttacktingAcc();
            } else {
                return false;
            }
        } else {
            return getLimitedSpeed();
        }
    }

    //the target is can see
    private bool updateIsCanSeeAimCar()
    {
        // The linecast runs at most once per canSeeDelta (1 s), with the leftover time kept;
        // isCanSeeTarget starts true from initAttacking.
        canSeePassTime += Time.deltaTime;
        if (canSeePassTime >= canSeeDelta)
        {
            canSeePassTime -= canSeeDelta;
            isCanSeeTarget = !DetectHide(AICarTransform.position, targetCarTransform.position, GlobalDefine.getAllBigGroundLayer());
        }
        return isCanSeeTarget;
    }
        
    //update Attackting state
    public bool updateAttacktingFinished() {
        // isAIAtkState is cleared for forced and stuck attacks and set for the rest. A forced
        // attack ends when the target is hidden; a stuck attack ends when the stuck flag clears.
        isAIAtkState = false;
        this.updateIsMustAtkState();
        if (isMustAtkState) {
            this.updateFreedomAtkState();
            return !updateIsCanSeeAimCar();
        }
        if (isNotMovingState) { 
            this.updateFreedomAtkState();
            return !isCarNotMovingLongTime;
        }

        isAIAtkState = true;
        if (isForwardCar()) {
            return updateForwardCarAttack();
        }

        //is curTimePass
        if (isDeltaTest) {     
            //using the deltaTime
            if (curDetectTime + detectDeltaTime < Time.time) {
                curDetectTime = Time.time;
                this.detectSideState();
            }    
        }
        else  {
            this.detectSideState();
        }
        //is side state
        bool ret = false;
        // Left ends when isAICarAtSide holds and Right ends when it does not; either also ends
        // once the point one car width ahead of the target passes isTargetInFrontOfAICar. Behind
        // cars get false here.
        if (chaseDirection == ChaseDirection.Left) {
            if (isAICarAtSide() || this.isTargetInFrontOfAICar(targetCarTransform.position 
                                + targetCarTransform.forward * carWidth)) {
                ret = true;
            } else {
                ret = false;
            }
        }
        else if (chaseDirection == ChaseDirection.Right) {
                if (!isAICarAtSide() || this.isTargetInFrontOfAICar(targetCarTransform.position 
                                      + targetCarTransform.forward * carWidth)) {
                    ret = true;
                } else {
                    ret = false;
                }
        }

        if (this.freeAtkState == FreedomAttackState.ready) {
            this.curAttackingTime += Time.deltaTime;
            // The ready state switches to go after 5 s, or earlier when farther than readyDistance
            // (1.5 car widths), passing the heavy-attack position test and within the direction
            // limit.
            if (((getChaseCarToAimCarDistance(targetCarTransform.position) > readyDistance) && 
                  ((!isHeavyAtk) || (isHeavyAtk && isInFrontOfTarget(AICarTransform.position + AICarTransform.forward * 0.3f * carWidth))) && 
                 !isDirectionDisTooFar(directionDis))
                ||
                 this.curAttackingTime > (5f)) 
                {
                    freeAtkState = FreedomAttackState.go;
                    curAttackingTime = 0f;
                }
        }
        else {
            this.curAttackingTime += Time.deltaTime;
            //判断攻击时间足等不足
            if (curAttackingTime > AttackingMaxTime || isChased) {
                // Subtracting AttackingMaxTime keeps the overshoot, and readyAtk rolls a new heavy
                // chance for the next round.
                curAttackingTime -= AttackingMaxTime;
                this.readyAtk();
            }
        }
        return ret;
    }

    /// <summary>
    /// get the target position  for the ai car
    /// </summary>
    public Vector3 getAttackTarget() {
        //free attack
        if (isNotMovingState || isMustAtkState) {
            // Forced and stuck attacks aim straight at the target.
            return getFreedomAttackTarget();
        }
        if (isForwardCar()) {
            // Forward cars aim three car widths from their own position, opposite the target's
            // heading.
            return AICarTransform.position + targetCarTransform.forward * (-3) * carWidth;
        }
        // In the ready state, side cars wait at a point 1.5 car widths to the side using the same
        // offsets as following; in the go state they aim at the target's centre.
        if (freeAtkState == FreedomAttackState.ready) {
            if (isSideFollowing) {
                return getLeftRightChaseTarget(readyDistance, followDirection);
            }
            return getLeftRightChaseTarget(readyDistance, -targetCarTransform.forward);
        }
        return targetCarTransform.position;
    }

    private bool updateForwardCarAttack()
    {
        // Forward attack ends once the target's centre passes isTargetInFrontOfAICar.
        if (this.isTargetInFrontOfAICar(targetCarTransform.position))
        {
            return true;
        }
        return false;
    }
    private bool isForwardCarAttackAcc()
    {
        if (Vector3.Dot(targetCarTransform.forward, AICarTransform.forward) < -0.5f)
        {
            return true;
        }
        return false;
    }
    #endregion

    #endregion
    #region AStar
    public class Node {
        /// <summary>
        /// Waypoint index and the priority used by the queue: route cost plus the HuffDis estimate
        /// to the goal.
        /// </summary>
        public int x;
        public float value;
        public Node() {
            x = 0;
            value = 0f;
        }
        public Node(int x, float value) {
            this.x = x;
            this.value = value;
        }
    }

    public class NodeComparer : IComparer<Node> {

        /// <summary>
        /// Nulls order before any node, and values within EPS are equal. Otherwise the node with
        /// the smaller value compares as the greater, so ordering runs opposite to value.
        /// </summary>
        public int Compare(Node a, Node b) {
            if (a == null && b == null) {
                return 0;
            }
            if (a == null) {
                return -1;
            }
            if (b == null) {
                return 1;
            }
            if (Mathf.Abs(a.value - b.value) < MyMathf.EPS) {
                return 0;
            }
            if (a.value - b.value < -MyMathf.EPS) {
                return 1;
            } else {
                return -1;
            }
        }
    }

    /// <summary>
    /// 根据最短路径计算路径
    /// </summary>
    /// <param name="s"></param>
    /// <param name="t"></param>
    /// <returns></returns>
    public bool AStar(int s, int t) {
        // Searches from s (the target's waypoint) to t (the AI's) and fills pre; returns true when
        // t is popped and false when the queue empties first.
        this.pq.Clear();
        for (int i = 0; i < dist.Length; i++) {
            pre[i] = -1;
            dist[i] = inf;
            used[i] = false;
        }
        dist[s] = 0;
        pq.Push(new Node(s, 0));
        int u, v;
        // Nodes are pushed again when their cost improves, so an old copy can still be popped
        // later; used then only blocks further relaxation into it.
        while (pq != null && !pq.isEmpty()) {
            Node tmp = pq.Pop();
            int x = tmp.x;
            used[x] = true;
            if (x == t) {
                getPath(t);
                return true;
            }
            float cost = 0f;
            float realValue = 0;
            // mapInfo.path[x] is the first edge out of x, and each edge's next links to the
            // following one until -1.
            u = mapInfo.path[x];
            while (u != -1) {
                v = mapInfo.edges[u].v;
                cost = dist[x] + mapInfo.edges[u].lenth;
                // Queue priority adds the HuffDis from v to t to the route cost, while dist keeps
                // the pure route cost.
                realValue = cost + MyMathf.HuffDis(mapInfo.getWayPoint(v), mapInfo.getWayPoint(t));
                //add rotation cost
                if (v == t && x == preCurrentWaypoint) {
                    realValue += rotationDis;
                    cost += rotationDis;
                }
                // A waypoint is updated only when it is unfinished and the new cost beats its
                // best.
                if (!used[v] && dist[v] > cost) {
                    pq.Push(new Node(v, realValue));
                    dist[v] = cost;
                    pre[v] = x;
                }
                u = mapInfo.edges[u].next;
            }
        }
        return false;
    }


    private void getPath(int t) {
        // Walks pre from t back to the source, where pre is -1, collecting the indices into a
        // local string.
        string path = "a direction:";
        int u = t;
        while (u != -1) {
            path += "->" + u;
            u = pre[u];
        }
    }



    #endregion
}
