/*
 * Ranks the device into a tier once, from screen width and memory sizes, and then sets the Unity
 * quality level and the physics step from that tier. The static helpers compare against the tier,
 * and lower numbers mean weaker devices.
 */
using UnityEngine;

public class MobileLayer : MonoBehaviour {

	public const int NO_USE_MOBILE = -1;
	public const int SMALL_MOBILE = 0;
	public const int COMMON_MOBILE = 1;
	public const int GOOD_MOBILE = 2;
	public const int BEST_MOBILE = 3;
	public static bool isInit = false;
	
	public static int layer = BEST_MOBILE;
	
	public static void init()
	{
		if(isInit) return;
		
		isInit = true;
		
		// The checks run in order and the first match wins. Example: a width of 400 gives
		// SMALL_MOBILE; a width of 720 with 2048 MB system memory and 128 MB graphics memory gives
		// BEST_MOBILE.
		if(Screen.width <= 350)
		{
		    layer = NO_USE_MOBILE;
		}
		else if(Screen.width <= 480 || SystemInfo.systemMemorySize < 512)
		{
		   layer = SMALL_MOBILE;
		}
		else if(SystemInfo.systemMemorySize <= 350 || SystemInfo.graphicsMemorySize <= 64)
		{
		   layer = COMMON_MOBILE;
		}
		else if(SystemInfo.systemMemorySize >= 850 && SystemInfo.graphicsMemorySize >= 110)
		{
		    layer = BEST_MOBILE;
		}
		else
		{
		    layer = GOOD_MOBILE;
		}
		
		if(layer == BEST_MOBILE && Application.platform == RuntimePlatform.WindowsEditor)
		{
		    QualitySettings.SetQualityLevel(2);
		}
		else if(Application.platform != RuntimePlatform.WindowsEditor && Settings.isTestModel)
		{
		    QualitySettings.SetQualityLevel(4);
		}
		else if(QualitySettings.GetQualityLevel() != 0)
		{
		    QualitySettings.SetQualityLevel(0);
		}
		
		// 0.040 s is 25 physics steps per second and 0.030 s is about 33. BEST_MOBILE keeps the
		// project's own step.
		if(isSamllPhone())
		{
		    Time.fixedDeltaTime = 0.040f;
		}
		else if(isNormalPhone())
		{
		    Time.fixedDeltaTime = 0.030f;
		}
		
		
		print("Screen.width: " + Screen.width + ":" + Screen.height + " size:" + SystemInfo.systemMemorySize + "layer: " + layer);
	}

    public static bool isCommonPhone()
    {
        return layer <= COMMON_MOBILE;
    }
    
    public static bool isNormalPhone()
    {
        return layer <= GOOD_MOBILE;
    }

	/// <summary>
	/// Runs init first so the tier has been measured before it is read.
	/// </summary>
	public static bool isInitSamllPhone()
	{
       init();		
	   return isSamllPhone();
	}

	public static bool isSamllPhone()
	{
	    return layer <= SMALL_MOBILE;
	}

    public static bool checkBulletCastEveryFrame()
    {
        return isNormalPhone();
    }

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
