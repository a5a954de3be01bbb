/*
 * Runs the in-level HUD. At init it picks a racing or chase/escape layout, and each frame it
 * counts down the timer, shows speed and task progress, and watches the shared GameState game-over
 * flag. The countdown only begins after the GameStartShow tween finishes and calls
 * setGameStartTrue by name. Game over is flagged when the timer reaches its last second or the
 * first chase task hits its goal. After GameOverDeltaTime, setGameOver scores the three tasks,
 * computes rewards and opens the win or fail panel. Overlays for settings, help and the control
 * tutorial pause play by setting Time.timeScale to zero.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class GameScreenManager : MonoBehaviour {

    /// <summary>
    /// Default round length in seconds; setGameTime replaces it and also seeds the countdown in
    /// gameTime.
    /// </summary>
    public int TotleGameTime = 300;
    private Color preColor = Color.black;

    public GameObject HelpButton;
    public GameObject HelpContinueButton;
    public Transform helpGroup;

    public UILabel AimProcessShowLable;
    private UITweener[] aimShowLableActions;
    public GameObject BackButton;
    public GameObject ChaseBackButton;
    public GameObject SettingGroup;

    public UIWidget GameStateUI;
    public UILabel wrongDirectionLabel;

    private UILabel leftTime;
    public UILabel RacingLeftTime;
    public UILabel ChaseLeftTime;

    private UILabel currentSpeed;
    public UILabel RacingSpeedLabel;
    public UILabel ChaseSpeedLabel;
    public UILabel speedMPH;
    public UISprite speedProcess;

    public GameObject gameMap;

    public GameObject ChaseUpContainer;
    public GameObject RacingUpContainer;


    public List<UILabel> TaskValue;
    public List<UILabel> TaskName;
    /// <summary>
    /// Goal counts for task slots 0 and 1, filled only in escape and chase; in racing they stay
    /// zero.
    /// </summary>
    private int[] MaxTaskValue;
    /// <summary>
    /// Last racing value written per slot: index RoundTypeIndex holds laps and RankTypeIndex holds
    /// the race position.
    /// </summary>
    private int[] taskCompletValue;

    public WinPanelManager winPanelManager;
    public GameObject WinDownButtonGroup;
    public FailedPanelManager failedPanelManager;
    public GameObject FailDownButtonGroup;

    public TweenAlpha gameUITween;

    public CarControl carCtrl;

    public PlayerBloodManager playerBloodManager;
    public GameScreenSettingManager gameScreenSettingManager;
    public TaskInfoManager taskInfoManager;

    private PlayerCarObjectManager playerCarManager;

    public TweenAlpha GameStartShow;
    
    /// <summary>
    /// Lap count that updateRoundCnt compares against; it is set through setMaxRoundCnt.
    /// </summary>
    private int MaxRoundCnt = 0;

    EventDelegate eventDelegate;

    public EscapeModelData gameData;

    bool isNotRacingModel = false;

    /// <summary>
    /// Highest rounded displayed speed since init; it is also the value shown and scored for a
    /// SpeedReach third task.
    /// </summary>
    private int MaxSpeed = 0;
    /// <summary>
    /// Seconds spent at or above the SpeedReach target, summed from frame deltas; it feeds the
    /// racing extra reward.
    /// </summary>
    private float maxSpeedTime = 0;

    /// <summary>
    /// Delay in seconds between GameState flagging game over and the result screen opening.
    /// </summary>
    private float GameOverDeltaTime = 1f;

    /// <summary>
    /// Slot indices shared by the TaskValue and TaskName labels and by taskCompletValue.
    /// </summary>
    int RoundTypeIndex = 0;
    int RankTypeIndex = 1;
    
    UITweener[] taskAction1;
    UITweener[] taskAction2;

    private float gameTime;

    private bool isGameOver = false;
    private StringBuilder leftTimeStr;
    private StringBuilder curSpeedStr;
    private StringBuilder rankStr;

    private bool isGameWin = true;
    /// <summary>
    /// Last whole second written to the timer label, so the label is rebuilt only when the integer
    /// second changes.
    /// </summary>
    private int pre = 0;


    /// <summary>
    /// Time accumulated since GameState flagged game over, compared against GameOverDeltaTime.
    /// </summary>
    private float curGameOverPassTime = 0.0f;

    /// <summary>
    /// HUD alpha saved when settings open, so closing settings can restore it.
    /// </summary>
    private float preAlpha;

    public Transform CtrlTutorGroup;
    public GameObject CtrlTutorButton;
    public UILabel RacingLabel;
    public UILabel NormalLabel;
    public GameObject ButtonCtrlButton;
    public GameObject GravityCtrlButton;


    void Awake()
    {
        // Both back buttons open settings; the tutorial choice buttons close the tutorial after
        // applying a control scheme.
        UIEventListener.Get(BackButton).onClick = BackButtonClick;
        UIEventListener.Get(ChaseBackButton).onClick = BackButtonClick;
        UIEventListener.Get(HelpButton).onClick = HelpButtonClick;
        UIEventListener.Get(HelpContinueButton).onClick = HelpContinueButtonClick;

        UIEventListener.Get(CtrlTutorButton).onClick = CtrlTutorButtonClick;
        UIEventListener.Get(ButtonCtrlButton).onClick = ButtonCtrlButtonClick;
        UIEventListener.Get(GravityCtrlButton).onClick = GravityCtrlButtonClick;

        // Devices without multi-touch (other than the Windows editor), and small phones, get the
        // help overlay only while that tutorial part is still needed. Every other device gets the
        // control tutorial on a first load or first entry, and only for mission levels below 4.
        if ((!Platform.Instance.GetIsMultiTouchSuport() && Application.platform != RuntimePlatform.WindowsEditor) || MobileLayer.isInitSamllPhone())
        {
            if (Settings.isNeedTutorPartOneHalf())
            {
                showHelpGroup();
                Time.timeScale = 0;
            }
            else
            {
                hideHelpGroup();
                Time.timeScale = 1;
            }
        }
        else
        {
            if (Settings.isFirstLoad || Settings.isFirstEnterLevel[GameState.Instance.missionLevel] || GameState.Instance.isFirstEnterLevel)
            {

                if (GameState.Instance.missionLevel < 4)
                {
                    showCtrlGroup();
                }
            }
        }

        // This throws if no object carries the UserControlInput tag. init and getPlayerCarControl
        // both depend on this reference.
        playerCarManager = GameObject.FindGameObjectWithTag("UserControlInput").GetComponent<PlayerCarObjectManager>();

        GameState.Instance.isGameWin = true;

        MaxTaskValue = new int[2];
        taskCompletValue = new int[2];

        // Tweeners are cached once here; this assumes TaskValue holds at least two labels.
        taskAction1 = TaskValue[0].GetComponents<UITweener>();
        taskAction2 = TaskValue[1].GetComponents<UITweener>();
        aimShowLableActions = AimProcessShowLable.GetComponents<UITweener>();

    }

    void Start () {

    }
	
	// Update is called once per frame
	void Update () {

        // The timer stops counting after the local game-over flag is set. The speed, game-over
        // check, escape key and third task still update every frame.
        if (!isGameOver)
        {
            updateGameTime();
        }
        updateCarSpeed(Time.deltaTime);
        updateGameOver();
        updateTouchBack();
        updateTaskInfo3();
    }

    void OnApplicationPause(bool isPause)
    {
        // Backgrounding the app mid-game opens settings, which also freezes Time.timeScale.
        if(isPause && !isGameOver)
        {
            setSettingGroupShow(true);
        }
    }

    public void init()
    {
        // Resets per-run state. The StringBuilders must exist, and initGameModelShow must assign
        // leftTime, before showTime runs at the end.
        MaxSpeed = 0;
        maxSpeedTime = 0;

        gameData = AttributionInfo.escapeModelDatas[GameState.Instance.missionLevel];
        GameState.Instance.isGameStart = false;
        GameState.Instance.isGameOver = false;
        isGameOver = false;

        curGameOverPassTime = 0.0f;

        leftTimeStr = new StringBuilder();
        curSpeedStr = new StringBuilder();
        rankStr = new StringBuilder();
        gameScreenSettingManager.init();
        carCtrl = playerCarManager.carCtl;
        // The delegate finds setGameStartTrue by name, so renaming that method stops the game from
        // starting. Clearing first keeps repeated init calls from stacking callbacks.
        eventDelegate = new EventDelegate(this, "setGameStartTrue");
        GameStartShow.onFinished.Clear();
        GameStartShow.onFinished.Add(eventDelegate);

        initGameModelShow();
        // showTime writes only when the integer second differs from pre. For example, gameTime 300
        // with pre 0 writes "05:00". If gameTime is still 0, nothing is written.
        showTime(gameTime);
    }

    /// <summary>
    /// Sets the banner text and restarts every tweener on the label from its beginning.
    /// </summary>
    public void addAimProcessShowAction(string str)
    {
        AimProcessShowLable.text = str;
        for (int index = 0, aimShowLableActionsLength = aimShowLableActions.Length; index < aimShowLableActionsLength; index++)
        {
            var tweener = aimShowLableActions[index];
            tweener.enabled = true;
            tweener.ResetToBeginning();
        }
    }

    /// <summary>
    /// Before init assigns carCtrl, this falls back to the car held by the player car manager.
    /// </summary>
    public CarControl getPlayerCarControl()
    {
        if (carCtrl != null)
        {
            return carCtrl;
        }
        return playerCarManager.carCtl;
    }


    private void initGameModelShow()
    {
        // Any model other than the two racing ones counts as a chase model here. MaxTaskValue is
        // only filled for escape and chase.
        isNotRacingModel = true;
        for (int index = 0; index < taskCompletValue.Length; index++)
        {
            taskCompletValue[index] = 0;
        }

        if (GameState.Instance.gameModel == GameModel.racingRound || GameState.Instance.gameModel == GameModel.racingRank)
        {
            isNotRacingModel = false;
            leftTime = RacingLeftTime;

            ChaseUpContainer.SetActiveRecursively(false);
            RacingUpContainer.SetActiveRecursively(true);
            gameMap.SetActiveRecursively(false);
            RacingLeftTime.gameObject.SetActiveRecursively(true);
            currentSpeed = RacingSpeedLabel;
            // The rank label takes no maximum, so -1 is only a filler argument.
            flushTaskName(TaskType.RacingRank, RankTypeIndex, -1);
            taskInfoManager.setIsShow(false);
            BackButton.SetActiveRecursively(true);
            ChaseBackButton.SetActiveRecursively(false);
        }
        else if (GameState.Instance.gameModel == GameModel.escape || GameState.Instance.gameModel == GameModel.chase)
        {
            ChaseUpContainer.SetActiveRecursively(true);
            RacingUpContainer.SetActiveRecursively(false);
            gameMap.SetActiveRecursively(true);
            RacingLeftTime.gameObject.SetActiveRecursively(false);
            currentSpeed = ChaseSpeedLabel;
            leftTime = ChaseLeftTime;

            taskInfoManager.setIsShow(true);
            MaxTaskValue[0] = gameData.Task1Num;
            MaxTaskValue[1] = gameData.Task2Num;

            BackButton.SetActiveRecursively(false);
            ChaseBackButton.SetActiveRecursively(true);
        }
    }

    /// <summary>
    /// Writes the label beside a count. For example, RacingRound with maxValue 3 gives "/3LAP", and
    /// RacingRank gives "Rank". Task types not listed leave the label unchanged.
    /// </summary>
    public void flushTaskName(TaskType type, int TaskIndex, int maxValue)
    {
        switch (type)
        {
            case TaskType.ArrestCar:
            case TaskType.DestroyCar:
                TaskName[TaskIndex].text = "/" + maxValue + "Destroy";
                break;
            case TaskType.CollectBadges:
            case TaskType.DestroyFlags:
                TaskName[TaskIndex].text = "/" + maxValue + "Collect";
                break;

            case TaskType.RacingRank:
                TaskName[TaskIndex].text = "Rank";
                break;

            case TaskType.RacingRound:
                TaskName[TaskIndex].text = "/" + maxValue + "LAP";
                break;
        }
    }

    /// <summary>
    /// In chase and escape, reaching the goal on slot 0 flags a win through GameState, while slot 1
    /// is only displayed. The string comes from taskInfoManager. Racing updates its own labels and
    /// returns an empty string.
    /// </summary>
    public string updateTaskCnt(int index, int cnt)
    {
        if (isNotRacingModel)
        {
            if (index == 0 && cnt >= MaxTaskValue[index])
            {
                GameState.Instance.isGameOver = true;
                GameState.Instance.isGameWin = true;
            }
            return taskInfoManager.flushTaskValue(index, cnt);
        }
        else
        {
            flushRacingTaskValue(index, cnt);
            return string.Empty;
        }
    }

    private void flushRacingTaskValue(int index, int cnt)
    {
        // Acting only on a change keeps a value reported every frame from restarting the pulse
        // tween each frame.
        if (cnt != taskCompletValue[index])
        {
            taskCompletValue[index] = cnt;
            rankStr.Length = 0;
            rankStr.Append(cnt);
            TaskValue[index].text = rankStr.ToString();
            addTaskShowAction(index, cnt);
        }
    }

    /// <summary>
    /// A lower rank number is better, so rank 2 against a Task1Num of 3 counts as a win. The rank
    /// is read from slot 1 but compared with Task1Num.
    /// </summary>
    public bool judgeIsGameWin()
    {
        if (taskCompletValue[RankTypeIndex] <= gameData.Task1Num)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Counts decimal digits by repeated division, so 125 gives 3. Zero and negative values give 1.
    /// </summary>
    int getNumLenth(int value)
    {
        int length = 1;
        int temp = value;
        while (temp >= 10)
        {
            temp /= 10;
            ++length;
        }
        return length;
    }

    /// <summary>
    /// The racing rank does not pulse. For other values, the label width becomes one label height
    /// per digit, and the pivot is centred so the tween scales about the middle. For example,
    /// height 40 and value 12 give width 80.
    /// </summary>
    private void addTaskShowAction(int index, int value)
    {
        if (!isNotRacingModel && RankTypeIndex == index)
        {
            return;
        }


        int length = getNumLenth(value);
        TaskValue[index].width = TaskValue[index].height * length;
        TaskValue[index].pivot = UIWidget.Pivot.Center;
        if (index == 0)
        {
            for (int actionIndex = 0, taskActionLength = taskAction1.Length; actionIndex < taskActionLength; actionIndex++)
            {
                var tweener = taskAction1[actionIndex];
                tweener.enabled = true;
                tweener.ResetToBeginning();
            }
        }
        else if (index == 1)
        {
            for (int actionIndex = 0, taskActionLength = taskAction2.Length; actionIndex < taskActionLength; actionIndex++)
            {
                var tweener = taskAction2[actionIndex];
                tweener.enabled = true;
                tweener.ResetToBeginning();
            }
        }
    }

    /// <summary>
    /// Restores right alignment after addTaskShowAction centred the label for its pulse.
    /// </summary>
    public void TaskInfo1ActionOnFinished()
    {
        TaskValue[0].pivot = UIWidget.Pivot.Right;
    }

    public void TaskInfo2ActionOnFinished()
    {
        TaskValue[1].pivot = UIWidget.Pivot.Right;
    }

    /// <summary>
    /// Task slot 2 is refreshed every frame with one of three values: remaining health as a percent
    /// (0.456 shows 46), the peak speed, or 0 for any other task type.
    /// </summary>
    public void updateTaskInfo3()
    {

        if (gameData.Task3 == (int)TaskType.RemainingBlood)
        {
            taskInfoManager.flushTaskValue(2, Mathf.RoundToInt(carCtrl.getBloodPersent() * 100));
        }
        else if (gameData.Task3 == (int)TaskType.SpeedReach)
        {
            taskInfoManager.flushTaskValue(2, MaxSpeed);
        }
        else
        {
            taskInfoManager.flushTaskValue(2, 0);
        }
    }

    /// <summary>
    /// The displayed value is trueCnt, while completion compares cnt with MaxRoundCnt. The
    /// comparison uses exact equality, so overshooting the count returns false.
    /// </summary>
    public bool updateRoundCnt(int trueCnt, int cnt)
    {
        updateTaskCnt(RoundTypeIndex, trueCnt);
        return cnt == MaxRoundCnt;
    }

    public void updateRankNumber(int rank)
    {
        updateTaskCnt(RankTypeIndex, rank);
    }

    public void setGameTime(int time)
    {
        TotleGameTime = time;
        gameTime = TotleGameTime;
    }


    /// <summary>
    /// Starts the countdown, spends one fix power for the current car kind and plays the task
    /// intro.
    /// </summary>
    public void setGameStartTrue()
    {
        GameState.Instance.isGameStart = true;
        Settings.addFixPower(GameState.Instance.CarKind, -1);
        taskInfoManager.showTaskBeginAction();
    }


    /// <summary>
    /// The reward list order is base, win, tasks, extra. For example, a TaskReward of 50 with 2
    /// finished tasks gives 100. The first win on a level doubles the win reward and marks the
    /// level, while a loss zeroes it.
    /// </summary>
    public void GameOverUIShow(bool[] TaskState, int taskFinishedCnt)
    {
        List<int> rewardList = new List<int>();
        int baseReward = gameData.BaseReward;
        int winReward = gameData.WinReward;
        int taskReward = gameData.TaskReward * taskFinishedCnt;
        int extraReward = calcExtraReward(gameData.ExtraReward);
        rewardList.Add(baseReward);
        rewardList.Add(winReward);
        rewardList.Add(taskReward);
        rewardList.Add(extraReward);
        if (isGameWin == true)
        {
            Settings.setNoNeetTutorPartOneHalf();
            if (!Settings.isFirstUnlockLevel[GameState.Instance.missionLevel])
            {
                Settings.isFirstUnlockLevel[GameState.Instance.missionLevel] = true;
                rewardList[1] *= 2;
            }
        }
        else
        {
            winReward = 0;
            rewardList[1] = 0;
        }

        if (isGameWin == true)
        {
            winPanelManager.gameObject.SetActiveRecursively(true);
            // The panel buttons stay hidden until ShowFullScreenAD runs after the HUD fade.
            WinDownButtonGroup.SetActiveRecursively(false);
            // The success sound plays only in racing; the failure sound plays in every mode.
            if (!isNotRacingModel)
            {
                AudioManager.instance.play(AudioManager.AUDIO_TYPE.UI_success);
            }
            winPanelManager.initData(TaskState, rewardList);
        }
        else
        {
            failedPanelManager.gameObject.SetActiveRecursively(true);
            AudioManager.instance.play(AudioManager.AUDIO_TYPE.UI_lose);
            failedPanelManager.initData(TaskState, rewardList);
            FailDownButtonGroup.SetActiveRecursively(false);
        }
    }

    /// <summary>
    /// In chase, each task's progress is multiplied by a destroy or collect scale. In racing,
    /// rounded seconds above the speed target are multiplied by their scale, and podium places add
    /// 50, 30 or 20 percent of maxValue. The sum is capped at maxValue. For example, maxValue 200
    /// and second place add 60.
    /// </summary>
    private int calcExtraReward(int maxValue)
    {
        int value = 0;
        if (isNotRacingModel)
        {
            TaskType task1 = (TaskType)gameData.Task1;
            TaskType task2 = (TaskType)gameData.Task2;
            if (task1 == TaskType.ArrestCar || task1 == TaskType.DestroyCar)
            {
                value += taskInfoManager.getTaskValue(0) * PriceDefine.DestroyCarScale;
            }
            else
            {
                value += taskInfoManager.getTaskValue(0) * PriceDefine.CollectScale;
            }

            if (task2 == TaskType.ArrestCar || task2 == TaskType.DestroyCar)
            {
                value += taskInfoManager.getTaskValue(1) * PriceDefine.DestroyCarScale;
            }
            else
            {
                value += taskInfoManager.getTaskValue(1) * PriceDefine.CollectScale;
            }
        }
        else
        {
            value += Mathf.RoundToInt(maxSpeedTime) * PriceDefine.RacingMaxSpeedTimeScale;
            if (taskCompletValue[RankTypeIndex] == 1)
            {
                value += (int)(maxValue * 0.5f);
            }
            else if (taskCompletValue[RankTypeIndex] == 2)
            {
                value += (int)(maxValue * 0.3f);
            }
            else if (taskCompletValue[RankTypeIndex] == 3)
            {
                value += (int)(maxValue * 0.2f);
            }
        }
        return Mathf.Min(maxValue, value);
    }

    public void playGameStartVoice()
    {
        AudioManager.instance.play(AudioManager.AUDIO_TYPE.gameplay_start);
    }

    public void setWrongDirectionUI(bool isShow)
    {
        wrongDirectionLabel.enabled = isShow;
    }

    /// <summary>
    /// Stores the lap goal and rewrites the lap label with it.
    /// </summary>
    public void setMaxRoundCnt(int cnt)
    {
        MaxRoundCnt = cnt;
        flushTaskName(TaskType.RacingRound, RoundTypeIndex, MaxRoundCnt);
    }

    public bool getIsGameOver()
    {
        return isGameOver;
    }

    /// <summary>
    /// The countdown holds until the start tween has finished.
    /// </summary>
    private void updateGameTime()
    {
        if (!GameState.Instance.isGameStart)
        {
            return;
        }

        gameTime -= Time.deltaTime;
        showTime(gameTime);
    }

    /// <summary>
    /// The parameter named Time hides UnityEngine.Time inside this method.
    /// </summary>
    void showTime(float Time)
    {
        leftTimeStr.Length = 0;
        int time = (int)Time;
        if (pre != time)
        {
            pre = time;
            AppendLeftTime(time);
            // At the last second (for example, int 1 after pre 2), a loss is flagged.
            // curGameOverPassTime is preset to the full delay, so updateGameOver opens the result
            // on its next check without waiting.
            if (Time <= 1.0f)
            {
                curGameOverPassTime = GameOverDeltaTime;
                GameState.Instance.isGameOver = true;
                GameState.Instance.isGameWin = false;
            }
            leftTime.text = leftTimeStr.ToString();
        }
    }

    /// <summary>
    /// The local flag makes this run once per run, even though updateGameOver calls it every frame
    /// after the delay.
    /// </summary>
    public void setGameOver(bool isWinGame)
    {
        if (isGameOver)
        {
            return;
        }
        isGameOver = true;
        isGameWin = isWinGame;
        // The result buttons and the rate prompt or full-screen ad follow once the game UI has faded.
        gameUITween.onFinished.Add(new EventDelegate(this, "ShowFullScreenAD"));
        gameUITween.ResetToBeginning();
        gameUITween.enabled = true;
        // Scoring and the result panel run immediately, while the fade plays.
        calcTask(isWinGame);
        Platform.Instance.ShowFeatureView();

    }

    /// <summary>
    /// The GameOver prompt is tried first. The SixMission prompt is offered only at mission level
    /// EachChangjingLevelCnt times 2.
    /// </summary>
    private bool showRate()
    {
        bool isShowRate = UIRateManager.addRate(PartType.GameOver);
        if (isShowRate)
        {
            return true;
        }
        if (GameState.Instance.missionLevel == Settings.EachChangjingLevelCnt * 2)
        {
            isShowRate = UIRateManager.addRate(PartType.SixMission);
        }
        return isShowRate;
    }

    //显示插屏
    public void ShowFullScreenAD()
    {
        // The full-screen ad shows only when no rate prompt opened. The result buttons are
        // revealed either way.
        if (!showRate())
        {
            Platform.Instance.ShowFullScreenSmall();
        }

        if (isGameWin)
        {
            WinDownButtonGroup.SetActiveRecursively(true);
        }
        else
        {
            FailDownButtonGroup.SetActiveRecursively(true);
        }
    }

    /// <summary>
    /// Three task flags are judged and counted. For example, true, false, true gives 2. The count
    /// is stored as the level's medals before the result panel opens.
    /// </summary>
    private void calcTask(bool isWin)
    {
        bool[] isTaskCompleted = new bool[3];

        isTaskCompleted[0] = judgeIsTaskFinished((TaskType)gameData.Task1, 0, gameData.Task1Num);
        isTaskCompleted[1] = judgeIsTaskFinished((TaskType)gameData.Task2, 1, gameData.Task2Num);
        TaskType task3 = (TaskType)gameData.Task3;
        if (task3 == TaskType.RemainingBlood)
        {
            // Health percent is rounded the same way as the live display, so what the player saw
            // matches the judgement.
            isTaskCompleted[2] = Mathf.RoundToInt(carCtrl.getBloodPersent() * 100) >= gameData.Task3Num;
        }
        else if (task3 == TaskType.SpeedReach)
        {
            isTaskCompleted[2] = MaxSpeed >= gameData.Task3Num;
        }
        else
        {
            isTaskCompleted[2] = false;
        }

        int taskFinishedCnt = 0;

        for (int index = 0; index < isTaskCompleted.Length; index++)
        {
            if (isTaskCompleted[index])
            {
                ++taskFinishedCnt;
            }
        }

        addFlurry(taskFinishedCnt);

        Settings.setMedalCnt(GameState.Instance.missionLevel, taskFinishedCnt);
        GameOverUIShow(isTaskCompleted, taskFinishedCnt);
    }

    /// <summary>
    /// First entries to a level log extra first-win or first-lose and first-task events on top of
    /// the regular mission events.
    /// </summary>
    private void addFlurry(int MedelCnt)
    {
        int mapLevel = GameState.Instance.missionLevel;
        if (GameState.Instance.isFirstEnterLevel)
        {
            if (isGameWin == true)
            {
                FlurryManager.FirstWinLogEvent(mapLevel);
            }
            else
            {
                FlurryManager.FirstLoseLogEvent(mapLevel);
            }

            FlurryManager.FirstTaskLogEvent(MedelCnt, mapLevel);
        }

        if (isGameWin == true)
        {
            FlurryManager.MissionWinLogEvent(mapLevel);
            Settings.addAchieveValue(4);
        }
        else
        {
            FlurryManager.MissionLoseLogEvent(mapLevel);
        }
        FlurryManager.MissionTaskLogEvent(MedelCnt, mapLevel);
    }

    /// <summary>
    /// Rank passes at or below the goal, and laps pass at or above it. Every other task type defers
    /// to taskInfoManager's slot state.
    /// </summary>
    private bool judgeIsTaskFinished(TaskType type, int index, int maxValue)
    {
        if (type == TaskType.RacingRank)
        {
            return taskCompletValue[RankTypeIndex] <= maxValue;
        }
        else if (type == TaskType.RacingRound)
        {
            return taskCompletValue[RoundTypeIndex] >= maxValue;
        }
        else
        {
            return taskInfoManager.isTaskFinished(index);
        }
    }

    /// <summary>
    /// Formats seconds as zero-padded mm:ss, so 125 gives "02:05". Minutes of 10 or more are
    /// appended unpadded.
    /// </summary>
    private void AppendLeftTime(int time)
    {

        int min = time / 60;

        if (min < 10)
        {
            leftTimeStr.Append(0);
            leftTimeStr.Append(min);
        }
        else
        {
            leftTimeStr.Append(min);
        }

        leftTimeStr.Append(":");

        int second = time % 60;

        if (second < 10)
        {
            leftTimeStr.Append(0);
            leftTimeStr.Append(second);
        }
        else
        {
            leftTimeStr.Append(second);
        }
    }

    /// <summary>
    /// The speed is the car speed times the global scale, rounded. If there is no car, the label
    /// becomes empty. The fill bar updates only in racing.
    /// </summary>
    private void updateCarSpeed(float DeltaTime)
    {
        curSpeedStr.Length = 0;

        if (carCtrl != null)
        {
            int speed = Mathf.RoundToInt(carCtrl.getCarSpeed() * GlobalDefine.getSpeedScale());
            MaxSpeed = Mathf.Max(MaxSpeed, speed);
            // Frame deltas add up only while the speed is at or above the SpeedReach target.
            if (gameData.Task3 == (int)TaskType.SpeedReach && speed >= gameData.Task3Num)
            {
                maxSpeedTime += DeltaTime;
            }

            curSpeedStr.Append(speed);
            if (!isNotRacingModel)
            {
                speedProcess.fillAmount = carCtrl.getSpeedProcess();
            }
        }
        currentSpeed.text = curSpeedStr.ToString();
    }

    /// <summary>
    /// The result waits GameOverDeltaTime after the flag. In chase and escape, a finished main task
    /// turns a time-out into a win.
    /// </summary>
    private void updateGameOver()
    {
        if (GameState.Instance.isGameOver)
        {
            curGameOverPassTime += Time.deltaTime;

            if (curGameOverPassTime >= GameOverDeltaTime)
            {
                if (isNotRacingModel && playerCarManager.getIsFinishedMainTask())
                {
                    GameState.Instance.isGameWin = true;
                }
                setGameOver(GameState.Instance.isGameWin);
            }
        }
    }

    /// <summary>
    /// The early return keeps a second open from pausing gunfire again and from saving the
    /// already-zeroed alpha as preAlpha.
    /// </summary>
    public void setSettingGroupShow(bool isShow)
    {
        if (SettingGroup.active == isShow)
        {
            return;
        }

        if (isShow)
        {
            AudioManager.instance.GunFireOnPause();
        }
        else
        {
            AudioManager.instance.GunFireOnResume();
        }

        SettingGroup.SetActiveRecursively(isShow);

        if (isShow)
        {
            Platform.Instance.ShowFeatureView();//显示设置界面

            Time.timeScale = 0;
            // The HUD is hidden by alpha, and its previous alpha is saved for restoring.
            preAlpha = GameStateUI.alpha;
            gameScreenSettingManager.setPreAlpha(1.0f);
            GameStateUI.alpha = 0;
        }
        else
        {
            Platform.Instance.HideFeatureView();//隐藏设置界面

            GameStateUI.alpha = preAlpha;
            // Play stays paused if the help or control tutorial overlay is still at the origin.
            if (!isHelpGroupShowing())
            {
                Time.timeScale = 1;
            }
        }
    }

    /// <summary>
    /// Overlays are shown at the origin and hidden at y 1000, so their position serves as the
    /// visibility test.
    /// </summary>
    private bool isHelpGroupShowing()
    {
        return helpGroup.localPosition == Vector3.zero || CtrlTutorGroup.localPosition == Vector3.zero;
    }

    private void updateTouchBack()
    {
        if (UIRateManager.isRateShowing)
        {
            return;
        }
        // Escape does nothing while the rate prompt is up or after game over. While a tutorial
        // sits at the origin with no settings over it, it closes it as its own button does;
        // otherwise it toggles settings.
        if (Input.GetKeyDown(KeyCode.Escape) && !GameState.Instance.isGameOver)
        {
            // The control tutorial is checked first because closing it can open the help overlay
            // next.
            if (CtrlTutorGroup.localPosition == Vector3.zero && !SettingGroup.active)
            {
                CtrlTutorButtonClick(CtrlTutorButton);
            }
            else if (isHelpGroupShowing() && !SettingGroup.active)
            {
                hideHelpGroup();
            }
            else if (!SettingGroup.active)
            {
                setSettingGroupShow(true);
            }
            else
            {
                setSettingGroupShow(false);
            }
        }
    }
    
    private void showHelpGroup()
    {
        helpGroup.localPosition = Vector3.zero;
        Time.timeScale = 0;
    }

    private void hideHelpGroup()
    {
        // Hiding moves the group off screen rather than deactivating it, which keeps
        // isHelpGroupShowing position-based.
        helpGroup.localPosition = new Vector3(0, 1000, 0);
        Time.timeScale = 1;
    }


    private void BackButtonClick(GameObject root)
    {
        setSettingGroupShow(true);
    }

    /// <summary>
    /// Closing settings can reset timeScale to 1, so it is set back to 0 before the help opens.
    /// </summary>
    private void HelpButtonClick(GameObject root)
    {
        FlurryManager.ExtraGuideClickLogEvent();

        setSettingGroupShow(false);
        Time.timeScale = 0;
        showHelpGroup();
    }

    private void HelpContinueButtonClick(GameObject root)
    {
        Time.timeScale = 1;
        hideHelpGroup();
    }

    /// <summary>
    /// In racing, the extra label is shown and the normal label moves to y 155; other modes put it
    /// at y 175.
    /// </summary>
    private void showCtrlGroup()
    {
        if (GameState.Instance.gameModel == GameModel.racingRank || GameState.Instance.gameModel == GameModel.racingRound)
        {
            RacingLabel.enabled = true;
            NormalLabel.transform.localPosition = new Vector3(0, 155, 0);
        }
        else
        {
            RacingLabel.enabled = false;
            NormalLabel.transform.localPosition = new Vector3(0, 175, 0);
        }
        CtrlTutorGroup.localPosition = Vector3.zero;
        Time.timeScale = 0;
    }

    private void hideCtrlGroup()
    {
        CtrlTutorGroup.localPosition = new Vector3(0, 1000, 0);
        Time.timeScale = 1;
    }

    /// <summary>
    /// Closing the control tutorial leads into the help overlay when that tutorial part is still
    /// needed.
    /// </summary>
    private void CtrlTutorButtonClick(GameObject button)
    {
        hideCtrlGroup();
        if (Settings.isNeedTutorPartOneHalf())
        {
            showHelpGroup();
            Time.timeScale = 0;
        }
        else
        {            
            hideHelpGroup();
        }
    }

    /// <summary>
    /// Applies button steering, then closes the tutorial the same way its own button does.
    /// </summary>
    private void ButtonCtrlButtonClick(GameObject button)
    {
        gameScreenSettingManager.changetButtonCtrl((int)CarControlKind.Buttons);
        CtrlTutorButtonClick(CtrlTutorButton);
    }

    /// <summary>
    /// Applies gravity steering with auto-acceleration, then closes the tutorial the same way.
    /// </summary>
    private void GravityCtrlButtonClick(GameObject button)
    {
        gameScreenSettingManager.changetButtonCtrl((int)CarControlKind.AutoAccGravity);
        CtrlTutorButtonClick(CtrlTutorButton);
    }
    
}
