/*
 * Builds and runs a race from a text data file, and in editing mode writes the current scene
 * layout back into that format. In play mode, Start reads the file chosen by the game model. It
 * spawns barriers, the start and end lines, the player and AI cars and the waypoint routes, then
 * resets the rank and lap counters. Each frame, Update points the player's arrow. About every 0.1
 * seconds it advances the player along the waypoints, works out lap and rank from the AI scores,
 * and ends the game when the player crosses the end line or every AI has finished. LateUpdate
 * keeps the minimap centred on the player and turned with them.
 */
using UnityEngine;
using System;
using System.Text;
using System.Globalization;
using System.Collections.Generic;

public class RacingGameDataCreater : MonoBehaviour
{
	/// <summary>
	/// Seconds between lap and rank updates in updateRankUI, except during the final sprint, when
	/// they run every frame.
	/// </summary>
	private const float Delta = 0.1f;
	/// <summary>
	/// Consecutive falling score samples tolerated before the wrong-way warning shows; the warning
	/// appears on the eleventh.
	/// </summary>
	private const int wrongDirectionTimes=10;
	/// <summary>
	/// True selects editing mode: no race file is read, and Update only listens for the save keys.
	/// False plays a race.
	/// </summary>
	public bool isSavingRacingGame = true;
	public int roundCount = 2;
	public int GameTime = 300;
	public int currentRank = 1;
	public GameObject RacingSmallMapEnermyProfeb;
	public GameObject RacingSmallMapPlayerProfeb;
	public Transform RacingMap;
	public MapDrawPath mapPath;
	public List<Transform> WayPoints = null;
    public List<Transform> WayPoints1 = null;
    public List<Transform> WayPoints2 = null;
    public List<Transform> WayPoints3 = null;
	public Transform DangbanParent;
	public GameObject DangbanPrefeb;
	public GameObject QidianPrefeb;
	public GameObject ZhongDianPrefeb;
	public Transform RacingCarPrefeb;
	public GameObject RacingJianTou;
	public GameObject RacingJianTou_Small;
	[HideInInspector]
	public List<AIController> AICarCtrls;
	private PlayerCarObjectManager carObjManager;
	private string  AIWaypointPrefixName;
	private GameScreenManager gameScreenManager;
	
	/// <summary>
	/// Waypoint passes summed over all laps, never wrapped; wrap it with getRealWayPointIndex
	/// before indexing WayPoints. Reaching RoundTotleNum starts the sprint to the end line.
	/// </summary>
	public int currentWaypoint = 0;
	/// <summary>
	/// The last passed waypoint, or -1 at the start, which getRealWayPointIndex maps to the final
	/// waypoint.
	/// </summary>
	private int preWayPoint;
	/// <summary>
	/// roundCount times WayPointsCnt, set in initRacingRankAndRoundModel.
	/// </summary>
	private int RoundTotleNum;

	private GameObject RacingPlayer;
	private Transform RacingPlayerTransform;
	private CarControl PlayerCtrl;
	/// <summary>
	/// For each waypoint, the side of its plane on which the preceding point lies. The player has
	/// passed waypoint i once their own side differs from this entry.
	/// </summary>
	private bool[] wayDirections;
	/// <summary>
	/// Seconds between arrow updates in updateRacingArrow.
	/// </summary>
	private float     maxArrowDeltaTime = 0.03f;
	
	
	private List<Transform> allWayPoints;
	private int WayPointsCnt = 0;
	private bool isRightDirection = false;
	private bool isSprintEndLine = false;
	private GameModel gameModel;
	private EscapeModelData gameData;
	private int	keepSpeedMaxTime;
	private float keepSpeedCurTime;
	private float aimSpeed;
	private string missionStr;
	private BgCarManager bgCarManager;
	public RacingSmallMapInfo racingPlayerSmallMapInfo;
	
	private Transform racingMapParent;
	private float curArrowTime = 0;
	private float wantedY = 0;
	private float passTime;
	/// <summary>
	/// Collects scene services from the UserControlInput object and UI Root. MapInfo.LoadResouce
	/// runs here, so allWayPoints is filled before Start reads the race file, which indexes into
	/// it.
	/// </summary>
	void Awake() {
		GameObject userControlInput = GameObject.FindWithTag("UserControlInput");
		carObjManager = userControlInput.GetComponent<PlayerCarObjectManager>();

		RacingMap = carObjManager.RacingMap;
		mapPath = carObjManager.mapDrawPath;
		racingMapParent = RacingMap.parent;
		AIWaypointPrefixName = userControlInput.GetComponent<MapPointEditor>().preName;
        bgCarManager = userControlInput.GetComponent<BgCarManager>();
        MapInfo mapInfo=userControlInput.GetComponent<MapInfo>();
        mapInfo.LoadResouce();
        allWayPoints = mapInfo.allWayPoints;
        if (gameScreenManager == null){
			gameScreenManager = GameObject.Find("UI Root").GetComponent<GameScreenManager>();
            gameData=gameScreenManager.gameData;
        }
	}
	
	void Start () 
	{
		gameModel = GameState.Instance.gameModel;

		// The file must be read before the counters are reset, because the reset needs
		// WayPointsCnt, the start line, the player transform and the AI list that reading sets up.
		// Non-racing models read nothing.
		if (!isSavingRacingGame) {
			if (readRacingData()) {
				initRacingRankAndRoundModel();
			}
		}else {

		}
		passTime = 0;
		
		gameScreenManager.setGameTime (GameTime);
		
	}
	
