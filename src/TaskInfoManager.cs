using UnityEngine;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// The in-game task panel: holds the counts of the level's three tasks against their targets and shows them, one label per task.
/// </summary>
public class TaskInfoManager : MonoBehaviour {
	public List<UILabel> taskLabels;
	private int[] taskTypes;
	private int[] taskNums;
	private int[] taskValues;
	private string[] taskTexts;
	private UITweener[] beginActions;
	private StringBuilder showStr;

	void Awake () {
		EscapeModelData gameData = AttributionInfo.escapeModelDatas[GameState.Instance.missionLevel];
		taskTypes = new int[]{gameData.Task1, gameData.Task2, gameData.Task3};
		taskNums = new int[]{gameData.Task1Num, gameData.Task2Num, gameData.Task3Num};
		taskValues = new int[3];
		taskTexts = new string[3];
		beginActions = GetComponents<UITweener>();
		showStr = new StringBuilder();
	}

	public void setIsShow(bool isShow)
	{
		gameObject.SetActiveRecursively(isShow);
	}

	/// <summary>
	/// Fills "[ ]" of the task's TaskShowString: counted tasks show count/target ("Collect Badges : 2/3"), speed and blood the value
	/// alone. The label is rewritten only when the value changes, as index 2 is flushed every frame.
	/// </summary>
	public string flushTaskValue(int index, int count)
	{
		if (taskTexts[index] != null && taskValues[index] == count) {
			return taskTexts[index];
		}
		taskValues[index] = count;
		TaskType type = (TaskType)taskTypes[index];
		showStr.Length = 0;
		showStr.Append(PriceDefine.TaskShowString[taskTypes[index] - 1]);
		if (type == TaskType.SpeedReach || type == TaskType.RemainingBlood) {
			showStr.Replace("[ ]", count + "");
		}else {
			showStr.Replace("[ ]", count + "/" + taskNums[index]);
		}
		taskTexts[index] = showStr.ToString();
		taskLabels[index].text = taskTexts[index];
		return taskTexts[index];
	}

	public void showTaskBeginAction()
	{
		for (int index = 0; index < beginActions.Length; index++) {
			beginActions[index].enabled = true;
			beginActions[index].ResetToBeginning();
		}
	}

	public int getTaskValue(int index)
	{
		return taskValues[index];
	}

	/// <summary>
	/// Counts, top speed and blood percentage all pass at or above the task's target.
	/// </summary>
	public bool isTaskFinished(int index)
	{
		return taskValues[index] >= taskNums[index];
	}
}
