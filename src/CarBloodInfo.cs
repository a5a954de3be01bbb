/*
 * Shows a car's health bar, which faces the camera, and a marker for the car on the minimap. Start
 * runs init, which takes the first child as the bar and hides it, and then reads the scene kind
 * that picks the minimap sprite and map scale. setBloodPersent writes the clamped health fraction
 * into the bar material, or passes it to PlayerBloodManager for the player car. On non-player cars
 * the bar shows solid red, fades out, then hides, and is also hidden while the camera is near.
 * setSmallMap has to be called before Start for the map sprite and scale to be set up, and
 * setIsShowInMap creates the marker.
 */
using UnityEngine;

public class CarBloodInfo : MonoBehaviour {
	//这个物体应是car中台锡的子物体
	private float passTime;
	public GameObject bloodRenderObject;
	private Renderer bloodRender;
	public bool isPlayerCar ;
	private PlayerBloodManager playerBloodManager;
	private GameObject smallMapItem;
	public GameObject smallMapObject;
	private Transform smallMapTransform;
	public GameObject smallMapCar;
	/// <summary>
	/// Scene kind from GameState, starting at 1, used to index the Util map tables.
	/// </summary>
	private int changjingKind;
	private EventDelegate eventDelegate;
	/// <summary>
	/// A point (x, z) on the parent maps to the minimap as ((mapCenterX - x) / mapScaleX,
	/// (mapCenterY - z) / mapScaleY).
	/// </summary>
	private float mapScaleY;
    	private float mapScaleX;
    	private float mapCenterX;
    	private float mapCenterY;
	private bool isShowSmallMap;
	/// <summary>
	/// The car's transform, cached in Awake; its position and yaw drive the minimap marker.
	/// </summary>
	private Transform parentTransform;
	private Transform m_Transform;
	/// <summary>
	/// Set by the visibility callbacks; LateUpdate turns the bar toward the camera only while this
	/// is true.
	/// </summary>
	private bool visible = true;	//	added for visible
	/// <summary>
	/// preState and state hold the last and current near-camera results, so the bar object is
	/// toggled only when the result changes.
	/// </summary>
	private bool preState;
	private bool state;
	private TweenAlpha ShiningAction;
	/// <summary>
	/// showDeltaTime seconds of solid red, then a fade over disappearTime, both counted in
	/// showPassTime from the last initShow.
	/// </summary>
	public float showDeltaTime=2.0f;
	private float disappearTime=0.5f;
	private float showPassTime;
	private float DeltaTime=0.2f;
//  added for visible
	void Awake () {
		m_Transform = transform;
		parentTransform = m_Transform.parent;
	}

	void OnBecameInvisible(){
		visible = false;
	}
	void OnBecameVisible(){
		visible = true;
	}
	public void setSmallMap(GameObject sMap)
	{
		smallMapItem=sMap;
	}
	public void setPlayerBloodManager(PlayerBloodManager manager)
	{
		playerBloodManager=manager;
	}
	private void addSmallMapCarSign()
	{
		// The marker is cloned at most once, and only after a map item is set and active.
		if(smallMapCar!=null&&smallMapObject==null&&smallMapItem!=null&&smallMapItem.active)
		{
			smallMapObject=Object.Instantiate(smallMapCar) as GameObject;
			smallMapTransform=smallMapObject.transform;
		smallMapTransform.parent=smallMapItem.transform;
		smallMapTransform.localScale=smallMapCar.transform.localScale;
		}
	}

