/*
 * Shows a popup with a car's sign sprite and hides it again on a press. Awake splits the tweens on
 * ActionPart into show tweens (tweenGroup 0) and hide tweens (any other group) and hooks the end
 * of the first hide tween to hideAll. ShowItem activates the object, picks the sprite and plays
 * the show tweens; a press on Button or ActionPart plays the hide tweens and the background tween,
 * after which the object is deactivated.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShowWindowManager : MonoBehaviour
{
    public GameObject Button;
    public UISprite showSprite;
    public Transform ActionPart;
    public GameObject BlackBg;

    public Transform flyTarget;
    List<UITweener> showAction;
    List<UITweener> hideAction;
    UITweener bgAction;
    EventDelegate eventDelegate;

    public UISprite newCarSign;
    void Awake()
    {
        UIEventListener.SpecialGet(Button).onPress = ButtonPress;
        UIEventListener.SpecialGet(ActionPart.gameObject).onPress = ButtonPress;

        UITweener[] tempActions = ActionPart.GetComponents<UITweener>();
        showAction = new List<UITweener>();
        hideAction = new List<UITweener>();
        bgAction = BlackBg.GetComponent<UITweener>();
        for (int i = 0, imax = tempActions.Length; i < imax; ++i)
        {
            if (tempActions[i].tweenGroup == 0)
            {
                showAction.Add(tempActions[i]);
            }
            else
            {
                hideAction.Add(tempActions[i]);
            }
        }

        eventDelegate = new EventDelegate(this, "hideAll");
        hideAction[0].onFinished.Clear();
        // hideAll is attached only to the first hide tween, so the object is deactivated when that
        // tween finishes, whatever the others are doing.
        hideAction[0].onFinished.Add(eventDelegate);
    }
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    public void ShowItem(int carId)
    {
        gameObject.SetActiveRecursively(true);
        showSprite.spriteName = getCarSignName(carId);
        addShowAction();
        // The background tween is only rewound here; addHideAction enables it when the popup
        // closes.
        bgAction.ResetToBeginning();
    }
    void addShowAction()
    {
        for (int i = 0, imax = showAction.Count; i < imax; ++i)
        {
            showAction[i].enabled = true;
            showAction[i].ResetToBeginning();
        }
    }
    void addHideAction()
    {
        bgAction.enabled = true;
        for (int i = 0, imax = hideAction.Count; i < imax; ++i)
        {
            hideAction[i].enabled = true;
            hideAction[i].ResetToBeginning();
        }
    }
    string getCarSignName(int carId)
    {
        // Getting the name also turns on newCarSign as a side effect.
        newCarSign.enabled = true;
        // Car ids run police cars first, then sports cars, then off-road cars, and the id is
        // turned into an index within its kind: id POLICECARNUM + 1 becomes sports index 1 and the
        // name "F2".
        if (carId >= GlobalDefine.POLICECARNUM + GlobalDefine.SPORTCARNUM)
        {
            return getCarSignName(CarKind.offRoadCar, carId - GlobalDefine.POLICECARNUM - GlobalDefine.SPORTCARNUM);
        }
        else if (carId >= GlobalDefine.POLICECARNUM)
        {
            return getCarSignName(CarKind.sportsCar, carId - GlobalDefine.POLICECARNUM);
        }
        else
        {
            return getCarSignName(CarKind.policeCar, carId);
        }
    }
    string getCarSignName(CarKind carKind, int index)
    {
        if (carKind == CarKind.policeCar)
        {
            // Names put a one-based number after the kind letter, so police index 0 gives "J1".
            return "J" + (index + 1);
        }
        else if (carKind == CarKind.sportsCar)
        {
            return "F" + (index + 1);
        }
        else
        {
            return "T" + (index + 1);
        }
    }
    void hideAll()
    {
        gameObject.SetActiveRecursively(false);
    }

    void ButtonPress(GameObject root, bool isPress)
    {
        if (isPress)
        {
            AudioManager.instance.play(AudioManager.AUDIO_TYPE.UI_button);
            addHideAction();
        }
    }
}
