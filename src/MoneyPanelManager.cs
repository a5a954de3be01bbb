/*
 * Runs the coin shop panel: each button buys a coin pack from PriceDefine.MoneyValues, and a
 * completed purchase sets the static isBoughtId, which Update polls to play the coin animation.
 * The panel sits on screenManager's window stack as moneyWindow and closes from its back button or
 * Escape.
 */
using UnityEngine;
using System.Collections.Generic;

public class MoneyPanelManager : MonoBehaviour {
    public GameObject BackButton;

    public List<UITweener> jumpAction;

    /// <summary>
    /// -1 means no pending purchase; any other value is the pack index whose button the coins fly
    /// from, reset to -1 once the animation starts.
    /// </summary>
    public static int isBoughtId = -1;
    public UIScreenManager screenManager;
    public List<GameObject> moneyButtons;
    public List<UILabel> moneyButtonValue;

    public UILabel moneyLabel;
    MoneyActionManager moneyAction;
    int preCoin;
    void Awake()
    {
        UIEventListener.Get(BackButton).onClick = BackButtonClick;
        for (int i = 0; i < moneyButtons.Count; ++i)
        {
            UIEventListener.Get(moneyButtons[i]).onClick = MoneyButtonsClick;
        }
        moneyAction = new MoneyActionManager(moneyLabel);

        for (int i = 0; i < moneyButtonValue.Count; ++i)
        {
            // Labels are matched to prices by list position, so moneyButtonValue[i] shows
            // MoneyValues[i].
            moneyButtonValue[i].text = PriceDefine.MoneyValues[i] + "";
        }
    }
    void OnEnable()
    {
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
        updateBoughtState();
    }
    void updateBoughtState()
    {
        if (isBoughtId != -1)
        {
            moneyAction.addCoin(moneyButtons[isBoughtId].transform.position, 50, preCoin);
            isBoughtId = -1;
        }
    }
    void updateTouchBack()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (screenManager.winStackPeek() == WindowKind.moneyWindow&&!screenManager.getIsLocked())
            {
                BackButtonClick(BackButton);
            }
        }
    }
    void initAction()
    {
        for (int i = 0,imax = jumpAction.Count; i < imax; ++i)
        {
            jumpAction[i].enabled = true;
            jumpAction[i].ResetToBeginning();
        }
    }

    void BackButtonClick(GameObject Button)
    {
        screenManager.PopStack(WindowKind.moneyWindow);
        // When the level select screen is on top after the pop, the platform feature view is shown
        // again.
        if (screenManager.winStackPeek() == WindowKind.levelSelectScreen)
        {
            Platform.Instance.ShowFeatureView();
        }
        gameObject.SetActiveRecursively(false);
    }
    void MoneyButtonsClick(GameObject Button)
    {
        int index = 6;
        // The last character of the button name is a one-based pack number: "Money3" gives index 2
        // after the decrement.
        int.TryParse(Button.name.Substring(Button.name.Length - 1, 1), out index);
        --index;
        if (Settings.isTestModel)
        {
            isBoughtId = index;
            preCoin = Settings.getCointCnt();
            Settings.addCoinCnt(PriceDefine.MoneyValues[index]); 
        }
        else
        {
            // Outside test mode the purchase goes through Platform.Instance.Billing with the pack
            // index, and no coins are added here.
            Platform.Instance.Billing(index);
        }
        moneyAction.savePreCoinCnt(PriceDefine.MoneyValues[index] + preCoin);
    }
}
