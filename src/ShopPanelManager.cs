using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Store: tool packs bought with coins, VIP cards and gift bags bought through Platform billing.
/// </summary>
public class ShopPanelManager : MonoBehaviour {
	public GameObject BackButton;
	public GameObject MoneyPanel;
	
	public List<UITweener> jumpAction;
	/// <summary>
	/// One tween per tool (0 repair, 1 upgrade, 2 blood) that points the player at its packs.
	/// </summary>
	public List<UITweener> notifyActions;
	
	/// <summary>
	/// -1 means no pending purchase. Platform sets the bought card or bag index, handled on the
	/// next Update.
	/// </summary>
	public static int isBoughtVIPId = -1;
	public static int isBoughtBagId = -1;
	/// <summary>
	/// Set by Settings.addBagGift when the bag brought a car not owned before.
	/// </summary>
	public static bool isShowNewCar = false;
	public UIScreenManager screenManager;
	/// <summary>
	/// Pack i sells PriceDefine.toolNums[i] of tool i % 3, in the order of the bag tables (0 repair,
	/// 1 upgrade, 2 blood), for toolPrices[i] coins.
	/// </summary>
	public List<GameObject> toolButtons;
	public List<UILabel> toolButtonValue;
	public List<GameObject> vipButtons;
	public List<GameObject> vipGiftButtons;
	public List<GameObject> bagButtons;
	public ShowWindowManager showWindowManager;
	
	public UILabel moneyLabel, upgradeLabel, fixToolLabel, bloodToolLabel;
	MoneyActionManager moneyAction;
	int preCoin;
	int[][] vipNums = new int[][]{PriceDefine.vip1Nums, PriceDefine.vip2Nums, PriceDefine.vip3Nums};
	int[][] bagNums = new int[][]{PriceDefine.bag1Nums, PriceDefine.bag2Nums, PriceDefine.bag3Nums};
	int[] bagCarIds = new int[]{PriceDefine.bag1CarId, PriceDefine.bag2CarId, PriceDefine.bag3CarId};
	
	void Awake(){
		UIEventListener.Get(BackButton).onClick = BackButtonClick;
		for(int i = 0; i < toolButtons.Count; ++i){
			UIEventListener.Get(toolButtons[i]).onClick = ToolButtonsClick;
			toolButtonValue[i].text = PriceDefine.toolPrices[i] + "";
		}
		for(int i = 0; i < vipButtons.Count; ++i){
			UIEventListener.Get(vipButtons[i]).onClick = VipButtonsClick;
			UIEventListener.Get(vipGiftButtons[i]).onClick = VipGiftButtonsClick;
		}
		for(int i = 0; i < bagButtons.Count; ++i){
			UIEventListener.Get(bagButtons[i]).onClick = BagButtonsClick;
		}
		moneyAction = new MoneyActionManager(moneyLabel, null, upgradeLabel, fixToolLabel, bloodToolLabel);
	}
	
	void OnEnable(){
		for(int i = 0; i < jumpAction.Count; ++i){
			jumpAction[i].enabled = true;
			jumpAction[i].ResetToBeginning();
		}
		moneyAction.init();
		flushVipGiftButtons();
	}
	
	void Update(){
		updateTouchBack();
		moneyAction.update();
		updateBoughtState();
	}
	
	/// <summary>
	/// kind 0: short of repair tools, 1: short of upgrade tools.
	/// </summary>
	public void addNotifyShopKindAction(int kind){
		notifyActions[kind].enabled = true;
		notifyActions[kind].ResetToBeginning();
	}
	
	void updateBoughtState(){
		// A bought card's gift is ready at once.
		if(isBoughtVIPId != -1){
			isBoughtVIPId = -1;
			flushVipGiftButtons();
		}
		if(isBoughtBagId != -1){
			moneyAction.addCoin(bagButtons[isBoughtBagId].transform.position, 50, preCoin);
			if(isShowNewCar){
				isShowNewCar = false;
				showWindowManager.ShowItem(bagCarIds[isBoughtBagId]);
			}
			isBoughtBagId = -1;
		}
	}
	
	/// <summary>
	/// A gift waits while the card is owned and its flag is set (by the purchase and each new day).
	/// </summary>
	void flushVipGiftButtons(){
		for(int i = 0; i < vipGiftButtons.Count; ++i){
			vipGiftButtons[i].SetActiveRecursively(Settings.vipCards[i] && Settings.isVipCardGiftRecieved[i]);
		}
	}
	
	void updateTouchBack(){
		if(Input.GetKeyDown(KeyCode.Escape)){
			if(screenManager.winStackPeek() == WindowKind.storeWindow && !screenManager.getIsLocked()){
				BackButtonClick(BackButton);
			}
		}
	}
	
	void BackButtonClick(GameObject button){
		screenManager.PopStack(WindowKind.storeWindow);
		gameObject.SetActiveRecursively(false);
	}
	
	void ToolButtonsClick(GameObject button){
		int index = toolButtons.IndexOf(button);
		if(!moneyAction.addCoin(-PriceDefine.toolPrices[index])){
			screenManager.addWinStatk(WindowKind.moneyWindow);
			MoneyPanel.SetActiveRecursively(true);
			return;
		}
		if(index % 3 == 0){
			moneyAction.addFixTool(PriceDefine.toolNums[index]);
		}
		else if(index % 3 == 1){
			moneyAction.addUpgradeTool(PriceDefine.toolNums[index]);
		}
		else{
			moneyAction.addBloodTool(PriceDefine.toolNums[index]);
		}
		FlurryManager.StoreToolLogEvent(index);
	}
	
	void VipButtonsClick(GameObject button){
		billing(6 + vipButtons.IndexOf(button));
	}
	
	/// <summary>
	/// Gives the card's gift: coins, then repair, upgrade and blood tools, as the bag tables.
	/// </summary>
	void VipGiftButtonsClick(GameObject button){
		int index = vipGiftButtons.IndexOf(button);
		Settings.isVipCardGiftRecieved[index] = false;
		moneyAction.addCoin(vipNums[index][0], button.transform.position, 50, true);
		moneyAction.addFixTool(vipNums[index][1]);
		moneyAction.addUpgradeTool(vipNums[index][2]);
		moneyAction.addBloodTool(vipNums[index][3]);
		flushVipGiftButtons();
	}
	
	void BagButtonsClick(GameObject button){
		int index = bagButtons.IndexOf(button);
		billing(9 + index);
		// Keeps the coin label at the expected total until the coins fly in.
		moneyAction.savePreCoinCnt(bagNums[index][0] + preCoin);
	}
	
	void billing(int id){
		preCoin = Settings.getCointCnt();
		Platform.Instance.Billing(id);
	}
}