	void Start () {
		init();
		initChangjingKind ();
	}
	void Update () {
		if(!isPlayerCar)
		{
		updateShow();
		}
		updateSmallMapCar();
	}
	private void initChangjingKind(){
        	changjingKind = GameState.Instance.changjingKind;
		if(smallMapItem!=null)
		{
			UISprite sprite=smallMapItem.GetComponent<UISprite>();
			if(!sprite.spriteName.Equals("smallMap"+changjingKind)){
				sprite.spriteName="smallMap"+changjingKind;
				sprite.MakePixelPerfect();
				}
		// The index is changjingKind - 1 because kinds start at 1, so kind 3 reads element 2.
		mapScaleX = Util.MapScaleX [changjingKind - 1];
		mapScaleY = Util.MapScaleY [changjingKind - 1];
		mapCenterX = Util.MapCenterX [changjingKind - 1];
		mapCenterY = Util.MapCenterY [changjingKind - 1];
		}
	}
	private int getChangjingKind()
	{
		// Returns the first of "changjing1" to "changjing4" found in the scene, or 1 if none is
		// found.
		for (int i=1;i<5;i++)
		{
			if(GameObject.Find("changjing"+i)!=null)
			{
				return i;
			}
		}
		return 1;
	}
	private void init()
	{
		passTime=0;
		preState=false;
		// Overwrites any inspector value; setIsShow(false) below clears it again, so the flag
		// becomes true only through setIsShow(..., true).
		isPlayerCar = false;
		// The first child, when there is one, replaces whatever bloodRenderObject the inspector
		// set.
		if(m_Transform.GetChildCount() > 0)
		bloodRenderObject=transform.gameObject.transform.GetChild(0).gameObject;
		if(bloodRenderObject!=null)
		{
		bloodRender=bloodRenderObject.renderer;
		}
		setIsShow (false);
		eventDelegate=new EventDelegate(this, "finishShining");
	}
	public void setIsShowInMap(bool isShow)
	{
		addSmallMapCarSign();
		isShowSmallMap = isShow;
		// Hiding runs the update at once so the marker is turned off now and not on the next
		// frame.
		if(!isShowSmallMap)
		{
		updateSmallMapCar();
		}
	}
	public void addSmallMapShiningAction()
	{
		if (smallMapObject == null) {
			return;		
		}
			// Loops the marker's alpha toward 0 every 0.5 s, with a 0.5 s scale tween delayed by 2
			// s as a timer; when the timer finishes after about 2.5 s, finishShining stops the
			// loop.
			ShiningAction=TweenAlpha.Begin(smallMapTransform.GetChild(0).gameObject,0.5f,0);
			ShiningAction.enabled=true;
			ShiningAction.style = UITweener.Style.Loop;
				TweenScale s=TweenScale.Begin(smallMapTransform.GetChild(0).gameObject,0.5f, Vector3.one);
			s.enabled=true;
			s.delay=2f;
			// Clearing first keeps repeated calls from piling up finish callbacks.
			s.onFinished.Clear();
			if(eventDelegate==null){
				eventDelegate=new EventDelegate(this, "finishShining");			
			}
			s.onFinished.Add(eventDelegate);
	}
	void finishShining()
	{
			// Leaves the marker at alpha 0.8 once the blinking stops.
			ShiningAction.value=0.8f;
			if (ShiningAction != null) {
				ShiningAction.enabled=false;
			}
	}
	private void updateSmallMapCar()
	{
		// Changes the marker's active state only when it differs from isShowSmallMap, so
		// SetActiveRecursively does not run every frame.
		if(smallMapObject!=null&&smallMapItem.active&&smallMapObject.active!=isShowSmallMap)
		{
			smallMapObject.SetActiveRecursively(isShowSmallMap);
		}
		if(!isShowSmallMap)
		{
		return;
		}
		if(smallMapObject==null)
		{
			return;
		}
		// Example: center (100, 200), scales 2, car at local (40, y, 50) gives marker (30, 75, 0).
		smallMapTransform.localPosition=new Vector3((mapCenterX-parentTransform.localPosition.x)/mapScaleX,(mapCenterY-parentTransform.localPosition.z)/mapScaleY,0);
        Vector3 angle = parentTransform.eulerAngles;
		// The negative yaw turns the marker on the 2D map as the car turns.
		smallMapTransform.localRotation=Quaternion.Euler(0, 0, -angle.y);
		
	}
	public bool setBloodPersent(float scale)
	{
		return setBloodPersent (scale, false);
	}
	/// <summary>
	/// The isPlayerCar parameter hides the field and alone picks the route: the bar material, or
	/// playerBloodManager.
	/// </summary>
	public bool setBloodPersent(float scale,bool isPlayerCar)
	{
		// Example: 1.3 becomes 1 and -0.2 becomes 0.
		float tempscale=Mathf.Clamp01 (scale);
		if(!isPlayerCar)
		{
		if(bloodRender!=null)
		{
		bloodRender.material.SetFloat ("_Progress", tempscale);	
		}
		}else
		{
		playerBloodManager.setBloodPersent(tempscale);
		}
			// Returns true once the bar is at or near zero; missionSignPosition stores this as
			// isBroken.
			if(tempscale<MyMathf.EPS)
		{
				return true;
		}
		return false;
	}
	public void setIsShow(bool isShow)
	{
		setIsShow(isShow,false);
	}
	/// <summary>
	/// The player path always shows red through the manager; the non-player path turns the renderer
	/// on or off and restarts the fade only when showing.
	/// </summary>
	public void setIsShow(bool isShow,bool isPlayer)
	{
		isPlayerCar=isPlayer;
		if(isPlayer)
		{
			initShow(true);
		}else
		{
			if(bloodRender==null)
			{
				return;
			}
				bloodRender.enabled=isShow;
			if(isShow)
			{
				initShow(false);
			}
		}
	}
	/// <summary>
	/// Resetting showPassTime restarts the red-then-fade cycle from full red.
	/// </summary>
	private void initShow(bool isPlayer)
	{
		if(isPlayer)
		{
		showPassTime=0;
		playerBloodManager.ShowRedBlood();
		}else
		{
		showPassTime=0;
		bloodRender.material.SetColor("_Color",Color.red);
		}
	}
	private void updateShow()
	{
		if(bloodRenderObject==null) return;
		// Keeps the remainder: a 0.25 s frame runs one check and carries 0.05 s.
		passTime +=Time.deltaTime;
		if(passTime>=DeltaTime)
		{
			passTime-=DeltaTime;
			state=updateDisappear();
			if(preState!=state)
			{
				// The bar object is turned off while the camera is within 5 of the car.
				bloodRenderObject.active=!updateDisappear();
			}
			preState=state;
		}
		updateShowTime();
	}
	private void updateShowTime()
	{
		if(!bloodRender.enabled)
		{
			return;
		}
		showPassTime+=Time.deltaTime;
		// The first window has no action, so the bar stays solid red.
		if(showPassTime<showDeltaTime)
		{
			
		}else if(showPassTime<=disappearTime+showDeltaTime)
		{
			// Example: at showPassTime 2.25 the fade is (0.25 / 0.5) = 0.5, so alpha is 0.5.
			bloodRender.material.SetColor("_Color",new Color(1,0,0,1-Mathf.Clamp01((showPassTime-showDeltaTime)/disappearTime)));
		}
		else
		{
			// After 2.5 s the renderer is off, and the early return above holds until
			// setIsShow(true) turns it on again.
			bloodRender.enabled=false;
		}
	}
	
	/// <summary>
	/// Runs after movement, so the bar turns toward the camera's position for this frame.
	/// </summary>
	void LateUpdate () {
			//	added for visible
		if (visible && bloodRenderObject!=null && bloodRenderObject.active && GameState.Instance.getCameraTransform()!=null) {
		//	不可见的物体不计算
			m_Transform.LookAt(GameState.Instance.getCameraTransform());
		}
	}
	private bool updateDisappear()
	{
		// Measures distance with MyMathf.HuffDis and counts the camera as near below 5.
		Vector3 p=m_Transform.position-GameState.Instance.getCameraTransform().position;
		if(MyMathf.HuffDis(p)<5)
		{
			return true;
		}
		return false;
	}
}
