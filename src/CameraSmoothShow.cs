/*
 * Chase camera that sits at a damped distance and height from the player car, looks at a point
 * above it, and adds a smoothed sideways shake. Per-car distance, height and look-at values come
 * from tables indexed by GameState.Instance.CarKind, and Start puts the camera 13 units above the
 * mission start position. Each Update rebuilds the camera position from scratch in CameraAnim and
 * then updates the shake and distance targets, which CameraAnim uses on the next frame. After game
 * over the camera widens into a high, slowly damped shot.
 */
using UnityEngine;

[AddComponentMenu("Camera-Control/Smooth Follow CSharp")]
public class CameraSmoothShow : MonoBehaviour {

	// The target we are following
	private Transform target;
	public Transform tmpTarget;
	
	private Vector3 lookAtVector;
	
	// The distance in the x-z plane to the target
	public float distance = 10.0f;

	// the height we want the camera to be above the target
	public float height = 5.0f;
	
	public float heightDamping = 2.0f;
	public float rotationDamping = 3.0f;
	public float lookAtHeight = 0.5f;

	public float distanceDamping=2.0f;

	private PlayerCarObjectManager carObjManager;

	private Transform cameraTransform;

	private UserControlInput UserControlInputScript;

	private float wantedDistance;

	private Vector3 wantedPosition;

	private float currentDistance;

	private float currentHeight;

	private float extraHeight;

	private CarControl playerCtrl;

	/// <summary>
	/// All three tables have 12 entries, so CarKind must be 0 to 11; for 0 the camera uses distance
	/// 4.5 (4 plus 0.5), height 1.5 and look-at height 0.5.
	/// </summary>
	float[] carDistance=new float[]{4f,5.1f,4.5f,5f,5f,5.1f,4.5f,4.5f,4.7f,4.7f,5f,5.2f};
	float[] carHeight=new float[]{1.5f,2.2f,2f,2.4f,1.8f,1.8f,1.8f,1.8f,1.5f,1.8f,2.1f,2.2f};
	float[] carLookAtHeight=new float[]{0.5f,1f,0.5f,1f,1f,0.5f,0.5f,0.5f,0.5f,0.5f,1f,1f};


	public bool addingShakeAction;
	public float shakeDeltaTime = 0.05f;
	public int curshakeState=0;
	
	private float curShakeTime;
	public int shakeScale;
	public float shakeFactor = 0.4f;
	public int maxShakeState = 4;
	
	public float curShakeScale;
	float dis = 1;

	void Awake()
	{
		// Requires an object tagged UserControlInput that carries both PlayerCarObjectManager and
		// UserControlInput.
		GameObject controlInput = GameObject.FindWithTag("UserControlInput");
		carObjManager = controlInput.GetComponent<PlayerCarObjectManager> ();
		
		UserControlInputScript =controlInput.GetComponent<UserControlInput>();
		cameraTransform = transform;
	}

	// Use this for initialization
	void Start () {
		
		addingShakeAction = false;
		shakeScale = 0;
		curshakeState = 0;
		

		target = carObjManager.Player.transform;
		if (target != null) {
			playerCtrl = target.GetComponent<CarControl>();
			
		}
		getCameraDHL (GameState.Instance.CarKind);
		
		wantedDistance = distance;
		currentDistance = distance;
		
		EscapeModelData escapeInfo = AttributionInfo.escapeModelDatas [GameState.Instance.missionLevel];
		
		Vector3 startPos = new Vector3 ((float)escapeInfo.StartPosition [0], (float)escapeInfo.StartPosition [1], (float)escapeInfo.StartPosition [2]);
		cameraTransform.position = startPos + Vector3.up * 13;
		
		// Matches the height the camera is placed at, so the first height Lerp starts from there.
		currentHeight = 13 + (float)escapeInfo.StartPosition [1];
	}
	
	void getCameraDHL(int id){
		
		
		distance = carDistance [id] + 0.5f;
		height = carHeight [id];
		extraHeight = 0;
		
		lookAtHeight = carLookAtHeight [id];
		
	}
	
	
	public void addShakeAction(float scale)
	{
		shakeFactor = scale;
		addingShakeAction = true;
		curShakeTime = Time.time-shakeDeltaTime;
		curshakeState = 0;
	}
	
