/*
 * Keeps a pool of object clones that are turned on and off for reuse instead of being destroyed.
 * Each manager hands out the first inactive item, or instantiates a new one unless a positive
 * MaxPoolItemCnt has been reached. update must be called every frame: every 0.1 s it deactivates
 * items whose lifetime has run out and, for particle items, items with no particles alive.
 * PoolItem and ParticlePoolItem track one clone each, and AICarPoolManager fills its pool from
 * Resources with one car per AI data index.
 */
using UnityEngine;
using System.Collections.Generic;
public class AICarPoolManager
{
	public List<PoolItem> itemList;
	private float passTime;
	/// <summary>
	/// -1 allows unlimited growth; only a positive value sets a limit.
	/// </summary>
	private int MaxPoolItemCnt=-1;
	private float DeltaTime=0.1f;
	public AICarPoolManager(List<int> CarDataIndex, int maxPoolItemCnt)
	{
		GameObject[] objs = new GameObject[GlobalDefine.POLICECARNUM+GlobalDefine.OFFROADCARNUM+GlobalDefine.SPORTCARNUM];
		passTime = 0f;
		if(itemList==null)
			itemList=new List<PoolItem>();	
		for (int i = 0,l= CarDataIndex.Count; i < l; i++) {
			// Each clone's prefab is loaded from Resources under AICarLoad, by a name getCarName
			// builds from the car id.
			AICarData aiData=AttributionInfo.AICarDatas[CarDataIndex[i]];
			int carid=aiData.getCarId ();
			if (objs [i] == null) {
				objs [i] = readPlayerCars ("AICarLoad", getCarName ("AICar", carid));
			}
			GameObject newObj=Object.Instantiate (objs [i]) as GameObject;
			// The suffix i tells the clones apart in the hierarchy.
			newObj.name+=i;
			PoolItem newItem=new PoolItem(newObj,false);
			// Records which AICarDatas entry the clone came from; this is set after construction
			// because init resets Index to 0.
			newItem.Index=CarDataIndex[i];
			itemList.Add(newItem);
		}
		MaxPoolItemCnt = maxPoolItemCnt;
	}
	/// <summary>
	/// Ids below POLICECARNUM get "J", the next SPORTCARNUM ids get "K", and the rest get "T", each
	/// counted from 1. For example, with 3 and 4: id 2 gives J3, id 3 gives K1, id 7 gives T1.
	/// </summary>
	private string getCarName(string HeadName,int carKind)
	{
		if(carKind>=GlobalDefine.SPORTCARNUM+GlobalDefine.POLICECARNUM) return HeadName + "T" + (carKind - ( GlobalDefine.SPORTCARNUM+GlobalDefine.POLICECARNUM) + 1);
		else if(carKind>=GlobalDefine.POLICECARNUM)return  HeadName + "K" + (carKind - GlobalDefine.POLICECARNUM + 1);
		else return HeadName + "J" + (carKind+1);
	}
	private GameObject readPlayerCars(string HeadName, string fileName )
	{
		return Resources.Load (HeadName + "/" + fileName, typeof(GameObject)) as GameObject;
	}
	public void update()
	{
		// Fixed 0.1 s step that keeps any leftover time.
		passTime += Time.deltaTime;
		if (passTime >= DeltaTime) {
			passTime -= DeltaTime;
			updatePool();
		}
	}
	private void updatePool()
	{
		for(int i=0;i<itemList.Count;i++)
		{
			if(!itemList[i].isActive())
			{
				itemList[i].Destory();
			}
		}
	}
	public PoolItem getItem()
	{
		// Returns an item without turning it on; the caller activates it through getObject,
		// getTransform or setActive.
		for(int i=0,l=itemList.Count;i<l;i++)
		{
			if(!itemList[i].isActive())
			{
				return    itemList[i];	
			}
		}
		if (MaxPoolItemCnt > 0 && itemList.Count>=MaxPoolItemCnt) {
            Debug.Log("AICarPool getItem failed");
            return null;
        }
		// Growth clones a random existing car, so the pool must be non-empty; the clone carries
		// that car's Index.
		PoolItem source = itemList [Random.Range(0,itemList.Count)];
		PoolItem newItem =new PoolItem(Object.Instantiate (source.obj) as GameObject,false);
		newItem.Index = source.Index;
		itemList.Add (newItem);
		return newItem;
	}
}
/// <summary>
/// Wraps one ParticleSystem clone; state is a tag set by the manager when the item is handed out.
/// </summary>
public class ParticlePoolItem
{
    public ParticleSystem gameObject;
    public int state;
    public ParticlePoolItem(ParticleSystem gameObject)
    {
        this.gameObject = gameObject;
        this.gameObject.gameObject.active = false;
        state = 0;
    }

