/*
 * Drives one row of an achievement list. setData stores the achievement data and splits its
 * description around a bracketed part. FlushState then compares a saved level and progress value
 * against that data's per-level limits, lights stars, sizes the progress bar and returns a state
 * code. flushSignState turns the code into a finished, claimable or in-progress look by toggling
 * sprites and moving the button and money group aside. A click pays the current reward only when
 * claimable, then raises the saved level and runs FlushState again, so setData must run before any
 * FlushState.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchieveItemManager : MonoBehaviour
{
	
	public UILabel AchieveName;
	public UILabel instruction;
	public UILabel moneyLabel;
	public List<UISprite> lightStar;
	public List<UISprite> darkStar;
	public UISprite processBar;
	public UISprite processDown;
	public UISprite FinishedSign;
	public UISprite FlashShine;
	public GameObject Button;
	public GameObject moneyGroup;
	public UILabel AchieveValueLabel;
	
	private AchievementData achievedata;
	private int processLenth;
	private int curLevel;
	private int achieveIndex;
	private bool isCanClick;
	private int AchieveValue;
	private Vector3 preButtonPosition;
	private Vector3 preMoneyPosition;
	private Vector3 offsetV3;
	
	public UITweener FlashShiningAction;

	private MoneyActionManager moneyAction;
	
	private string preStruction;
	private string endStruction;
	
	void Awake()
	{
		// The background sprite's width is taken as the full bar length, and flushProcessValue
		// scales processBar's width against it.
		processLenth = processDown.width;
		UIEventListener.GetLittleScale(this.gameObject).onClick = ButtonClick;
		
		preButtonPosition = Button.transform.localPosition;
		preMoneyPosition = moneyGroup.transform.localPosition;
		
		// Adding this offset pushes the button or money group 1000 units along x to hide it,
		// rather than disabling it.
		offsetV3 = new Vector3(1000, 0, 0);
	}
	
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	
	public void setData(UIScrollBar scrollBar, MoneyActionManager moneyAction, AchievementData data, int index)
	{
		this.moneyAction = moneyAction;
		achieveIndex = index;
		achievedata = data;
		AchieveName.text = data.name;
		// Splitting on both brackets keeps the text before the first '[' and after the last ']';
		// flushBrightStarValue puts the current level's limit between them, so "Win [n] races"
		// becomes "Win " + limit + " races".
		string[] parts = (data.distruction).Split('[', ']');
		preStruction = parts[0];
		endStruction = parts[parts.Length - 1];
		
		//flushState
		for (int i = 0; i < 5; i++)
		{
			if (i < data.level)
			{
				darkStar[i].enabled = true;
			}
			else
			{
				darkStar[i].enabled = false;
			}
		}
	}
	
	/// <summary>
	/// Returns -1 when every level is done, 2 when the current level's limit is reached, and
	/// otherwise the progress fraction; with a limit of 50, a value of 20 gives 0.4, while 60
	/// clamps to 1 and is then replaced by 2.
	/// </summary>
	public float FlushState(int Level, int value)
	{
		float state;
		//如果成就等级已经满级
		if (Level >= achievedata.level)
		{
			flushBrightStarValue(achievedata.level);
			flushProcessValue(1);
			isCanClick = false;
			state = -1;
		}
		else
		{
			// Level indexes levelReward and levelLimited here, which this branch only allows below
			// achievedata.level.
			AchieveValue = achievedata.levelReward[Level];
			AchieveValueLabel.text = AchieveValue + "";
			flushBrightStarValue(Level);
			state = Mathf.Clamp01(value * 1.0f / achievedata.levelLimited[Level]);
			flushProcessValue(state);
			// Only this case enables clicking, so ButtonClick pays nothing until the limit is met.
			if (value >= achievedata.levelLimited[Level])
			{
				isCanClick = true;
				state = 2;
			}
			else
			{
				isCanClick = false;
			}
		}
		
		flushSignState(state);
		return state;
	}
	
	/// <summary>
	/// A fraction is below 1 whenever this branch runs, because a reached limit has already been
	/// turned into 2; a fraction of 0 keeps the bar's background but hides the filled part.
	/// </summary>
	private void flushSignState(float state)
	{
		//小于0表示已经做完了，大于1表示可以领取奖励了，其余表示正在进行中。
		if (state < -MyMathf.EPS)
		{
			
			FinishedSign.enabled = true;
			processDown.enabled = false;
			processBar.enabled = false;
			// A finished row hides both the claim button and the reward amount.
			Button.transform.localPosition = preButtonPosition + offsetV3;
			moneyGroup.transform.localPosition = preMoneyPosition + offsetV3;
			FlashShiningAction.enabled = false;
			FlashShine.enabled = false;
		}
		else if (state > 1)
		{
			FlashShine.enabled = true;
			FlashShiningAction.enabled = true;
			FlashShiningAction.ResetToBeginning();
			FinishedSign.enabled = false;
			processDown.enabled = false;
			processBar.enabled = false;
			Button.transform.localPosition = preButtonPosition;
			moneyGroup.transform.localPosition = preMoneyPosition;
		}
		else
		{
			FlashShine.enabled = false;
			FlashShiningAction.enabled = false;
			
			FinishedSign.enabled = false;
			processDown.enabled = true;
			if (state < MyMathf.EPS)
			{
				processBar.enabled = false;
			}
			else
			{
				processBar.enabled = true;
			}
			// While in progress the button is hidden but the money group stays, showing the reward
			// to come.
			Button.transform.localPosition = preButtonPosition + offsetV3;
			moneyGroup.transform.localPosition = preMoneyPosition;
		}
	}
	
	private void flushBrightStarValue(int level)
	{
		for (int i = 0; i < 5; i++)
		{
			if (i < level)
			{
				lightStar[i].enabled = true;
			}
			else
			{
				lightStar[i].enabled = false;
			}
		}
		// Once every level is done, the index is held at the last level so the instruction shows
		// the final limit and stays inside levelLimited.
		if (level >= achievedata.level)
		{
			level = achievedata.level - 1;
		}
		instruction.text = preStruction + achievedata.levelLimited[level] + endStruction;
	}
	
	private void flushProcessValue(float progress)
	{
		if (progress < MyMathf.EPS)
		{
			processBar.enabled = false;
		}
		else
		{
			processBar.enabled = true;
		}
		// The width is truncated to an int: a progress of 0.4 on a 300-wide bar gives 120.
		processBar.width = (int)(progress * processLenth);
	}
	
	void ButtonClick(GameObject button)
	{
		//过成就，然后给金币
		if (isCanClick)
		{
			// AchieveValue is the reward stored by the last FlushState, meaning the level being
			// claimed.
			moneyAction.addCoin(AchieveValue, moneyLabel.transform.position, 50, true);
			
			//flurry (此次进度)
			FlurryManager.AchievementLogEvent(achieveIndex, Settings.achieveLevel[achieveIndex], achievedata.level);
			//进入下一级成就
			Settings.achieveLevel[achieveIndex]++;
			// Running again with the raised level shows the next level's goal, or the finished
			// look after the last one.
			FlushState(Settings.achieveLevel[achieveIndex], Settings.achieveValue[achieveIndex]);
		}
	}
}
