/*
 * Spawns background traffic around the player from car prefabs in the Resources folder npcCarLoad,
 * handed out by a PoolManager. Awake decides the mode and loads the prefabs, then Start builds the
 * pool and a per-waypoint cooldown table from the player's EscapeCarInfo and the MapInfo, and
 * Update checks the player's current waypoint each frame. When that waypoint's cooldown has run
 * out, createBgCar spawns cars on each route in the waypoint's rule data whose end lies at a
 * suitable distance. Racing modes use a shorter cooldown, extra cars and a direction filter, and
 * on small phones nothing is loaded or spawned.
 */
using UnityEngine;
using System.Collections.Generic;

public class BgCarManager : MonoBehaviour {


	private GameObject Player;
	
	[HideInInspector]
	public PoolManager poolManager;
	private GameObject bgCarTmp;
	private BackGroundAICar bgCarAI;
	private CarControl bgCarCtr;
	private EscapeCarInfo carInfo;
	
	public int maxBgCarCnt = 20;
	
	//可以作为背景车生成的车辆
	private List<GameObject> bgCars = new List<GameObject>();

	
	//用于存储背景车在上一次被AI之后经过了多少时间
	//[0:1]:创建角色后，记录创建时间，在createBgCarDeltaTime内，不允许再创建
	private float[] isUsingCar;
	
	// The time in seconds between creating bg cars. 除非知道自己做什么，不要修改这个参数
	private float createBgCarDeltaTime = 10;
	
	private MapInfo mapInfo;
	private int PointCnt;
	public bool isAddCar = true;
	
	private PlayerCarObjectManager carObjManager;

	/** 用于对赛车模式的详细生成控制  **/
	private Transform playerTransform;
	private bool isRacingModel;
	/// <summary>
	/// Ordered racing checkpoints filled through addRacingWayPoints; isCanAddBgCar treats the last
	/// entry as the finish and each pair of consecutive entries as an allowed leg.
	/// </summary>
	public List<int> RacingWayPoits;			//逢竞速模式起效的WayPoints
	private Vector3 tmpV3;
	public void addRacingWayPoints(int index){
		if(RacingWayPoits == null){
			RacingWayPoits = new List<int>();
		}
		RacingWayPoits.Add(index);
	}
	
	void Awake(){
		if(GameState.Instance.gameModel  == GameModel.racingRank ||
			GameState.Instance.gameModel == GameModel.racingRound)
		{
			isRacingModel = true;
			// Racing spaces spawns per waypoint 4 s apart instead of 10 s.
			createBgCarDeltaTime = 4;
		}
		else
		{
			isRacingModel = false;
			createBgCarDeltaTime = 10;
		}
		mapInfo = GetComponent<MapInfo>();
		carObjManager = GetComponent<PlayerCarObjectManager>();
		// Small phones switch spawning off before the prefabs are read, which also makes Start and
		// Update return early.
		if(MobileLayer.isSamllPhone())
		{
			isAddCar = false;
		}
		if(isAddCar)
		{
			//预先读入npcCarLoad下的所有车辆
			readBgCars();
		}
	}
	
	public int CompareByName(GameObject a, GameObject b){
		return a.name.CompareTo(b.name);
	}
	
	private void readBgCars(){
		if(bgCars == null)
		{
			bgCars = new List<GameObject>();
		}
		bgCars.Clear();
		Object[] objs = Resources.LoadAll("npcCarLoad", typeof(GameObject));
		for(int i = 0,length = objs.Length; i < length; i ++)
		{
			bgCars.Add(objs[i] as GameObject);
		}
		// Sorting by name gives the pool a fixed prefab order whatever order LoadAll returns.
		bgCars.Sort(CompareByName);
	}
	
	// Use this for initialization
	void Start () {
		if(!isAddCar) return;
		
		Player = carObjManager.Player;
		playerTransform = Player.transform;
		// Initial pool size: in racing 15, or 10 on a normal phone; in other modes 10, or 8 on a
		// normal phone. The pool is capped at maxBgCarCnt.
		int initCnt = 10;
		if(isRacingModel)
		{
			if(MobileLayer.isNormalPhone())
			{
				initCnt = 10;
			}
			else
			{
				initCnt = 15;
			}
		}
		else
		{
			if(MobileLayer.isNormalPhone())
			{
				initCnt = 8;
			}
			else
			{
				initCnt = 10;
			}
		}
		poolManager = new PoolManager(bgCars, initCnt, true);
		poolManager.setMaxPoolItemCnt(maxBgCarCnt);
		carInfo = Player.GetComponent<EscapeCarInfo>();
		if(carInfo == null)
		{
			Debug.LogError("can't find EsCapeCarInfo of " + Player.name);
		}
		// One slot per waypoint index from 0 to PointCnt, all starting at 0, so every waypoint can
		// spawn at once.
		isUsingCar = new float[mapInfo.PointCnt+1];
		PointCnt = mapInfo.PointCnt;
		for(int i = 0, cnt = isUsingCar.Length; i < cnt; i ++){
			setCarState(i, false);
		}
	}
	
