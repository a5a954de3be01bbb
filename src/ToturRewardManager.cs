/*
 * Grants a tutorial reward when the button is clicked: adds coins to Settings, passes the old
 * total to the money action, adds three tool kinds, then deactivates this object and sets a
 * main-screen flag.
 */
using UnityEngine;

public class ToturRewardManager : MonoBehaviour
{
    public GameObject tutorRewardButton;
    public Transform moneyLabelLocation;
    public UIUpgradeCarScreenManager upGradeScreenManager;
    private int tutorCoin = 1000,tutorHp = 3,tutorFix=1,tutorUpgrade = 3;

    private void Awake()
    {
        UIEventListener.Get(tutorRewardButton).onClick = ButtonClick;
    }

    private void ButtonClick(GameObject button)
    {
        // Read before addCoinCnt, so addCoin receives the pre-reward total.
        int previousCoins = Settings.getCointCnt();
        Settings.addCoinCnt(tutorCoin);
        upGradeScreenManager.moneyAction.addCoin(moneyLabelLocation.position, 20, previousCoins);
        upGradeScreenManager.moneyAction.addBloodTool(tutorHp);
        upGradeScreenManager.moneyAction.addFixTool(tutorFix);
        upGradeScreenManager.moneyAction.addUpgradeTool(tutorUpgrade);
        gameObject.SetActiveRecursively(false);
        Settings.isShowHotSailOnMainScreen = true;
    }
}
