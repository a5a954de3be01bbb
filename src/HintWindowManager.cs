/*
 * Shows a one-line hint popup on top of the UI window stack and closes it from its button or the
 * Escape key. showData sets the text and pushes HintGroup onto the screenManager stack before
 * playing the opening tweens; PageOut pops it, deactivates the object and moves it to (0,500,0).
 */
using UnityEngine;
using System.Collections.Generic;

public class HintWindowManager : MonoBehaviour {
    static HintWindowManager _instance;

    public static HintWindowManager Instance{
        get{
            // Found lazily with FindObjectOfType and cached; dispose clears the cache so the next
            // access searches the scene again.
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(HintWindowManager)) as HintWindowManager;
            }
            return _instance;
        }
    }
    public static void dispose()
    {
        _instance = null;
    }

    public UILabel label;
    public UIScreenManager screenManager;
    public GameObject button;
    public GameObject actionPart;

    List<UITweener> actions;
    void Awake()
    {
        UIEventListener.Get(button).onPress = BackButtonClick;
        actions = new List<UITweener>();
        // The object's own tweener comes first, then those on actionPart; PageIn replays them all
        // together.
        actions.Add(GetComponent<UITweener>());
        UITweener[] tempActions = actionPart.GetComponents<UITweener>();
        for (int i = 0; i < tempActions.Length; ++i)
        {
            actions.Add(tempActions[i]);
        }
    }
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        updateTouchBack();
	}

    void updateTouchBack()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape closes the hint only when it is the top window and the screen manager is not
            // locked, so it does not close a window underneath it.
            if (screenManager.winStackPeek() == WindowKind.HintGroup&&!screenManager.getIsLocked())
            {
                BackButtonClick(button,true);
            }
        }
    }
    public void showData(string str)
    {
        setData(str);
        PageIn();
    }
    void setData(string str)
    {
        label.text = str;
    }

    public void PageIn()
    {
        screenManager.addWinStatk(WindowKind.HintGroup);
        gameObject.SetActiveRecursively(true);
        transform.localPosition = Vector3.zero;
        for(int i=0,imax=actions.Count;i<imax;++i)
        {
            actions[i].ResetToBeginning();
            actions[i].enabled = true;
        }
    }
    public void PageOut()
    {
        screenManager.PopStack(WindowKind.HintGroup);
        gameObject.SetActiveRecursively(false);
        transform.localPosition = new Vector3(0,500,0);
    }
    void BackButtonClick(GameObject button,bool press)
    {
        if (press)
        {
            AudioManager.instance.play(AudioManager.AUDIO_TYPE.UI_button);
            PageOut();
        }
    }
}
