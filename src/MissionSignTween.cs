/*
 * Holds the scale and alpha tweens found on the same object in Awake, and lets callers rewind
 * either one when it exists.
 */
using UnityEngine;

public class MissionSignTween : MonoBehaviour {

	private TweenScale action;
	private TweenAlpha alphaAction;
	void Awake () {
		action = GetComponent<TweenScale>();
		alphaAction = GetComponent<TweenAlpha>();
	}

	void Start () {
	
	}

	public void resetScale() {
		if(action != null)
		action.ResetToBeginning();
	}

	public void resetAlphaScale() {
		if(alphaAction != null)
		alphaAction.ResetToBeginning();
	}
	
	void Update () {
	
	}
}
