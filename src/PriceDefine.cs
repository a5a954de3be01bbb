/*
 * Static price and reward tables for coins, tools, bags, VIP offers, the daily bonus, the hot sale
 * and task texts. Parallel arrays are matched by index, so an entry added to one array of a pair
 * must be added to the other.
 */
using UnityEngine;

public class PriceDefine
{
	//coingData
	public static int[] MoneyValues = new int[]{5000, 13000, 30000, 65000, 170000, 350000};
	//wrenchAndBloodBottleData
	public static int[] toolNums = new int[]{5, 5, 5, 50, 50, 50};
	/// <summary>
	/// Six prices, one per entry of toolNums.
	/// </summary>
	public static int[] toolPrices = new int[]{5000, 2000, 5000, 40000, 16000, 40000};
	//bagData
	public static int[] bag1Nums = new int[]{20000, 20, 10, 20};
	public static int bag1CarId = 7;
	public static int[] bag2Nums = new int[]{20000, 20, 10, 20};
	public static int bag2CarId = 3;
	public static int[] bag3Nums = new int[]{20000, 20, 10, 20};
	public static int bag3CarId = 10;
	/// <summary>
	/// Three prices, one for each bag set above.
	/// </summary>
	public static int[] bagPrices = new int[]{1999, 1999, 1999};
	//vipInfoData
	public static int[] vip1Nums = new int[]{10000, 3, 3, 3};
	public static int[] vip2Nums = new int[]{20000, 3, 3, 3};
	public static int[] vip3Nums = new int[]{40000, 3, 3, 3};
	/// <summary>
	/// vipPrices and vipDayLast hold three entries each, one per vip set above.
	/// </summary>
	public static int[] vipPrices = new int[]{999, 1499, 4999};
	public static int[] vipDayLast = new int[]{3, 7, 1000000000};
	//DailyBonusCarInfoData
	public static int[] dailyNums = new int[]{500, 3000, 1000, 1500, 1500, 2000, 3000};
	public static int[] dailyNums2 = new int[]{500, 700, 900, 1200, 1500, 2000, 2000};
	public static int dailyHasCarGaveMoneyCnt = 3000;
	public static int dailyBonusCarIndex = 9;
	//Medal
	public static int[] LevelMedalNeed = new int[4];
	public static int hotSaleMoneyNum = 20000;
	public static int hotSaleCarID = 9;
	public static int hotSalePrePrice = 1999;
	public static int hotSalePrice = 499;
	
	public static int  CollectScale = 10;
	public static int DestroyCarScale = 10;
	public static int RacingMaxSpeedTimeScale = 5;
	
	/// <summary>
	/// Seven task texts in the same order as TaskShowString. A task index picks the same row in
	/// both arrays, so they must keep the same length and order.
	/// </summary>
	public static string[] TaskString = new string[] 
	{ 
	    "Arrest [ ] Criminal Cars",
	    "Crash [ ] Police Cars",
        "Collect [ ] Badges",
        "Destroy [ ] Flagpoles",
        "Win [ ] Place",
	    "Speed Reach [ ] KPH",
        "Remaining [ ]% Blood"
    };
    
    public static string[] TaskShowString = new string[] 
	{ 
	    "Arrest Cars : [ ]",
	    "Crash Cars : [ ]",
        "Collect Badges : [ ]",
        "Destroy Flags : [ ]",
        "Win [ ] Place",
	    "Speed Reach [ ] KPH",
        "Left Blood : [ ]%"
    };
}
