/*
 * Keeps NGUI labels for coins, medals and three tool counts in step with the counts stored in
 * Settings. The labels are polled each frame through update or partUpdate, and each is rewritten
 * only when the stored count differs from its cached copy. A coin change can instead play a
 * count-up: addCoinJumpAction records the start value and difference, updateStartActionTime waits
 * out the delay, BeginJumAction starts the sound and scale tweens, and updateCoinJump counts the
 * text up until FinishJumpAction restores the pivot.
 */
using System.Text;
using UnityEngine;

public class MoneyActionManager
{
    UILabel moneyLabel;
    UILabel medalLabel;
    UILabel upgradeLabel;
    UILabel fixToolLabel;
    UILabel bloodToolLabel;
    private TweenScale[] actions;
    /// <summary>
    /// Length of the count-up in seconds. The scale tweens run for half of it.
    /// </summary>
    float coinJumpDelta = 0.5f;
    /// <summary>
    /// cntF is the value shown when the count-up starts, and deltaCnt is the amount added over its
    /// length.
    /// </summary>
    int cntF, deltaCnt;
    StringBuilder stringBuilder;
    bool isStartCoinJump;
    bool isCoinJumpScaleAction;
    float curJumpTime;
    UIWidget.Pivot prePivot;

    public MoneyActionManager(UILabel moneyLabel)
        : this(moneyLabel, null, null, null, null)
    {
    }

    public MoneyActionManager(UILabel moneyLabel, UILabel medalLabel)
            : this(moneyLabel, medalLabel, null, null, null)
    { 
    }

    /// <summary>
    /// -1 differs from any count of zero or more, so the first poll writes each label.
    /// </summary>
    int medalCnt = -1, coinCnt = -1, upgradeToolCnt = -1, fixToolCnt = -1, bloodToolCnt = -1;

    public MoneyActionManager(UILabel moneyLabel, UILabel medalLabel, UILabel upgradeLabel, UILabel fixToolLabel, UILabel bloodToolLabel)
    {
        this.moneyLabel = moneyLabel;
        this.medalLabel = medalLabel;
        this.upgradeLabel = upgradeLabel;
        this.fixToolLabel = fixToolLabel;
        this.bloodToolLabel = bloodToolLabel;

        if (moneyLabel != null)
        {
            // These tweens pulse the label during a count-up. prePivot keeps the label's anchor so
            // it can be restored afterwards.
            actions = moneyLabel.GetComponents<TweenScale>();
            prePivot = moneyLabel.pivot;
        }

        isStartCoinJump = false;

        stringBuilder = new StringBuilder();
    }

    /// <summary>
    /// Stops a running count-up. A delay still pending in isStart will still start one.
    /// </summary>
    public void init()
    {
        isStartCoinJump = false;
        updateCoinJump();
    }

    public void savePreCoinCnt(int value)
    {
        coinCnt = value;
    }

    public bool addCoin(int cnt)
    {
        return addCoin(cnt, Vector3.zero, 50f, false);
    }

    /// <summary>
    /// Settings is not changed here. The count-up runs from preCoinCnt to the current stored count
    /// and starts after 0.8 s, while a coin flight heads to the money label.
    /// </summary>
    public bool addCoin(Vector3 from, float radius, int preCoinCnt)
    {
        coinCnt = preCoinCnt;
        addCoinJumpAction(true, preCoinCnt, 0.8f);
        MoneyFlyAction.Instance.addAction(from, radius, moneyLabel.transform.position);
        return true;
    }

    public bool addCoin(int cnt, Vector3 from, float radius, bool isAddMoneyFlyAction)
    {
        // A zero amount changes nothing and still reports success. coinCnt takes the count from
        // before the change so the count-up starts there. If Settings refuses the change, false is
        // returned and nothing animates. Only gains (cnt > 0) pulse the label.
        if (cnt != 0)
        {
            coinCnt = Settings.getCointCnt();

            if (!Settings.addCoinCnt(cnt))
            {
                return false;
            }

            if (isAddMoneyFlyAction)
            {
                addCoinJumpAction(cnt > 0, coinCnt, 0.8f);
                MoneyFlyAction.Instance.addAction(from, radius, moneyLabel.transform.position);
            }
            else
            {
                addCoinJumpAction(cnt > 0, coinCnt, 0f);
            }
        }

        return true;
    }

    public void setMoneyLabel(UILabel label)
    {
        moneyLabel = label;
        if (moneyLabel != null)
        {
            actions = moneyLabel.GetComponents<TweenScale>();
            prePivot = moneyLabel.pivot;
        }
    }

    public bool addUpgradeTool(int cnt)
    {
        return Settings.addUpGradeToolCnt(cnt);
    }

    public bool addFixTool(int cnt)
    {
        return Settings.addFixToolCnt(cnt);
    }

    public bool addBloodTool(int cnt)
    {
        return Settings.addBloodToolCnt(cnt);
    }

