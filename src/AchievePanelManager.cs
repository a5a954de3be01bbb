/*
 * Builds the achievements screen. Awake creates one row per entry in
 * AttributionInfo.achivementData under Grid, all sharing one MoneyActionManager, and wires the
 * back and money buttons. init restarts the jump tweens, resets the money display and refreshes
 * every row. Rows are then ordered by the state code each returns: claimable first, then in
 * progress by falling fraction, then finished. Update polls Escape to close the window and
 * advances the money animation each frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class AchievePanelManager : MonoBehaviour
{
	
	public UIMainScreenManager mainScreenManager;
	
	public GameObject backButton;
	
	//金钱栏
	public GameObject moneyButton;
	public GameObject MoneyPanel;
	public UILabel moneyLabel;
	private MoneyActionManager moneyAction;
	
	public List<UITweener> jumpAction;
	
	//scrollView
	public UIScreenManager ScreenManager;
	public GameObject achieveItem;
	public Transform Grid;
	public UIScrollBar scrollView;
	public UIGrid uiGrid;
	private List<Transform> AchieveItems;
	private List<AchieveItemManager> AchieveItemManagers;
	
	void Awake()
	{
		
		UIEventListener.Get(moneyButton).onClick = MoneyButtonClick;
		UIEventListener.Get(backButton).onClick = BackButtonClick;
		
		// One manager for all rows, so coins from any claim go to the same label.
		moneyAction = new MoneyActionManager(moneyLabel);
		
		AchieveItems = new List<Transform>();
		AchieveItemManagers = new List<AchieveItemManager>();
		
		GameObject itemObject;
		AchieveItemManager itemManager;
		for (int i = 0, length = AttributionInfo.achivementData.Count; i < length; i++)
		{
			itemObject = Instantiate(achieveItem) as GameObject;
			itemManager = itemObject.GetComponent<AchieveItemManager>();
			itemObject.transform.parent = Grid;
			itemObject.name = "Item" + i;
			itemObject.transform.localPosition = Vector3.zero;
			itemObject.transform.localScale = Vector3.one;
			// The index i ties the row to Settings.achieveLevel[i] and Settings.achieveValue[i],
			// used here and in the row's click.
			itemManager.setData(scrollView, moneyAction, AttributionInfo.achivementData[i], i);
			AchieveItems.Add(itemObject.transform);
			AchieveItemManagers.Add(itemManager);
		}
	}

	void OnEnable()
	{
	}
	
	public void init()
	{
		initAction();
		moneyAction.init();
		flushAchieveState();
	}
	
	// Use this for initialization
	void Start()
	{
		
	}
	
	// Update is called once per frame
	void Update()
	{
		updateTouchBack();
		moneyAction.partUpdate();
	}
	
	//以下是返回键更新
	private void updateTouchBack()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			WindowKind kind = ScreenManager.winStackPeek();
			// Escape only closes this screen when it is on top of the window stack and the screen
			// manager is not locked.
			if (kind == WindowKind.achieveWindow && !ScreenManager.getIsLocked())
			{
				BackButtonClick(backButton);
			}
		}
	}
	private void initAction()
	{
		for (int i = 0, j = jumpAction.Count; i < j; i++)
		{
			jumpAction[i].enabled = true;
			jumpAction[i].ResetToBeginning();
		}
	}
	
	//刷新成就状态
	public void flushAchieveState()
	{
		List<SortNode> nodes = new List<SortNode>();
		float state;
		for (int i = 0, length = AchieveItemManagers.Count; i < length; i++)
		{
			// The Settings arrays are read with the same index as the data, so each must be at
			// least as long as achivementData.
			state = AchieveItemManagers[i].FlushState(Settings.achieveLevel[i], Settings.achieveValue[i]);
			nodes.Add(new SortNode(state, i));
		}
		// SortByValue sorts by descending state, treating values within EPS as equal; List.Sort is
		// not stable, so equal rows may swap.
		nodes.Sort(SortByValue);
		uiGrid.Reposition(AchieveItems, nodes);
	}
	
	//以下根据状态排序
	private int SortByValue(SortNode a, SortNode b)
	{
		if (a.value - b.value < -MyMathf.EPS)
		{
			return 1;
		}
		else if (a.value - b.value > MyMathf.EPS)
		{
			return -1;
		}
		else
		{
			return 0;
		}
	}
	
	void BackButtonClick(GameObject button)
	{
			
		// Popping the window first means a later Escape no longer matches achieveWindow.
		ScreenManager.PopStack(WindowKind.achieveWindow);
		gameObject.SetActiveRecursively(false);
		mainScreenManager.flushAchieveShiningSignState();

	}
	
	void MoneyButtonClick(GameObject Button)
	{
		ScreenManager.addWinStatk(WindowKind.moneyWindow);
		MoneyPanel.SetActiveRecursively(true);
	}
}
