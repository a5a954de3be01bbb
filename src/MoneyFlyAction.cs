/*
 * Plays a burst of coin sprites flying from one point to another, fading in, growing and then
 * fading out. Awake gathers the alpha, scale and position tweens of each sprite in moneys,
 * addAction sets their values and replays them, and the end of the first scale tween triggers
 * EndShow for the fade-out. The cached instance is found through Instance and released with
 * dispose.
 */
using UnityEngine;
using System.Collections.Generic;

public class MoneyFlyAction : MonoBehaviour {
    static MoneyFlyAction _instance;

    public static MoneyFlyAction Instance{
        get{
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(MoneyFlyAction)) as MoneyFlyAction;
            }
            return _instance;
        }
    }
    public static void dispose()
    {
        _instance = null;
    }

    public List<UISprite> moneys;
    public Transform UIRoot;

    EventDelegate eventDelegate;
    List<TweenPosition> positionAction;
    List<TweenAlpha> colorAction;
    List<TweenScale> ScaleAction;
    void Awake()
    {
        colorAction = new List<TweenAlpha>();
        // A sprite may carry several TweenAlpha components and all are collected, while scale and
        // position take one component per sprite.
        for (int i = 0, imax = moneys.Count; i < moneys.Count; ++i)
        {
            TweenAlpha[] temps = moneys[i].GetComponents<TweenAlpha>();
            for (int k = 0; k < temps.Length; ++k)
            {
                colorAction.Add(temps[k]);
            }
        }

        ScaleAction = new List<TweenScale>();
        for (int i = 0, imax = moneys.Count; i < moneys.Count; ++i)
        {
            ScaleAction.Add(moneys[i].GetComponent<TweenScale>());
        }

        positionAction = new List<TweenPosition>();
        for (int i = 0, imax = moneys.Count; i < moneys.Count; ++i)
        {
            positionAction.Add(moneys[i].GetComponent<TweenPosition>());
        }
    }
	// Use this for initialization
	void Start () {
        eventDelegate = new EventDelegate(this, "EndShow");
	}
	
	// Update is called once per frame
	void Update () {
	    
	}
    public void addAction(Vector3 fromPostion,float radus,Vector3 targetPosition)
    {
        int cnt = moneys.Count;
        for (int i = 0; i < cnt; ++i)
        {
            moneys[i].enabled = true;
        }
        for (int i = 0, imax = cnt; i < imax; ++i)
        {
            colorAction[i].from = 0;
            colorAction[i].to = 1;
            colorAction[i].duration = 0.2f;
            colorAction[i].enabled = true;
            colorAction[i].ResetToBeginning();
        }
        for (int i = 0, imax = cnt; i < imax; ++i)
        {
            // Each coin gets a random start scale t from 0.15 to 0.5 and grows to three times
            // that, capped at 1: t 0.2 grows to 0.6, while t 0.4 stops at 1.
            float t = Random.Range(0.15f, 0.5f);
            ScaleAction[i].from = Vector3.one * t;
            ScaleAction[i].to = Vector3.one * Mathf.Min(1, t * 3);
            ScaleAction[i].enabled = true;
            ScaleAction[i].ResetToBeginning();
        }

        for (int i = 0, imax = cnt; i < imax; ++i)
        {
            // Start points are scattered in a cube of half-size radus around the source, and both
            // ends are converted into UIRoot's local space; durations vary from 0.65 to 0.85
            // seconds so the coins arrive staggered.
            positionAction[i].from = UIRoot.InverseTransformPoint(fromPostion) + new Vector3(Random.Range(-radus, radus), Random.Range(-radus, radus), Random.Range(-radus, radus));
            positionAction[i].to = UIRoot.InverseTransformPoint(targetPosition);
            positionAction[i].duration = Random.Range(0.65f,0.85f);
            positionAction[i].enabled = true;
            positionAction[i].ResetToBeginning();
        }
        // Clearing before adding keeps a single EndShow callback however many times addAction
        // runs.
        ScaleAction[0].onFinished.Clear();
        ScaleAction[0].onFinished.Add(eventDelegate);
    }
    void EndShow()
    {
        for (int i = 0, imax = colorAction.Count; i < imax; ++i)
        {
            // Reverses the fade from 1 to 0 over 0.1 seconds; the sprites themselves stay enabled.
            colorAction[i].enabled = true;
            colorAction[i].from = 1;
            colorAction[i].to = 0;
            colorAction[i].duration = 0.1f;
            colorAction[i].ResetToBeginning();
        }
    }

}