	public void addShakeAction()
	{
		addShakeAction (0.4f);
	}
	
	void updateShakeAction()
	{
		if(!addingShakeAction){
			return;
		}
		
		if (curshakeState >= maxShakeState) {
			
			shakeScale = 0;
			addingShakeAction = false;
			
			return;
		}
		
		
		if (Time.time >= curShakeTime + shakeDeltaTime) {

			curShakeTime = Time.time;
			
			curshakeState++;
			
			// The shake target alternates +1, -1, +1, -1; no isShake flag is needed because
			// CameraAnim applies curShakeScale every frame.
			if (curshakeState % 2 == 0) {

				shakeScale = -1;

			} else {

				shakeScale = 1;


			}
			
		}
		
	}
	
	void updateCameraDistance(){
		

		
		if (!GameState.Instance.isGameStart||(GameState.Instance.isGameOver)) {
			
			wantedDistance = distance;
			
			return;
		} 


			
			if (playerCtrl != null && playerCtrl.isPlayerRacingDrifting) {
				
				// Drifting wins over braking, and braking over accelerating; with distance 4.5,
				// drifting gives 5.5, braking 3.9 and accelerating 4.8.
				wantedDistance = distance + dis;  //飘移

			}else if(UserControlInputScript.BrakeKey){
				wantedDistance = distance-0.6f;  //刹车
			}else if(UserControlInputScript.AccelKey){
				wantedDistance = distance+0.3f; //加速
			}else{  //匀速
				wantedDistance = distance;
			}
			

		
		
	}
	
	void FixedUpdate()
	{

	}
	
	void CameraAnim()
	{
		if (!target)
			return;
		
		lookAtVector = new Vector3 (0, lookAtHeight, 0);
		
		// Calculate the current rotation angles
		var wantedRotationAngle = target.eulerAngles.y-180;

		var wantedHeight = target.position.y + height;
		var currentRotationAngle = cameraTransform.eulerAngles.y;
		
		// Damp the rotation around the y-axis
		currentRotationAngle = Mathf.LerpAngle (currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);
		// Damp the height

		
		if( float.IsNaN(currentRotationAngle)){
			
			// Leaves the camera where it was this frame instead of writing a NaN angle into its
			// position.
			return;
		}
		
		// Uses a fixed 0.02 step instead of Time.deltaTime, so with the default damping of 2 the
		// height closes 4% of the gap per frame.
		currentHeight = Mathf.Lerp (currentHeight, wantedHeight, heightDamping * 0.02f);
		// Convert the angle into a rotation
		var currentRotation = Quaternion.Euler (0, currentRotationAngle, 0);
		
		// Set the position of the camera on the x-z plane to:
		// distance meters behind the target
		wantedPosition = target.position;


		currentDistance = Mathf.Lerp (currentDistance, wantedDistance, Time.deltaTime*distanceDamping);


		wantedPosition -= currentRotation * Vector3.forward * currentDistance;

		wantedPosition.y = currentHeight;
		cameraTransform.position = wantedPosition;
		
		// Always look at the target
		cameraTransform.LookAt (target.position + lookAtVector);
		
		// The offset is added after the position is rebuilt, so it never builds up; at 60 fps
		// curShakeScale moves about a sixth of the way to shakeScale per frame.
		curShakeScale = Mathf.Lerp (curShakeScale,shakeScale,Time.deltaTime*10);

		cameraTransform.position -= cameraTransform.right * shakeFactor * curShakeScale;


	}
	
	void CameraFinishedAnim()
	{
		
		height = 10;
		wantedDistance =10;

		distanceDamping = 0.4f;

		heightDamping = 0.15f;

	}
	
	void LateUpdate () {


		
	}
	
	// Update is called once per frame
	void Update () {
		
		if (GameState.Instance.isGameOver) {
			
			// Must run before CameraAnim each frame, because updateCameraDistance, called later,
			// resets wantedDistance to distance once the game is over.
			CameraFinishedAnim();
		}
		
		CameraAnim();
		
		updateShakeAction ();
		
		updateCameraDistance ();
		
	}
}