	void Update () 
	{
		// Returns at once unless in editing mode on a platform other than Android.
		saveRacingData(Application.loadedLevelName);
		
		if (!isSavingRacingGame) {
			updateRacingArrow();
			updateModelUI();
		}
		
	}
	
	/// <summary>
	/// Runs at most once per 0.03 seconds and carries the leftover time forward. While
	/// MyMathf.HuffDis to the current waypoint is under 40, the arrow already shows the following
	/// segment, so it turns before the waypoint is reached.
	/// </summary>
	void updateRacingArrow() {
		curArrowTime += Time.deltaTime;
		if (curArrowTime >= maxArrowDeltaTime)
		{
			curArrowTime -= maxArrowDeltaTime;
			if (PlayerCtrl != null) {
				if (MyMathf.HuffDis(WayPoints[getRealWayPointIndex(currentWaypoint)].position,RacingPlayerTransform.position)<40) {
					PlayerCtrl.updateRacingArrow(getNextWayPoint(currentWaypoint+1));
				}else{
					PlayerCtrl.updateRacingArrow(getNextWayPoint(currentWaypoint));
				}
			}
		}
	}
	
	/// <summary>
	/// Brings an angle in (-540, 540] into (-180, 180] with one wrap; for example 270 becomes -90,
	/// and -180 becomes 180.
	/// </summary>
	float RugularAngle(float angle){
		float newAngle = angle;
		if (angle > 180) {
			newAngle = angle - 360;
		} else if (angle <= -180) {
			newAngle = angle + 360;
		}
		return newAngle;
	}

	Vector3 tmp;
	void LateUpdate ()
	{
		tmp=racingPlayerSmallMapInfo.getPlayerPosition();
		mapPath.setPlayerState(currentWaypoint);
		// Shifts the map opposite to the player's minimap position, so the player stays at the
		// parent's origin, at a fixed height of -400.
		RacingMap.localPosition = new Vector3(-tmp.x, -400, tmp.y);
		
		wantedY = RugularAngle(-racingPlayerSmallMapInfo.getPlayerRotation().z);
		float currentY = RugularAngle(racingMapParent.localEulerAngles.y);
		
		// Picks the shorter way round. With currentY 170 and wantedY -170 the gap is 340, so
		// wantedY becomes 190 and the map turns 20 degrees instead of 340.
		if (currentY - wantedY > 180) {
			wantedY = wantedY + 360;
		} else if (currentY - wantedY < -180) {
			wantedY = wantedY - 360;
		}
		
		// Lerping by Time.deltaTime eases the turn over several frames instead of snapping.
		tmp.Set(0, Mathf.Lerp(currentY, wantedY, Time.deltaTime), 0);
		racingMapParent.localEulerAngles = tmp;
	}
	
	/// <summary>
	/// Places the minimap once when the player is spawned, without easing, so LateUpdate starts
	/// from the right angle. Unlike LateUpdate, it takes the height from the minimap z value.
	/// </summary>
	void initSmallMapPostion() {
		tmp=racingPlayerSmallMapInfo.getPlayerPosition();
		RacingMap.localPosition = new Vector3(-tmp.x, -tmp.z, tmp.y);
		tmp.Set(0, -racingPlayerSmallMapInfo.getPlayerRotation().z, 0);
		wantedY = tmp.y;
		racingMapParent.localEulerAngles = tmp;
	}
	
	private float curRankScore = 0;
	/// <summary>
	/// Resets lap, waypoint and score state and shows the lap limit and starting rank. preScore of
	/// -1 lies below the first score, so the first wrong-way check resets the count instead of
	/// adding to it.
	/// </summary>
	void initRacingRankAndRoundModel() {
		
		// For example, 2 laps over 20 waypoints gives 40 passes before the sprint to the end line.
		RoundTotleNum = roundCount * WayPointsCnt;
		curRankScore = 0;
		currentWaypoint = 0;
		curRoundCnt = 0;
		preScore = -1;
		isSprintEndLine = false;
		curPointScore = 0;
		preWayPoint = -1;
		isRightDirection = getIsRightDirection(currentWaypoint);
		
		gameScreenManager.setMaxRoundCnt(roundCount);
		gameScreenManager.updateRankNumber(calcStartRank());
	}
	
	/// <summary>
	/// The starting rank is 1 plus the number of AI cars nearer the start line than the player by
	/// MyMathf.HuffDis; a tie favours the player.
	/// </summary>
	private int calcStartRank() {
		int startRank = 1;
		float distance = MyMathf.HuffDis(RacingPlayerTransform.position - Qidian.position);
		float t=0f;
		for (int i = 0,max = AICarCtrls.Count; i < max; i++) {
			t = MyMathf.HuffDis(AICarCtrls[i].transform.position - Qidian.position);
			if (t < distance) {
				startRank++;
			}
		}
		return startRank;
	}
	
	bool getIsRacingModel(GameModel model) {
		return model == GameModel.racingRank || model == GameModel.racingRound;
	}
	
