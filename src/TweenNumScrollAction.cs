using UnityEngine;

/// <summary>
/// Rolls the number on its UILabel up from 0 to the end value over scrollTime seconds.
/// </summary>
public class TweenNumScrollAction : MonoBehaviour {
	public float scrollTime = 0.5f;
	private UILabel label;
	private int endValue;
	private float curTime;
	private bool isScrolling;

	void Awake () {
		label = GetComponent<UILabel>();
	}

	void Update () {
		if (!isScrolling) {
			return;
		}
		// Real time, so the roll also runs while the game is paused.
		curTime += RealTime.deltaTime;
		label.text = Mathf.RoundToInt(Mathf.Clamp01(curTime / scrollTime) * endValue) + "";
		if (curTime >= scrollTime) {
			isScrolling = false;
		}
	}

	public void setEndValue(int value)
	{
		endValue = value;
	}

	public void resetToBegin()
	{
		curTime = 0;
		isScrolling = true;
		label.text = "0";
	}
}
