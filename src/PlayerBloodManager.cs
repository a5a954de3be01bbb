/*
 * Drives the car health ring on the HUD. Other code sets the fill through setBloodPersent, and a
 * fill below a quarter starts a red flashing loop and can show a tutorial finger. Pressing and
 * releasing the button spends one stored health item and animates the ring back to full.
 * ShowRedBlood plays a single red flash that fades back to the base color. Each frame, Update runs
 * either the flashing loop or the one-shot flash, never both, and then advances any refill
 * animation.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerBloodManager : MonoBehaviour {
    //显示车血条差轮的百分比
    private const float shiningBloodPerent= 0.25f;
    //显示快要没血恢复了
    public UISprite tutorFinger;
    public UITweener tuturAction;
    
	//加血相关操作
	public UILabel CarBloodLabel;
	//显示车子血条差
	public UISprite carBloodCircle;
    private UISprite carBloodSign;
	public  UnityEngine.Transform bloodUpActionParent;
    /// <summary>
    /// init overwrites this with carBloodCircle.color, so it becomes the color that every flash
    /// fades back to.
    /// </summary>
    private Color carBloodColor =new Color(251.0f/255,82.0f/255,55.0f/255);//251,82,55

    /// <summary>
    /// These are the hold and fade times for red. initShiningState sets them to 0.1 and 0.2, and
    /// those values then also apply to later ShowRedBlood flashes.
    /// </summary>
    public float showPlayerRedBloodTime = 0.2f;
    public float showRedBloodDisappearTime = 0.8f;

    /// <summary>
    /// The flashing loop and the one-shot flash share this timer, and each entry point resets it to
    /// 0.
    /// </summary>
    private float showPassTime = 0;
    private bool isShowRedBlood = false;
    private bool isShiningBlood = false;
    /// <summary>
    /// A refill lasts between these bounds and is longer when more health is missing.
    /// </summary>
    private float MaxAddBloodTime = 0.5f;
    private float MinAddBloodTime = 0.2f;
    private float curAddBloodTime = 0;
    private float curMaxAddBloodTime = 0;
    private bool isAddingBlood = false;
    private UITweener[] BloodCntAction;
    private List<UITweener> BloodUpAction;

    void Awake()
    {
        // onPress fires on both press and release, and CarBloodClick uses isPress to tell them
        // apart.
        UIEventListener.SpecialGet(gameObject).onPress = CarBloodClick;
        BloodCntAction = CarBloodLabel.GetComponents<UITweener>();
        carBloodSign = GetComponent<UISprite>();

        BloodUpAction = new List<UITweener>();
        if (bloodUpActionParent != null)
        {
            for (int i = 0, lenI = bloodUpActionParent.childCount; i < lenI; i++)
            {                
                // Each child adds two tweeners, alpha and position, and playBloodUpAction replays
                // them all.
                BloodUpAction.Add(bloodUpActionParent.GetChild(i).GetComponent<TweenAlpha>());
                BloodUpAction.Add(bloodUpActionParent.GetChild(i).GetComponent<TweenPosition>());
            }

        }
    }
	void Start () {
        init();
		flushBloodLabel ();
	}
    private float shiningScale=0;   
	void Update () {
        if (isShiningBlood)
        {
            updateShiningBlood();
            
	    }else
        {
            updateShowPlayerCarBlood();
        }
        updateFullBloodState();
	}
	
	/**
	 * 初始化行车状态条
	 */ 
    private void init()
    {
        carBloodColor = carBloodCircle.color;
        isShowRedBlood = false;
    }
    public void setIsShiningBlood(bool isShining)
    {
        // The timing and color are reset before the flag changes, so the loop starts from solid
        // red.
        initShiningState(isShining);
        isShiningBlood = isShining;
    }
    private void initShiningState(bool isShining)
    {
        showPlayerRedBloodTime= 0.1f;
        showRedBloodDisappearTime= 0.2f;
        if (isShining)
        {
            carBloodSign.color = Color.red;
        }
        else
        {
            carBloodSign.color = carBloodColor;
        }
        showPassTime = 0;
    }
    /**
     * 更新血条闪烁行为
     */
    private void updateShiningBlood()
    {
        showPassTime += Time.deltaTime;
        // One cycle holds red, fades to the base color, then fades back to red. With 0.1 and 0.2
        // the period is 0.5 s. At 0.2 s the scale is (0.2-0.1)/0.2 = 0.5, so the color is halfway
        // to the base color. At 0.4 s the scale is (0.4-0.3)/0.2 = 0.5, halfway back to red.
        if (showPassTime > showPlayerRedBloodTime + 2 * showRedBloodDisappearTime)
        {
            showPassTime = 0; 
        }
        else if (showPassTime > showPlayerRedBloodTime + showRedBloodDisappearTime)
        {
            shiningScale = (showPassTime - showPlayerRedBloodTime - showRedBloodDisappearTime) / showRedBloodDisappearTime;
            carBloodSign.color = Color.Lerp(carBloodColor,Color.red,shiningScale);
        }
        else if (showPassTime > showPlayerRedBloodTime)
        {
            shiningScale = (showPassTime - showPlayerRedBloodTime) / showRedBloodDisappearTime;
            carBloodSign.color = Color.Lerp(Color.red, carBloodColor, shiningScale);
        }
        else
        {
            carBloodSign.color = Color.red;
        }
    }

    /**
     * 设置血条的百分比
     */
    public void setBloodPersent(float Cscale)
    {
        if (carBloodCircle != null)
        {
            // An external fill value cancels any refill animation in progress.
            isAddingBlood = false;
            carBloodCircle.fillAmount = Cscale;
        }

        // This starts only once until flashing is cleared, which in this class happens in
        // addFullBlood.
        if (shiningBloodPerent > Cscale && !isShiningBlood)
        {
            setIsShiningBlood(true);
            if (Settings.NotifyAddBloodTime > 0)
            {
                showAddBloodTutor();
            }            
        }
    }
    private void showAddBloodTutor()
    {
        // Each hint uses up one count, so no hints appear once the count reaches 0.
        Settings.NotifyAddBloodTime--;
        tutorFinger.enabled = true;
        tuturAction.enabled = true;
        tuturAction.ResetToBeginning();
    }
    private void hideAddBloodTutor()
    {
        tutorFinger.enabled = false;
        tuturAction.enabled = false;
    }
    public void ShowRedBlood()
    {
        showPassTime=0;

        carBloodSign.color = Color.red;
        
        isShowRedBlood = true;
    }

    private void updateShowPlayerCarBlood()
    {
        if (!isShowRedBlood)
        {
            return;
        }

        showPassTime += Time.deltaTime;
        // With the defaults 0.2 and 0.8, at 0.6 s the scale is (0.6-0.2)/0.8 = 0.5.
        if (showPassTime > showPlayerRedBloodTime)
        {
            float scale = (showPassTime - showPlayerRedBloodTime) / showRedBloodDisappearTime;
            carBloodSign.color = Color.Lerp(Color.red, carBloodColor, scale);
        }
        // At the end the color is set exactly to the base color and the one-shot flash stops.
        if (showPassTime > showPlayerRedBloodTime + showRedBloodDisappearTime)
        {
            carBloodSign.color = carBloodColor;
            isShowRedBlood = false;
        }
    }

    /**
     * 加满血
     */ 
    private void addFullBlood()
    {
        playBloodUpAction();
        isShiningBlood = false;
        isAddingBlood = true;
        curAddBloodTime = 0;
        // The refill interpolates from this starting fill up to 1.
        curProcess = carBloodCircle.fillAmount;
        // At fill 0.2 the duration is max(0.2, 0.5*0.8) = 0.4 s. At fill 0.7 it is max(0.2, 0.15)
        // = 0.2 s.
        curMaxAddBloodTime = Mathf.Max(MinAddBloodTime, MaxAddBloodTime*(1-curProcess));
    }
    private float curProcess;
    private void updateFullBloodState()
    {
        if (!isAddingBlood)
        {
            return;
        }
        curAddBloodTime += Time.deltaTime;
        if (curAddBloodTime > curMaxAddBloodTime)
        {
            isAddingBlood = false;
        }
        // Clamp01 makes the frame that ends the refill land exactly on 1 even when the timer has
        // overshot.
        carBloodCircle.fillAmount = curProcess + (1-curProcess)*Mathf.Clamp01(curAddBloodTime / curMaxAddBloodTime);
        if (carBloodCircle.fillAmount < shiningBloodPerent)
        {
            carBloodSign.color = Color.red;
        }
        else
        {
            carBloodSign.color = carBloodColor;
        }
    }    
	
	/**
	 * 更新剩余数量
	 * 
	 */ 
	private void flushBloodLabel()
	{
		CarBloodLabel.text = Settings.getBloodToolCnt() + "";
	}

    public void endBloodUpAction()
    {
        // The effect is hidden by moving it 1000 units up rather than by disabling it, and
        // playBloodUpAction moves it back to zero.
        bloodUpActionParent.localPosition = Vector3.up * 1000;
    }
	private void playBloodUpAction()
	{
        bloodUpActionParent.localPosition = Vector3.zero;
		for (int i=0,lenI=BloodUpAction.Count ; i<lenI ; i++) 
		{
            BloodUpAction[i].enabled = true;
            BloodUpAction[i].ResetToBeginning();
        }
	}

	/**
	 * 
	 * 单击车子血条
	 */ 
	private void CarBloodClick(GameObject button,bool isPress)
	{
        // Input is ignored unless a game is running.
        if (GameState.Instance.isGameOver||!GameState.Instance.isGameStart)
        {
            return;
        }
        if (isPress)
        {
            AudioManager.instance.play(AudioManager.AUDIO_TYPE.UI_button);
            if (!isAddingBlood)
            {
                if (Settings.getBloodToolCnt() > 0)
                {
                    // The shrink on press gives feedback only when an item is available and no
                    // refill is running.
                    button.transform.localScale = new Vector3(0.93f,0.93f,0.93f);
                }
            }
            hideAddBloodTutor();
        }
        else
        {
            // Releasing the button refills only at a fill below 0.8. When addBloodToolCnt reports
            // failure, the count label tweeners play instead.
            if (!isAddingBlood && carBloodCircle.fillAmount < 0.8f)
            {
                if (Settings.addBloodToolCnt(-1))
                {
                    flushBloodLabel();
                    addFullBlood();
                }
                else
                {
                    for (int i = 0; i < BloodCntAction.Length; i++)
                    {
                        BloodCntAction[i].enabled = true;
                        BloodCntAction[i].ResetToBeginning();
                    }
                }
            }
            // The scale is restored on every release, even when no shrink was applied.
            button.transform.localScale = Vector3.one;
        }
	}
	
	
}
