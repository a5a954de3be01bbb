using UnityEngine;

/// <summary>
/// Turns the HUD driving buttons, wheel or tilt of the chosen control scheme into the player car's input.
/// </summary>
public class UserControlInput : MonoBehaviour {
	private CarControlKind carCtrlKind;
	private GameScreenCarCtrlManager carCtrlManager;
	private CarControl playerCtrl;
	private bool brakeKey;
	private bool accelKey;

	public bool BrakeKey
	{
		get { return brakeKey; }
	}

	public bool AccelKey
	{
		get { return accelKey; }
	}

	void Start()
	{
		playerCtrl = GetComponent<PlayerCarObjectManager>().carCtl;
	}

	void Update()
	{
		GameScreenCarCtrlManager ctrl = getCarCtrlManager();
		// The car takes no input before the start countdown ends or after game over.
		bool isPlaying = GameState.Instance.isGameStart && !GameState.Instance.isGameOver;
		bool isAutoAcc = carCtrlKind == CarControlKind.AutoAccGravity || carCtrlKind == CarControlKind.AutoAccButtons;
		accelKey = isPlaying && (isAutoAcc || ctrl.isSpeedUp);
		brakeKey = isPlaying && ctrl.isSpeedDown;
		float steer;
		if (carCtrlKind == CarControlKind.Gravity || carCtrlKind == CarControlKind.AutoAccGravity)
		{
			steer = Mathf.Clamp(Input.acceleration.x, -1, 1);
		}
		else if (carCtrlKind == CarControlKind.SteerWheelButtons)
		{
			steer = ctrl.carSteer;
		}
		else
		{
			steer = (ctrl.isRightTurn ? 1 : 0) - (ctrl.isLeftTurn ? 1 : 0);
		}
		playerCtrl.throttle = accelKey ? 1 : 0;
		playerCtrl.brakeKey = brakeKey;
		playerCtrl.steer = isPlaying ? steer : 0;
	}

	/// <summary>
	/// Called by the settings panel (also from GameScreenManager's init), possibly before Start.
	/// </summary>
	public void setCarControlState(CarControlKind kind)
	{
		carCtrlKind = kind;
		getCarCtrlManager().setCarControlKind(kind);
	}

	private GameScreenCarCtrlManager getCarCtrlManager()
	{
		if (carCtrlManager == null)
		{
			carCtrlManager = (GameScreenCarCtrlManager)FindObjectOfType(typeof(GameScreenCarCtrlManager));
		}
		return carCtrlManager;
	}
}
