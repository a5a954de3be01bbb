/*
 * Gives the attached camera per-layer cull distances, shortened on small and normal phones.
 */
using UnityEngine;

public class CullDisdance : MonoBehaviour {

	/// <summary>
	/// One slot per Unity layer; a slot left at 0 falls back to the camera's far clip plane.
	/// </summary>
	public float[] distance=new float[32];

	// Use this for initialization
	void Awake () {
		float scale = 1.0f;
		if (MobileLayer.isSamllPhone ()) {
			scale = 0.66f;
		} else if (MobileLayer.isNormalPhone ()) {
			scale = 0.75f;
		}

		distance[GlobalDefine.SKY] = 10000;
		distance[GlobalDefine.GROUNDLAYER] = 2000;
		// On a small phone this is 225 × 0.66 = 148.5.
		distance[GlobalDefine.FLAGLAYER] = 225 * scale;
		distance[GlobalDefine.GROUNDLAYER100] = 150 * scale;
		distance[GlobalDefine.GROUNDLAYER200] = 225 * scale;
		distance[GlobalDefine.GROUNDLAYER500] = 425 * scale;
		distance[GlobalDefine.CARLAYER] = 225 * scale;
		distance[GlobalDefine.BGCARLAYER] = 200 * scale;
		distance[GlobalDefine.DRECTIONBOURD] = 225 * scale;

		camera.layerCullSpherical = true;
		camera.layerCullDistances = distance;

	}
	
	void Start () {
		
	}
	
	void Update () {
	
	}
}
