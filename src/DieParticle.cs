using UnityEngine;

public class DieParticle : MonoBehaviour {
	
	public float lifeTime = 0.1f;
	private float curTime;
	private bool isAlive;
	
	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		
		if(isAlive){
			
			curTime += Time.deltaTime;

			if( curTime > lifeTime){
				
				isAlive = false;
				
				gameObject.SetActiveRecursively(false);
			}
		}
		
		
	}
	
	void OnEnable()
	{
		// Resetting on enable gives a pooled object a full lifeTime each time it is reused.
		isAlive = true;
		
		curTime =0;
	}
}