	/// <summary>
	/// Marks a waypoint busy until now + createBgCarDeltaTime ± 1 s, or free with 0. Example: at
	/// Time.time 50 in a non-racing mode the slot gets about 60.
	/// </summary>
	public void setCarState(int index, bool alive){
		if(alive){
			isUsingCar[index] = Time.time + createBgCarDeltaTime + Random.Range(-1f, 1f);
		}else{
			isUsingCar[index] = 0;
		}
	}
	
	/// <summary>
	/// True once the busy time lies more than half a spacing in the past; with a slot of 60 and a
	/// spacing of 10 that holds after Time.time 65.
	/// </summary>
	public bool isPointCanUse(int index){
		return isUsingCar[index] < (Time.time - createBgCarDeltaTime/2);
	}
	
	
	
	//创建背景车
	private void createBgCar(BgCarRuleData data){
		// The origin waypoint is marked busy before any route is tried, so it waits a full spacing
		// even if no car spawns.
		setCarState(data.From, true);
		for(int i = 0, length = data.Ways.Count; i < length; i ++)
		{
			// Distance from the player to the route's last waypoint; only routes ending between 80
			// and 320 units away get cars.
			float dis = MyMathf.HuffDis(playerTransform.position, mapInfo.getWayPoint(data.Ways[i][data.Ways[i].Count-1]));
			if( (dis > 80 && dis < 320)
				&&
			   isCanAddBgCar(data.Ways[i], data.From))
			{
				if(isRacingModel)
				{
					
					// Random.Range on ints excludes the top value, so there is a 1 in 3 chance of
					// one car on each side; otherwise a single car goes on a randomly chosen side.
					if(Random.Range(0, 3) == 0)
					{
						addNewCar(data.Ways[i], data.From, false);
						addNewCar(data.Ways[i], data.From, true);
					}
					else{
						addNewCar(data.Ways[i], data.From, (Random.Range(0, 2) == 0 ? true : false));
					}
				}
				else
				{
					addNewCar(data.Ways[i], data.From, false);
				}
				
			}
		}
	}
	
	// 创建一个新角色，成功返回true
	//		WayPoint: 路线
	//		From: 初始路线点
	//		isLeftSide: 是否是左侧
	private bool addNewCar(List<int> WayPoint, int From, bool isLeftSide){
		// Returns false when the pool hands out no item; the item is activated only when
		// getIsHasCar returns false for the result of initData.
		PoolItem pi = poolManager.getStaticItem();
		if(pi != null){
			bgCarTmp = pi.obj;
		}else{
			return false;
		}
		if(bgCarTmp != null)
		{
			bgCarAI = bgCarTmp.GetComponent<BackGroundAICar>();
			if(!poolManager.getIsHasCar(bgCarAI.initData(this, WayPoint, mapInfo, From, isLeftSide)))
			{
				pi.setActive();
				return true;
			}
		}
		return false;
	}
	
	//判断是否可以添加背景车
	private bool isCanAddBgCar(List<int> wayPoint, int To){
		// Outside racing, with no racing waypoints, at the final racing waypoint or for an empty
		// route, any route is accepted.
		if( !isRacingModel) 
		{
			return true;
		}
		if(RacingWayPoits == null)
		{
			return true;
		}
		//如果背景车的终点是竞速的最后一个点，直接返回
		if(To == RacingWayPoits[RacingWayPoits.Count-1])
		{
			return true;
		}
		if(wayPoint == null || wayPoint.Count == 0)
		{
			return true;
		}
		tmpV3 = -playerTransform.forward;
		for(int i = 0, count = RacingWayPoits.Count - 1; i < count; ++ i)
		{
			// A route whose first point follows To in the racing order is accepted.
			if(RacingWayPoits[i] == To &&wayPoint[0] == RacingWayPoits[i + 1])
			{
				return true;
			}
		}
		//竞速模式下，背景车的行进方向只能与主角前进方向相同
		if(Vector3.Dot(tmpV3, mapInfo.getWayPoint(wayPoint[0]) - mapInfo.getWayPoint(To)) > 0)
		{
			return true;
		}
		
		return false;
	}
	
	// Update is called once per frame
	void Update () {
		if(!isAddCar) return;
		
		updatePlayerState();
		
		poolManager.update();
	}
	
	private void updatePlayerState()
	{
		// A spawn round fires once the current waypoint's busy time has passed; the rule data is
		// indexed curPoint − 1, so curPoint must be at least 1.
		if(isUsingCar[carInfo.curPoint] < Time.time){
			createBgCar(mapInfo.bgCarData[carInfo.curPoint-1]);
		}
	}
	
}
