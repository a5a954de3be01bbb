/*
 * On Awake, fits the glass and map materials to sprites in the map atlas by setting each
 * material's texture offset and scale. The map sprite is chosen by appending the scene number to
 * smallMap.
 */
using UnityEngine;


public class MinimapTaskLabelController : MonoBehaviour {
	
	private string GlassName = "map123133";
	private string MapNameHead = "smallMap";
	
	public Camera minimapCam;
	public UIAtlas mapAtlas;
	public Material GlassPlaneMaterial;
	public Material MapMaterial;
	
	private PlayerCarObjectManager playerManager;
	public Transform labelRoot;
	
	void Awake(){
		playerManager = GameObject.FindGameObjectWithTag ("UserControlInput").GetComponent<PlayerCarObjectManager>();
// set glass texture 
		int altasWidth = mapAtlas.texture.width;
		int altasHeight = mapAtlas.texture.height;
		UISpriteData quad = mapAtlas.GetSprite (GlassName);
		// Offset Y is flipped because sprite y is counted from the atlas top while UVs start at
		// the bottom; e.g. atlas height 1024, y=0, height 256 gives 0.75.
		GlassPlaneMaterial.mainTextureOffset = new Vector2 (quad.x * 1.0f / altasWidth, 1.0f - (quad.height + quad.y) * 1.0f / altasHeight);
		GlassPlaneMaterial.mainTextureScale = new Vector2(quad.width * 1.0f / altasWidth,quad.height * 1.0f / altasHeight);

		
		
// set map texture
		quad = mapAtlas.GetSprite (MapNameHead + GameState.Instance.changjingKind);
		// A missing map sprite for this scene leaves MapMaterial unchanged.
		if(quad != null){
			MapMaterial.mainTextureOffset = new Vector2 (quad.x * 1.0f / altasWidth, 1.0f - (quad.height + quad.y) * 1.0f / altasHeight);
			MapMaterial.mainTextureScale = new Vector2(quad.width * 1.0f / altasWidth,quad.height * 1.0f / altasHeight);
		}
	}

	
	// Use this for initialization
	void Start () {
	}
	
	void LateUpdate(){
		
	}
	
	void OnDisable(){
		
	}
}
