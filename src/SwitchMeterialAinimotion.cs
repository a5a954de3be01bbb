/*
 * Swaps material1's main texture between Texture1 and Texture2 every delta seconds, keeping the
 * leftover time. Start picks the shader once: on small phones it uses an unlit shader with
 * smallYTexture, and Update then returns without swapping.
 */
using UnityEngine;

public class SwitchMeterialAinimotion : MonoBehaviour {
	public Material material1;
	public Texture smallYTexture;
	public Texture Texture1;
	public Texture Texture2;
	private float curTime;
	public float delta = 0.4F;
	private bool isShowmaterial1=true;

	void Start () {
		curTime = 0;
		if(MobileLayer.isSamllPhone ()) {
			material1.shader=Shader.Find ("Unlit/Texture");
			material1.SetTexture ("_MainTex" ,smallYTexture);
		}
		else
		{
			material1.shader=Shader.Find("Mobile/Particles/Alpha Blended");
		}
	}
	
	void Update () {
		if(MobileLayer.isSamllPhone ())
		{
			return;
		}
		curTime += Time.deltaTime;
		if (curTime >= delta) {
			curTime-=delta;
			if (isShowmaterial1) {
				isShowmaterial1=false;
				material1.SetTexture ("_MainTex",Texture1);
			} else
			{
				isShowmaterial1=true;
				material1.SetTexture ("_MainTex",Texture2);
			}
		}
	}
}