	/// <summary>
	/// True only in the sprint phase and once the player has crossed the end line.
	/// </summary>
	public bool updateSprintEndLine() {
		if (!isSprintEndLine) {
			return false;
		}
		
		return isOverEndLine();
	}
	/// <summary>
	/// Uses the y of a cross product with the end line's up axis as a side test. The product is
	/// negative only when the last waypoint and the player lie on opposite sides, that is, with the
	/// player past the line. Zero, on the line itself, does not count.
	/// </summary>
	bool isOverEndLine(){
		return (Vector3.Cross(WayPoints[WayPointsCnt - 1].position - EndLine.position, EndLine.up).y
				* Vector3.Cross(RacingPlayerTransform.position - EndLine.position, EndLine.up).y)
				< 0;	
	}
	void updateModelUI() {
		updateRankUI();
		updateEndLineShow();
	}
	
	/// <summary>
	/// Shows the end line from half a lap before the finish; with 40 total passes and 20 waypoints
	/// per lap, that is from pass 30.
	/// </summary>
	void updateEndLineShow()
	{
        if (!EndLineObj.active && currentWaypoint >= RoundTotleNum - WayPointsCnt / 2)
        {
            EndLineObj.SetActiveRecursively(true);
		}
	}
	void updateRoundCntUI() {
		if (GameState.Instance.isGameOver ) {
			return;
		}
		int roundcnt = calcRoundCnt();
		gameScreenManager.updateRoundCnt(curRoundCnt, roundcnt);
	}
	
	
	/// <summary>
	/// Works only between game start and game over. Every Delta seconds, or every frame during the
	/// sprint so the finish is caught at once, it refreshes lap and rank. When all AI cars have
	/// finished it sets game over with isGameWin false.
	/// </summary>
	void updateRankUI() {
		if (GameState.Instance.isGameOver || ! GameState.Instance.isGameStart ) {
			return;
		}
		passTime += Time.deltaTime;
		if (passTime > Delta || isSprintEndLine) {
			updateRoundCntUI();
			currentRank = calcRank();
			// During the sprint passTime is never reduced, so the branch above stays open on every
			// frame.
			if (!isSprintEndLine)
			{
				passTime -= Delta;
			}
			// calcRank may just have ended the game, in which case the rank display is left as it
			// was.
			if(!GameState.Instance.isGameOver)
			{
				gameScreenManager.updateRankNumber(currentRank);
			}
			
			if (updateAllAIFinished()) {
				GameState.Instance.isGameOver = true;
				GameState.Instance.isGameWin = false;
			}
		}
	}
	
	private bool updateAllAIFinished() {
		for (int i = 0, max = AICarCtrls.Count; i < max; i++) {
			if (!AICarCtrls[i].isRacingCarFinished){
				return false;
			}
		}
		return true;
	}
	
	int curRoundCnt = 0;
	/// <summary>
	/// Lap count is currentWaypoint divided by WayPointsCnt; with 20 waypoints, pass 45 gives 2. An
	/// equal or lower value is stored at once, so driving back lowers it. A higher value is stored
	/// only while isOverEndLine holds. The raw value is returned either way.
	/// </summary>
	int calcRoundCnt() {
		int roundCnt = currentWaypoint / WayPointsCnt;
		if (roundCnt <= curRoundCnt) {
			curRoundCnt = roundCnt;
			return roundCnt;
		}else if (isOverEndLine())
		{
			curRoundCnt = roundCnt;
		}
		return roundCnt;
	}
	
	float preScore;
	float curPointScore = 0;
	int curWrongDirectionTime=0;
	
	/// <summary>
	/// updateRacingAI runs first, so the waypoint state is current before scoring. When it reports
	/// the player across the end line, the game ends and is won if currentRank, still the rank from
	/// the previous sample, is within gameData.Task1Num.
	/// </summary>
	int calcRank() {
		if (updateRacingAI()) {
			AudioManager.instance.play(AudioManager.AUDIO_TYPE.gameplay_end);
			GameState.Instance.isGameOver = true;
			if (GameState.Instance.isGameOver){
				GameState.Instance.isGameWin = currentRank <= gameData.Task1Num;
                
                if (currentRank == 1)
                {
                    Settings.addAchieveValue(5);
                }
			}
		}
		
		float curPlayerScore = getPlayerRankScore();
		
		//计算是否是逆向行驶
		isWrongDirection(preScore,curPlayerScore);
		preScore = curPlayerScore;
		
		// Rank is 1 plus each AI car with a higher score or already finished, so a finished AI car
		// outranks the player whatever its score.
		int rank = 1;
		
		float t = 0;
		for (int i = 0; i < AICarCtrls.Count; i++) {
			t=AICarCtrls[i].getRacingRankScore();
			if (t > curPlayerScore || AICarCtrls[i].isRacingCarFinished) {
				rank++;
			}
		}
		
		return rank;
	}
	
	/// <summary>
	/// Adds the banked curRankScore to a share of curPointScore for progress along the current
	/// segment. The segment runs from the last passed waypoint to the current one, or in the sprint
	/// to the end line. The share is the player's offset projected on the segment, over its squared
	/// length, made absolute and clamped to 0..1. For segment (10,0,0) and offset (4,0,0) it is
	/// 40/100 = 0.4.
	/// </summary>
	float getPlayerRankScore() {
		if (! isSprintEndLine) {
			tmp=getRealPosition(currentWaypoint)-WayPoints[getRealWayPointIndex(preWayPoint)].position;
		}else {
			tmp = EndLine.position -  WayPoints[getRealWayPointIndex(preWayPoint)].position;
		}
		float x = Mathf.Clamp01(Mathf.Abs(Vector3.Dot(RacingPlayerTransform.position
				 - WayPoints[getRealWayPointIndex(preWayPoint)].position
				 ,tmp) / tmp.sqrMagnitude));
		
		return curRankScore + curPointScore * x;
	}