    public ParticleSystem getObject()
    {
        gameObject.gameObject.active = true;
        return gameObject;
    }
    public void Destory()
    {
        gameObject.gameObject.active = false;
    }
    public bool isActive()
    {
        return gameObject.gameObject.active;
    }
}
public class ParticlePoolManager : MonoBehaviour
{
    public List<ParticlePoolItem> itemList;
    private ParticleSystem ps;
    private float passTime;
    private float DeltaTime = 0.1f;
    private int MaxPoolItemCnt = -1;
    public ParticlePoolManager(ParticleSystem gObject, int cnt)
    {
        if (itemList == null)
        {
            itemList = new List<ParticlePoolItem>(cnt);
        }
        for (int i = 0; i < cnt; i++)
        {
            itemList.Add(new ParticlePoolItem(Object.Instantiate(gObject) as ParticleSystem));
        }
        this.ps = gObject;
        passTime = 0f;
    }
    public ParticlePoolManager(ParticleSystem gObject)
        : this(gObject, 3)
    {
    }
    public void setMaxPoolItemCnt(int cnt)
    {
        MaxPoolItemCnt = cnt;
    }
    public void update()
    {
        passTime += Time.deltaTime;
        if (passTime >= DeltaTime)
        {
            passTime -= DeltaTime;
            updatePool();
        }
    }
    private void updatePool()
    {
        for (int i = 0; i < itemList.Count; i++)
        {
            // Recycles the item once it is off or none of its particles are alive.
            if (!itemList[i].isActive() || !itemList[i].gameObject.IsAlive())
            {
                itemList[i].Destory();
            }
        }
    }
    public ParticleSystem getObject()
    {
        return getObject(0);
    }
    /// <summary>
    /// Sets bit (state &amp; 31) for each active item. Example: active states 1 and 3 give 0b1010 =
    /// 10; state 33 also lands on bit 1.
    /// </summary>
    public int getTotleState()
    {
        int totleState=0;
        for (int i = 0; i < itemList.Count;i++ )
        {
            if (itemList[i].isActive())
            {
                totleState |=(1<<(itemList[i].state & 31));
            }
        }
        return totleState;
    }
    public ParticleSystem getObject(int state)
    {
        for (int i = 0; i < itemList.Count; i++)
        {
            if (!itemList[i].isActive())
            {
                // Tags the reused item with the caller's state before turning it on.
                itemList[i].state = state;
                return itemList[i].getObject();
            }
        }
        if (MaxPoolItemCnt > 0 && itemList.Count >= MaxPoolItemCnt)
        {
            return null;
        }
        ParticlePoolItem newItem = new ParticlePoolItem(Object.Instantiate(ps) as ParticleSystem);
        itemList.Add(newItem);
        newItem.state = state;
        return newItem.getObject();
    }
}
/// <summary>
/// Wraps one pooled clone. The three constructors make a plain item, a timed item with leftTime, or
/// an item that collects its particle systems.
/// </summary>
public class PoolItem
{
public GameObject obj;
public Transform objTransform;
	public bool isHasParicle;
	public ParticleSystem[] ps;
///<description>
///////某些物体结束时间不一定用统一死亡判断
///////这个值应该配置进
///<description>
public int Index;
public bool isTimeDown;
public float curTime;
public bool isShowing;
/// <summary>
/// Lifetime in seconds, checked only when isTimeDown is set; float.MaxValue is the value when it is
/// not.
/// </summary>
public float leftTime=float.MaxValue;
public PoolItem(GameObject gameObject)
{
	isHasParicle=false;
obj=gameObject;
objTransform=gameObject.transform;
isTimeDown=false;
init();
}
public PoolItem(GameObject gameObject, float leftTime)
{
	isHasParicle=false;
obj=gameObject;
objTransform=gameObject.transform;
isTimeDown=true;
this.leftTime=leftTime;
init();
}
public PoolItem(GameObject gameObject,bool hasParticle)
{
	obj=gameObject;
	objTransform=gameObject.transform;
	isTimeDown=false;
	isHasParicle=hasParticle;
	// With includeInactive false, only systems active when the item is built are collected; if
	// none are found, particle handling is off.
	ps=objTransform.GetComponentsInChildren<ParticleSystem>(false);
	if(ps.Length==0){
		isHasParicle=false;
	}
	init();
}
	private void init()
	{
		// Hides the clone and resets Index, so callers must set Index after construction.
		obj.SetActiveRecursively(false);//不显示
		Index=0;
	}
	public GameObject getObject()
	{
	initShowState();
	return obj;
	}
	public void setActive()
	{
		initShowState();
	}
private void initShowState()
{
	// Turns the clone on, and for timed items stamps curTime, which starts the lifetime.
	obj.SetActiveRecursively(true);//显示
	if(isTimeDown)
	{
	curTime=Time.time;
	isShowing=true;
	}
}
	public Transform getTransform()
	{
		initShowState();
		return objTransform;
	}
	///<description>
	/////////播放粒子效果
	///////成功播放返回true
	///<description>>
	public bool playEffect()
	{
		if(!isHasParicle)
		{
			return false;
		}
		for(int i=0;i<ps.Length;i++){
			// Clear before Play restarts each system from empty.
			ps[i].Clear();
			ps[i].Play();
		}
		return true;
	}
	///<description>
	/////////手动结束物体活动
	///<description>
	public void Destory()
	{
		isShowing=false;
		if(obj.active)
		{
		obj.SetActiveRecursively(false);//不显示
		}
	}
public bool isActive()
{
	// A timed item counts as inactive once its lifetime passes, even while still shown: with
	// leftTime 3 shown at 10, it counts as inactive after 13. updatePool then calls Destory on it.
	if(isTimeDown&&isShowing&&(Time.time-curTime>leftTime))
	{
		return false;
	}
	return obj.active;
}
}
public class PoolManager
{
	public List<PoolItem> itemList;
	private GameObject gameObject;
	private List<GameObject> gameObjects;
	private float passTime;
	private int curItemIndex;
	private float DeltaTime=0.1f;
	/// <summary>
	/// Picks between a list of templates (gameObjects) and a single template (gameObject) when the
	/// pool grows.
	/// </summary>
	private bool isList;
	private int MaxPoolItemCnt=-1;
	public PoolManager (GameObject gObject, int cnt,bool hasParticle)
	{
		if(itemList==null)
			itemList=new List<PoolItem>(cnt);	
		for (int i = 0; i < cnt; i++) {
			GameObject newObj=Object.Instantiate (gObject) as GameObject;
			newObj.name+=i;
			itemList.Add (new PoolItem (newObj,hasParticle));
		}
		gameObject=gObject;
		passTime=0f;
		isList=false;
	}	
	public PoolManager(List<GameObject> gameObjs,int cnt,bool isLists)
		{
			isList=isLists;
			gameObjects=gameObjs;
			passTime=0f;
			if(itemList==null)
				itemList=new List<PoolItem>(cnt);	
			for (int i = 0; i < cnt; i++) {
				// Cycles through the templates: cnt 5 with templates A and B gives A, B, A, B, A.
				GameObject newObj=Object.Instantiate (gameObjects[i%gameObjs.Count]) as GameObject;
				newObj.name+=i;
				PoolItem newItem=new PoolItem(newObj,false);
				itemList.Add (newItem);
			}
		}
	public PoolManager (GameObject gameObj, int cnt,bool isTimeDown,float leftTime){
			isList=false;
			gameObject=gameObj;
			passTime=0f;
			if(itemList==null)
				itemList=new List<PoolItem>(cnt);	
			for (int i = 0; i < cnt; i++) {
				GameObject newObj=Object.Instantiate (gameObj) as GameObject;
				newObj.name+=i;
				if(isTimeDown)
				{
					itemList.Add (new PoolItem (newObj,leftTime));
				}else
				{
					itemList.Add (new PoolItem (newObj,false));
				}
			}
	}
	/// <summary>
	/// (gObject, 3, false) binds to the hasParticle constructor, so this makes three plain items.
	/// </summary>
	public PoolManager (GameObject gObject):this(gObject,3, false)
	{
	
	}
	public PoolManager (GameObject gObject,float leftTime):this(gObject,3, true,leftTime)
	{
		
	}
	/// <summary>
	/// With isList true, growth instantiates a random template from the list.
	/// </summary>
	public PoolManager (List<GameObject> gameObjs):this(gameObjs,3,true)
	{

	}
	public PoolManager (GameObject gObject, bool hasParticle):this(gObject,3,hasParticle)
	{

	}
	public void setMaxPoolItemCnt(int cnt)
	{
		MaxPoolItemCnt=cnt;
	}
	public void update()
	{
		passTime += Time.deltaTime;
		if (passTime >= DeltaTime) {
			passTime -= DeltaTime;
			updatePool();
		}
	}
	private void updatePool()
	{
		for(int i=0;i<itemList.Count;i++)
		{
			if(!itemList[i].isActive())
			{
				itemList[i].Destory();
			}else if(itemList[i].isHasParicle)
			{
				// A particle item is recycled once none of its systems is alive.
				bool desFlag=true;
				for(int j=0;j<itemList[i].ps.Length;j++){
					if(itemList[i].ps[j].IsAlive()){
						desFlag=false;
					}
				}
				if(desFlag){
					itemList[i].Destory();
				}
			}
		}
	}
	public GameObject getObject()
	{
		return getObject(0);
	}
	public Transform getTransform()
	{
		return getTransform(0);
	}
	public PoolItem getStaticItem()
	{
		return getItem(0);
	}
	private Transform getTransform(int state)
	{
		PoolItem item=getItem (state);
		if(item==null) return null;
		else return item.getTransform();
	}
	public GameObject getObject(int state)
	{
		PoolItem item=getItem (state);
		if(item==null) return null;
		else return item.getObject();
	}
	/// <summary>
	/// Reuses the first inactive item, tags it with state and records curItemIndex for playEffect;
	/// the item is not turned on here, and getStaticItem returns it that way.
	/// </summary>
	private PoolItem getItem(int state)
	{
        for (int i = 0, l = itemList.Count; i < l;i++)
		{
			if(!itemList[i].isActive())
			{
				itemList[i].Index=state;
				curItemIndex=i;
				return    itemList[i];	
			}
		}
		if (MaxPoolItemCnt > 0 && itemList.Count>=MaxPoolItemCnt) {
            return null;
        }
		PoolItem newItem;
		if(isList)
		{
		 	// Growth copies settings from itemList[0], so the pool must hold at least one item.
		 	newItem=new PoolItem(Object.Instantiate (gameObjects[Random.Range(0,gameObjects.Count)]) as GameObject,itemList[0].isHasParicle);
		}else
		{
		 	newItem=new PoolItem(Object.Instantiate (gameObject) as GameObject,itemList[0].isHasParicle);
		}
		// New items also take the first item's time-down, so a timed pool's growth expires too.
		newItem.isTimeDown=itemList[0].isTimeDown;
		newItem.leftTime=itemList[0].leftTime;
		itemList.Add (newItem);
		curItemIndex=itemList.Count-1;
		newItem.Index=state;
		return newItem;
	}
    public bool getIsHasCar(Vector3 position)
    {
        float minDis=5.0f;
        for (int i = 0, l = itemList.Count; i < l; i++)
        {
            // Any shown item closer than 5 by MyMathf.HuffDis counts as a car at position.
            if (itemList[i].isActive() && MyMathf.HuffDis(itemList[i].objTransform.position, position) < minDis)
            {
                return true;
            }
        }
        return false;
    }
///<description>
/////////播放粒子效果
/////////必须事先调用getTransform新建物体
///<description>
	public bool playEffect()
	{
		// Acts on the item last handed out by getItem, and only while it is still active.
		if(itemList[curItemIndex]==null||!itemList[curItemIndex].isActive())
		{
			return false;
		}
		return itemList[curItemIndex].playEffect();
	}
}
