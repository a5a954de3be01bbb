using UnityEngine;

/// <summary>
/// Daily bonus window: shows the reward of the bonus day and gives it once per net day.
/// </summary>
public class DailyBonusManager : MonoBehaviour {
	public GameObject getButton;
	public UILabel dayLabel;
	public UILabel rewardLabel;
	public UISprite carSign;
	public UIScreenManager screenManager;
	
	int day;
	int reward;
	bool isCarDay;
	
	void Awake(){
		UIEventListener.Get(getButton).onClick = GetButtonClick;
	}
	
	void OnEnable(){
		// curBonusDay counts the days claimed; once today's is taken the window shows that day.
		day = Settings.isDailyBonusGetted ? Settings.curBonusDay - 1 : Settings.curBonusDay;
		// The first week follows dailyNums and ends with the bonus car (its coins once owned);
		// later weeks repeat dailyNums2.
		reward = day < 7 ? PriceDefine.dailyNums[day] : PriceDefine.dailyNums2[day % 7];
		isCarDay = day == 6 && !Settings.isGotCar(PriceDefine.dailyBonusCarIndex);
		if(day == 6 && !isCarDay){
			reward = PriceDefine.dailyHasCarGaveMoneyCnt;
		}
		dayLabel.text = "Day " + (day + 1);
		// The car's day names the car; every other day shows its coins.
		rewardLabel.text = isCarDay ? AttributionInfo.carAttributions[PriceDefine.dailyBonusCarIndex].name : reward + "";
		carSign.enabled = isCarDay;
	}
	
	void GetButtonClick(GameObject button){
		if(Settings.getDailyBonusGot()){
			if(isCarDay){
				Settings.addCar(PriceDefine.dailyBonusCarIndex);
			}
			else{
				Settings.addCoinCnt(reward);
			}
			FlurryManager.ExtraDailyRewardLogEvent(day);
		}
		screenManager.PopStack(WindowKind.dailyWindow);
		gameObject.SetActiveRecursively(false);
	}
}
