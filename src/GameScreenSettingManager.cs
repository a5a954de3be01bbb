/*
 * Drives the in-game settings panel: toggles for music, sound and third-person camera, a row of
 * car-control choices marked by a tick icon that moves between them, and the retry, home and
 * continue buttons. Each toggle writes both a local flag and the matching Settings field, and the
 * camera toggle also pushes the choice to the player car through gameScreenManager. The control
 * choice is stored per game mode, race modes in carCtrlKindRace and all others in
 * carCtrlKindFight, then applied through userCtrlInput. Awake wires the handlers and collects the
 * show tweens, OnEnable replays them on every opening, and init restores the saved control choice.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameScreenSettingManager : MonoBehaviour {
    public List<GameObject> controlItems;//等于button的数量
    public GameObject SettingExitButton;//左下角退出按钮
    public GameObject RightIcon;//对勾按钮，仅当这个物体存在的时候是选中状态
    public UISprite musicScrollBar;
    public UISprite soundScrollBar;
    public UISprite CameraChangeBar;

    public GameObject musicButton;
    public GameObject soundButton;
    public GameObject CameraChange;

    UserControlInput userCtrlInput;
    public GameScreenManager gameScreenManager;

    public GameObject backButton;
    public GameObject homeButton;
    public GameObject retryButton;

    public UIWidget GameStateUI;
    public Transform ShowActionPart;
    public UITweener BlackShowAction;
    /// <summary>
    /// Built in Awake from BlackShowAction plus every tweener on ShowActionPart, so OnEnable can
    /// replay the whole opening animation in one loop.
    /// </summary>
    List<UITweener> ShowActions;

    bool isThirdPersonCameraShow=true;
    bool isSoundOpen=true;
    bool isMusicOpen=true;
    /// <summary>
    /// Local offset RightIcon takes inside whichever control item it is reparented to, so the tick
    /// sits at the same spot on each item.
    /// </summary>
    public Vector3 RightIconPosition = new Vector3(73,103,0);
    float preAlpha = 1;

    void Awake()
    {
        for (int i = 0; i < controlItems.Count; ++i)
        {
            UIEventListener.SpecialGet(controlItems[i]).onClick = controlItemClick;
        }
        UIEventListener.Get(SettingExitButton).onClick = SettingExitButtonClick;
        UIEventListener.SpecialGet(musicButton).onPress = musicBarScrollMove;
        UIEventListener.SpecialGet(soundButton).onPress = soundBarScrollMove;
        UIEventListener.SpecialGet(CameraChange).onPress = CameraChangePress;

        UIEventListener.Get(backButton).onClick = ContinueButtonClick;
        UIEventListener.Get(homeButton).onClick = homeButtonClick;
        UIEventListener.Get(retryButton).onClick = RetryButtonClick;

        // The tag lookup runs only when nothing is cached; init repeats the same guard, so either
        // entry point leaves a usable reference.
        if (userCtrlInput == null)
        {
            userCtrlInput = GameObject.FindGameObjectWithTag("UserControlInput").GetComponent<UserControlInput>();
        }

        ShowActions = new List<UITweener>();
        ShowActions.Add(BlackShowAction);
        UITweener[] tempActions = ShowActionPart.GetComponents<UITweener>();
        for (int i = 0, imax = tempActions.Length; i < imax; ++i)
        {
            ShowActions.Add(tempActions[i]);
        }
    }
    public void setPreAlpha(float alpha)
    {
        preAlpha = alpha;
    }
    void OnEnable(){
        // Re-applies the saved camera choice each time the panel opens, which also resets the
        // player car's camera to match Settings.
        setChangToThirdPersonCamera(Settings.isThirdPersonCamera);
        for (int i = 0, imax = ShowActions.Count; i < imax; ++i)
        {
            ShowActions[i].enabled = true;
            // Reset after enabling so each opening plays from the start instead of staying at the
            // end state of the previous run.
            ShowActions[i].ResetToBeginning();
        }
    }
	// Use this for initialization
	void Start () {
        // Music and sound are read from Settings once at Start; later changes come only through
        // the toggle handlers.
        setIsMusicOpen(Settings.isMusicOpen);
        setIsSoundOpen(Settings.isSoundOpen);
	}
	
	// Update is called once per frame
	void Update () {

	}
    public void init()
    {
        if (userCtrlInput == null)
        {
            userCtrlInput = GameObject.FindGameObjectWithTag("UserControlInput").GetComponent<UserControlInput>();
        }

        int ctrState;
        // Race modes (racingRank, racingRound) keep their own control choice; every other mode
        // shares the fight choice.
        if(GameState.Instance.gameModel==GameModel.racingRank||GameState.Instance.gameModel==GameModel.racingRound)
        {
            ctrState = Settings.carCtrlKindRace;
        }
        else
        {
            ctrState = Settings.carCtrlKindFight;
        }

        // A saved value such as -1, or one not below controlItems.Count, falls back to the first
        // item instead of indexing out of range.
        if (ctrState >= 0 && ctrState < controlItems.Count)
        {
            changetButtonCtrl(controlItems[ctrState]);
        }
        else
        {
            changetButtonCtrl(controlItems[0]);
        }        
    } 
    void setChangToThirdPersonCamera(bool isOk)
    {
        isThirdPersonCameraShow = isOk;
        // The flag is written straight into Settings, so the choice is kept beyond this panel
        // without a separate save step here.
        Settings.isThirdPersonCamera = isThirdPersonCameraShow;

        // The bar sprite is shown only while the option is on, so it serves as the on/off
        // indicator; the music and sound setters work the same way.
        if (isOk)
        {
            CameraChangeBar.enabled = true;
        }
        else
        {
            CameraChangeBar.enabled = false;
        }
        gameScreenManager.getPlayerCarControl().setThirdPersonCarmera(isThirdPersonCameraShow);
    }

    void setIsMusicOpen(bool isOk)
    {
        isMusicOpen = isOk;
		Settings.isMusicOpen = isMusicOpen;

        if (isOk)
        {
			musicScrollBar.enabled = true;
        }
        else
        {
			musicScrollBar.enabled = false;
        }
    }
    void setIsSoundOpen(bool isOk)
    {
        isSoundOpen = isOk;
        Settings.isSoundOpen = isSoundOpen;

        if (isOk)
        {
            soundScrollBar.enabled = true;
        }
        else
        {
            soundScrollBar.enabled = false;
        }
    }

    int getButtonIndex(string str)
    {
        int index = 0;

        // Only the last character of the name is read: "Item3" gives 3, "Item12" gives 2, and a
        // name ending in a non-digit prints a message and returns 0.
        if (int.TryParse(str.Substring(str.Length - 1, 1), out index))
        {
            return index;
        }
        print("no find button index");

        return 0;
    }
    void musicBarScrollMove(GameObject root, bool isClick)
    {
        // The press handler is called with true on press and false on release; only the true call
        // toggles, so one tap flips the setting once.
        if (isClick)
        {
            AudioManager.instance.play(AudioManager.AUDIO_TYPE.UI_button);

            if (isMusicOpen)
            {
                setIsMusicOpen(false);
                // Turning music off stops the background track at once, and turning it on starts
                // it again.
                AudioManager.instance.stopBGM();                
            }
            else
            {
                setIsMusicOpen(true);
                AudioManager.instance.PlayBgm();
            }
        }
    }
    void soundBarScrollMove(GameObject root,bool isClick)
    {
        if (isClick)
        {
            AudioManager.instance.play(AudioManager.AUDIO_TYPE.UI_button);
            if (isSoundOpen)
            {
                // Turning sound off stops playing effects; turning it on only sets the flag, so
                // nothing resumes until the next effect is played.
                setIsSoundOpen(false);
                AudioManager.instance.stopSound();
            }
            else
            {
                setIsSoundOpen(true);                
            }
        }
    }
    void CameraChangePress(GameObject root, bool isClick)
    {
        if (isClick)
        {
            AudioManager.instance.play(AudioManager.AUDIO_TYPE.UI_button);
            if (isThirdPersonCameraShow)
            {
                setChangToThirdPersonCamera(false);
            }
            else
            {
                setChangToThirdPersonCamera(true);
            }
        }
    }

    void SettingExitButtonClick(GameObject root)
    {
        gameScreenManager.setSettingGroupShow(false);
    }
    void controlItemClick(GameObject root)
    {
        AudioManager.instance.play(AudioManager.AUDIO_TYPE.UI_button);
        changetButtonCtrl(root);
    }

    #region 错误弹出界面按钮事件
    void RetryButtonClick(GameObject root)
    {
        Platform.Instance.HideFeatureView();
        // Resets the time scale so the loaded scene runs at normal speed whatever value it had
        // during play.
        Time.timeScale = 1;
        GameState.Instance.jumpScreenKind = -1;
        // UILoadingScreenManager.jumpScreenKind is static, so it survives the scene load; retry
        // points it at the current scene kind, while home sets 0.
        UILoadingScreenManager.jumpScreenKind = GameState.Instance.changjingKind;
        Application.LoadLevel(UILoadingScreenManager.LoadingName);
    }
    void homeButtonClick(GameObject root)
    {
        Platform.Instance.HideFeatureView();
        Time.timeScale = 1;
        GameState.Instance.jumpScreenKind = 1;
        UILoadingScreenManager.jumpScreenKind = 0;
        Application.LoadLevel(UILoadingScreenManager.LoadingName);
    }
    void ContinueButtonClick(GameObject root)
    {
        gameScreenManager.setSettingGroupShow(false);         
    }
    #endregion
    void changetButtonCtrl(GameObject root)
    {
        // Reparenting the single tick object under the clicked item is how the selection is shown,
        // so only one item can hold it at a time.
        RightIcon.transform.parent = root.transform;
        RightIcon.transform.localPosition = RightIconPosition;

        // The cast relies on the digit order of the item names matching the CarControlKind values.
        // The choice is kept for the mode it was made in, the same split init reads.
        int kind = getButtonIndex(root.name);
        if (GameState.Instance.gameModel == GameModel.racingRank || GameState.Instance.gameModel == GameModel.racingRound) Settings.carCtrlKindRace = kind; else Settings.carCtrlKindFight = kind;
        userCtrlInput.setCarControlState((CarControlKind)kind);
    }
    /// <summary>
    /// Selects the item at that list position, falling back to item 0 when out of range; the value
    /// then stored comes from that item's name digit.
    /// </summary>
    public void changetButtonCtrl(int carCtrlKind)
    {
        if (carCtrlKind >= 0 && carCtrlKind < controlItems.Count)
        {
            changetButtonCtrl(controlItems[carCtrlKind]);
        }
        else
        {
            changetButtonCtrl(controlItems[0]);
        }
    }
}
