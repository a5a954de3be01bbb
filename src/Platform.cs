/*
 * Bridges the game to an Android host activity. A persistent singleton fetches the current
 * activity through UnityPlayer in non-debug builds and forwards billing, ad, analytics,
 * notification, toast and share calls to it. When no activity exists, those calls do nothing and
 * getters return defaults. The host calls public methods such as OnPurchaseSuccess by name,
 * turning a SKU into coins, VIP cards, gift bags or a limited-time bundle. Quitting saves settings
 * and releases several managers.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public delegate void OnPurcasePackageSuccess(string skuId);
public delegate void OnFullSCreenExitClosedListener();

public class Platform : MonoBehaviour
{


    private static OnPurcasePackageSuccess onPurcasePackageSuccess;
    private static OnFullSCreenExitClosedListener onFullSCreenExitClosed;
    static Platform _instance;

    /// <summary>
    /// Static, so the handle outlives this component and is fetched once; it stays null in debug
    /// builds, which turns every forwarding call into a no-op.
    /// </summary>
    public static AndroidJavaClass jc = null;
    public static AndroidJavaObject currentActivity = null;

    /// <summary>
    /// Index order matters: OnPurchaseSuccess treats 0 to 5 as coin packs, 6 to 8 as VIP cards, 9
    /// to 11 as bags and 12 as the limited sale.
    /// </summary>
    public static string[] coinSkus = new string[] {
		"coin_199",
		"coin_499",					
		"coin_999",
		"coin_1999",
		"coin_4999",
		"coin_9999",	
		"vip_card_999",
		"vip_card_1999",
		"vip_card_4999",
		"bag_one_199",
		"bag_two_199",
		"bag_three_199",
        "hot_sail_499"
	};

    /// <summary>
    /// Parallel to coinSkus by index, with 13 entries each.
    /// </summary>
    public static bool[] adsFree = new bool[] {
		false,
		true,
		true,
		true,
		true,
		true,
		true,
		true,
		true,
		true,
		true,
		true,
        false
	};

    public static void RegisterOnPurchaseListener(OnPurcasePackageSuccess listener)
    {
        // Delegates are combined, so registering the same listener twice makes it run twice per
        // purchase.
        onPurcasePackageSuccess += listener;
    }

    public static void RegisterFullScreenExitClosedListener(OnFullSCreenExitClosedListener action
        )
    {
        // Assigns rather than adds, so only the most recent listener is kept.
        onFullSCreenExitClosed = action;
    }

    /// <summary>
    /// Called by name from the Android side; the registered listeners run before the SKU is
    /// granted.
    /// </summary>
    public void OnPurchaseSuccess(string skuId)
    {
        Debug.Log("on purchase success: " + skuId);
        // A null SKU returns before any listener runs.
        if (skuId == null)
        {
            return;
        }

        // invoke dynamic register listener
        if (onPurcasePackageSuccess != null)
        {
            onPurcasePackageSuccess(skuId);
        }

        // Matches by exact string; an unknown SKU grants nothing, and break stops at the first
        // match.
        for (int i = 0; i < coinSkus.Length; i++)
        {
            if (skuId.Equals(coinSkus[i]))
            {
                if (i < 6)
                {
                    // E.g. coin_999 is index 2 and grants PriceDefine.MoneyValues[2].
                    MoneyPanelManager.isBoughtId = i;
                    Settings.addCoinCnt(PriceDefine.MoneyValues[i]);
                    FlurryManager.StoreMoneyLogEvent(MoneyPanelManager.isBoughtId);
                }
                else if (i < 9)
                {
                    // Rebased to 0 to 2, e.g. vip_card_1999 at index 7 becomes VIP id 1, whose
                    // gift is then marked received.
                    ShopPanelManager.isBoughtVIPId = i - 6;
                    Settings.addVIPCard(ShopPanelManager.isBoughtVIPId);
                    Settings.isVipCardGiftRecieved[ShopPanelManager.isBoughtVIPId] = true;
                    FlurryManager.StoreVipLogEvent(ShopPanelManager.isBoughtVIPId);
                }
                else if (i < 12)
                {
                    // Rebased to 0 to 2 for the three bags.
                    ShopPanelManager.isBoughtBagId = i - 9;
                    int t = ShopPanelManager.isBoughtBagId;

                    Settings.addBagGift(t);
                    FlurryManager.StoreBagLogEvent(ShopPanelManager.isBoughtBagId);
                }
                else if (i == 12)
                {
                    HotSailScreenManager.isBought = true;

                    Settings.addCoinCnt(PriceDefine.hotSaleMoneyNum);
                    // The bundle car is added only if it isn't already owned; the coins are
                    // granted either way.
                    if (!Settings.getCarGradeInfo(PriceDefine.hotSaleCarID).isBought)
                    {
                        Settings.addCar(PriceDefine.hotSaleCarID);
                    }
                    FlurryManager.StoreLimitTimeLogEvent();
                }
                break;
            }
        }
    }

    /// <summary>
    /// Called from Android when the full-screen exit ad closes, and forwards to the single
    /// registered listener.
    /// </summary>
    public void HideFullScreenSmallFromAndroid()
    {
        Debug.Log("hide fullScreen small");
        if (onFullSCreenExitClosed != null)
        {
            onFullSCreenExitClosed();
        }
    }

    public static Platform Instance
    {
        get
        {
            // Lookup order is the cached instance, then any Platform in the scene, then a new
            // persistent GameObject; only the newly created one runs init here.
            if (_instance == null)
            {
                _instance = (Platform)FindObjectOfType(typeof(Platform));
                if (_instance == null)
                {
                    GameObject container = new GameObject("Platform");
                    DontDestroyOnLoad(container);
                    _instance = container.AddComponent<Platform>();
                    _instance.init();
                }
            }
            return _instance;
        }
    }

    /// <summary>
    /// Claims the singleton if unset; a second instance destroys its GameObject and skips setup.
    /// Otherwise it resolves the activity, creates billing and cancels pending notifications.
    /// </summary>
    public void init()
    {
        if (_instance == null)
        {
            //If I am the first instance, make me the Singleton
            _instance = this;
        }
        else if (_instance != this)
        {
            //If a Singleton already exists and you find
            //another reference in scene, destroy it!
            Debug.LogWarning("There is already an instance created (" + _instance.name + "). Destroying new one.");


            // Destroy is deferred to the end of the frame, so the return is what stops further
            // setup on this instance.
            Destroy(gameObject);
            return;
        }

        Debug.Log("Platform Awake========");
        Init();
        // Runs after Init so that billing sees the resolved activity.
        CreateBilling();

        setNotificationGameIn();
    }

    private void Init()
    {
        Debug.Log("**************Platform Unity Init:" + Debug.isDebugBuild);

        // Debug builds skip the Java bridge, leaving currentActivity null so later calls do
        // nothing and getters return their defaults.
        if (Debug.isDebugBuild)
        {
            currentActivity = null;
            return;
        }
        else
        {
            // Fetched only once; later calls reuse the static handle.
            if (currentActivity == null)
            {
                jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
            }
        }

        Debug.Log("**************Platform Unity InitX:" + currentActivity);
    }

    public void CreateBilling()
    {
        Debug.Log("Platform creteBilling");
        if (currentActivity != null)
        {
            currentActivity.Call("internalCreateBilling");
        }
    }

    public void Billing(int id)
    {
        Debug.Log("Platform Billing >_< id:[" + id + "]");
        if (currentActivity != null)
        {
            currentActivity.Call("internalBilling", id);
        }
    }

    public void ShowFeatureView()
    {
        if (currentActivity != null)
        {
            currentActivity.Call("internalShowFeatureView");
        }
    }

    public void HideFeatureView()
    {
        if (currentActivity != null)
        {
            currentActivity.Call("internalHideFeatureView");
        }
    }

    public bool IsFullScreenSmallReady()
    {
        Debug.Log("Platform IsFullScreenSmallReady >_<");
        if (currentActivity != null)
        {
            return currentActivity.Call<bool>("internalIsFulScreenSmallReady");
        }
        else
        {
            return false;
        }

    }

    public bool IsFullScreenSmallShowing()
    {
        Debug.Log("Platform IsFullScreenSmallShowing >_<");
        if (currentActivity != null)
        {
            return currentActivity.Call<bool>("internalIsFullScreenSmallShowing");
        }
        else
        {
            return false;
        }

    }

    public void ShowFullScreenExitSmall()
    {
        Debug.Log("Platform ShowFullScreenExitSmall >_<");
        if (currentActivity != null)
        {
            currentActivity.Call("internalShowFullScreenExitSmall");
        }
    }

    public void ShowFullScreenSmall()
    {
        Debug.Log("Platform ShowFullScreenSmall >_<");
        if (currentActivity != null)
        {
            currentActivity.Call("internalShowFullScreenSmall");
        }
    }

    public void HideFullScreenSmall()
    {
        if (currentActivity != null)
        {
            currentActivity.Call("internalHideFullScreenSmall");
        }
    }

    public bool IsAdsFree()
    {
        Debug.Log("Platform IsAdsFree >_<" + currentActivity);
        if (currentActivity != null)
        {
            return currentActivity.Call<bool>("internalIsAdsFree");
        }
        return false;
    }

    /// <summary>
    /// Always passes true; nothing in this class clears the flag.
    /// </summary>
    public void SetAdsFree()
    {
        Debug.Log("Platform SetAdsFree >_<" + currentActivity);
        if (currentActivity != null)
        {
            currentActivity.Call("setAdsFree", true);
        }
    }

    public long GetTimeLeft()
    {
        if (currentActivity != null)
        {
            return currentActivity.Call<long>("internalGetTimeLeft");
        }
        else
        {
            // -1 signals that no activity exists, as in the other long and int getters except
            // getOffLineTime.
            return -1;
        }
    }

    public void HideFakeLoading()
    {
        Debug.Log("Platform HideFaceLoading >_<" + currentActivity);
        if (currentActivity != null)
        {
            currentActivity.Call("internalHideFakeLoading");
        }
    }

    public long GetServerTime()
    {
        Debug.Log("Platform GetServerTime >_<");
        if (currentActivity != null)
        {
            return currentActivity.Call<long>("internalGetServerTime");
        }
        else
        {
            return -1;
        }
    }

    public void ShowMoreGames()
    {
        Debug.Log("Platform ShowMoreGames >_<");
        if (currentActivity != null)
        {
            currentActivity.Call("internalMoreGames");
        }
    }

    public void Rating()
    {
        Debug.Log("Platform Rating >_<");
        if (currentActivity != null)
        {
            currentActivity.Call("internalRating");
        }
    }

    public void FlurryLogEvent(string eventName)
    {
        if (currentActivity != null)
        {
            currentActivity.Call("flurryLogEvent", eventName);
        }
    }

    public void FlurryLogEventMap(string title, string name, string value)
    {
        if (currentActivity != null)
        {
            currentActivity.Call("flurryLogEventMap", title, name, value);
        }
    }

    public int GetBonusCount()
    {
        Debug.Log("Platform GetBonusCount >_<");
        if (currentActivity != null)
        {
            return currentActivity.Call<int>("internalGetBonusCount");
        }
        else
        {
            return -1;
        }
    }

    public void SetBonusCount()
    {
        Debug.Log("Platform SetBonusCount >_<");
        if (currentActivity != null)
        {
            currentActivity.Call("internalSetBonusCount");
        }
    }

    public string GetPhoneModel()
    {
        if (currentActivity != null)
        {
            return currentActivity.Call<string>("getModel");
        }
        else
        {
            return "";
        }
    }

    //integrate share extra Data
    public void ShareImage(string imagePath, string text, int extraData)
    {
        if (currentActivity != null)
        {
            currentActivity.Call("shareImage", imagePath, text, extraData);
        }
    }

    public void ToastLong(string toastString)
    {
        if (currentActivity != null)
        {
            currentActivity.Call("showToastLong", toastString);
        }
    }

    public void ToastShort(string toastString)
    {
        if (currentActivity != null)
        {
            currentActivity.Call("showToastShort", toastString);
        }
    }

    public void OnStop()
    {
        if (currentActivity != null)
        {
            currentActivity.Call("internalOnStop");
        }
    }

    public long GetNetTime()
    {
        if (currentActivity != null)
        {
            return currentActivity.Call<long>("internalGetNetTime");
        }
        else
        {
            return -1;
        }
    }

    public long getOffLineTime()
    {
        if (currentActivity != null)
        {
            return currentActivity.Call<long>("internalGetOffLineTime");
        }
        else
        {
            // Returns 0 rather than -1 without an activity, so callers see no offline time.
            return 0;
        }
    }

    public void SetNotification(int id, long delay, string title, string message)
    {
        if (currentActivity != null)
        {
            // Delay is a long; callers in this class pass milliseconds.
            currentActivity.Call("internalSetNotification", id, delay, title, message);
        }
    }

    public void CancelNotification(int id)
    {
        if (currentActivity != null)
        {
            currentActivity.Call("internalCancelNotification", id);
        }
    }

    public bool GetIsMultiTouchSuport()
    {
        if (currentActivity != null)
        {
            return currentActivity.Call<bool>("internalGetIsMultiTouch");
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// A coroutine that must be started with StartCoroutine. Waiting for the end of the frame lets
    /// rendering finish before ReadPixels copies the whole screen into an RGB24 texture.
    /// </summary>
    public IEnumerator TakeScreenshot(System.Action onStart, System.Action<string> onFinish) // Take a shot at the end of the frame
    {
        if (onStart != null)
        {
            onStart();
        }

        yield return new WaitForEndOfFrame();
        ToastLong("Wait a moment, we are taking a photo..");

        // create the texture
        int width = Screen.width;
        int height = Screen.height;
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        tex.Apply();

        // encode and write the file
        byte[] screenshot = tex.EncodeToPNG();
        // The texture is destroyed once encoded; only the PNG bytes are kept.
        Destroy(tex);
        // The name is the current time as a Windows file time, so captures taken at different
        // moments get distinct files under persistentDataPath.
        string imagePath = Application.persistentDataPath + "/" + System.DateTime.Now.ToFileTime() + ".png";
        File.WriteAllBytes(imagePath, screenshot);

        if (onFinish != null)
        {
            onFinish(imagePath);
        }
    }

    /// <summary>
    /// These callbacks from Android only forward ad availability and reward state to VideoManager.
    /// </summary>
    public void ShowVideoADRewardGroup()
    {
        VideoManager.setVedioShowRewardGroup(true);
    }

    public void SetVideoAdsReady()
    {
        VideoManager.setVedioShowState(true);
    }

    public void setVideoAdsFailed()
    {
        VideoManager.setVedioShowState(false);
    }

    public void setVideoAdsNone()
    {
        VideoManager.setVideoAdsNone();
    }

    public void setVideoShow()
    {
        if (currentActivity != null)
        {
            currentActivity.Call("internalShowUnityAds");
        }
    }

    /// <summary>
    /// Persists upgrade timers and settings before disposing audio and UI helpers; clearing
    /// _instance lets a later Instance access build a fresh one.
    /// </summary>
    public void OnApplicationQuit()
    {
        Debug.Log("Platform OnApplicationQuit");
        UpGradeAndFixTimeManager.getInstance().Finished();
        Settings.SaveData();

        AudioManager.instance.Dispose();
        MoneyFlyAction.dispose();
        HintWindowManager.dispose();
        _instance = null;
    }
    /// <summary>
    /// Cancels ids 0 to 5 on entering the game, the same ids setNotificationGameOff schedules.
    /// </summary>
    private void setNotificationGameIn()
    {
        CancelNotification(2);
        CancelNotification(0);
        CancelNotification(1);
        CancelNotification(3);
        CancelNotification(4);
        CancelNotification(5);
    }

    public void setNotificationGameOff(int carLevelUpLeftTime, int weaponLevelUpLeftTime,int carFixLefTime)
    {
        // 259,200,000 ms is three days; ids 0 and 1 are scheduled whether or not
        // isNotificationOpen is set.
        SetNotification(1, 259200000 , "Police Car Chase", "Your vehicle is waiting for you! Let’s back to smash!");
		SetNotification(0, 0 , "Police Car Chase", "Your vehicle is waiting for you! Let’s back to smash!");
        if (Settings.isNotificationOpen)
        {
            // Left times are seconds, converted with a long multiply, e.g. 90 becomes 90,000 ms;
            // zero or negative skips that notification.
            if (carLevelUpLeftTime > 0)
            {
                SetNotification(2, carLevelUpLeftTime * 1000L, "Police Car Chase", "Your vehicle has been upgraded!");
            }

            if (weaponLevelUpLeftTime > 0)
            {
                SetNotification(3, weaponLevelUpLeftTime * 1000L, "Police Car Chase", "Your Weapon has been upgraded!");
            }

            if (carFixLefTime > 0)
            {
                SetNotification(4, carFixLefTime * 1000L, "Police Car Chase", "Your vehicle has been ready!");
            }

            if (Settings.isHasVipCanRecieve())
            {
                SetNotification(5, 0, "Police Car Chase", "Here are your private reward! Let's go for it!");
            }
        }
    }
}
