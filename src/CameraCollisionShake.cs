/*
 * Shakes the camera sideways in a short burst of alternating steps. addShakeAction starts a burst;
 * each Update first lets updateShakeAction advance one step every shakeDeltaTime, which sets
 * shakeScale to +1 or -1 and raises isShake, and then moves the camera along its right axis once
 * for that step.
 */
using UnityEngine;

public class CameraCollisionShake : MonoBehaviour {
	
	private Transform cameraTransform;
	public bool addingShakeAction;
	public float shakeDeltaTime = 0.05f;
	public int curshakeState=0;

	private float curShakeTime;
	public int shakeScale;
	public float shakeFactor = 0.6f;
	public int maxShakeState = 4;
	
	public float curShakeScale;
	
	private bool isShake = false;
	
	void Awake()
	{
		cameraTransform = transform;
	}
	
	void Start() {
		addingShakeAction = false;
		shakeScale = 0;
		curshakeState = 0;
	}
	
	void Update()
	{
		updateShakeAction ();
		
		if (isShake) {
			
			isShake = false;
			
			curShakeScale = shakeScale;
			
			// Odd steps move by -shakeFactor and even steps by +shakeFactor, so with maxShakeState
			// 4 the moves are -f, +f, -f, +f and cancel out.
			cameraTransform.position -= cameraTransform.right * shakeFactor * curShakeScale;
		}
		
	}
	
	public void addShakeAction(float scale)
	{
		// A shake cut short after an odd step still has the camera moved; that step is undone
		// first, so the new shake also ends where the camera started.
		if (addingShakeAction && curshakeState % 2 == 1) {
			cameraTransform.position += cameraTransform.right * shakeFactor;
		}
		// Must come after the undo above, which has to use the previous factor.
		shakeFactor = scale;
		addingShakeAction = true;
		curShakeTime = Time.time-shakeDeltaTime;
		curshakeState = 0;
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
			
			if (curshakeState % 2 == 0) {

				shakeScale = -1;

				isShake = true;
			} else {

				shakeScale = 1;

				isShake = true;
			}
		}
	}
	
}
