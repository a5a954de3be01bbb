/*
 * Runs the failure panel shown after a lost mission. Awake wires the three buttons, and OnEnable
 * shows the help sign and tutorial flag only on the first failure. Start looks up the current
 * mission's task data and writes the three task descriptions. Another script then calls initData
 * with the task results and reward values, which sets the pass or fail marks, animates the
 * rewards, shows the totals and credits the coins. Each button hides the platform feature view,
 * sets the jump kinds and loads the loading scene.
 */
using System.Text;
using UnityEngine;
using System.Collections.Generic;

public class FailedPanelManager : MonoBehaviour
{
  public UISprite helpSign;
  //失败界面按钮
  public GameObject returnButton;
  public GameObject retryButton;
  public GameObject upgradeButton;
  //界面显示对象
  public List<TweenNumScrollAction> taskRewardLables;
  public List<UISprite> taskFinishedSign;
  public List<UILabel> taskDistructions;
  public List<UISprite> taskBack;
  public UILabel totleStar;
  public UILabel totleMoney;

  //任务数据对象
  EscapeModelData gameData;
  /// <summary>
  /// Cleared and reused by every initLabel call; it is created in Awake, so it exists before Start
  /// runs.
  /// </summary>
  private StringBuilder tmpBuilder;

  // Use this for initialization



  void Awake()
  {
    //注册按钮事件
    UIEventListener.Get(returnButton).onClick = ReturnButtonClic;
    UIEventListener.Get(retryButton).onClick = RetryButtonClic;
    UIEventListener.Get(upgradeButton).onClick = UpgradeButtonClic;
    tmpBuilder = new StringBuilder();
  }

  void OnEnable()
  {
    // Settings.isFirstFailed is cleared here, so the help sign and fail tutorial flag appear on
    // the first enable only.
    if (Settings.isFirstFailed) {
      helpSign.enabled = true;
      GameState.Instance.isNeedFailTutor = true;
      Settings.isFirstFailed = false;
    }
    else {
      helpSign.enabled = false;
      GameState.Instance.isNeedFailTutor = false;
    }
  }

  void Start()
  {
    // The mission level indexes the task table, and task slots 0 to 2 match the list positions of
    // the label, sign and background lists.
    gameData = AttributionInfo.escapeModelDatas[GameState.Instance.missionLevel];
    initLabel(0, gameData.Task1, gameData.Task1Num);
    initLabel(1, gameData.Task2, gameData.Task2Num);
    initLabel(2, gameData.Task3, gameData.Task3Num);

  }

  void initLabel(int index, int taskId, int value)
  {
    // Setting Length to 0 empties the builder so text from the previous task does not carry over.
    tmpBuilder.Length = 0;
    // taskId is 1-based, so task 1 reads TaskString[0]; taskId must be at least 1.
    tmpBuilder.Append(PriceDefine.TaskString[taskId - 1]);
    // Puts the task's count in place of the "[ ]" placeholder; for example, value 30 gives "30".
    tmpBuilder.Replace("[ ]", value + string.Empty);
    // Text longer than 26 characters gets a taller label (66) and background (56), so it fits on
    // two lines.
    if (tmpBuilder.Length > 26) {
      taskDistructions[index].height = 66;
      taskBack[index].height = 56;
    }
    taskDistructions[index].text = tmpBuilder.ToString();
  }

  // Update is called once per frame
  void Update()
  {

  }

  private void updateTotleValues(int addStar, int addMoney)
  {
    totleStar.text = addStar + string.Empty;
    totleMoney.text = addMoney + string.Empty;
    // The totals are written as given rather than added to the shown text, but addMoney is
    // credited to the coins on every call.
    Settings.addCoinCnt( addMoney);
  }
  /// <summary>
  /// Stars count the true entries, and money is the sum of values; for example, {true,false,true}
  /// with {100,0,50} gives 2 stars and 150. Each list index must exist in the matching UI lists.
  /// </summary>
  public void initData(bool[] TaskState, List<int> values)
  {
    int totleStarCnt = 0;
    int totleMoneyCnt = 0;
    for (int i = 0; i < TaskState.Length; i++)
    {
      if (TaskState[i])
      {
        totleStarCnt++;
        taskFinishedSign[i].spriteName = "dui";
      }
      else
      {
        taskFinishedSign[i].spriteName = "cuo";
      }
    }
    for (int i = 0, length = values.Count; i < length; i++)
    {
      totleMoneyCnt += values[i];
      taskRewardLables[i].setEndValue(values[i]);
      // The end value is set before resetting, so the scroll runs from its start up to the new
      // reward.
      taskRewardLables[i].resetToBegin();
    }
    updateTotleValues(totleStarCnt, totleMoneyCnt);
  }
  #region 按钮回调

  //返回关卡选择菜单
  void ReturnButtonClic(GameObject Button)
  {
    Platform.Instance.HideFeatureView();
    // Both jump kinds are set before LoadLevel because the loading scene reads them.
    GameState.Instance.jumpScreenKind = 1;
    UILoadingScreenManager.jumpScreenKind = 0;
    Application.LoadLevel(UILoadingScreenManager.LoadingName);
  }


  //重新开始游戏
  void RetryButtonClic(GameObject Button)
  {
    Platform.Instance.HideFeatureView();
    // Passes the current scene kind to the loading screen.
    UILoadingScreenManager.jumpScreenKind = GameState.Instance.changjingKind;
    Application.LoadLevel(UILoadingScreenManager.LoadingName);
  }

  //进入升级界面
  void UpgradeButtonClic(GameObject Button)
  {
    GameState.Instance.jumpScreenKind = 5;
    UILoadingScreenManager.jumpScreenKind = 0;
    Platform.Instance.HideFeatureView();
    Application.LoadLevel(UILoadingScreenManager.LoadingName);

  }
  #endregion

  //设置按钮缩放动画
  void gameContinue(GameObject button)
  {
    // Shrinks the pressed button to 0.8 scale, then hides the whole panel.
    button.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
    this.gameObject.SetActiveRecursively(false);
  }

  void gameExit(GameObject button)
  {
  }
}