	/// <summary>
	/// Counts samples whose score fell since the last one; holding the brake keeps the count from
	/// rising. Once more than wrongDirectionTimes are counted the warning shows, and any sample
	/// that does not fall clears both the count and the warning.
	/// </summary>
	void isWrongDirection(float preValue,float Value) {
		if(RacingPlayer==null){
			return;
		}
		if (preValue > Value) {
			if (!PlayerCtrl.brakeKey){
				curWrongDirectionTime++;
			}
			if (curWrongDirectionTime > wrongDirectionTimes) {
				gameScreenManager.setWrongDirectionUI(true);
			}
			
		}else{
			curWrongDirectionTime = 0;
			gameScreenManager.setWrongDirectionUI(false);
		}
	}
	
	/// <summary>
	/// Moves currentWaypoint by side tests. If the player's side of the current waypoint differs
	/// from wayDirections, that waypoint is passed: the segment value is banked and curPointScore
	/// becomes GlobalDefine.ScoreWP. If the player is instead back on the entry side of the last
	/// passed waypoint, both indices step back and one ScoreWP is removed. After RoundTotleNum
	/// passes it enters the sprint.
	/// </summary>
	bool updateRacingAI() {
		if (isSprintEndLine) {
			return updateSprintEndLine();
		}
		if (currentWaypoint < RoundTotleNum) {
			// A null waypoint entry is skipped without any score.
			if (WayPoints[getRealWayPointIndex(currentWaypoint)] == null) {
				currentWaypoint++;
				return false;
			}
			//计算是否到达下一个位置
			if (getIsRightDirection(currentWaypoint) != wayDirections[getRealWayPointIndex(currentWaypoint)]) {
                
                // curPointScore is 0 until the first pass, so passing the start point adds
                // nothing.
                curRankScore += curPointScore;
				
				preWayPoint = currentWaypoint;
				currentWaypoint++;
                curPointScore = GlobalDefine.ScoreWP;
			} else if (preWayPoint >= 0 && getIsRightDirection(preWayPoint) == wayDirections[getRealWayPointIndex(preWayPoint)]) {//计算是否到达上一个位置
                currentWaypoint = preWayPoint;
				preWayPoint = preWayPoint - 1;
                curPointScore = GlobalDefine.ScoreWP;
                curRankScore -= curPointScore;
			} else {
			}
			return false;
		}

        // The final segment, to the end line, is worth one full ScoreWP.
        curPointScore = GlobalDefine.ScoreWP;
		isSprintEndLine = true;
		return false;
	}
	
	/// <summary>
	/// Position of the waypoint at the wrapped index, using the same wrap as getRealWayPointIndex.
	/// </summary>
	Vector3 getRealPosition(int index) {
		return WayPoints[(index % WayPointsCnt + WayPointsCnt) % WayPointsCnt].position;
	}
	
	/// <summary>
	/// Returns a direction for the arrow, not a point. It gives the segment from waypoint index-1
	/// to index, wrapped, or in the sprint the last waypoint to the end line. Index 0 gives the
	/// player's backward axis.
	/// </summary>
	Vector3 getNextWayPoint(int index) {
		Vector3 lookForward=-RacingPlayerTransform.forward;
		if (index==0) {
			return lookForward;
		}
		if (! isSprintEndLine) {
			return WayPoints[(index % WayPointsCnt + WayPointsCnt) % WayPointsCnt].position - WayPoints[getRealWayPointIndex(index-1)].position;
		}else {
			return EndLine.position - WayPoints[getRealWayPointIndex(WayPointsCnt - 1)].position;
		}
	}
	
	/// <summary>
	/// Wraps any index, negatives included, into 0..WayPointsCnt-1; with 20 waypoints, -1 gives 19
	/// and 45 gives 5.
	/// </summary>
	int getRealWayPointIndex(int index) {
		return (index % WayPointsCnt + WayPointsCnt) % WayPointsCnt; 
	}
	
	bool getIsRightDirection(int index) {
		return getIsRightDirection(RacingPlayerTransform.position, index);
	}
	
	/// <summary>
	/// Side test against the vertical plane through the waypoint along its forward axis: true when
	/// the y of forward crossed with the offset to p is negative. readRacingData sets each
	/// waypoint's rotation before wayDirections records these sides.
	/// </summary>
	bool getIsRightDirection(Vector3 p, int index) {
		return Vector3.Cross(WayPoints[getRealWayPointIndex(index)].forward, 
					p - WayPoints[getRealWayPointIndex(index)].position).y < 0;
	}
	
