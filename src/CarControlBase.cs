using UnityEngine;

/// <summary>
/// Drives a car (player, AI or traffic) from throttle, brake and steer, and keeps its blood.
/// </summary>
public class CarControlBase : MonoBehaviour {
	// Braking and coasting slow the car by these multiples of its acceleration.
	private const float BrakeScale = 2;
	private const float CoastScale = 0.5f;
	// Holding the brake when stopped backs off, up to this share of maxSpeed.
	private const float BackSpeedScale = 0.25f;
	// Degrees per second at full steer, reached from TurnFullSpeed km/h on.
	private const float TurnSpeed = 60;
	private const float TurnFullSpeed = 30;

	public float carY;
	public float groundY;
	// Speeds are km/h (velocity × 3.6); the HUD shows them × GlobalDefine.getSpeedScale().
	public float maxSpeed = 100;
	public float currentSpeed;
	// Wheel torques: kept for the editor save and the AI, the car here has no wheel physics.
	public float maxTorque = 1500;
	public float maxBrakeTorque = 3000;
	public int RacingAIrouteIndex;
	// Driving input, set by UserControlInput, AIController or read from BackGroundAICar: throttle
	// 0..1, steer -1 (left)..1 (right), brake (backs off once stopped).
	public float throttle;
	public float steer;
	public bool brakeKey;
	public bool isBackOff;
	public bool isDie;
	public bool isPlayerRacingDrifting;
	public Vector3 firstPersonCameraPosition = new Vector3(0, 1.2f, -0.3f);

	// Seconds from 0 to maxSpeed.
	private float accTime = 5;
	private float maxBlood = 100;
	private float blood;
	// Blood the other car loses when this car rams it.
	private float atkDamage;
	private bool isPlayer;
	private bool isFirstTutorCar;
	private bool isThirdPersonCamera = true;
	private Vector3 lastVelocity;
	private Transform carTransform;
	private Rigidbody carRigidbody;
	private BackGroundAICar bgCar;
	private CarBloodInfo bloodInfo;
	private PlayerCarObjectManager carObjManager;
	private Transform directionSign;

	void Awake()
	{
		carTransform = transform;
		carRigidbody = rigidbody;
		bgCar = GetComponent<BackGroundAICar>();
		bloodInfo = GetComponentInChildren<CarBloodInfo>();
		carObjManager = GameObject.FindWithTag("UserControlInput").GetComponent<PlayerCarObjectManager>();
		groundY = GameState.Instance.groundY;
		blood = maxBlood;
	}

	/// <summary>
	/// The player's car takes the chosen car's upgraded stats; AI cars get theirs from setAICarInfo.
	/// </summary>
	void Start()
	{
		isPlayer = carObjManager.Player == gameObject;
		if (isPlayer)
		{
			CarInfo info = GameData.getCarInfo(GameState.Instance.CarKind);
			carRigidbody.mass = (float)info.mass;
			maxSpeed = (float)info.speed / GlobalDefine.getSpeedScale();
			accTime = (float)info.AcTime;
			maxBlood = (float)info.HP;
			atkDamage = (float)info.AtkDamage;
			isThirdPersonCamera = Settings.isThirdPersonCamera;
			if (bloodInfo != null)
			{
				bloodInfo.setPlayerBloodManager(GameObject.Find("UI Root").GetComponent<GameScreenManager>().playerBloodManager);
			}
			initData();
		}
	}

	void Update()
	{
		// A blood tool used on the HUD (PlayerBloodManager) refills the player's car.
		if (isPlayer && Settings.isFullBlood)
		{
			Settings.isFullBlood = false;
			carRevive();
		}
	}

	void FixedUpdate()
	{
		if (bgCar != null)
		{
			throttle = bgCar.AccelKey ? 1 : 0;
			brakeKey = bgCar.BrakeKey;
			steer = bgCar.CarSteer;
		}
		// A velocity set from outside (spawn, reset) becomes the car's speed.
		if (carRigidbody.velocity != lastVelocity)
		{
			currentSpeed = Vector3.Dot(carRigidbody.velocity, getHeading()) * 3.6f;
		}
		float acc = maxSpeed / accTime * Time.deltaTime;
		if (isDie || !DetectGround())
		{
			currentSpeed = Mathf.MoveTowards(currentSpeed, 0, acc * CoastScale);
		}
		else if (brakeKey)
		{
			currentSpeed = Mathf.MoveTowards(currentSpeed, -maxSpeed * BackSpeedScale, currentSpeed > 0 ? acc * BrakeScale : acc);
		}
		else if (throttle > 0)
		{
			currentSpeed = Mathf.MoveTowards(currentSpeed, maxSpeed, acc * throttle);
		}
		else
		{
			currentSpeed = Mathf.MoveTowards(currentSpeed, 0, acc * CoastScale);
		}
		if (!isDie)
		{
			carTransform.Rotate(0, steer * TurnSpeed * Mathf.Clamp(currentSpeed / TurnFullSpeed, -1, 1) * Time.deltaTime, 0);
		}
		Vector3 position = carTransform.position + getHeading() * currentSpeed / 3.6f * Time.deltaTime;
		position.y = getCarY();
		carTransform.position = position;
		setSpeed(currentSpeed);
		isBackOff = currentSpeed < 0;
		// Racing modes are the ones without blood.
		isPlayerRacingDrifting = isPlayer && !GameState.Instance.isShowBloodModle() && brakeKey && steer != 0 && currentSpeed > 0;
	}

