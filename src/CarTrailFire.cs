/*
 * While enabled, this component steps the fire material through four texture quadrants every 0.05
 * seconds, and it cancels the stepping when it is disabled.
 */
using UnityEngine;

public class CarTrailFire : MonoBehaviour {

	private int index;
	public Material animMaterial;
	public GameObject[] PartFire;

	void OnEnable(){
		InvokeRepeating("TextureAnimation", 0f, 0.05f);
	}

	void OnDisable(){
		CancelInvoke();
	}

	private void PlayAnimation(){
		for ( int i = 0 ; i < PartFire.Length ; i ++ ){
			PartFire[i].animation.Play();
		}
	}

	// step the fire texture through its frames
	private void TextureAnimation(){
		// Index 0 to 3 maps to offsets (0,0), (0.5,0), (0,0.5) and (0.5,0.5), then wraps back to
		// 0.
		animMaterial.mainTextureOffset = new Vector2(0.5f * (index & 1), 0.5f * (index >> 1));
		index ++;
		if (index > 3){
			index = 0;
		}
	}
}
