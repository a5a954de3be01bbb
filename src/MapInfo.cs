/*
 * Holds table-row types that are filled one column at a time through setIndexData, a weapon stat
 * type that stacks upgrade rows onto base attributes, and a map component. On Awake, MapInfo
 * collects waypoint and chase-AI spawn positions from scene children sorted by name. It then
 * builds an undirected waypoint graph as adjacency lists from a text asset and fills a from/to
 * table of chase-AI spawn points. Finally it loads background-car routes per waypoint, generating
 * them by walking the graph when their file is missing. Waypoints are numbered from 1 everywhere,
 * so number k is stored at list index k-1.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
using System.Text;
using System.Globalization;


/// <summary>
/// One row of weapon upgrade data; setIndexData is called with each column's position and text.
/// </summary>
public class WeaponUpGradeInfo
{
    public int ID;
    public int level;
    public int cost;
    public int damage;
    public double shootDistance;
    public double boomRadius;
    public int clipCnt;
    public int time;
    public int toolNum;
    public WeaponUpGradeInfo()
    {
        ID=0;
        level=0;
        cost=0;
        damage=0;
        shootDistance=0.0;
        boomRadius=0.0;
        clipCnt=0;
        time=0;
        toolNum=0;
    }
    
    /// <summary>
    /// Maps column position to field, from 0 for ID through 8 for toolNum, and ignores unknown
    /// positions. A text that fails to parse sets the field to 0, since TryParse writes 0 on
    /// failure. Integers use the current culture and doubles the invariant culture, so "1.5" reads
    /// as 1.5 on any device.
    /// </summary>
    public void setIndexData(int index, string str,bool isFromXml)
    {
        switch (index)
        {
        case 0:
            int.TryParse(str, out ID);
            break;
        case 1:
            int.TryParse(str, out level);
            break;
        case 2:
            int.TryParse(str, out cost);
            break;
        case 3:
            int.TryParse(str, out damage);
            break;
        case 4:
            double.TryParse(str, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out shootDistance);
            break;
        case 5:
            double.TryParse(str, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out boomRadius);
            break;
        case 6:
            int.TryParse(str, out clipCnt);
            break;
        case 7:
            int.TryParse(str, out time);
            // Only rows from XML are scaled by 60, so a value of 2 there becomes 120; other
            // sources keep the value as read.
            if (isFromXml)
            {
                time*=60;
            }
            break;

        case 8:
            int.TryParse(str, out toolNum);
            break;
        default:
            break;
        }
    }
    
    public void print()
    {
        string s="WeaponUpGradeInfo: "+ID;
        s+=" "+level;
        s+=" "+cost;
        s+=" "+damage;
        s+=" "+shootDistance;
        s+=" "+boomRadius;
        s+=" "+clipCnt;
        s+=" "+time;
        s+=" "+toolNum;
        Debug.Log(s);
    }
}

/// <summary>
/// Stats of one weapon at its current upgrade level.
/// </summary>
public class WeaponInfo
{
    public int Id;
    public bool isBought;
    public float attackDamage;
    public float shootDistance;
    public float damageRange;
    public int clipCnt;
    public float attackDeltaTime;
    public float fillingTime;
    public WeaponInfo()
    {
        attackDamage=0.0f;
        shootDistance=0.0f;
        damageRange=0.0f;
        clipCnt=0;
    }
    public WeaponInfo(WeaponAttribution attribution)
    {
        Id=attribution.weaponId;
        attackDeltaTime=(float)attribution.attackDeltaTime;
        fillingTime=(float)attribution.fillingTime;
        shootDistance=attribution.shootDistance;
        attackDamage=attribution.attackDamage;
        clipCnt=attribution.clipCnt;
        damageRange=attribution.damageRange;
    }
    /// <summary>
    /// isBought is false for a negative level and true otherwise, so level 0 means bought but not
    /// upgraded. Upgrade rows 0 to level-1 of this weapon are then added. The table keeps
    /// WEAPONMAXUPGRADETIME rows per weapon, so weapon 3 at level 2 adds entries
    /// 3*WEAPONMAXUPGRADETIME and 3*WEAPONMAXUPGRADETIME+1. The sum is built in a temporary and
    /// copied in, because a constructor cannot assign this.
    /// </summary>
    public WeaponInfo(WeaponAttribution attribution, int curLevle)
    {
        WeaponInfo info=new WeaponInfo(attribution);
        if (curLevle<0)
        {
            info.isBought=false;
        }
        else
        {
            info.isBought=true;
        }
        for (int i = 0; i <curLevle; i++)
        {
            info+=AttributionInfo.weaponUpGradeInfos[info.Id*GlobalDefine.WEAPONMAXUPGRADETIME+i];
        }
        copyData(info);
    }
    /// <summary>
    /// Copies every field so this object matches c.
    /// </summary>
    public void copyData(WeaponInfo c)
    {
        Id=c.Id;
        isBought=c.isBought;
        attackDamage=c.attackDamage;
        shootDistance=c.shootDistance;
        damageRange=c.damageRange;
        clipCnt=c.clipCnt;
        attackDeltaTime=c.attackDeltaTime;
        fillingTime=c.fillingTime;
    }
    public void print()
    {
        Debug.Log(Id+":"+isBought+": attackDamage"+attackDamage+" shootDistance"+shootDistance+" damageRange"
                  +damageRange+" clipCnt"+clipCnt);
    }
    /// <summary>
    /// Changes c1 in place and returns the same instance, so info+=row mutates the left object
    /// instead of creating a new one. Only damage, shoot distance, blast radius (added to
    /// damageRange) and clip count are summed. Cost, time, toolNum, attack interval and filling
    /// time are left as they were.
    /// </summary>
    public static WeaponInfo operator +(WeaponInfo c1, WeaponUpGradeInfo c2)
    {
        c1.attackDamage+=c2.damage;
        c1.shootDistance=(float)(c1.shootDistance+c2.shootDistance);
        c1.damageRange=(float)(c1.damageRange+c2.boomRadius);
        c1.clipCnt+=c2.clipCnt;
        return c1;
    }
}

/// <summary>
/// Settings for one escape-mode level, set column by column.
/// </summary>
public class EscapeModelData
{
    public int LevelType;
    public int CarLimit;
    public int MapID;
    public List<double> StartPosition;
    public List<double> StartRotation;
    public List<int> AICarDataIndex;
    public int GameTime;
    public int CarFlushTime;
    public int ToolFlushTime;
    public int Task1;
    public int Task1Num;
    public int Task2;
    public int Task2Num;
    public int Task3;
    public int Task3Num;
    public int BaseReward;
    public int WinReward;
    public int TaskReward;
    public int ExtraReward;
    public double FlagBlood;
    public EscapeModelData()
    {
        AICarDataIndex = new List<int>();
        StartPosition = new List<double>();
        StartRotation = new List<double>();
    }
    /// <summary>
    /// Columns 0 to 19 map to the fields in declared order. The result is false only when the
    /// position or rotation column does not have exactly three comma-separated parts, and then that
    /// list keeps its previous values. Other parse failures store 0 and still return true.
    /// </summary>
    public bool setIndexData(int index, string str, bool isFromXlsl)
    {
        bool ret = true;
        switch (index)
        {
        case 0:

            int i = 1;
            int.TryParse(str, out i);
            LevelType = i;
            break;
        case 1:
            int.TryParse(str, out CarLimit);
            break;
        case 2:
            int.TryParse(str, out MapID);
            break;
        case 3:
            string[] strPosition = str.Split(',');
            if (strPosition.Length != 3)
            {
                ret = false;
            }
            else
            {
                // The list is cleared only after the part count is checked, so a bad value never
                // leaves a partial list. For example, "1.5,0,-3" gives [1.5, 0, -3].
                StartPosition.Clear();
                double d;
                double.TryParse(strPosition[0], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out d);
                StartPosition.Add(d);
                double.TryParse(strPosition[1], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out d);
                StartPosition.Add(d);
                double.TryParse(strPosition[2], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out d);
                StartPosition.Add(d);
            }
            break;
        case 4:
            string[] strRotation = str.Split(',');
            if (strRotation.Length != 3)
            {
                ret = false;
            }
            else
            {
                StartRotation.Clear();
                double d;
                double.TryParse(strRotation[0], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out d);
                StartRotation.Add(d);
                double.TryParse(strRotation[1], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out d);
                StartRotation.Add(d);
                double.TryParse(strRotation[2], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out d);
                StartRotation.Add(d);
            }
            break;
        case 5:
            // Every comma-separated part becomes one entry. Spreadsheet values count from 1 and
            // are shifted to count from 0, so "1,3" becomes [0, 2]. A part that fails to parse
            // becomes 0, or -1 after the shift.
            string[] strAICarDataIndex = str.Split(',');
            AICarDataIndex.Clear();
            {
                int tempt;
                int cnt = 0;
                int maxCnt=strAICarDataIndex.Length;
                for (; cnt < maxCnt; cnt++)
                {
                    tempt=1;
                    int.TryParse(strAICarDataIndex[cnt], out tempt);
                    if (isFromXlsl)
                    {
                        tempt--;
                    }
                    AICarDataIndex.Add(tempt);
                }
            }
            break;
        case 6:
            int.TryParse(str, out GameTime);
            break;
        case 7:
            int.TryParse(str, out CarFlushTime);
            break;
        case 8:
            int.TryParse(str, out ToolFlushTime);
            break;
        case 9:
            int.TryParse(str, out Task1);
            break;
        case 10:
            int.TryParse(str, out Task1Num);
            break;
        case 11:
            int.TryParse(str, out Task2);
            break;
        case 12:
            int.TryParse(str, out Task2Num);
            break;
        case 13:
            int.TryParse(str, out Task3);
            break;
        case 14:
            int.TryParse(str, out Task3Num);
            break;
        case 15:
            int.TryParse(str, out BaseReward);
            break;
        case 16:
            int.TryParse(str, out WinReward);
            break;
        case 17:
            int.TryParse(str, out TaskReward);
            break;
        case 18:
            int.TryParse(str, out ExtraReward);
            break;
        case 19:
            double.TryParse(str, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out FlagBlood);
            break;
        default:
            break;
        }
        return ret;
    }
}

/// <summary>
/// Parameters of one AI car row.
/// </summary>
public class AICarData
{
    public int carIndex;
    public int carType;
    public int carModel;
    public double Mass;
    public double MaxSpeed;
    public double AccTime;
    public int HP;
    public int damage;
    //为了兼容老的格式
    public int AIType;
    public int IQLevel;

    public AICarData()
    {
    }
    /// <summary>
    /// Maps type and model to one id in a shared range. Type 1 uses model-1 directly, type 0 is
    /// offset by POLICECARNUM, and any other type by POLICECARNUM+SPORTCARNUM. Models count from 1,
    /// so type 0 with model 2 gives POLICECARNUM+1.
    /// </summary>
    public int getCarId()
    {
        if (carType==0)
        {
            return GlobalDefine.POLICECARNUM+carModel-1;
        }
        else if (carType==1)
        {
            return carModel-1;
        }
        return GlobalDefine.POLICECARNUM+GlobalDefine.SPORTCARNUM+(carModel-1);
    }
    /// <summary>
    /// Returns whether the column parsed; unknown positions return false.
    /// </summary>
    public bool setIndexData(int index, string str, bool isFromXlsl)
    {
        bool ret=false;
        switch (index)
        {
        case 0:
            ret=int.TryParse(str, out carIndex);
            break;
        case 1:
            ret=int.TryParse(str, out carType);
            break;
        case 2:
            ret=int.TryParse(str, out carModel);
            break;
        case 3:
            ret=double.TryParse(str, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out Mass);
            break;
        case 4:
            ret=double.TryParse(str, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out MaxSpeed);
            break;
        case 5:
            ret=double.TryParse(str, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out AccTime);
            break;
        case 6:
            ret=int.TryParse(str, out HP);
            break;
        case 7:
            ret=int.TryParse(str, out damage);
            break;
        case 8:
            // Spreadsheet letters map to codes: "L" to 0, "R" to 1, "-1" to -1, and anything else
            // to 2. Other sources store the number directly.
            if (isFromXlsl)
            {
                if (str=="L")
                {
                    AIType=0;
                }
                else if (str=="R")
                {
                    AIType=1;
                }
                else if (str=="-1")
                {
                    AIType=-1;
                }
                else
                {
                    AIType=2;
                }
            }
            else
            {
                int.TryParse(str, out AIType);
            }
            
            break;
        case 9:
            ret=int.TryParse(str, out IQLevel);
            break;
        default:
            break;
        }
        return ret;
    }
}

/// <summary>
/// One achievement with its level and per-level limits and rewards.
/// </summary>
public class AchievementData
{
    public string name;
    public string distruction;
    public int level;
    public List<int> levelLimited;
    public List<int> levelReward;
    public AchievementData()
    {
        levelLimited=new List<int>();
        levelReward=new List<int>();
    }
    /// <summary>
    /// Columns 0 to 2 set the name, description text and level. From Excel, later columns hold one
    /// number each and alternate: odd positions 3, 5, 7 go to levelLimited and even positions 4, 6,
    /// 8 go to levelReward. From other sources, column 3 is a comma-separated list of limits and
    /// any later column a list of rewards. A list with fewer than three parts returns false and
    /// adds nothing. The lists are only appended to, so repeating a column appends its values
    /// again.
    /// </summary>
    public bool setIndexData(int index, string str, bool isFromExcel)
    {
        bool ret=false;
        int k=0;
        if (index==0)
        {
            name=str;
            ret=true;
        }
        else if (index==1)
        {
            distruction=str;
            ret=true;
        }
        else if (index==2)
        {
            ret=int.TryParse(str, out level);
        }
        else
        {
            if(isFromExcel)
            {
                k=0;
                ret=int.TryParse(str, out k);
                if (index%2==1)
                {
                    levelLimited.Add(k);
                }
                else
                {
                    levelReward.Add(k);
                }
            }
            else
            {
                ret=true;
                string[] strIndex=str.Split(',');
                if (index==3)
                {
                    if (strIndex.Length<3)
                    {
                        return false;
                    }
                    for(int i=0;i<strIndex.Length;i++)
                    {
                        // A part that fails to parse adds 0, and the result stays true.
                        int.TryParse(strIndex[i], out k);
                        levelLimited.Add(k);
                    }
                }
                else
                {
                    if (strIndex.Length<3)
                    {
                        return false;
                    }
                    for(int i=0;i<strIndex.Length;i++)
                    {
                        int.TryParse(strIndex[i], out k);
                        levelReward.Add(k);
                    }
                }
                
            }
        }
        
        return ret;
    }
    public void print()
    {
        string s="AchievementData: "+name;
        s+=" "+distruction;
        s+=" "+level;
        for (int i = 0; i < levelLimited.Count; i++)
        {
            s+=" "+levelLimited[i];
        }
        for (int i = 0; i < levelReward.Count; i++)
        {
            s+=" "+levelReward[i];
        }
        Debug.Log(s);
    }
}
/// <summary>
/// 地图信息
/// </summary>
public class MapInfo : MonoBehaviour
{
    private const string MapEdgeFileNameHead = "txt_WayPointEdges";     // 文件的命名规则应与建立地图时，新建的文件名相同
    private const string BgCarFlushRuleNameHead = "txt_BgCarFlushRule";
    private const string ChaseAIFlushRuleNameHead = "txt_ChaseAIFlushRule";

    /// <summary>
    /// Sizes path and the number of FlushRule rows, so waypoint numbers must stay below 80 and
    /// PointCnt+1 must not exceed 80.
    /// </summary>
    private const int N = 80;
    /// <summary>
    /// A generated background-car route ends at the first waypoint farther than this from its
    /// start, or at one hidden from the start by ground.
    /// </summary>
    private const float BgCarFlashMaxDistance = 200f;
    /// <summary>
    /// When generating routes, a start waypoint closer than this to a lower-numbered one may not
    /// reuse an end point that one already took.
    /// </summary>
    private const float NearDistance = 100;

    private string mapEdgeName;      // 地图线路描述文件
    private string BgCarEdgeName;
    private string ChaseAIFlushRuleName;
    public bool isSaveMapData = false;
    [HideInInspector]
    public int PointCnt=0;

    // ================= 地图点 =====================

    [HideInInspector]
    public  int[] path = new int[N];
    private string myFile;
    /// <summary>
    /// Next free slot in edges; each Add advances it by two.
    /// </summary>
    private int idx;
    StringBuilder stringBuilder;
    [HideInInspector]
    public Node[] edges;
    /// <summary>
    /// FlushRule[f][t] holds the chase-AI spawn point number for a move from waypoint f to t, or -1
    /// when none is set.
    /// </summary>
    private int[][] FlushRule=new int[N][];
    private int cnt;
    private int f;
    private int t;
    private int precnt;
    /// <summary>
    /// The route being built by curDirectionFlushRoadList.
    /// </summary>
    private List<int> curList;
    /// <summary>
    /// used[u] lists the route end points already accepted for start waypoint u; it is indexed by
    /// waypoint number and so has one extra slot.
    /// </summary>
    private List<List<int>> used;

    #region 各种Transform乱入
    [HideInInspector]
    public List<Vector3> waypoints = new List<Vector3>();
    [HideInInspector]
    public List<Transform> allWayPoints = new List<Transform>();
    [HideInInspector]
    public BgCarRuleData[] bgCarData;
    [HideInInspector]
    public List<Vector3> flushPoint =new List<Vector3>();
    #endregion

    /// <summary>
    /// Loads a text asset from a Resources path; when nothing is found it prints "noFile" and
    /// returns null.
    /// </summary>
    private TextAsset LoadTxt(string str)
    {
        TextAsset file = (TextAsset)Resources.Load(str);
        if (file == null)
        {
            print("noFile");
        }
        return file;
    }

    private void Start()
    {

    }

    /// <summary>
    /// The order matters. Waypoints must be loaded before readMapInfo computes edge weights and
    /// walks routes. File names must be set before reading, and path must be reset to -1 before
    /// edges are added.
    /// </summary>
    private void Awake()
    {
        LoadResouce();
        initFileName();
        initMapInfo();
        readMapInfo();
    }

    /// <summary>
    /// Orders by name length first and then by string.Compare, so names with the same prefix sort
    /// by number. "WayPoint2" comes before "WayPoint10", which a plain comparison would place after
    /// it.
    /// </summary>
    public int SortByName(Transform a, Transform b)
    {
        if (a.name.Length < b.name.Length)
        {
            return -1;
        }
        if (a.name.Length > b.name.Length)
        {
            return 1;
        }
        return string.Compare(a.name, b.name);
    }

    #region 加载预设
    // ==============加载预设==================
    private bool isLoadedResouce=false;
    /// <summary>
    /// Runs once per instance; after the first call, later calls return at once.
    /// </summary>
    public void LoadResouce()
    {
        if (isLoadedResouce)
        {
            return;
        }
        isLoadedResouce=true;
        // Resource folder for the current scene kind; for example, kind 3 gives
        // "Screen/changjing3". This local hides the path field.
        string path = "Screen/changjing"+GameState.Instance.changjingKind;
			// Only in the GameScreen scene is the scene prefab created and the lighting swapped.
			// Light probes are dropped on small phones, every lightmap slot gets a far map, and a
			// skybox is loaded only for kinds 1 and 4.
			if (Application.loadedLevelName=="GameScreen")
			{
				print ("using Load resouce!!!!!!");
				Instantiate(Resources.Load(path+"/changjing"+GameState.Instance.changjingKind,typeof( GameObject))); 
				if (MobileLayer.isSamllPhone())
				{
					LightmapSettings.lightProbes =  null;
				}
				else
				{
					LightmapSettings.lightProbes = Resources.Load(path+"/LightProbes", typeof(LightProbes)) as LightProbes;
				}
		        // The slot count comes from the lightmaps already set, and slot i loads
		        // LightmapFar-i. The folder needs one such texture per slot; a missing one is
		        // loaded as null.
		        LightmapData[] lightMaps = LightmapSettings.lightmaps;
		        for(int i = 0; i < lightMaps.Length;++i){
		     
		            LightmapData data = new LightmapData();
		            string name_far = string.Format(path+"/LightmapFar-{0}",i);
		            data.lightmapFar =  Resources.Load(name_far, typeof(Texture2D)) as Texture2D;
		            lightMaps[i]=data;
		        }
		     
		        LightmapSettings.lightmaps =  lightMaps;
				if (GameState.Instance.changjingKind==1||GameState.Instance.changjingKind==4)
				{
					RenderSettings.skybox=Instantiate(Resources.Load(path+"/sky"))as Material;
				}
				else
				{
					RenderSettings.skybox=null;
				}
			}


        Transform road,flush;
        // Uses the WayPoints and ChaseAICarFlushPoints objects already in the scene when present,
        // and otherwise instantiates them from the scene folder.
        GameObject go = GameObject.Find("WayPoints");
        if (go!=null)
        {
            road=go.transform;
        }
        else
        {
            road=(Instantiate(Resources.Load(path+"/WayPoints", typeof( GameObject)))as GameObject).transform;

        }
        go=null;
        go= GameObject.Find("ChaseAICarFlushPoints");
        if (go!=null)
        {
            flush=go.transform;
        }
        else
        {
            flush=(Instantiate(Resources.Load(path+"/ChaseAICarFlushPoints", typeof( GameObject)))as GameObject).transform;
        }
        List<Transform> allChild=new List<Transform>();;
        allWayPoints.Clear();
        waypoints.Clear();
        allChild.Clear();
        for (int i = 0,cnt=road.childCount; i < cnt; i++)
        {
            allChild.Add(road.GetChild(i));
        }
        // Sorting fixes the numbering: the first sorted child becomes waypoint 1 at index 0, which
        // the numbers in the road and rule files refer to.
        allChild.Sort( SortByName );
        for (int i = 0,cnt=allChild.Count; i < cnt; i++)
        {
            waypoints.Add(allChild[i].position);
            allWayPoints.Add(allChild[i]);
        }
        // The waypoint count; it also sizes the columns of the chase rule table.
        PointCnt=allWayPoints.Count;
        flushPoint.Clear();
        allChild.Clear();
        for (int i = 0,cnt=flush.childCount; i < cnt; i++)
        {
            allChild.Add(flush.GetChild(i));
        }
        allChild.Sort( SortByName );
        for (int i = 0,cnt=allChild.Count; i < cnt; i++)
        {
            flushPoint.Add(allChild[i].position);
        }
        // Positions were copied before both roots are hidden, so only the vector lists are used
        // from here on.
        road.gameObject.SetActiveRecursively(false);
        flush.gameObject.SetActiveRecursively(false);
    }
    #endregion

    #region 初始化
    /// <summary>
    /// On Android or in GameScreen, the suffix is the scene kind from GameState. Elsewhere, the
    /// first scene object named changjing1 to changjing4 chooses it; for example, changjing2 gives
    /// txt_WayPointEdges2. If none is found, the names stay unset.
    /// </summary>
    private void initFileName()
    {
        if (Application.platform==RuntimePlatform.Android ||Application.loadedLevelName=="GameScreen")
        {
            mapEdgeName = MapEdgeFileNameHead + GameState.Instance.changjingKind;
            ChaseAIFlushRuleName = ChaseAIFlushRuleNameHead + GameState.Instance.changjingKind;
            BgCarEdgeName=BgCarFlushRuleNameHead + GameState.Instance.changjingKind;
        }
        else
        {
            GameObject sceneObject;
            for (int i = 1; i <5 ; i++)
            {
                sceneObject=GameObject.Find("changjing"+i);
                if (sceneObject!=null)
                {
                    mapEdgeName = MapEdgeFileNameHead + i;
                    ChaseAIFlushRuleName = ChaseAIFlushRuleNameHead + i;
                    BgCarEdgeName=BgCarFlushRuleNameHead + i;
                    break;
                }
            }
        }
    }
    private void Update()
    {

    }
    // 地图信息初始化（除读点外的其他初始化内容）
    private void initMapInfo()
    {
        // idx restarts at 0 and every list head becomes -1, meaning no edges yet.
        idx = 0;
        for (int i = 0; i < path.Length; i++)
            path[i] = -1;
    }
    #endregion

    #region 读点与读边
    // 读取地图信息（建边与连通图）
    private void readMapInfo()
    {
        // Roads are read first because generating background-car routes walks the edges.
        ReadRoadFromTxt();
        ReadBgCarFlushRuleFromTxt();
        ReadChaseAIFlushRuleFromTxt();
    }

    private void ReadRoadFromTxt()
    {


        TextAsset file = LoadTxt(mapEdgeName);

        string[] data = file == null ? new string[0] : file.text.Split(new char[] { ' ', '\n' });
        edges = new Node[data.Length];
        // Tokens are read in pairs "from to", and each pair becomes two edges, so edges sized to
        // the token count is filled exactly. int.Parse throws on an empty token, so the file must
        // not end with a space or an extra newline. An odd token count reads past the array. A
        // missing file leaves the map without roads.
        for (int i = 0; i < data.Length; i += 2)
        {
            int f = int.Parse(data[i]);
            int t = int.Parse(data[i + 1]);
            // Weights use the positions loaded in LoadResouce, so each number must lie between 1
            // and the waypoint count.
            Add(f, t, getDistance(f, t));
        }
    }
    private void ReadChaseAIFlushRuleFromTxt()
    {
        TextAsset file = LoadTxt(ChaseAIFlushRuleName);
        if (file == null)
        {
            return;
        }
        // Tokens are triples of "from to point"; as in the road file, an empty token makes
        // int.Parse throw.
        string[] data = file.text.Split(new char[] { ' ', '\n' });
        for (int i = 0; i < FlushRule.Length;i++ )
        {
            // Each of the N rows gets PointCnt+1 columns, so indexes 0 to PointCnt are valid. Only
            // the first PointCnt+1 rows are then set to -1, and later rows stay 0.
            FlushRule[i]=new int[PointCnt+1];
        }
        for (int i = 0; i < PointCnt+1; i++)
        {
            for (int j = 0; j < PointCnt + 1; j++)
            {
                FlushRule[i][j]=-1;
            }
            
        }
        for (int i = 0; i < data.Length; i += 3)
        {
            int f = int.Parse(data[i]);
            int t = int.Parse(data[i + 1]);
            int ch = int.Parse(data[i + 2]);
            // A later triple with the same from and to overwrites an earlier one.
            FlushRule[f][t]=ch;
        }
    }

    //连路的方法
    private void Add(int u, int v, float c)
    {
        // Each road is stored as two directed edges, each pushed onto the front of its start's
        // list, with the new edge's next set to the old head. After Add(1,2) and Add(1,3), path[1]
        // points to the edge to 3. That edge's next points to the edge to 2, whose next is -1.
        edges[idx] = new Node(v, path[u], c);
        edges[idx].setU(u);
        path[u] = idx;
        idx++;
        edges[idx] = new Node(u, path[v], c);
        edges[idx].setU(v);
        path[v] = idx;
        idx++;
    }
    #endregion
    #region 获取waypoint
    /// <summary>
    /// 得到索引号为1的waypoint的位置
    /// </summary>
    public Vector3 getWayPoint(int u)
    {
        // Takes a waypoint number counting from 1, so getWayPoint(1) returns waypoints[0]; 0 or a
        // number above the count throws.
        return waypoints[u-1];
    }
    public int getWayPointCnt()
    {
        return waypoints.Count;
    }
    /// <summary>
    /// index是数组的下标合理
    /// </summary>
    public bool isWayPoint(int index)
    {
        // Unlike getWayPoint, this checks a 0-based index.
        if (index>=0&&index<waypoints.Count)
        {
            return true;
        }
        return false;
    }
    #endregion
    #region ChaseAI生成规则
    /// <summary>
    /// f and t are waypoint numbers; numbers above PointCnt return -1 without touching the table.
    /// </summary>
    public int getFlushRuleWayPoint(int f, int t)
    {
        if (f<=PointCnt&&t<=PointCnt)
        {
            return FlushRule[f][t];
        }
        return -1;
    }
    public Vector3 getChaseAIFlushPoint(int u)
    {
        // Spawn points are numbered from 1 like waypoints; an out-of-range number logs an error
        // and returns the origin.
        if (u>0&&u<=flushPoint.Count)
        {
            return flushPoint[u-1];
        }
        Debug.LogError("no flush point"+u);
        return Vector3.zero;
    }
    #endregion
    // 计算（u,v）的权值
    // u,v为实际地图点的编号

    private float getDistance(int u, int v)
    {
        // Sums the x and y differences and ignores z. Waypoints at (0,0,0) and (3,4,10) give 7.
        return Mathf.Abs(waypoints[u-1].x - waypoints[v-1].x) + Mathf.Abs(waypoints[u-1].y - waypoints[v-1].y);
    }

    #region 读取WayPoint预制。
    private void GetWaypointNames()
    {
        // Reads the name prefix and folder from the MapPointEditor and AIWaypointEditor components
        // on this object when present, appending "_" to each prefix.
        MapPointEditor mapEd = (MapPointEditor)GetComponent("MapPointEditor");
        if (mapEd != null)
        {
            m_waypointPreName = mapEd.preName + "_";
            m_waypointFolder = mapEd.folderName;
        }

        AIWaypointEditor aiWaypointEd = (AIWaypointEditor)GetComponent("AIWaypointEditor");
        if (aiWaypointEd != null)
        {
            m_FlushRulePointPreName = aiWaypointEd.preName + "_";
            m_FlushRulePointFolder = aiWaypointEd.folderName;
        }
    }
    private string m_waypointPreName;
    private string m_waypointFolder;
    private string m_FlushRulePointPreName;
    private string m_FlushRulePointFolder;
    /// <summary>
    /// Finds "/folder/prefix_1", "_2" and so on until the first missing number, so a gap ends the
    /// list, and PointCnt becomes the count found. Spawn points are found the same way and
    /// deactivated. Positions are appended without clearing the lists first.
    /// </summary>
    private void FillWaypointList()
    {
        bool loopWaypoints = true;
        int wayCounter = 1;
        while (loopWaypoints == true)
        {
            string waypointName = "/" + m_waypointFolder + "/" + m_waypointPreName + wayCounter.ToString();
            GameObject foundWaypoint = GameObject.Find(waypointName);
            if (foundWaypoint != null)
            {
                waypoints.Add(foundWaypoint.transform.position);
                wayCounter++;
            }else{
                loopWaypoints = false;
            }
        }
		PointCnt=wayCounter-1;
        int bonusPointCounter = 1;
        loopWaypoints = true;
        while (loopWaypoints == true)
        {
            string bonusPointName = "/" + m_FlushRulePointFolder + "/" + m_FlushRulePointPreName + bonusPointCounter.ToString();
            GameObject foundBonusPoint = GameObject.Find(bonusPointName);
            if (foundBonusPoint != null)
            {
                flushPoint.Add(foundBonusPoint.transform.position);
                foundBonusPoint.active = false;
                bonusPointCounter++;
            }else{
                loopWaypoints = false;
            }
        }
    }

    #endregion
    #region 绘制路径点
    public void OnDrawGizmos()
    {
        //执行一次画一次
        if (!Application.isPlaying)//如果游戏没有运行
        {
            if (edges!=null)
            {
                for (int i = 0; i < edges.Length; i++)
                {
                    // Each road is drawn twice, once per direction; the stored numbers count from
                    // 1, hence the -1.
                    Debug.DrawLine(waypoints[edges[i].u-1], waypoints[edges[i].v-1],Color.green);
                }
            }
        }
    }
    #endregion
    #region 获取背景车数据
    private void GetBgCarFlushInfo()
    {
        // For each waypoint f, tries each neighbour t as the first step and writes "f:" followed
        // by every accepted route and a '!'; a rejected direction writes nothing. The text stays
        // in stringBuilder, which ReadBgCarFlushRuleFromTxt parses right after this returns. It is
        // also saved under Resources.
        curList =new List<int>();
        used = new List<List<int>>();
        for (int i = 0,cnt=waypoints.Count+1; i <cnt ; i++)
        {
            used.Add(new List<int>());
        }
        int f;
        int t;
            stringBuilder=new StringBuilder();
        for (int i = 0,cnt=waypoints.Count; i < cnt; i++)
        {
            f=i+1;
            stringBuilder.Append(f);
            stringBuilder.Append(':');
            //迭代路，找路
            int nextEdges=path[f];
            while (nextEdges!=-1)
            {
                t=edges[nextEdges].v;
                if (curDirectionFlushRoadList(f,t,BgCarFlashMaxDistance))
                {
                    for (int j = 0; j < curList.Count; j++)
                    {
                        stringBuilder.Append(curList[j]);
                        stringBuilder.Append(' ');
                    }
                    stringBuilder.Append('!');
                }
                nextEdges=edges[nextEdges].next;
            }
            stringBuilder.Append("\n");
        }
        // The file suffix is the scene name from its tenth character onward, so a scene named
        // changjing3 writes txt_BgCarFlushRule3.
        SaveStringBuilderTo(BgCarFlushRuleNameHead+Application.loadedLevelName.Substring(9));
    }
    /// <summary>
    /// Walks from u through v, taking the straightest continuation at each waypoint, and collects
    /// the waypoints passed until testIsCurEndOk reports the walk is far enough or out of sight of
    /// u. The walk fails if the next step is not farther from u than the current point. This also
    /// ends dead ends, where findNextWayPoint returns the point just left. On success, curList
    /// holds the points passed and then the end point; for example, starting at 4 through 5 and 6
    /// and ending at 7 gives [5, 6, 7].
    /// </summary>
    private bool curDirectionFlushRoadList(int u, int v, float MaxDis)
    {
        curList.Clear();
        int curP=v;
        int lastP=u;
        int nextP;
        while(!testIsCurEndOk(u,curP,MaxDis))
        {
            curList.Add(curP);
            nextP=findNextWayPoint(lastP,curP);
            if(getWayPointDis(u,curP)>=getWayPointDis(u,nextP))
            {
                return false;
            }
            lastP=curP;
            curP=nextP;
        }
        // A start among 1 to u-1 within NearDistance of u that already ended a route at the same
        // point blocks this route, so nearby starts do not share end points.
        for(int i=1;i<u;i++)
        {
            if (getWayPointDis(i,u)<NearDistance)
            {
                for (int j = 0,cnt=used[i].Count; j <cnt; j++)
                {
                    if (curP==used[i][j])
                    {
                        return false;
                    }
                }
            }
            
        }
		used[u].Add(curP);
		curList.Add(curP);
		return true;
    }
    private bool testIsCurEndOk(int u, int v, float MaxDis)
    {
        // True when v is more than MaxDis from u, or when a line between their positions hits a
        // collider on the ground layer.
        RaycastHit hit;
        if (getWayPointDis(u,v)>MaxDis||Physics.Linecast(getWayPoint(u),getWayPoint(v),out hit,1<<GlobalDefine.GROUNDLAYER))
            return true;
        return false;
    }
    private float getWayPointDis(int u, int v)
    {
        // The distance from MyMathf.HuffDis, used both for the range limit and for the
        // must-move-away check.
        return MyMathf.HuffDis(getWayPoint(u), getWayPoint(v));
    }

    private int findNextWayPoint(int u, int v)
    {
        // u is the previous point and v the current one. Among v's neighbours other than u, it
        // picks the one making the widest angle at v, which is the straightest way on. With
        // previous (0,0,0), current (10,0,0) and neighbours (20,0,0) and (10,0,10), the angles are
        // 180 and 90, so (20,0,0) wins. With no other neighbour, or none above 0 degrees, it
        // returns u.
        float maxAngle = 0;
        float tempt;
        int nextP = u;
        int nextEdges=path[v];//next
        while (nextEdges!=-1)
        {
            if (edges[nextEdges].v!=u)
            {
                tempt=getWayPointAngle(v,u,edges[nextEdges].v);
                if (tempt>maxAngle)
                {
                    maxAngle=tempt;
                    nextP=edges[nextEdges].v;
                }
            }
            nextEdges=edges[nextEdges].next;
        }
        return nextP;
    }
    private float getWayPointAngle(int v,int a, int b)
    {
        // The angle at v between the directions to a and b, in degrees; 180 means a, v and b lie
        // on a straight line.
        Vector3 f=getWayPoint(a)-getWayPoint(v);
        Vector3 t=getWayPoint(b)-getWayPoint(v);
        float angle=Mathf.Acos(Vector3.Dot(f.normalized,t.normalized))*Mathf.Rad2Deg;
        if (angle<0)
        {
            angle=-angle;
        }
        if (angle>180)
        {
            angle-=180;
        }
        return angle;

    }

    void SaveStringBuilderTo(string file_name)
    {
        // Writes to Assets/Resources relative to the working directory, replacing any existing
        // file. WriteLine adds a newline after the text's own last one, so the saved file ends
        // with an empty line.
        string path = "Assets//Resources//" + file_name + ".txt";

        using (StreamWriter sw = File.CreateText(path))
        {
            sw.WriteLine(stringBuilder.ToString());
        }
    }

    #endregion
    #region 读取背景车数据
    private void ReadBgCarFlushRuleFromTxt()
    {
        TextAsset file;
        // Loads directly instead of through LoadTxt, so a missing file generates the routes and
        // logs an error instead of printing noFile.
        file = (TextAsset)Resources.Load( BgCarEdgeName);
        if (file == null)
        {
            GetBgCarFlushInfo();
            Debug.LogError("no bgcar flush info file");
        }
        // Each line is "from:route!route!..." with routes of space-separated waypoint numbers, as
        // written by GetBgCarFlushInfo, whose lines are read when there is no file. A trailing '!'
        // yields one more, empty route. A line whose part before ':' is not a number leaves its
        // slot null.
        string[] data = (file == null ? stringBuilder.ToString() : file.text).Split('\n');
        // One slot per line, so line k-1 holds waypoint k when lines are in generated order, which
        // getBgCarData relies on.
        bgCarData = new BgCarRuleData[data.Length];
        for (int i = 0,cnt1=data.Length; i < cnt1; i++)
        {
            string[] carI = data[i].Split(':');
            int tempt;
            if (int.TryParse(carI[0], out tempt))
            {
                bgCarData[i]=new BgCarRuleData(tempt);
            }
            else
            {
                continue;
            }
            string[] wayPoint= carI[1].Split('!');
            for (int j = 0,cnt=wayPoint.Length; j < cnt; j++)
            {
                List<int> waypoints=new List<int>();
                // Tokens that do not parse, such as the empty one after a route's last space, are
                // skipped.
                string[] oneWay=wayPoint[j].Split(' ');
                for (int k =0,cnt2=oneWay.Length; k <cnt2; k++)
                {
                    int waypoint=-1;
                    if (int.TryParse(oneWay[k], out waypoint))
                    {
                        waypoints.Add(waypoint);
                    }
                }
                bgCarData[i].addRoute(waypoints);
            }
        }
    }

    public BgCarRuleData getBgCarData(int index)
    {
        // Takes a waypoint number counting from 1; the result is null if that line did not parse.
        return bgCarData[index-1];
    }

    #endregion
	/// <summary>
	/// One directed edge in an adjacency list: v is the target, next is the index in edges of the
	/// same start's next edge or -1, and u is the start, set through setU.
	/// </summary>
	public class Node
	{
		public int u, v, next; public float lenth; //u是上节点，v是下节点，next是邻接表下个节点,lenth是根据Y=X斜率为一的x与y相加形成，路径对称生成
		public Node(int v, int next, float lenth)
		{
			this.v = v;
			this.next = next;
			this.lenth = lenth;
		}
		public void setValue(int v, int next, float lenth)
		{
			this.v = v;
			this.next = next;
			this.lenth = lenth;
		}
		public void setU(int u)
		{
			this.u = u;
		}
	}
    /// <summary>
    /// Plain holder of two numbers, U and V, which setUV sets together.
    /// </summary>
    public class ROAD
    {
        public ROAD(int u , int v)
        {
            U = u;
            V = v;
        }
        public int U { get; set; }
        public int V { get; set; }
        public void setUV(int u,int v)
        {
            U=u;
            V=v;
        }
    }
    #region ChaseAI生成规则
    /// <summary>
    /// Plain holder of three numbers, F, T and P, set by the constructor.
    /// </summary>
    public class ChaseAIFlushRule
    {
        public ChaseAIFlushRule(int f, int t, int p)
        {
            F = f;
            T = t;
            P = p;
        }
        public int F { get; set; }
        public int T { get; set; }
        public int P { get; set; }
    }
    #endregion
}