	/// <summary>
	/// Holding Left Control and pressing Right Control writes the objects under RacingGameInfo to
	/// GameData plus the scene name. It uses the line format readRacingData parses: barrier count
	/// and one position-rotation line each, then start and end lines with position, rotation and
	/// scale. Next come the car count and a name-torque-brake-speed-route-position-rotation line
	/// per car, then laps, four routes, all waypoint speeds and the game time.
	/// </summary>
	void saveRacingData(string fileName) {
		if (Application.platform == RuntimePlatform.Android || ! isSavingRacingGame) {
			return;
		}
	
		if (Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.RightControl)) {
			GameObject obj_dangban = GameObject.Find("RacingGameInfo/Dangban");
			GameObject obj_qidian = GameObject.Find("RacingGameInfo/qidian");
			if (obj_qidian == null) {
				obj_qidian = GameObject.Find("RacingGameInfo/----qidian");
			}
			GameObject obj_zhongdian = GameObject.Find("RacingGameInfo/zhongdian");
			GameObject obj_cars = GameObject.Find("RacingGameInfo/RacingCars");
			
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append(obj_dangban.transform.childCount);
			stringBuilder.Append("\n");
			for (int i = 0; i < obj_dangban.transform.childCount; i++) {
				Transform t = obj_dangban.transform.GetChild(i);
				stringBuilder.Append(getVector3String(t.position));
				stringBuilder.Append(" " + getVector3String(t.eulerAngles));
				stringBuilder.Append("\n");
			}
			stringBuilder.Append(getVector3String(obj_qidian.transform.position));
			stringBuilder.Append(" " + getVector3String(obj_qidian.transform.eulerAngles));
			stringBuilder.Append(" " + getVector3String(obj_qidian.transform.localScale));
			stringBuilder.Append("\n");
			stringBuilder.Append(getVector3String(obj_zhongdian.transform.position));
			stringBuilder.Append(" " + getVector3String(obj_zhongdian.transform.eulerAngles));
			stringBuilder.Append(" " + getVector3String(obj_zhongdian.transform.localScale));
			stringBuilder.Append("\n");
			stringBuilder.Append(obj_cars.transform.childCount);
			stringBuilder.Append("\n");
			for (int i = 0; i < obj_cars.transform.childCount; i++) {
				Transform t = obj_cars.transform.GetChild(i);
				CarControl c = t.GetComponent<CarControl>();
				stringBuilder.Append(t.name);
				stringBuilder.Append(" " + c.maxTorque.ToString(CultureInfo.InvariantCulture));
				stringBuilder.Append(" " + c.maxBrakeTorque.ToString(CultureInfo.InvariantCulture));
				stringBuilder.Append(" " + c.maxSpeed.ToString(CultureInfo.InvariantCulture));
				stringBuilder.Append(" " + c.RacingAIrouteIndex);
				stringBuilder.Append(" " +getVector3String(t.position));
				stringBuilder.Append(" " + getVector3String(t.eulerAngles));
				stringBuilder.Append("\n");
			}
			stringBuilder.Append(roundCount);
			stringBuilder.Append("\n");
			
			saveWayPoints(stringBuilder, WayPoints);
			saveWayPoints(stringBuilder, WayPoints1);
			saveWayPoints(stringBuilder, WayPoints2);
			saveWayPoints(stringBuilder, WayPoints3);

			// Speeds of allWayPoints in list order on one space-separated line; the reader assigns
			// them back by position.
			for (int i = 0; i < allWayPoints.Count; i++) {
				if (i > 0) {
					stringBuilder.Append(" " + allWayPoints[i].GetComponent<AIWaypoint>().speed);
				}else {
					stringBuilder.Append(allWayPoints[i].GetComponent<AIWaypoint>().speed);
				}
			}
			stringBuilder.Append("\n");
			stringBuilder.Append(GameTime);
			stringBuilder.Append("\n");
			Util.SaveStringBuilderToResouce(stringBuilder, "GameData/" + fileName);
			
			
			// Length of WayPoints as a closed loop, from the last point back to the first, used
			// only in the log line.
			float len=0;
			for(int i=0;i<WayPoints.Count;i++){
				len+=(WayPoints[i].position-WayPoints[(i+1)%WayPoints.Count].position).magnitude;
			}
			
			print("Saved Racing Data at："+fileName+"  totle WayLenth = "+len);
		}
		
	}
	
	/// <summary>
	/// Writes a route as its count on one line and its waypoint numbers on the next, or a single 0
	/// line for a null or empty list. Each number is the waypoint name after AIWaypointPrefixName
	/// and one further character.
	/// </summary>
	void saveWayPoints(StringBuilder stringBuilder,List<Transform> wayPoints) {
		if (wayPoints == null || wayPoints.Count == 0) {
			stringBuilder.Append("0\n");
		}else {
			stringBuilder.Append(wayPoints.Count);
			stringBuilder.Append("\n");
			for (int i = 0; i < wayPoints.Count; i++) {
				if (i == 0) {
					stringBuilder.Append(int.Parse(wayPoints [i].name.Substring (AIWaypointPrefixName.Length+1, wayPoints [i].name.Length-AIWaypointPrefixName.Length-1)));
				}else {
					stringBuilder.Append(" " + (int.Parse(wayPoints [i].name.Substring (AIWaypointPrefixName.Length+1, wayPoints [i].name.Length-AIWaypointPrefixName.Length-1))));
				}
			}
			stringBuilder.Append("\n");
		}
	}
	
	/// <summary>
	/// Components are joined by commas and vectors by spaces, so the reader splits on ' ' and then
	/// on ','. Numbers are written and read in the invariant culture, whose decimal point is '.'.
	/// </summary>
	string getVector3String(Vector3 v) {
		return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", v.x, v.y, v.z);
	}
	
	/// <summary>
	/// Expects at least three comma-separated numbers in the invariant culture.
	/// </summary>
	Vector3 getStringVector3(string str) {
		string[] p = str.Split(new char[] { ',' });
		return new Vector3() { x = float.Parse(p[0], CultureInfo.InvariantCulture), y = float.Parse(p[1], CultureInfo.InvariantCulture), z = float.Parse(p[2], CultureInfo.InvariantCulture) };
	}
	
	/// <summary>
	/// Parses exactly as the one-argument overload.
	/// </summary>
	Vector3 getStringVector3(string str, bool offsett) {
		string[] p = str.Split(new char[] { ',' });
		return new Vector3() { x = float.Parse(p[0], CultureInfo.InvariantCulture), y = float.Parse(p[1], CultureInfo.InvariantCulture), z = float.Parse(p[2], CultureInfo.InvariantCulture) };
	}
	
	/// <summary>
	/// Returns 0 for values within MyMathf.EPS of zero, otherwise x unchanged.
	/// </summary>
	float getFloatFormat(float x) {
		if (Mathf.Abs(x) < MyMathf.EPS) {
			return 0f;
		}
		return x;
	}
	
	/// <summary>
	/// Picks the file by game model and GameState.RacingFileId. It returns true only for the two
	/// racing models, which tells Start to initialise the race.
	/// </summary>
	bool readRacingData() {
		if (GameState.Instance.gameModel == GameModel.racingRank) {
			readRacingData(GlobalDefine.RacingRankFileHeadName + GameState.Instance.RacingFileId);
			return true;
		}else if (GameState.Instance.gameModel == GameModel.racingRound) {
			readRacingData(GlobalDefine.RacingRoundFileHeadName + GameState.Instance.RacingFileId);
			return true;
		}
		return false;
	}
	
	private Transform Qidian;
    private Transform EndLine;
    private GameObject EndLineObj;
	/// <summary>
	/// Drops the last seven characters, the "(Clone)" suffix that Instantiate appends.
	/// </summary>
	void resetGameObjectName(GameObject obj) {
		obj.name = obj.name.Substring(0, obj.name.Length - 7);
	}
	
	/// <summary>
	/// Maps a zero-based car kind to a prefab name, inverting getAICarId minus one. Kinds from
	/// SPORTCARNUM + POLICECARNUM up take T, kinds from POLICECARNUM up take K and the rest take J,
	/// each numbered from 1 within its group.
	/// </summary>
	string getCarName(string HeadName, int carKind) {
		if (carKind >= GlobalDefine.SPORTCARNUM + GlobalDefine.POLICECARNUM) {
			return HeadName + "T" + (carKind - (GlobalDefine.SPORTCARNUM + GlobalDefine.POLICECARNUM) + 1);
		}else if (carKind >= GlobalDefine.POLICECARNUM) {
			return HeadName + "K" + (carKind - GlobalDefine.POLICECARNUM + 1);
		}else {
			return HeadName + "J" + (carKind + 1);
		}
	}
	
	/// <summary>
	/// Loads a prefab from a Resources folder; the result is null if none is found.
	/// </summary>
	GameObject readPlayerCars(string HeadName,string fileName) {
		return Resources.Load(HeadName + "/" + fileName, typeof(GameObject)) as GameObject;
	}
	
	/// <summary>
	/// Parses the file line by line, with curIndex as the cursor, in the order saveRacingData
	/// writes it. It builds barriers, start and end lines, cars, routes, waypoint speeds and game
	/// time. Then it orients the waypoints, records their sides and hands the routes to the AI cars
	/// and the minimap. The player car is the line whose name does not start with AICar.
	/// </summary>
	void readRacingData(string fileName) {
		if (isSavingRacingGame) {
			return;
		}
		string str = Util.ReadStringFromResouce("GameData/"+fileName);
		string[] p = str.Split('\n');
		int curIndex = 0;
		
		WayPoints = new List<Transform>();
		
		
		int objCount = int.Parse(p[curIndex]);
		for (int i = 1; i < objCount + 1; i++) {
			GameObject obj_dangban = Instantiate(DangbanPrefeb) as GameObject;
			obj_dangban.transform.parent = DangbanParent;
			resetGameObjectName(obj_dangban);
			string[] q = p[i].Split(' ');
			Vector3 v = getStringVector3(q[0], false);
            // Barrier height comes from groundY, not from the file.
            v.y = 2.75f+GameState.Instance.groundY;
			obj_dangban.transform.position = v;
			obj_dangban.transform.eulerAngles = getStringVector3(q[1]);
		}
		
		// Combined only after every barrier is placed, since statically batched objects are not
		// meant to move afterwards.
		StaticBatchingUtility.Combine(DangbanParent.gameObject);
		
		curIndex = objCount + 1;
		
		Qidian = (Instantiate(QidianPrefeb) as GameObject).transform;
		resetGameObjectName(Qidian.gameObject);
		string[] q1 = p[curIndex].Split(' ');
		Qidian.parent = transform;
		Qidian.position = getStringVector3(q1[0], false);
		Qidian.eulerAngles = getStringVector3(q1[1]);
		Qidian.localScale = getStringVector3(q1[2]);
		
		curIndex ++;
		
		EndLineObj = Instantiate(ZhongDianPrefeb) as GameObject;
		EndLine = EndLineObj.transform;
		resetGameObjectName(EndLineObj);
		q1 = p[curIndex].Split(' ');
		EndLine.parent = transform;
		EndLine.position = getStringVector3(q1[0], false);
		EndLine.eulerAngles = getStringVector3(q1[1]);
		EndLine.localScale = getStringVector3(q1[2]);
        // Hidden until updateEndLineShow reveals it half a lap before the finish.
        EndLineObj.SetActiveRecursively(false);
		Transform line = EndLine.GetChild(0);
		if (line != null) {
			line.localScale = new Vector3(5 / EndLine.localScale.y, 3, 1);
		}
		curIndex ++;
		// One slot per car kind. getAICarId ids are one-based, hence carId - 1 when indexing.
		GameObject[] carPrefabs = new GameObject[GlobalDefine.POLICECARNUM + GlobalDefine.OFFROADCARNUM + GlobalDefine.SPORTCARNUM];
		int carCnt = int.Parse(p[curIndex]);
		
		AICarCtrls = new List<AIController>();
		for (int i = curIndex + 1; i < curIndex + 1 + carCnt; i++) {
			q1 = p[i].Split(' ');
			int carId = getAICarId(q1[0]);
			
			GameObject obj;
			float carY;
			// The player car is reused from the scene, not spawned; its minimap marker and
			// direction arrow are added here, with the small arrow on small phones.
			if (carId < 0) {
				obj= carObjManager.Player;
				RacingPlayer = carObjManager.Player;
				RacingPlayerTransform = RacingPlayer.transform;
				PlayerCtrl = RacingPlayer.GetComponent<CarControl>();	
				carY = PlayerCtrl.carY+GameState.Instance.groundY;

				
				racingPlayerSmallMapInfo = obj.AddComponent< RacingSmallMapInfo >();
				racingPlayerSmallMapInfo.setPlayerAndMap(RacingPlayerTransform, RacingMap, RacingSmallMapPlayerProfeb);
				initSmallMapPostion();
				
				if (MobileLayer.isSamllPhone()) {
					PlayerCtrl.addDirectionSign(RacingJianTou_Small);
				}else {
					PlayerCtrl.addDirectionSign(RacingJianTou);
				}
			}else {
				// Each prefab is loaded once per kind and cached in carPrefabs.
				if (carPrefabs[carId - 1] == null) {
					carPrefabs[carId - 1] = readPlayerCars("AICarLoad", getCarName("AICar", carId -1));
				}
				
				obj = Instantiate(carPrefabs[carId - 1]) as GameObject;
				resetGameObjectName(obj);
				CarControl ctrl = obj.GetComponent<CarControl>();
				ctrl.maxTorque = float.Parse(q1[1], CultureInfo.InvariantCulture);
				ctrl.maxBrakeTorque = float.Parse(q1[2], CultureInfo.InvariantCulture);
				// Torque and brake are used as written, while speed is divided by
				// GlobalDefine.getSpeedScale.
				ctrl.maxSpeed = float.Parse(q1[3], CultureInfo.InvariantCulture)/GlobalDefine.getSpeedScale();
				carY = ctrl.carY+GameState.Instance.groundY;
				
				ctrl.addCarLight(carId-1);
				
				AIController aiCtrl = obj.GetComponent<AIController>();
				aiCtrl.RacingAIrouteIndex = int.Parse(q1[4]);
				aiCtrl.aiKind = AIKind.RacingAI;
				aiCtrl.initGameData(3);
				
				AICarCtrls.Add(aiCtrl);
				RacingSmallMapInfo smallMapInfo = obj.AddComponent< RacingSmallMapInfo >();
				smallMapInfo.setPlayerAndMap(obj.transform, RacingMap, RacingSmallMapEnermyProfeb);
			}
			
			// Only x and z come from the file; the height is the car's own carY over groundY.
			Vector3 v1 = getStringVector3(q1[5], false);
			v1.y = carY;
			obj.transform.position = v1;
			obj.transform.eulerAngles = getStringVector3(q1[6]);
			obj.transform.parent = RacingCarPrefeb;
		}
		
		curIndex = curIndex + 1 + carCnt;
		
		roundCount = int.Parse(p[curIndex]);
		curIndex++;
		int nextTargetIndex = 0;
		int totleWpCnt = int.Parse(p[curIndex]);
		
		// Route 0 gets an extra first point, a new object at the start line. WayPointsCnt counts
		// it, so wrapping runs from the last route point back to the start.
		Transform te = new GameObject().transform;
		te.position = Qidian.position;
		WayPoints.Add(te);
		
		// End target handed to the AI cars; it is turned toward the last waypoint and rotated 90
		// degrees once WayPoints is complete.
		Transform lastTe = new GameObject().transform;
		lastTe.position = EndLine.position;

        q1 = p[curIndex + 1].Split(' ');
        for (int i = 0; i < totleWpCnt; i++)
        {
            // File numbers are one-based; allWayPoints is indexed zero-based, while bgCarManager
            // receives the one-based number.
            nextTargetIndex = int.Parse(q1[i]) - 1;
            WayPoints.Add(allWayPoints[nextTargetIndex]);
            bgCarManager.addRacingWayPoints(nextTargetIndex + 1);
        }
        curIndex += 2;
		
		
		totleWpCnt = int.Parse(p[curIndex]);
		// A 0 count uses one line and leaves that route's inspector list in place; otherwise the
		// count and number lines use two.
		if (totleWpCnt == 0) {
			curIndex ++;
		}else
        {
            WayPoints1 = new List<Transform>();
            q1 = p[curIndex + 1].Split(' ');
            for (int i = 0; i < totleWpCnt; i++)
            {
                nextTargetIndex = int.Parse(q1[i]) - 1;
                WayPoints1.Add(allWayPoints[nextTargetIndex]);
            }
            curIndex += 2;
		}
		totleWpCnt = int.Parse(p[curIndex]);
		if (totleWpCnt == 0) {
			curIndex ++;
		}else
        {
            WayPoints2 = new List<Transform>();
            q1 = p[curIndex + 1].Split(' ');
            for (int i = 0; i < totleWpCnt; i++)
            {
                nextTargetIndex = int.Parse(q1[i]) - 1;
                WayPoints2.Add(allWayPoints[nextTargetIndex]);
            }
            curIndex += 2;
		}
		totleWpCnt = int.Parse(p[curIndex]);
		if (totleWpCnt == 0) {
			curIndex ++;
		}else
        {
            WayPoints3 = new List<Transform>();
            q1 = p[curIndex + 1].Split(' ');
            for (int i = 0; i < totleWpCnt; i++)
            {
                nextTargetIndex = int.Parse(q1[i]) - 1;
                WayPoints3.Add(allWayPoints[nextTargetIndex]);
            }
            curIndex += 2;
		}
		// Speeds are matched by position, stopping at whichever is shorter, the line or
		// allWayPoints.
		q1 = p[curIndex].Split(' ');
		for (int i = 0, max = q1.Length,max1 = allWayPoints.Count; i < max && i < max1; i++) {
			allWayPoints[i].GetComponent<AIWaypoint>().speed = int.Parse(q1[i]);
		}
		
		curIndex ++;
		GameTime = int.Parse(p[curIndex]);
		curIndex ++;
		WayPointsCnt = WayPoints.Count;
		lastTe.LookAt(WayPoints[WayPointsCnt - 1]);
		Vector3 lookDir = lastTe.localEulerAngles;
		lookDir.y += 90;
		lastTe.localEulerAngles = lookDir;
		
		// Orients each waypoint for the side test. A middle waypoint faces the mean of the unit
		// directions to its two neighbours. In a one-lap race the last waypoint uses the end line
		// as its forward neighbour instead of the start point.
		for (int i = 0; i < WayPointsCnt; i++)
		{
			Vector3 dir1 = (WayPoints[(i - 1 + WayPointsCnt) % WayPointsCnt].position - WayPoints[i].position).normalized;
			
			Vector3 dir2;
			if (i == WayPointsCnt - 1 && roundCount == 1){
				dir2 = (EndLine.position - WayPoints[i].position).normalized;
				WayPoints[i].LookAt((dir1 + dir2) / 2 + WayPoints[i].position);
			}else if (i == 0) {
				WayPoints[i].LookAt(WayPoints[i + 1].position);
				Vector3 eAngle = WayPoints[i].localEulerAngles;
				eAngle.y += 90;
				WayPoints[i].localEulerAngles = eAngle;
			}else{
				dir2 = (WayPoints[(i + 1 + WayPointsCnt) % WayPointsCnt].position - WayPoints[i].position).normalized;
				WayPoints[i].LookAt((dir1 + dir2) / 2 + WayPoints[i].position);
			}
		}
		
		wayDirections = new bool[WayPoints.Count];
		for (int i = 0; i < WayPoints.Count; i++)
		{
			// Each entry records the side of the waypoint's plane where the previous point lies.
			// In a one-lap race waypoint 0 has no previous lap, so its entry is the opposite of
			// waypoint 1's side.
			if (i == 0 && roundCount == 1) {
				wayDirections[i] = !getIsRightDirection(WayPoints[1].position, 0);
			}else{
				wayDirections[i] = getIsRightDirection(WayPoints[(i - 1 + WayPoints.Count) % WayPoints.Count].position, i);
			}
		}
		
		// Each AI car follows the route its file line names; route indices outside 0 to 3 are
		// given no route.
		for (int i = 0; i < AICarCtrls.Count; i++) {
			if (AICarCtrls[i].RacingAIrouteIndex == 0) {
				AICarCtrls[i].setRacingData(WayPoints, roundCount, lastTe);
			} else if (AICarCtrls[i].RacingAIrouteIndex == 1) {
				AICarCtrls[i].setRacingData(WayPoints1, roundCount, lastTe);
			} else if (AICarCtrls[i].RacingAIrouteIndex == 2) {
				AICarCtrls[i].setRacingData(WayPoints2, roundCount, lastTe);
			} else if (AICarCtrls[i].RacingAIrouteIndex == 3) {
				AICarCtrls[i].setRacingData(WayPoints3, roundCount, lastTe);
			}
		}
		// Needs RacingPlayer, which is set only when the file contains a player line.
		mapPath.initWayPoint(RacingPlayer.transform, EndLine, WayPoints, RacingMap, roundCount);
	}
	
	/// <summary>
	/// The name has the form "AICar", one letter and a number. F or K adds POLICECARNUM and T adds
	/// SPORTCARNUM + POLICECARNUM. Any name not starting with "AICar" gives -1, which marks the
	/// player.
	/// </summary>
	int getAICarId(string str) {
		// For example, "AICarT2" gives 2 + SPORTCARNUM + POLICECARNUM and "AICarJ2" gives 2; the
		// digits start at index 6.
		int carId = -1;
		if (str.Substring(0, 5) == "AICar") {
			carId = int.Parse(str.Substring(6, str.Length - 6));
		}else {
			return -1;
		}

		if (str[5] == 'F' || str[5] == 'K') {
			carId += GlobalDefine.POLICECARNUM;
		}else if (str[5] == 'T') {
			carId += GlobalDefine.SPORTCARNUM + GlobalDefine.POLICECARNUM;
		}
		return carId;
	}
}
