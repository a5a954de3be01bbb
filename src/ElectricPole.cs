/*
 * A pole that becomes physical when a car or the player hits it: the first hit adds a dynamic
 * Rigidbody and an optional child part, the pole is pushed down while visible, and it hides itself
 * four seconds later. Re-enabling it restores the pose saved in Awake with physics frozen.
 */
using UnityEngine;

public class ElectricPole : MonoBehaviour {

	bool isAdded;
	public GameObject ElectricPartProfeb;
	public Vector3 LocalPosition;
	public Vector3 LocalRotation;
	
	Vector3 position;
	Vector3 rotation;
	
	float StartTime;
	float AliveDeltaTime = 4;
	bool isDestroyed;
	
	
	void Awake()
	{
		isAdded = false;
		position = this.transform.position;
		rotation = this.transform.eulerAngles;
	}

	void OnEnable()
	{
		isDestroyed=false;
		isVisibel = true;
		// The Rigidbody exists only after the first hit, so the reset is skipped before then.
		if(isAdded)
		{
			this.rigidbody.isKinematic = true;
			this.transform.position = position;
			this.transform.eulerAngles = rotation;
		}
	}
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
		// Hides the pole AliveDeltaTime (4 s) after StartTime, which is set on the first hit since
		// the pole was last enabled.
		if (isDestroyed && Time.time> StartTime + AliveDeltaTime) {
				this.gameObject.SetActiveRecursively(false);
			}
		
	}
	
	void OnCollisionEnter(Collision collision)
	{
		if (collision.gameObject.layer == GlobalDefine.CARLAYER || collision.gameObject.layer == GlobalDefine.PLAYERLAYER) {
			
			addCollision();
			
			// On small phones the body that hit the pole also loses all its velocity.
			if(MobileLayer.isSamllPhone())
			{
				collision.rigidbody.velocity = new Vector3(0,0,0);
			}
			else
			{
		
			}
		}
	}
	
	void addCollision()
	{
		if (!isDestroyed) {
			StartTime = Time.time;
		}
		isDestroyed = true;
		if (!isAdded) {
			isAdded = true;
			
			Rigidbody r = gameObject.AddComponent<Rigidbody>();
			
			
			r.mass = 10000;
			
			// Continuous dynamic detection keeps the moving pole from passing through colliders
			// between physics steps.
			r.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
			
			if(ElectricPartProfeb!=null) {
				GameObject ElectricPart = Instantiate(ElectricPartProfeb) as GameObject;
				ElectricPart.transform.parent = transform;
				ElectricPart.transform.localPosition = LocalPosition;
				ElectricPart.transform.localEulerAngles = LocalRotation;
			}
			
			
		}
		
		this.rigidbody.isKinematic = false;
	}
	
	bool isVisibel = true;
	void OnBecameVisible() { 
		
		isVisibel = true;
		
	} 
	void OnBecameInvisible() { 
		isVisibel = false;
	}
	
	void FixedUpdate()
	{
		
		
		// The force is applied each physics step, but only while some camera sees the pole.
		if (isDestroyed && isVisibel) {
			
			this.rigidbody.AddForce(Vector3.down * 100000);
		}
		
	}
}
