/*
 * Persistent singleton that holds the current mode, level, car and scene choices plus game-flow
 * flags, and keeps play-time counters. Instance finds an existing GameState or creates one on a
 * DontDestroyOnLoad object. Each frame it adds elapsed time to Settings.onLineTime in whole
 * seconds and, while a game runs, to Settings.gameTimeSecond. It also ticks
 * UpGradeAndFixTimeManager, which it pauses when the application pauses.
 */
using UnityEngine;

public class GameState : MonoBehaviour {
	private static GameState _instance; // 单列
    public int CarKind = 10; // 10-15
	public int CarLimit = 5; //限制车辆数
    public int RacingFileId = 100; //竞速模式下的关卡ID       
	public int changjingKind = 1;       //场景皮肤：1：白天 2：夜晚 3：海上
    
	public GunKind weaponKind;   //载入DZ-of-new.prefab
    public GameModel gameModel;  //游戏模式: 自由驾驶、追击拦截、逃脱、竞速、
	public int missionLevel;                // 关卡数
	
	public float groundY;                   //地面高度 用于与狙击镜判定范围
	public bool isGameStart;                // 用于控制任务是否可开始
	public bool isGameOver;                 //游戏是否已经结束
	
	private Camera mainCamera;
    private Transform cameraTransform;
    public int jumpScreenKind = 1;
	public bool isGameWin = true;			//是否是失败后退出

	
	public Camera getMainCamera()
    {
        // Unity's null check is also true for a destroyed camera, so the cached camera and
        // transform are fetched again from Camera.main after the old camera is gone.
        if (mainCamera == null ) {
            mainCamera = Camera.main;
			cameraTransform = mainCamera.transform;
        }
        return mainCamera;
    }
	
	public Transform getCameraTransform(){
		if(cameraTransform == null){
			mainCamera = Camera.main;
			cameraTransform = mainCamera.transform;
		}
		return cameraTransform;
	}
	
	public void setMainCamera(Camera camera)
	{
		mainCamera = camera;
		cameraTransform = mainCamera.transform;
	}
	
	
	/** 是否展示血量（生命）条 **/
	public bool isShowBloodModle()
	{
		// Health bars are hidden in the three racing modes and shown in every other mode.
		if(gameModel == GameModel.racingRank ||
			gameModel == GameModel.racingRound ||
			gameModel == GameModel.racingKeepSpeed)
		{
			return false;
		}
		
		return true;

	}
	
	//是否需要展示HotSail相关信息
	public bool IsNeedShowHotSail()
	{
		// True only on first entry into level 8 or 9 when Settings reports that HotSail exists.
		if(isFirstEnterLevel){
			if( missionLevel == 8 || missionLevel == 9)
			{
				if( Settings.getIsHotSailExist())
				{
					return true;
				}
			}
		}
		return false;
	}
	
	public ScreenKind ScreenKind;   
	public bool isFirstEnterLevel;  //是否是首先进入关卡
	//判断是否需要指向模式，或者在失败时要继续失败提示，还是跳过失败提示
	//新手关卡由失败教程时显示，其他是从商店界面进入消耗者不需要展示
	public bool isNeedFailTutor;    
	
	public static GameState Instance {
		get{ 
			if( _instance == null )
			{
				_instance = ( GameObject.FindObjectOfType(typeof(GameState)) as GameState );
				if (_instance == null) {
					GameObject go = new GameObject("_GameState");
					// Only a newly created GameState is kept across scenes; one found in the scene
					// keeps its normal lifetime.
					DontDestroyOnLoad(go);
					_instance = go.AddComponent<GameState>();
				}
			}
			return _instance; 
		}
	}
	
	void Awake()
    {
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
    void OnApplicationPause(bool isPause){
        if(isPause){
            UpGradeAndFixTimeManager.getInstance().Paused();
        }else{
            
        }
    }	
	void Update () {
		updateGameTime();
		// Timers complete in the scenes that hold the AudioManager their completion plays on, not while loading.
		if (AudioManager.instance != null) UpGradeAndFixTimeManager.getInstance().update();
	}
	
	private float curOnLineTime = 0f;
	//作用：记录时间，经常使用
	private void updateGameTime(){
		curOnLineTime += RealTime.deltaTime;
		if(curOnLineTime >= 1f){
			// Carries the fraction over: 1.7 s adds 1 to onLineTime and leaves 0.7 for the next
			// frame.
			int deltaTime = (int)curOnLineTime;
			curOnLineTime -= deltaTime;
			Settings.onLineTime += deltaTime;
		}
		
		// Game time only runs between the start of a game and game over.
		if(isGameStart && !isGameOver)
		{
			Settings.gameTimeSecond += Time.deltaTime;
		}
	}
}
