/*
 * Tracks the health of a mission target and places its sign on the minimap. Awake clones the sign
 * when the map UI exists, then finds the player manager and the child CarBloodInfo. Start takes
 * the target's maximum health from FlagBlood for the current mission level. addBlood changes
 * health and updates the bar, and isBroken becomes true once the bar reaches zero.
 */
using UnityEngine;

public class missionSignPosition : MonoBehaviour {
	private GameObject smallMapItem;
	public GameObject missionSign;
	private GameObject sign;
	private Transform signTransform;
	private float mapCenterX;
	private float mapCenterY;
    	private float mapScaleX;
    	private float mapScaleY;
	private int changjingKind;
	private PlayerCarObjectManager manager;
	private Transform PlayerTransform;
	private JointBrokenTest jointBrokenTest;
	private CarBloodInfo carBloodInfo;
	private float curBlood;
	private bool isBroken;
	private float MaxBlood = 1.0f;
	private bool isFlushedPosition;

	void Awake () {
		smallMapItem = GameObject.Find ("UI Root/gameUI/AfterCountDownUI/GameStateUI/smallMap");
		if (smallMapItem != null) {
			sign=Object.Instantiate (missionSign) as GameObject;
		}
		manager = GameObject.FindGameObjectWithTag ("UserControlInput").GetComponent<PlayerCarObjectManager> ();
		jointBrokenTest = GetComponentInChildren<JointBrokenTest> ();
		carBloodInfo = GetComponentInChildren<CarBloodInfo> ();

	}
	void Start () {
		MaxBlood=(float)AttributionInfo.escapeModelDatas[GameState.Instance.missionLevel].FlagBlood;
		
		curBlood=MaxBlood;
		isBroken=false;
		if (sign == null) {
            return;
        }
        signTransform = sign.transform;
        signTransform.position = transform.InverseTransformPoint(transform.position);
        signTransform.parent = smallMapItem.transform;
        signTransform.localScale = smallMapItem.transform.localScale;
		initChangjingKind ();
		updateSignPosition();
		if(manager!=null)
		{
			PlayerTransform=manager.Player.transform;
		}else
		{
			PlayerTransform=null;
		}
	}
	void Update () {
		updateSignPosition ();
	}
	/// <summary>
	/// Checks whether adding damage would take health below zero, without changing it; damage is
	/// negative. Example: 0.3 + (-0.5) gives true.
	/// </summary>
	public bool isDie(float damage)
	{
		if (curBlood + damage < 0)
			return true;
		else return false;
	}
	public bool getIsBroken()
	{
		return isBroken;
	}
	public void addBlood (float damage)
	{
		if(carBloodInfo!=null)
		{
		curBlood += damage;
		// Passes the health fraction to the bar, for example 30 / 100 = 0.3, and stores whether it
		// reached zero.
		isBroken=carBloodInfo.setBloodPersent (curBlood / MaxBlood,false);
		carBloodInfo.setIsShow(true,false);
		}

	}
	private void initChangjingKind(){
        	changjingKind = GameState.Instance.changjingKind;
		mapScaleX = Util.MapScaleX [changjingKind - 1];
		mapScaleY = Util.MapScaleY [changjingKind - 1];
		mapCenterX = Util.MapCenterX [changjingKind - 1];
		mapCenterY = Util.MapCenterY [changjingKind - 1];
	}
	private int getChangjingKind(){
		for (int i = 1; i <= 5; i++) {
			if (Application.loadedLevelName.Substring(0, 10) == "changjing" + i)
			{
				return i;
			}
		}
		return 1;
	}
	private void updateSignPosition()
	{
		if (sign == null) {
            return;
        }
		if(!GameState.Instance.isGameStart)
		{
			// Keeps the sign at 1000 on each axis until the game starts.
			signTransform.localPosition= Vector3.one*1000;
			return;
		}
		// The sign is placed only once after the game starts, from the target's world position;
		// later moves do not update it.
		if (!isFlushedPosition) {
				isFlushedPosition=true;
				signTransform.localPosition = new Vector3((mapCenterX - transform.position.x) / mapScaleX, (mapCenterY - transform.position.z) / mapScaleY, 0);	
		}
	}
	public void destroySign()
	{
		Object.Destroy (sign);
	}
}
