/// <summary>
/// Sends analytics events through Platform.Instance.FlurryLogEventMap. Each call passes a category,
/// an event name and a value string, all built from private static names. Mission, achievement and
/// weapon-unlock methods turn zero-based indexes into one-based labels, so index 2 becomes
/// "Level3". Store and weapon-upgrade methods pass the index unchanged. Cars are named by getName,
/// which splits the id range into police, sport and private blocks.
/// </summary>
public class FlurryManager
{
    //store
    private static string STORE = "store";
    private static string tools_buy = "tools_buy";
    private static string vip_buy = "vip_buy";
    private static string bag_buy = "bag_buy";
    private static string money_buy = "money_buy";
    private static string limittime_buy = "limittime_buy";

    //garage
    private static string GARAGE = "garage";
    private static string car_unchain = "car_unchain";
    private static string weapon_unchain = "weapon_unchain";
    private static string car_repair = "car_repair";
    private static string car_upgrade = "car_upgrade";
    private static string weapon_upgrade = "weapon_upgrade";

    //mission
    private static string MISSION = "mission";
    private static string mission_enter = "mission_enter";
    private static string mission_win = "mission_win";
    private static string mission_lose = "mission_lose";
    /// <summary>
    /// The star count is appended to this prefix, as in "mission_task_3".
    /// </summary>
    private static string mission_task = "mission_task_";

    //achivement
    private static string ACHIEVEMENT = "achievement";
    /// <summary>
    /// Combined with the one-based index and the max value, as in "ach_1/5".
    /// </summary>
    private static string achieveHead = "ach_";

    //extra
    private static string EXTRA = "extra";
    private static string moregameclick = "moregameclick";
    private static string dailyrewards = "dailyrewards";
    private static string guideclick = "guideclick"; 

    private static string MISSIONNEW = "missionnew";
    private static string new_enter = "new_enter";
    private static string new_win = "new_win";
    private static string new_lose = "new_lose";
    private static string new_task = "new_task_";

    public static void StoreToolLogEvent(int index)
    {
        // The index is sent as given, without the +1 used for level labels.
        Platform.Instance.FlurryLogEventMap(STORE, tools_buy, index + "");
    }
    public static void StoreVipLogEvent(int index)
    {
        Platform.Instance.FlurryLogEventMap(STORE, vip_buy, index + "");
    }
    public static void StoreBagLogEvent(int index)
    {
        Platform.Instance.FlurryLogEventMap(STORE, bag_buy, index + "");
    }
    public static void StoreMoneyLogEvent(int index)
    {
        Platform.Instance.FlurryLogEventMap(STORE, money_buy, index + "");
    }
    public static void StoreLimitTimeLogEvent()
    {
        Platform.Instance.FlurryLogEventMap(STORE, limittime_buy, "Value"); 
    }

    
    /// <summary>
    /// Ids below POLICECARNUM give "PoliceCar1" upward, so id 0 becomes "PoliceCar1". An id equal
    /// to POLICECARNUM gives "SportCar1", and the id right after the sport block gives
    /// "PrivateCar1". A negative id falls in the first branch, so -1 becomes "PoliceCar0".
    /// </summary>
    private static string getName(int CarId)
    {
        string name;
        if (CarId < GlobalDefine.POLICECARNUM)
        {
            name = "PoliceCar" + (CarId + 1);
        }
        else if (CarId < GlobalDefine.POLICECARNUM + GlobalDefine.SPORTCARNUM)
        {
            name = "SportCar" + (CarId -GlobalDefine.POLICECARNUM + 1);
        }
        else
        {
            name = "PrivateCar" + (CarId - (GlobalDefine.POLICECARNUM + GlobalDefine.SPORTCARNUM) + 1);
        }
        return name; 
    }

    public static void GarageCar_unchainLogEvent(int index)
    {
        Platform.Instance.FlurryLogEventMap(GARAGE, car_unchain, getName(index));
    }
    public static void GarageWeapon_unchainLogEvent(int index)
    {
        // Weapon unlock sends index + 1, while weapon upgrade below sends the raw index.
        Platform.Instance.FlurryLogEventMap(GARAGE, weapon_unchain, (index + 1) + ""); 
    }
    public static void GarageCar_repairLogEvent(int index)
    {
        Platform.Instance.FlurryLogEventMap(GARAGE, car_repair, getName(index));
    }
    public static void GarageCar_upgradeLogEvent(int index)
    {
        Platform.Instance.FlurryLogEventMap(GARAGE, car_upgrade, getName(index));
    }
    public static void GarageWeapon_upgradeLogEvent(int index)
    {
        Platform.Instance.FlurryLogEventMap(GARAGE, weapon_upgrade, index + "");
    }


    public static void MissionEnterLogEvent(int index)
    {
        Platform.Instance.FlurryLogEventMap(MISSION, mission_enter, "Level" + (index + 1));
    }
    public static void MissionWinLogEvent(int index)
    {
        Platform.Instance.FlurryLogEventMap(MISSION, mission_win, "Level" + (index + 1));
    }
    public static void MissionLoseLogEvent(int index)
    {
        Platform.Instance.FlurryLogEventMap(MISSION, mission_lose, "Level" + (index + 1));
    }
    public static void MissionTaskLogEvent(int starCnt, int index)
    {
        Platform.Instance.FlurryLogEventMap(MISSION, mission_task+starCnt, "Level" + (index + 1));
    }


    public static void AchievementLogEvent(int index, int value, int maxValue)
    {
        // The event name carries the achievement and its max value, and the value carries the
        // stars. Index 0, value 2 and max 5 send "ach_1/5" with "Star2".
        Platform.Instance.FlurryLogEventMap(ACHIEVEMENT, achieveHead + (index+1) + "/" + maxValue, "Star" + value);
    }


    public static void ExtraMoreGameLogEvent()
    {
        Platform.Instance.FlurryLogEventMap(EXTRA, moregameclick, "Value");
    }
    public static void ExtraDailyRewardLogEvent(int index)
    {
        // Indexes 0 to 7 send "dailyrewards_1" through "dailyrewards_8", and anything above 7
        // sends "Others". A negative index gives labels such as "dailyrewards_0".
        if (index > 7)
        {
            Platform.Instance.FlurryLogEventMap(EXTRA, dailyrewards, "Others");
        }
        else
        {
            Platform.Instance.FlurryLogEventMap(EXTRA, dailyrewards, "dailyrewards_" + (index+1));
        }
        
    }
    public static void ExtraGuideClickLogEvent()
    {
        Platform.Instance.FlurryLogEventMap(EXTRA, guideclick, "Value");
        
    }

    /// <summary>
    /// These four methods mirror the mission methods but log under the "missionnew" category with
    /// the new_ event names.
    /// </summary>
    public static void FirstEnterLogEvent(int index)
    {
        Platform.Instance.FlurryLogEventMap(MISSIONNEW, new_enter, "Level" + (index + 1));
    }
    public static void FirstWinLogEvent(int index)
    {
        Platform.Instance.FlurryLogEventMap(MISSIONNEW, new_win, "Level" + (index + 1));
    }
    public static void FirstLoseLogEvent(int index)
    {
        Platform.Instance.FlurryLogEventMap(MISSIONNEW, new_lose, "Level" + (index + 1));
    }
    public static void FirstTaskLogEvent(int starCnt, int index)
    {
        Platform.Instance.FlurryLogEventMap(MISSIONNEW, new_task + starCnt, "Level" + (index + 1));
    }
}