	void LateUpdate()
	{
		if (!isThirdPersonCamera)
		{
			Transform cameraTransform = GameState.Instance.getCameraTransform();
			cameraTransform.position = carTransform.TransformPoint(firstPersonCameraPosition);
			cameraTransform.rotation = Quaternion.LookRotation(getHeading());
		}
	}

	void OnCollisionEnter(Collision collision)
	{
		CarControlBase other = collision.gameObject.GetComponent<CarControlBase>();
		if (other == null || !GameState.Instance.isShowBloodModle())
		{
			return;
		}
		addBlood(-other.atkDamage);
		// The collision tutorial ends when the player rams the tutorial car; the fire button opens.
		if (isFirstTutorCar && other.isPlayer && !Settings.isCollisionTutored)
		{
			Settings.isCollisionTutored = true;
			((GameScreenCarCtrlManager)FindObjectOfType(typeof(GameScreenCarCtrlManager))).addFireButtonTutor();
		}
	}

	private void setSpeed(float speed)
	{
		currentSpeed = speed;
		carRigidbody.velocity = lastVelocity = getHeading() * speed / 3.6f;
	}

	/// <summary>
	/// Player and AI car models face -Z (the follow camera, the AI drivers and the spawns take them
	/// so); traffic cars, steered by BackGroundAICar, face +Z.
	/// </summary>
	private Vector3 getHeading()
	{
		return bgCar != null ? carTransform.forward : -carTransform.forward;
	}

	public virtual bool DetectGround()
	{
		return carTransform.position.y <= getCarY() + 0.1f;
	}

	public float getCarY()
	{
		return groundY + carY;
	}

	public void initData()
	{
		carRevive();
		isFirstTutorCar = false;
		throttle = 0;
		steer = 0;
		brakeKey = false;
		setSpeed(0);
	}

	public void carRevive()
	{
		blood = maxBlood;
		isDie = false;
	}

	public void setAICarInfo(AICarData data)
	{
		carRigidbody.mass = (float)data.Mass;
		maxSpeed = (float)data.MaxSpeed / GlobalDefine.getSpeedScale();
		accTime = (float)data.AccTime;
		maxBlood = data.HP;
		atkDamage = data.damage;
		carRevive();
	}

	public void setStartSpeed()
	{
		setSpeed(maxSpeed);
	}

	/// <summary>
	/// The first AI car of the tutorial waits standing until the player rams it.
	/// </summary>
	public void setFirstTutorCar()
	{
		isFirstTutorCar = true;
		setSpeed(0);
	}

	/// <summary>
	/// value is added, so a negative value hurts.
	/// </summary>
	public void addBlood(float value)
	{
		blood = Mathf.Min(blood + value, maxBlood);
		isDie = blood <= 0;
		if (bloodInfo != null)
		{
			bloodInfo.setBloodPersent(getBloodPersent(), isPlayer);
			bloodInfo.setIsShow(true, isPlayer);
		}
	}

	public float getBloodPersent()
	{
		return Mathf.Clamp01(blood / maxBlood);
	}

	public float getCarSpeed()
	{
		return MyMathf.getCarSpeed(carRigidbody.velocity);
	}

	public float getSpeedProcess()
	{
		return Mathf.Clamp01(Mathf.Abs(currentSpeed) / maxSpeed);
	}

	public void setThirdPersonCarmera(bool isThirdPerson)
	{
		isThirdPersonCamera = isThirdPerson;
	}

	public void addDirectionSign(GameObject signPrefab)
	{
		directionSign = addChild(signPrefab);
	}

	/// <summary>The race hands over the road's direction towards the next waypoint, not a point.</summary>
	public void updateRacingArrow(Vector3 direction)
	{
		direction.y = 0;
		directionSign.LookAt(directionSign.position + direction);
	}

	public void addCarLight(int carId)
	{
		addChild(carObjManager.CarLightPrafebs[carId]);
	}

	/// <summary>
	/// The prefab's own pose is kept as the pose on the car.
	/// </summary>
	private Transform addChild(GameObject prefab)
	{
		Transform child = ((GameObject)Instantiate(prefab)).transform;
		child.parent = carTransform;
		child.localPosition = prefab.transform.position;
		child.localRotation = prefab.transform.rotation;
		return child;
	}
}