    public void update()
    {
        partUpdate();

        if (upgradeLabel != null)
        {
            updateUpgradeToolLabel();
        }

        if (fixToolLabel != null)
        {
            updateFixToolLabel();
        }

        if (bloodToolLabel != null)
        {
            updateBloodToolLabel();
        }
    }

    private bool isStart;
    private float StartDeltaTime, curStartDeltaTime;

    public void partUpdate()
    {
        updateStartActionTime();

        if (moneyLabel != null)
        {
            updateCoinLabel();
        }

        if (medalLabel != null)
        {
            updateMedalLabel();
        }
    }

    private void updateCoinLabel()
    {
        updateCoinJump();

        // While a delay or a count-up runs, the animation owns the label text. Afterwards coinCnt
        // still holds the old value, so the next poll writes the final count.
        if (!isStart && !isStartCoinJump && coinCnt != Settings.getCointCnt())
        {
            flushCoinLabel(Settings.getCointCnt());
        }
    }

    private bool updateCoinJump()
    {
        if (isStartCoinJump == false)
        {
            return false;
        }

        curJumpTime += Time.deltaTime;

        stringBuilder.Length = 0;

        // Example: with cntF 100, deltaCnt 50 and coinJumpDelta 0.5, it shows 100 + round(0.5 *
        // 50) = 125 at 0.25 s. From 0.5 s on, the clamp holds it at 150.
        stringBuilder.Append(cntF + (Mathf.RoundToInt(Mathf.Clamp01(curJumpTime / coinJumpDelta) * deltaCnt)));

        if (moneyLabel != null)
        {
            moneyLabel.text = stringBuilder.ToString();
        }

        if (curJumpTime >= coinJumpDelta)
        {
            FinishJumpAction();
        }

        return true;
    }

    private void BeginJumAction()
    {
        if (moneyLabel == null)
        {
            return;
        }
        isStartCoinJump = true;
        AudioManager.instance.play(AudioManager.AUDIO_TYPE.UI_getmoney);
        if (isCoinJumpScaleAction)
        {
            prePivot = moneyLabel.pivot;

            // A centred pivot makes the scale tween grow from the middle of the label instead of
            // from one edge.
            moneyLabel.pivot = UIWidget.Pivot.Center;

            for (int i = 0; i < actions.Length; i++)
            {
                actions[i].duration = coinJumpDelta / 2;
                actions[i].enabled = true;
                actions[i].ResetToBeginning();
            }
        }
    }

    private void FinishJumpAction()
    {
        isStartCoinJump = false;

        if (moneyLabel != null)
        {
            moneyLabel.pivot = prePivot;
        }
        isStart = false;
    }

    private void addCoinJumpAction(bool isScaleAction, int cnt, float delayTime)
    {
        // deltaCnt is the stored count minus the start value, so Settings must already hold the
        // new count when this runs.
        deltaCnt = Settings.getCointCnt() - cnt;
        cntF = cnt;
        isCoinJumpScaleAction = isScaleAction;
        curJumpTime = 0f;
        isStart = true;
        curStartDeltaTime = 0f;
        StartDeltaTime = delayTime;
    }

    private void updateStartActionTime()
    {
        if (!isStart) return;

        curStartDeltaTime += Time.deltaTime;

        if (curStartDeltaTime > StartDeltaTime)
        {
            BeginJumAction();
            isStart = false;
        }
    }

    private void flushCoinLabel(int cnt)
    {
        coinCnt = cnt;

        if (moneyLabel != null)
        {
            moneyLabel.text = cnt + (string.Empty);
        }
    }

    private void updateMedalLabel()
    {
        if (medalCnt != Settings.getMedalCnt())
        {
            flushMedalLabel(Settings.getMedalCnt());
        }
    }

    private void flushMedalLabel(int cnt)
    {
        medalCnt = cnt;
        medalLabel.text = cnt + (string.Empty);
    }

    private void updateUpgradeToolLabel()
    {
        if (upgradeToolCnt != Settings.getUpgradeToolCnt())
        {
            flushUpgradeToolLabel(Settings.getUpgradeToolCnt());
        }
    }

    private void flushUpgradeToolLabel(int cnt)
    {
        upgradeToolCnt = cnt;
        upgradeLabel.text = cnt + (string.Empty);
    }

    private void updateFixToolLabel()
    {
        if (fixToolCnt != Settings.getFixToolCnt())
        {
            flushFixToolLabel(Settings.getFixToolCnt());
        }
    }

    private void flushFixToolLabel(int cnt)
    {
        fixToolCnt = cnt;
        fixToolLabel.text = cnt + (string.Empty);
    }

    private void updateBloodToolLabel()
    {
        if (bloodToolCnt != Settings.getBloodToolCnt())
        {
            flushBloodToolLabel(Settings.getBloodToolCnt());
        }
    }

    private void flushBloodToolLabel(int cnt)
    {
        bloodToolCnt = cnt;
        bloodToolLabel.text = cnt + (string.Empty);
    }
}
