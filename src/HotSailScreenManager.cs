/*
 * Runs the hot-sale offer screen for one car: it fills the stat bars and prices, counts down the
 * remaining offer time, and handles buying and closing. A purchase sets the static isBought flag,
 * which Update polls to fly coins, show the car through showWindowManager and close the screen.
 * Screens are tracked on screenManager's window stack, hotsailWindow for the full screen and
 * hotSailLittleWindow for the small window, and the back handlers pop them in that order.
 * openWindow and closeWindow switch between the small window over the full screen (true) and the
 * small window alone (false).
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;

public class HotSailScreenManager : MonoBehaviour
{
    public UISprite BgBlack;

    public GameObject BackButton;

    public GameObject MoneyPanel;
    public GameObject MoneyButton;
    public List<UISprite> Attributions;
    public List<UILabel> atrributionInfo;
    public CarWeaponManager carManager;
    public GameObject MainScreen;

    public UILabel carLevel;

    public GameObject windowBackButton;
    public GameObject windowPanel;

    public List<UITweener> jumpAction;

    /// <summary>
    /// Static and public so it can be set from outside this instance; updateBoughtState reads it
    /// each frame and clears it before acting, so the reward plays once.
    /// </summary>
    public static bool isBought = false;
    public UIScreenManager screenManager;

    public UILabel moneyLabel;
    public UILabel prePriceLabel;
    public UILabel curPriceLabel;
    public UILabel priceLabel;
    public UILabel windowMoneyNumLabel;
    public UILabel windowPrePriceLabel;

    public GameObject windowBuyButton;
    public GameObject buyButton;
    public UILabel timeLabel;

    int leftTime;
    StringBuilder stringBuilder;
    MoneyActionManager moneyAction;
    UIMainScreenManager mainScreenManager;

    public GameObject downButtons;
    public GameObject midButtons;
    public List<UITweener> WindowCloseActions;
    public ShowWindowManager showWindowManager;

    UITweener[] tweenScales;

    float MaxProcessLenth;

    int preCoinCnt;
    void Awake()
    {
        UIEventListener.Get(MoneyButton).onClick = MoneyButtonClick;
        UIEventListener.Get(BackButton).onClick = BackButtonClick;
        UIEventListener.Get(windowBackButton).onClick = WindowBackButtonClick;
        UIEventListener.Get(buyButton).onClick = BuyButtonClick;
        UIEventListener.Get(windowBuyButton).onClick = BuyButtonClick;
        tweenScales = windowPanel.GetComponents<UITweener>();

        moneyAction = new MoneyActionManager(moneyLabel);
        stringBuilder = new StringBuilder();
        mainScreenManager = MainScreen.GetComponent<UIMainScreenManager>();
        initLabels();

        // The full bar length is read here, before OnEnable calls changeToCar and resizes
        // Attributions[0]; read later, the scale would shrink with every opening.
        MaxProcessLenth = Attributions[0].width;
    }
    void OnEnable()
    {
        changeToCar(PriceDefine.hotSaleCarID);
        initAction();
        moneyAction.init();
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
        updateLeftTimeLabel();

        updateBoughtState();
    }
    void updateBoughtState()
    {
        if (isBought)
        {
            isBought = false;
            // Coins fly from the money label itself with a spread of 20, counting on from
            // preCoinCnt saved when the buy button was clicked.
            moneyAction.addCoin(moneyLabel.transform.position, 20, preCoinCnt);
            showWindowManager.ShowItem(PriceDefine.hotSaleCarID);
            BackButtonClick(BackButton);
        }
    }
    void initLabels()
    {
        // Prices are divided by 100 for display with two decimals: a value of 199 shows as
        // "$1.99".
        prePriceLabel.text = "$" + (PriceDefine.hotSalePrePrice / 100.0f).ToString("f2");
        curPriceLabel.text = "$ " + (PriceDefine.hotSalePrice / 100.0f).ToString("f2");

        windowPrePriceLabel.text = "$" + (PriceDefine.hotSalePrePrice / 100.0f).ToString("f2");
        priceLabel.text = "$ " + (PriceDefine.hotSalePrice / 100.0f).ToString("f2");

        windowMoneyNumLabel.text = PriceDefine.hotSaleMoneyNum + "";
    }
    public void openWindow(bool allPart)
    {
        if (allPart)
        {
            // With true the small window opens over the full screen, so the lower and middle
            // button groups are hidden and their close tweens stopped; with false it opens alone
            // over the black background.
            downButtons.SetActiveRecursively(false);
            midButtons.SetActiveRecursively(false);

            for (int i = 0, imax = WindowCloseActions.Count; i < imax; ++i)
            {
                WindowCloseActions[i].enabled = false;
            }
        }
        else
        {
            windowPanel.SetActiveRecursively(true);
            BgBlack.gameObject.active = true;
            BgBlack.enabled = true;
            gameObject.active = true;
        }

        // The scale tweens on windowPanel replay from the start in both cases.
        for (int i = 0; i < tweenScales.Length; ++i)
        {
            tweenScales[i].ResetToBeginning();
            tweenScales[i].enabled = true;
        }
    }
    void closeWindow(bool allPart)
    {
        if (allPart)
        {
            // Restores the button groups and replays their close tweens; the false case
            // deactivates the whole object instead.
            downButtons.SetActiveRecursively(true);
            midButtons.SetActiveRecursively(true);
            for (int i = 0, imax = WindowCloseActions.Count; i < imax; ++i)
            {
                WindowCloseActions[i].ResetToBeginning();
                WindowCloseActions[i].enabled = true;
            }
        }
        else
        {
            gameObject.active = false;
        }
        BgBlack.enabled = false;
        windowPanel.SetActiveRecursively(false);
        for (int i = 0; i < tweenScales.Length; ++i)
        {
            tweenScales[i].enabled = false;
        }
    }
    public void init()
    {
        openWindow(true);
    }
    void updateTouchBack()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            WindowKind tempWinKind = screenManager.winStackPeek();
            // Escape closes the small window first when it is on top, otherwise the full screen,
            // and does nothing while the manager is locked.
            if (tempWinKind == WindowKind.hotSailLittleWindow && !screenManager.getIsLocked())
            {
                WindowBackButtonClick(windowBackButton);
            }
            else if (tempWinKind == WindowKind.hotsailWindow && !screenManager.getIsLocked())
            {
                BackButtonClick(BackButton);
            }
        }
    }
    void updateLeftTimeLabel()
    {
        // Remaining seconds are the offer end time minus the online time from Settings; the label
        // is rebuilt only when the value changes.
        int tempTime = Settings.hoteSailLeftTime - Settings.onLineTime;
        if (leftTime != tempTime)
        {
            leftTime = tempTime;
            getTimeFormat(leftTime);
            timeLabel.text = stringBuilder.ToString();
        }
        // Once the time runs out the screen closes itself; the object is then inactive, so Update
        // stops and the close runs once.
        if (leftTime < 0)
        {
            BackButtonClick(BackButton);
        }
    }

    void getTimeFormat(int time)
    {
        int tempTime = time;
        int currentTime = 0;

        // One StringBuilder is reused by resetting its length, so no new builder is made for each
        // new second.
        stringBuilder.Length = 0;
        stringBuilder.Append("Time   :   ");

        // Worked example: 3725 seconds gives hours 1 as "01", the remainder 125 gives minutes 2 as
        // ":02" and seconds 5 as ":05", so "Time   :   01:02:05".
        currentTime = tempTime / 60 / 60;
        if (currentTime < 10)
        {
            stringBuilder.Append("0");
        }
        stringBuilder.Append(currentTime);

        tempTime = tempTime % 3600;
        currentTime = tempTime / 60;
        if (currentTime < 10)
        {
            stringBuilder.Append(":0");
        }
        else
        {
            stringBuilder.Append(":");
        }
        stringBuilder.Append(currentTime);

        currentTime = tempTime % 60;
        if (currentTime < 10)
        {
            stringBuilder.Append(":0");
        }
        else
        {
            stringBuilder.Append(":");
        }
        stringBuilder.Append(currentTime);
    }

    bool changeToCar(int index)
    {
        // The car is switched only when its info exists, so an unknown id leaves the previous car
        // shown.
        if (!initCarInfo(index))
        {
            return false;
        }
        carManager.changeToCar(index);
        return true;
    }
    void initAction()
    {
        for (int i = 0, imax = jumpAction.Count; i < imax; ++i)
        {
            jumpAction[i].enabled = true;
            jumpAction[i].ResetToBeginning();
        }
    }

    bool initCarInfo(int currentShowCarId)
    {
        CarInfo info = GameData.getCarInfo(currentShowCarId);
        if (info == null)
        {
            Debug.LogError("no such currentShowCarKind!");
            return false;
        }

        CarAttribution attri = AttributionInfo.carAttributions[currentShowCarId];
        CarAttribution maxAttri = GameData.getmaxCarAttribution();

        // Bars 0 to 3 come from the AttributionInfo entry and bars 4 to 7 from the CarInfo, each
        // as a share of the max attribute; with a full length of 200, speed 30 against a max of 60
        // gives width 100.
        Attributions[0].width = (int)(attri.maxSpeed / maxAttri.maxSpeed * MaxProcessLenth);
        Attributions[4].width = (int)(info.speed / maxAttri.maxSpeed * MaxProcessLenth);

        atrributionInfo[0].text = info.speed.ToString("f0") + "m/s";


        // Acceleration time is inverted (max over value) because a shorter time scores higher: a
        // time equal to maxAcTime gives the full length and longer times give shorter bars.
        Attributions[1].width = (int)(maxAttri.maxAcTime / attri.maxAcTime * MaxProcessLenth);
        Attributions[5].width = (int)(maxAttri.maxAcTime / info.AcTime * MaxProcessLenth);

        atrributionInfo[1].text = info.AcTime.ToString("f1") + "s";

        
        Attributions[2].width = (int)(attri.maxHP / maxAttri.maxHP * MaxProcessLenth);
        Attributions[6].width = (int)(info.HP / maxAttri.maxHP * MaxProcessLenth);

        atrributionInfo[2].text = ((int)info.HP) + "";


        Attributions[3].width = (int)(attri.maxAtkDamage / maxAttri.maxAtkDamage * MaxProcessLenth);
        Attributions[7].width = (int)(info.AtkDamage / maxAttri.maxAtkDamage * MaxProcessLenth);

        atrributionInfo[3].text = info.AtkDamage.ToString("f1");

        carLevel.text = attri.carLevel.ToString();
        return true;
    }
    void gotoMoneyPanel()
    {
        screenManager.addWinStatk(WindowKind.moneyWindow);
        MoneyPanel.SetActiveRecursively(true);

    }
    void BackButtonClick(GameObject button)
    {
        // The small window may still sit above the full screen on the stack, so it is popped first
        // to keep the stack order.
        if (screenManager.winStackPeek() == WindowKind.hotSailLittleWindow)
        {
            screenManager.PopStack(WindowKind.hotSailLittleWindow);
        }
        screenManager.PopStack(WindowKind.hotsailWindow);

        gameObject.SetActiveRecursively(false);
        MainScreen.SetActiveRecursively(true);
        mainScreenManager.Init();
    }
    void MoneyButtonClick(GameObject button)
    {
        gotoMoneyPanel();
    }
    void BuyButtonClick(GameObject button)
    {
        // In test mode the coins and the car are granted at once and isBought is set directly;
        // otherwise Platform.Instance.Billing starts a purchase and only the coin count is saved
        // here.
        if (Settings.isTestModel)
        {
            preCoinCnt = Settings.getCointCnt();
            isBought = true;
            Settings.addCoinCnt(PriceDefine.hotSaleMoneyNum); 
            // The car is added only when not already owned, so a repeat purchase grants coins
            // alone.
            if (!Settings.getCarGradeInfo(PriceDefine.hotSaleCarID).isBought)
            {
                Settings.addCar(PriceDefine.hotSaleCarID);
            }
        }
        else
        {
            Platform.Instance.Billing(12);
            preCoinCnt = Settings.getCointCnt();
        }
        // The expected coin total after the purchase is handed to moneyAction in both modes.
        moneyAction.savePreCoinCnt(PriceDefine.hotSaleMoneyNum + preCoinCnt);
    }
    void WindowBackButtonClick(GameObject button)
    {
        screenManager.PopStack(WindowKind.hotSailLittleWindow);
        // If the full screen is still under the small window, only the buttons are restored;
        // otherwise the small window was open alone and the whole object is deactivated.
        if (screenManager.winStackPeek() == WindowKind.hotsailWindow)
        {
            closeWindow(true);
        }
        else
        {
            closeWindow(false);
        }
    }
}
