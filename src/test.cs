using UnityEngine;

public class test : MonoBehaviour {

	GameObject terrain;
	// Use this for initialization
	void Start () {

		// Throws if no object is named "Terrain" or it has no collider.
		terrain = GameObject.Find("Terrain");

		Debug.Log(terrain.name);
		float size_x = terrain.collider.bounds.size.x;

		float scale_x = terrain.transform.localScale.x;

		float size_z = terrain.collider.bounds.size.z;
		
		float scale_z = terrain.transform.localScale.z;

		float width = size_x;

		float height = size_z;

		print(width +":"+ height);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
