using UnityEngine;

/// <summary>
/// The rate prompt: offered after the first result, and again after results at the SixMission level while the game is not rated.
/// </summary>
public class UIRateManager : MonoBehaviour {
	public static bool isRateShowing = false;
	private static UIRateManager instance;
	public GameObject rateWindow;
	public GameObject rateButton;
	public GameObject laterButton;

	void Awake () {
		instance = this;
		isRateShowing = false;
		rateWindow.SetActiveRecursively(false);
		UIEventListener.Get(rateButton).onClick = RateButtonClick;
		UIEventListener.Get(laterButton).onClick = LaterButtonClick;
	}

	void Update () {
		// The level ignores Escape while the prompt is up; here it means later.
		if (isRateShowing && Input.GetKeyDown(KeyCode.Escape)) {
			LaterButtonClick(laterButton);
		}
	}

	/// <summary>
	/// Returns true if the prompt is shown: never once rated; GameOver only if it was never shown, SixMission each time.
	/// </summary>
	public static bool addRate(PartType part)
	{
		if (Settings.isRated || isRateShowing) {
			return false;
		}
		if (part == PartType.GameOver && Settings.isShowedRated) {
			return false;
		}
		Settings.isShowedRated = true;
		isRateShowing = true;
		instance.rateWindow.SetActiveRecursively(true);
		return true;
	}

	private void hideWindow()
	{
		isRateShowing = false;
		rateWindow.SetActiveRecursively(false);
	}

	private void RateButtonClick(GameObject button)
	{
		Settings.isRated = true;
		Settings.isAddRate = 1;
		hideWindow();
		Platform.Instance.Rating();
	}

	private void LaterButtonClick(GameObject button)
	{
		Settings.isAddRate = -1;
		hideWindow();
	}
}
