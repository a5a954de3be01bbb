/*
 * Keeps a sale deadline, a sale purchase count and a coin total in static fields backed by
 * PlayerPrefs. The values load lazily through init on first access from any getter or setter. A
 * first launch, or a stored deadline that fails to parse, sets the deadline two days ahead and
 * writes it back.
 */
using UnityEngine;

public class DoodlePreferences
{

	/// <summary>
	/// DateTime ticks are 100 ns, so 10,000,000 ticks make one second and DAY is one day in ticks.
	/// </summary>
	public const long DAY = 10000000L * 60L * 60L * 24L;
	private static bool initiliazed = false ;
	public static bool isFirstOpen = false ;
	private static long timeOnSale;
	private static int OnSaleBuyCount;
	private static int userCoins = 0;
    //return seconds
	public static long GetTimeOnSaleLeft ()
	{		
		// The result is negative once the deadline has passed; e.g. 90,000,000 ticks left gives 9
		// seconds.
		return (timeOnSale - System.DateTime.Now.Ticks) / 10000000;
	}
	
	public static void init ()
	{
		if (initiliazed) {
			return;
		}		
		initiliazed = true;

		// firstOpen defaults to 1 when absent, so a fresh install counts as a first open until 0
		// is written below.
		isFirstOpen = PlayerPrefs.GetInt ("firstOpen", 1) == 1;
		if (isFirstOpen) {
			timeOnSale = System.DateTime.Now.Ticks + DAY * 2;
			PlayerPrefs.SetString ("timeOnSale", timeOnSale.ToString ());                
			PlayerPrefs.SetInt ("firstOpen", 0);
		} else {
            try
            {
                timeOnSale = long.Parse(PlayerPrefs.GetString("timeOnSale"));
            }
            catch (System.Exception e)
            {
                Debug.Log(e.StackTrace);
                timeOnSale = System.DateTime.Now.Ticks + DAY * 2;
                PlayerPrefs.SetString("timeOnSale", timeOnSale.ToString());
            }
		}
		OnSaleBuyCount = PlayerPrefs.GetInt ("OnSaleBuyCount", 0);
		userCoins = PlayerPrefs.GetInt ("UserCoins", 0);
	}
	
	public static int GetOnSaleBuyCount ()
	{
		if (!initiliazed) {
			init ();
		}
		return OnSaleBuyCount;
	}
	
	public static void SetOnSaleBuyCount (int count)
	{
		if (!initiliazed) {
			init ();
		}
		OnSaleBuyCount = count;
		PlayerPrefs.SetInt ("OnSaleBuyCount", OnSaleBuyCount);
	}
	
	public static void AddCoins (int coins)
	{
		if (!initiliazed) {
			init ();
		}
		userCoins += coins;		
		PlayerPrefs.SetInt ("UserCoins", userCoins);
	}
	
	public static int GetUserCoins ()
	{
		if (!initiliazed) {
			init ();
		}
		return userCoins;
	}
	
	public static void SaveCoins ()
	{
		if (!initiliazed) {
			init ();
		}
		PlayerPrefs.SetInt ("UserCoins", userCoins);
	}
}
