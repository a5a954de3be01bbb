/*
 * Sets up and runs a level. Awake finds or loads the ground, spawns the chosen player car and
 * works out the game mode from the loaded scene name. Start reads the mission record to get the
 * start pose, the timer and three tasks. In chase mode it spawns pooled AI cars, and for collect
 * or destroy tasks it spawns target objects. Update then keeps targets topped up, drops dead AI
 * cars, pulses the arrow material's alpha and periodically switches nearby escaping AI cars to
 * chasing. Start depends on Awake having created Player and groundY, and on importGameData running
 * before the other init calls.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerCarObjectManager : MonoBehaviour {
    //-------------明确可读
    //每个操作物体对象的最大单位
    private const int numUnit = 1000;
    /// <summary>
    /// This is half of one arrow pulse: the alpha rises for 0.5 s and then falls for 0.5 s.
    /// </summary>
    private const float FlushDeltaTime=0.5f;
	//车子集合
	public GameObject Player;
	public System.Collections.Generic.List<GameObject> CarPaiqiProfebs=new System.Collections.Generic.List<GameObject>();
	//跑道父组件
	public Transform RacingMap;
    //绘制赛道相关信息
    public MapDrawPath  mapDrawPath;
	/**
	 * 车子信息对象
	 * 1玩家车子信息
	 * 2机器人车子信息
	 * 
	 */ 
	private Transform PlayerTransform;
    //右侧小地图车子对象
    public List<GameObject> smallMapSign;
    //车子的灯光
    public List<GameObject> CarLightPrafebs;
    //等级中的音乐播放模式
    public GameObject AudioManagerPrefeb;
    public GameObject RacingGameInfoPrefeb;
    private GameScreenManager gameScreenManager;
    private bool isChaseModel;
	//逃脱模式所需参数
	private float MaxEscapeAICarFlushDeltaTime = 5;
	private float MaxFlushEscapeMissionDeltaTime=15;
	private AIController[] EscapeCarCtrl;
    //追逐AI的车子管理
    private ChaseAICarsManager chaseAICarsManager;
    private MapInfo mapInfo;
	private int curDestroyCarNum=0;
	//需要刷AI车子时已经过去的实际
	//2个数组是为了算法的负载均衡，方便计算
	private float[] flushEscapeCarTime;
	private float groundY;
	//目标游戏类型
    public GameObject AimRobber;
    public GameObject AimPolice;
	
	/// <summary>
	/// This is a bitmask of the task types in use, with bit (type &amp; 0x1f) set for each task.
	/// Types 1 and 3 give 0b1010 = 10.
	/// </summary>
	private int allTaskTpye=0;
	//逃脱碰撞收集对象任务
	/**
	 * 1消耗掉几辆车
	 * 2获取积分
	 * 3收集物体多少件
	 * 4消耗掉警车或指定坐标车辆
	 */
	//任务数组
	private List<int> TaskList;
	//当前任务执行的进度
	private List<int> TaskProcessList;
    /// <summary>
    /// An index of -1 means the mission has no task of that kind. Otherwise it is the task number 0
    /// to 2.
    /// </summary>
    private int AimMisstionIndex = -1;
    private int DestroyMissionIndex = -1;
    public Material arrowMat;

    public GameObject lightProbeProfeb;
	//用于判断是否更新任务
	private float flushPassTime;
    public CarControl carCtl;

	//EscapeModel使用
    [HideInInspector]
	//逃脱收集指定数量车子坐标数组
	public  List<Transform> EscapeModelAims;
    public List<int> EscapeModelAimsUsedList;
    public List<JointBrokenBasic> joints;
    private bool isPoliceTypeAim = false;
    private DistanceRandom CollectAimDistanceRandom;
    private float curMissionFlushDeltaTime;

    [HideInInspector]
    public AICarPoolManager chaserAICarPool;
    private List<int> EscapeAICarUsedList;
    private List<CarControl> EscapeAICarCtrls;
    private List<Transform> EscapeAICars;
    private List<AIController> AICtrls;
    private DistanceRandom EscapeAICarDistanceRandom;
    private string AICarHeadName = "AICar";
    private string PlayerCarHeadName = "PlayerCar";
    public int CompareByName(GameObject a,GameObject b)
	{
		// The names are compared with string.CompareTo, which is culture-sensitive.
		return a.name.CompareTo(b.name);
	}

    private GameObject readPlayerCars(string HeadName,string fileName)
    {
        // The prefab is loaded from the Resources path "HeadName/fileName".
        return (GameObject)Resources.Load(HeadName + "/" + fileName, typeof(GameObject));
    }
    private float curTime = 0;

    
    void Awake()
    {
        GameObject groundObj = GameObject.FindGameObjectWithTag("Ground");
        if (groundObj == null)
        {
            // When the scene has no object tagged Ground, the ground prefab for the current scene
            // variant is loaded.
            groundObj = (GameObject)Instantiate((GameObject)Resources.Load("Screen/changjing" + GameState.Instance.changjingKind + "/Ground", typeof(GameObject)));
        }        
        if (groundObj != null)
        {
            //换车场景的最新高度都是 Y=50 +0.5改成50.5也可以
            groundY = groundObj.transform.position.y + 0.5f;
            // The height is shared through GameState because addEscapeCar places AI cars using
            // GameState.Instance.groundY.
            GameState.Instance.groundY = groundY;
        }
        gameScreenManager = GameObject.Find("UI Root").GetComponent<GameScreenManager>();
        chaseAICarsManager = GetComponent<ChaseAICarsManager>();
        mapInfo = GetComponent<MapInfo>();

        GameState.Instance.isGameOver = false;
        
        // The player is spawned in Awake so that importGameData in Start can position it.
        initChooseCarKindToShow(GameState.Instance.CarKind);


        TaskList = new List<int>();
        TaskProcessList = new List<int>();
        initEditGameModel();

        EscapeAICars = new List<Transform>();
        AICtrls = new List<AIController>();
    }
	void Start() 
	{
        //生成对象成分
        gameScreenManager.init();
        // The order matters: importGameData sets isChaseModel and the task indices that
        // initGameModel and initCollectAimModel read.
        importGameData();
		initGameModel();
        initCollectAimModel();
        initRacingGameInfoPrefeb();
        
        curTime = 0;
        // Small phones check AI distances every 1 s instead of every 0.5 s and use an unlit arrow
        // shader.
        if (MobileLayer.isSamllPhone())
        {
            AIChangeDeltaTime = 1;
        }
        else
        {
            AIChangeDeltaTime = 0.5f;
        }
        if (MobileLayer.isSamllPhone())
        {
            arrowMat.shader = Shader.Find("Unlit/Texture");
        }
        else
        {
            arrowMat.shader = Shader.Find("Custom/CarShader");
        }
	}
    public void setArrowAlpha(float alpha)
    {        
        // This writes into the shared material, so every arrow using arrowMat fades together.
        this.arrowMat.SetVector("_Color", new Vector4(1, 1, 1, alpha));
    }
	private void initEditGameModel()
	{		
		// The data reader is added only off Android and only when jumpScreenKind is 0.
		if (Application.platform != RuntimePlatform.Android && UILoadingScreenManager.jumpScreenKind==0)
		{
            gameObject.AddComponent<ReadDataManager>();
		}

        // A scene name no longer than the racing-rank prefix takes its map id from the mission
        // record. Otherwise the text after a matching prefix must be an integer, and it becomes
        // RacingFileId.
        if (Application.loadedLevelName.Length <= GlobalDefine.RacingRankFileHeadName.Length)
        {
            GameState.Instance.RacingFileId = AttributionInfo.escapeModelDatas[GameState.Instance.missionLevel].MapID;
        }
        else
        {
            if (Application.loadedLevelName.Substring(0, GlobalDefine.RacingRankFileHeadName.Length) == GlobalDefine.RacingRankFileHeadName)
            {
                GameState.Instance.gameModel = GameModel.racingRank;
                GameState.Instance.RacingFileId = int.Parse(Application.loadedLevelName.Substring(GlobalDefine.RacingRankFileHeadName.Length));
                Instantiate(AudioManagerPrefeb);
            }
            else if (Application.loadedLevelName.Substring(0, GlobalDefine.RacingRoundFileHeadName.Length) == GlobalDefine.RacingRoundFileHeadName)
            {
                GameState.Instance.gameModel = GameModel.racingRound;
                GameState.Instance.RacingFileId = int.Parse(Application.loadedLevelName.Substring(GlobalDefine.RacingRoundFileHeadName.Length));
                Instantiate(AudioManagerPrefeb);
            }
        }
	}
	
	/**
	 * 解析游戏数据
	 * 显示gameScrenn界面信息
	 * 
	 */ 
	private void importGameData()
	{
		//初始化GameScreen界面数据       
        EscapeModelData escapeModelData=AttributionInfo.escapeModelDatas[GameState.Instance.missionLevel];
        MaxEscapeAICarFlushDeltaTime = escapeModelData.CarFlushTime;
        MaxFlushEscapeMissionDeltaTime = escapeModelData.ToolFlushTime;
		// The x and z come from the mission data, while y is the ground height plus the car's own
		// height.
		PlayerTransform.position =new Vector3((float)escapeModelData.StartPosition[0],groundY+carCtl.carY,(float)escapeModelData.StartPosition[2]);
		PlayerTransform.rotation=Quaternion.Euler(new Vector3((float)escapeModelData.StartRotation[0],(float)escapeModelData.StartRotation[1],(float)escapeModelData.StartRotation[2]));
        gameScreenManager.setGameTime(escapeModelData.GameTime);
        
        allTaskTpye = 0;
		// The & 0x1f keeps each shift within 0 to 31.
		allTaskTpye |=(1<<(escapeModelData.Task1&0x1f));
        allTaskTpye |= (1 << (escapeModelData.Task2 & 0x1f));
        allTaskTpye |= (1 << (escapeModelData.Task3 & 0x1f));
		//初始化任务数据
		TaskList.Add(escapeModelData.Task1);
        TaskList.Add(escapeModelData.Task1Num);
        TaskList.Add(escapeModelData.Task2);
        TaskList.Add(escapeModelData.Task2Num);
        TaskList.Add(escapeModelData.Task3);
        TaskList.Add(escapeModelData.Task3Num);

		TaskProcessList.Add(0);
		TaskProcessList.Add(0);
		TaskProcessList.Add(0);
		// Only the first two task counters are reset on screen here.
		gameScreenManager.updateTaskCnt(0,0);
        gameScreenManager.updateTaskCnt(1, 0);
        DestroyMissionIndex = -1;
        AimMisstionIndex = -1;
        // The loop steps by 2 over the pairs, and i/2 gives the task number. If several tasks
        // share a kind, the later one wins.
        for (int i = 0; i < TaskList.Count; i += 2)
        {
            if (TaskList[i] == (int)TaskType.ArrestCar || TaskList[i] == (int)TaskType.DestroyCar)
            {
                DestroyMissionIndex = i / 2;
            }
            else if (TaskList[i] == (int)TaskType.DestroyFlags)
            {
                isPoliceTypeAim = true;
                AimMisstionIndex = i / 2;
            }
            else if (TaskList[i] == (int)TaskType.CollectBadges)
            {
                AimMisstionIndex = i / 2;
                isPoliceTypeAim = false;
            }
        }
        
        // Only chase mode enables the AI car spawning and updates.
        if (GameState.Instance.gameModel == GameModel.escape)
        {
            isChaseModel = false;
        }
        else if (GameState.Instance.gameModel == GameModel.chase)
        {
            isChaseModel = true;
        }
        else
        {
            isChaseModel = false;
        }
	}
    private void initRacingGameInfoPrefeb()
    {
        // In racing modes the info object is created only if one named RacingGameInfo is missing.
        // The path map is shown only on larger phones.
        if (GameState.Instance.gameModel == GameModel.racingRank || GameState.Instance.gameModel == GameModel.racingRound||
            GameState.Instance.gameModel==GameModel.racingKeepSpeed)
        {
            if (GameObject.Find("RacingGameInfo") == null)
            {
                Instantiate(RacingGameInfoPrefeb);
            }
            if (MobileLayer.isSamllPhone())
            {
                mapDrawPath.transform.parent.gameObject.SetActiveRecursively(false);
            }else
            {
                mapDrawPath.transform.parent.gameObject.SetActiveRecursively(true);
            }
        }
        else
        {
            mapDrawPath.transform.parent.gameObject.SetActiveRecursively(false);
        }
    }


    void Update()
    {
        updateEscapeModelMissionState();
        updateEscapeAICarState();
        updateArrowShiningAction();
        curTime += Time.deltaTime;
        // Subtracting the interval, rather than resetting to 0, keeps leftover time so the checks
        // stay evenly spaced.
        if (curTime > AIChangeDeltaTime)
        {
            curTime -= AIChangeDeltaTime;
            updateEscapeAIChange();
        }
    }    
    private void updateArrowShiningAction()
    {
        if (MobileLayer.isSamllPhone())
        {
            return;
        }
        // Each time 0.5 s passes, the ramp direction flips and the remainder carries over. At 0.25
        // s the alpha is 0.5 in either direction.
        flushPassTime += Time.deltaTime;
        if (flushPassTime > FlushDeltaTime)
        {
            flushPassTime -= FlushDeltaTime;
            if (isFlushShowing)
            {
                isFlushShowing = false;
            }
            else
            {
                isFlushShowing = true;
            }
        }
        if (isFlushShowing)
        {
            setArrowAlpha(flushPassTime / FlushDeltaTime);
        }
        else
        {
            setArrowAlpha(1 - flushPassTime / FlushDeltaTime);
        }
    }
    private bool isFlushShowing = true;
    public void addDestroyPoliceCarMission()
    {
        if (DestroyMissionIndex >= 0 && TaskProcessList != null)
        {            
            // The task type at TaskList[index*2] picks which achievement to count.
            TaskProcessList[DestroyMissionIndex]++;
            // An arrest task counts arrests (achievement 0); a destroy task, crashed police cars (1).
            Settings.addAchieveValue(TaskList[DestroyMissionIndex * 2] == (int)TaskType.ArrestCar ? 0 : 1);
            gameScreenManager.updateTaskCnt(DestroyMissionIndex, TaskProcessList[DestroyMissionIndex]);
        }         
    }
    
    private float AIChangeDeltaTime=1;
	private void initGameModel()
	{		
        if (isChaseModel)
        {
            EscapeModelData escapeModelData = AttributionInfo.escapeModelDatas[GameState.Instance.missionLevel];

            //生成车子对象
            if (GameState.Instance.missionLevel < 12)
            {
                // Integer division widens the distance every four levels. Level 5 gives 50 + 1*50
                // = 100, and level 11 gives 150.
                GlobalDefine.MaxFlushCarDistance = 50 + GameState.Instance.missionLevel / 4 * 50;
            }

            EscapeAICarDistanceRandom = new DistanceRandom(mapInfo, GlobalDefine.MaxFlushCarDistance, Player.transform);
            EscapeAICarUsedList = new List<int>();
            EscapeAICarCtrls = new List<CarControl>();

            // The pool draws from the mission's AI car data list and is capped at
            // MaxShowEscapeAIcarNum.
            chaserAICarPool = new AICarPoolManager(escapeModelData.AICarDataIndex, GlobalDefine.MaxShowEscapeAIcarNum);

            // One AI car is requested for each entry in AICarDataIndex.
            initEscapeAICar(escapeModelData.AICarDataIndex.Count);
        }
        
	}
    
    private void initEscapeModelAims()
    {        
        EscapeModelAims.Clear();
        EscapeModelAimsUsedList.Clear();
        joints.Clear();
    }

    private string getCarName(string HeadName,int carKind)
    {
        // Kinds below POLICECARNUM map to "J", the next SPORTCARNUM kinds to "K", and the rest to
        // "T". Each group is numbered from 1, so kind POLICECARNUM gives "K1".
        if (carKind >= GlobalDefine.SPORTCARNUM + GlobalDefine.POLICECARNUM)
        {
            return HeadName + "T" + (carKind - (GlobalDefine.SPORTCARNUM + GlobalDefine.POLICECARNUM) + 1);
        }
        else if (carKind >= GlobalDefine.POLICECARNUM)
        {
            return HeadName + "K" + (carKind - GlobalDefine.POLICECARNUM + 1);
        }
        return HeadName + "J" + (carKind + 1);
    }
    /**
	 * 初始化显示主界面的时候Playring界面上不显示
	 * kind种类 0-18 19种车子
	 */
	private void initChooseCarKindToShow(int kind)
	{
        // A negative kind spawns nothing and leaves Player as set in the Inspector.
        if (kind < 0)
        {
            return;
        }
        Player = (GameObject)Instantiate(readPlayerCars("PlayerCarLoad", getCarName(PlayerCarHeadName,kind)));
        PlayerTransform = Player.transform;
        carCtl = Player.GetComponent<CarControl>();
        carCtl.groundY = groundY;

        
    }
	
	
	public GameObject getSmallMapCarSign(int index)
	{
        // An out-of-range index logs a message and falls back to the first sign.
        if (index >= 0 && index < smallMapSign.Count)
		{
			return smallMapSign[index];
		}
        Debug.Log("no find smallMapSign");
		return smallMapSign[0];
	}

    //初始化目标模式
    private void initCollectAimModel()
	{
        // Without a collect or flag task, no targets spawn and updateEscapeModelMissionState does
        // nothing.
        if (AimMisstionIndex < 0)
        {
            return;
        }
        
        if (isPoliceTypeAim && GameState.Instance.missionLevel < 24)
        {
            GlobalDefine.MaxFlushDistance = 180;
            GlobalDefine.MaxFarFlushDistance = 400;
        }
        else
        {
            GlobalDefine.MaxFlushDistance = 300;
            GlobalDefine.MaxFarFlushDistance = 10000;
        }
        EscapeModelAims = new List<Transform>();
        EscapeModelAimsUsedList = new List<int>();
        joints = new List<JointBrokenBasic>();

        // Below level 12 both distances are overridden. Level 7 gives 120 + 50 = 170 and 300 + 100
        // = 400. From level 12 on, MaxFlushDistance keeps the value set above.
        if (GameState.Instance.missionLevel < 12)
        {
            GlobalDefine.MaxFlushDistance = 120 + GameState.Instance.missionLevel / 4 * 50;
            GlobalDefine.MaxFarFlushDistance = 300 + GameState.Instance.missionLevel / 4 * 100;
        }
        else
        {
            GlobalDefine.MaxFarFlushDistance = 10000;
        }
        
        // The distances must be set first because MaxFlushDistance is passed in here.
        CollectAimDistanceRandom = new DistanceRandom(mapInfo, GlobalDefine.MaxFlushDistance, Player.transform);
        initEscapeModelAims();
        CollectAimDistanceRandom.init();
        curMissionFlushDeltaTime = 0;

        // In the first six levels the first target is placed 30 units behind the player's starting
        // pose.
        if (GameState.Instance.missionLevel < 6)
        {
            addEscapeModelAim(-PlayerTransform.forward * 30 + PlayerTransform.position);
            for (int i = 1; i < GlobalDefine.MaxFlushCnt; i++)
            {
                addEscapeModelAim(CollectAimDistanceRandom.getFoundWayPosition());
            }
        }
        else
        {
            for (int i = 0; i < GlobalDefine.MaxFlushCnt; i++)
            {
                addEscapeModelAim(CollectAimDistanceRandom.getFoundWayPosition());
            }
        }
	}
    private void addEscapeModelAim(Vector3 position)
    {
        Transform tempEscapeModelAim;
        if (isPoliceTypeAim)
        {
            tempEscapeModelAim = ((GameObject)Instantiate(AimPolice)).transform;
            position.y = groundY-1.230f;//1.28874f-1.31803f得中间负数点
            tempEscapeModelAim.position = position ;
            JointBrokenTest joint = tempEscapeModelAim.GetComponentInChildren<JointBrokenTest>();
            joint.init(Player.transform);
            joints.Add(joint);
        }
        else
        {
            tempEscapeModelAim = ((GameObject)Instantiate(AimRobber)).transform;
            position.y = groundY-1.350f;//1.213024f - 1.209997f得中间负数点
            tempEscapeModelAim.position = position;
            JointBrokenPoliceAim joint = tempEscapeModelAim.GetComponentInChildren<JointBrokenPoliceAim>();
            joint.init(Player.transform);
            joints.Add(joint);
        }

        // EscapeModelAims, joints and EscapeModelAimsUsedList are parallel by index, so a removal
        // has to drop the same index from all three.
        EscapeModelAims.Add(tempEscapeModelAim);

        // This marks the spawn slot as used. Its index is stored so removeEscapeModelAim can free
        // it, and it is also appended to the object's name.
        int flushIndex = CollectAimDistanceRandom.flushUsedState(position);

        tempEscapeModelAim.name += flushIndex;
        EscapeModelAimsUsedList.Add(flushIndex);
    }

    private void removeEscapeModelAim(int i)
    {
        Transform escapeModelAim = EscapeModelAims[i];
        // A null entry returns without removing anything or counting progress.
        if (escapeModelAim == null)
        {
            return;
        }
        
        EscapeModelAims[i].GetComponent<missionSignPosition>().destroySign();
        
        EscapeModelAims.RemoveAt(i);
        joints.RemoveAt(i);
        int flushIndex = EscapeModelAimsUsedList[i];
        EscapeModelAimsUsedList.RemoveAt(i);
        CollectAimDistanceRandom.removeUsedState(flushIndex);
        
        TaskProcessList[AimMisstionIndex]++;
        // Flagpoles destroyed count for achievement 3, badges collected for 2.
        Settings.addAchieveValue(isPoliceTypeAim ? 3 : 2);
        // updateTaskCnt returns the text that the progress animation then shows.
        string modifyCnt=gameScreenManager.updateTaskCnt(AimMisstionIndex, TaskProcessList[AimMisstionIndex]);
        gameScreenManager.addAimProcessShowAction(modifyCnt);
    }

    public bool getIsFinishedMainTask()
    {
        // The main task is task 0, and its target is Task1Num at TaskList[1].
        return TaskProcessList[0] >= TaskList[1];
    }
    private void updateEscapeModelMissionState()
    {
        //刷逃脱模式的任务
        if (AimMisstionIndex < 0)
        {
            return;
        }
        // The respawn timer runs only while targets are below the cap. When it reaches the limit,
        // one target is added and the timer restarts.
        if (EscapeModelAims.Count < GlobalDefine.MaxFlushCnt)
        {
            if (curMissionFlushDeltaTime < MaxFlushEscapeMissionDeltaTime)
            {
                curMissionFlushDeltaTime += Time.deltaTime;
            }
            else
            {
                curMissionFlushDeltaTime = 0;
                //可能道具已经被吃掉,需要重新刷                                
                addEscapeModelAim(CollectAimDistanceRandom.getFoundWayPosition());
            }

        }
        // At most one broken target is removed per frame. The break is needed because removal
        // shifts indices and len was cached.
        for (int i = 0,len=joints.Count; i < len; i++)
        {
            if (joints[i] != null && joints[i].isBroken)
            {//当前的道具被消耗掉,可能道具已经被吃掉,需要立刻刷一个
                removeEscapeModelAim(i);
                break;
            }
        }        
    }
	
	private void initEscapeAICar(int cnt)
	{
        
		if (cnt<=0)
		{
			return;
		}        
		EscapeAICarDistanceRandom.init();
        
        EscapeCarInfo carInfo = Player.GetComponent<EscapeCarInfo>();
        carInfo.Init();
        // The first car sits behind the player at min(15, the HuffDis value to the next waypoint
        // minus 10). A waypoint 20 away gives 10, and one 40 away gives 15.
        float dis = Mathf.Min(15.0f, MyMathf.HuffDis(mapInfo.getWayPoint(carInfo.nextPoint) - PlayerTransform.position)-10);

        Vector3 position;
        if (Settings.isNeedTutorPartOneHalf())
        {
            position = -PlayerTransform.forward * (dis * 0.7f) + PlayerTransform.position;
            Settings.isCollisionTutored = false;
        }
        else
        {
            position = -PlayerTransform.forward * dis - PlayerTransform.right * 5 + PlayerTransform.position;
        }

        
        // The index counts down from cnt-1. setMaxTurnTime multiplies it by CarFlushTime, so with
        // 3 cars and 5 s the cars get 10, 5 and 0.
        addEscapeCar(position, carInfo.curPoint, carInfo.nextPoint, cnt - 1);

        if (Settings.isCollisionTutored)
        {
            EscapeAICarCtrls[0].setStartSpeed();
        }
        else
        {
            EscapeAICarCtrls[0].setFirstTutorCar();
        }
        for (int i = 1; i < cnt; i++)
        {
            // The remaining cars start at random waypoints chosen by the distance helper.
            addEscapeCar(EscapeAICarDistanceRandom.getFoundWayIndex(), cnt - 1 - i);
        }        
	}


    private bool addEscapeCar(int wayPoint,int index)
    {        
        // Passing -1 lets the AI pick its next waypoint from the current one.
        return addEscapeCar(mapInfo.getWayPoint(wayPoint), wayPoint, -1, index);
    }
    private bool addEscapeCar(Vector3 position,int curWayPoint,int nextWayPoint, int index)
    {
        PoolItem item = chaserAICarPool.getItem();
        // When the pool is empty this returns false and no lists change.
        if (item == null)
        {
            print("add Escape AI Car failed"+item);
            return false;
        }
        GameObject newObj = item.getObject();
        // item.Index selects this car's attributes in AICarDatas.
        AICarData tempAICarData = AttributionInfo.AICarDatas[item.Index];

        //初始化刷出来的AI
        CarControl tempCarControl = newObj.GetComponent<CarControl>();
        AIController temAIController = newObj.GetComponent<AIController>();
        
        tempCarControl.initData();
        tempCarControl.setAICarInfo(tempAICarData);//设置车子的属性
        //记住-看AICarControl的高度
        newObj.transform.position = new Vector3(position.x, tempCarControl.carY+GameState.Instance.groundY, position.z);
        if (nextWayPoint == -1)
        {
            nextWayPoint = temAIController.findNextFarEscapepoint(curWayPoint);
        }
        if (nextWayPoint != -1)
        {
            // The car is turned 180 degrees after facing the next waypoint.
            newObj.transform.LookAt(mapInfo.getWayPoint(nextWayPoint));
            newObj.transform.Rotate(newObj.transform.up, 180);
        }
        newObj.rigidbody.velocity = Vector3.zero;
        //方向角度初始化
        newObj.AddComponent<EscapeCarInfo>();
        //初始化Escape模式的AI
        temAIController.setCurrentWayPoint(curWayPoint);
        temAIController.aiKind = AIKind.EscapeAI;
        temAIController.setEscapeCarIndex(index);
        temAIController.setTargetCar(Player);
        temAIController.initGameData(tempAICarData.IQLevel);
        temAIController.setMaxTurnTime(index*MaxEscapeAICarFlushDeltaTime);
        
        // The slot index is kept in EscapeAICarUsedList so removeEscapeCar can free it.
        int flushIndex = EscapeAICarDistanceRandom.flushUsedState(position);

        newObj.name += flushIndex;
        EscapeAICarCtrls.Add(tempCarControl);
        EscapeAICarUsedList.Add(flushIndex);

        // EscapeAICars and AICtrls are parallel lists read by updateEscapeAIChange and
        // flushChangeToChaseState.
        EscapeAICars.Add(newObj.transform);
        AICtrls.Add(temAIController);
        return true;
    }
    /// <summary>
    /// This drops the entry from EscapeAICarCtrls and EscapeAICarUsedList and frees its spawn slot.
    /// </summary>
    private void removeEscapeCar(int i)
    {        
        EscapeAICarCtrls.RemoveAt(i);
        int flushIndex = EscapeAICarUsedList[i];
        EscapeAICarUsedList.RemoveAt(i);
        EscapeAICarDistanceRandom.removeUsedState(flushIndex);        
    }

	/**
	 * 更新逃脱模式下机器人的车子状态
     * 先简单分析已经消耗掉的,然后增加新加入的
	 */
	private void updateEscapeAICarState()
	{        
        if (!isChaseModel)
        {
            return;
        }
        chaserAICarPool.update();
        // At most one dead car is removed per frame, and the break stops the loop after the list
        // shifts.
        for (int i = 0; i < EscapeAICarCtrls.Count; i++)
        {
            if (EscapeAICarCtrls[i] != null && EscapeAICarCtrls[i].isDie)
            {
                removeEscapeCar(i);
                break;
            }
        }
        return;        
	}
    /// <summary>
    /// Any escaping car within 8 units of the player switches to chasing. The scan ends at the
    /// first inactive car or the first car that is already chasing.
    /// </summary>
    private void updateEscapeAIChange()
    {
        for (int i = 0, lenI = EscapeAICars.Count; i < lenI; i++)
        {
            if (!EscapeAICars[i].gameObject.active)
            {
                return;
            }
            if (AICtrls[i].aiKind == AIKind.ChaseAI)
            {
                return;
            }
            if (MyMathf.HuffDis(EscapeAICars[i].position, PlayerTransform.position) < 8)
            {
                AICtrls[i].setToChaseAI();
            }
        }
    }
    
	/// <summary>
	/// If any awake car is already chasing, nothing changes. Otherwise the last awake car in list
	/// order is switched to chasing.
	/// </summary>
	public void flushChangeToChaseState()
	{
        AIController lastAI = null;
        for ( int i = 0; i < AICtrls.Count; i++)
        {
            if (!AICtrls[i].isCarSleeping())
            {
                if (AICtrls[i].aiKind == AIKind.ChaseAI)
                {
                    return;
                }
                else
                {
                    lastAI = AICtrls[i];
                }
            }
        }
        if (lastAI != null)
        {
            lastAI.setToChaseAI();
        }
	}
}
