/*
 * Drives the car part upgrade window. For one car it shows one of four parts at a time. The
 * display includes its level pips, two stat bars with their per-level gains and the coin price.
 * Below them it shows either a buy button or a running countdown with a tool-cost alternative.
 * init picks the car and opens on the engine. Part switches, tool upgrades and detected level-ups
 * go through initShowState, which recolors the part tabs, fills the data via setData and lays out
 * the lower buttons via initButtonState; a coin purchase only redoes the lower buttons. A pending
 * upgrade is saved as a deadline in Settings.onLineTime units, and Update recomputes the remaining
 * time and tool count every frame.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

//! 改装界面管理器
public class CarUpgradeWindowManager : MonoBehaviour {

    public UISprite TutorBg2;                    //!< 新手指导二的背景图
    /// <summary>
    /// Tutorial pointer at the buy button; shown in Awake during tutorial part two and hidden after
    /// the first buy click.
    /// </summary>
    public UISprite tutorFinger;                 //!< 新手指导手指
    /// <summary>
    /// Tutorial pointer at the tool buy button; hidden once a tool upgrade succeeds during the
    /// tutorial.
    /// </summary>
    public UISprite tutorFingerToolBuy;
    /// <summary>
    /// Tutorial pointer at the back button; its enabled flag is what tells BackButtonClick to end
    /// the tutorial step.
    /// </summary>
    public UISprite tutorFingerExit;

    public GameObject backButton;               //!< 返回按钮
    public CCScreenAnimotionManager ccScreenManager;    //!< 给CC添加的ScreenManager
    public UIScreenManager screenManager;               //!< UIScreenManager
            
    /// <summary>
    /// Clickable part tabs; their child widgets are whitened or grayed by setCurShowItem.
    /// </summary>
    public GameObject engineGrade;              //!< 发动机点击处
    public GameObject carBody;                  //!< 车身点击处
    public GameObject underpanGrade;            //!< 底盘点击处
    public GameObject eletricGrade;             //!< 电器点击处

    public UISprite item1Sign;                  //!< 属性类型1图标
    public UISprite item2Sign;                  //!< 属性类型2图标
    public UISprite item1Process;               //!< 属性描述1进度条
    public UISprite item2Process;               //!< 属性描述2进度条

    public UILabel item1value;                  //!< 属性1
    public UILabel item2value;                  //!< 属性2
    public UILabel priceValue;                  //!< 花费 
        
    /// <summary>
    /// Level pips; the first N are activated for level N, so setData treats Count as the full
    /// number of levels.
    /// </summary>
    public List<GameObject> levelList;          //!< 等级列表
    public GameObject buyButton;                //!< 购买按钮
    public GameObject toolBuyButton;            //!< 道具购买升级

    /// <summary>
    /// Shows the remaining time as optional hours, then minutes and seconds.
    /// </summary>
    public UILabel upgradeLeftTimeLabel;        //!< 升级剩余时间
    public UILabel toolNumLabel;                //!< 升级道具数量

    public GameObject UpgradingSign;            //!< 升级中的标记
    public GameObject buttonLeftSign;           //!< 左边按键的标记
    /// <summary>
    /// leftPart sits at x 180 on its own, or at x 40 beside rightPart at 180 while an upgrade is
    /// running.
    /// </summary>
    public Transform leftPart;                  //!< 左边按钮部分 
    public Transform rightPart;                 //!< 右边按钮部分
    public GameObject OrStateSign;              //!< Or的标记
    /// <summary>
    /// Filled in Awake in the order leftPart, OrStateSign, rightPart, UpgradingSign; restarted
    /// after a purchase and stopped whenever the lower buttons are laid out again.
    /// </summary>
    private List<UITweener> downButtonActions;  //!< 下部按钮动作切换

    /// <summary>
    /// Hidden as a whole once the part reaches the maximum level.
    /// </summary>
    public GameObject DownButtons;              //!< 下部的按钮        

    public GameObject shopPanel;                //!< 商店界面
    public UILabel titleLabel;                  //!< 标题
    /// <summary>
    /// Per-level gain placed just right of each value label; hidden at the top level.
    /// </summary>
    public UILabel nextLevelUp1;                //!< 属性1变化量
    public UILabel nextLevelUp2;                //!< 属性2变化量

//--------------------------------------

    string jiasu = "jiasu";
    string sudu = "sudu";
    string shanghai = "shanghai";
    string hp = "HP";
    
    private ShopPanelManager shopPanelManager;  //!< 商店的管理器

    public UIUpgradeCarScreenManager upGradeScreenManager;  //!< 升级界面的管理器

    /// <summary>
    /// Child widgets of each tab, collected once in Awake; widgets added later are not recolored.
    /// </summary>
    private UIWidget[] engineGradeWidgets;      //!< 用来设置颜色
    private UIWidget[] carBodyWidgets;          //!< 用来设置颜色
    private UIWidget[] underpanGradeWidgets;    //!< 用来设置颜色
    private UIWidget[] eletricGradeWidgets;     //!< 用来设置颜色
    /// <summary>
    /// The window's own tweens, rewound and replayed in OnEnable each time it is shown.
    /// </summary>
    private UITweener[] tweenScales;            //!< 用来恢复 enabled

    /// <summary>
    /// Car on display; set only by init and reused by every click handler.
    /// </summary>
    private int carId;                          //!< 车的id
    private int price;                          //!< 要花的钱
    /// <summary>
    /// Part kind on display, used as index into CarPartName and into the per-part save data.
    /// </summary>
    private int curPartKind;                    //!< 当前显示的部件是那个
    /// <summary>
    /// Tool count that covers the whole upgrade time; together with TotlLeftTime it sets how much
    /// time one tool buys.
    /// </summary>
    private int TotleToolNum;                   //!< 总的升级需要的道具数量
    /// <summary>
    /// Part level read in initButtonState; updateLeftTime compares it with the saved level to spot
    /// a finished upgrade. setData has a local of the same name that does not touch this field.
    /// </summary>
    private int curLevel;                       //!< 当前等级

    /// <summary>
    /// Indexed by part kind 0 to 3 to set the title.
    /// </summary>
    private string[] CarPartName = new string[4]{"ENGINE", "BODY", "CHASSIS", "COMPONENTS"};        //!< 车部件名称集

    private StringBuilder leftTimeBuilder;      //!< 升级剩余时间
    /// <summary>
    /// Raw remaining seconds, negative once overdue; -1 after each initButtonState until
    /// updateLeftTime sets it.
    /// </summary>
    private int curLeftTime = -1;               //!< 当前升级剩余时间
    /// <summary>
    /// Full duration of the current level's upgrade, in the same units as the countdown.
    /// </summary>
    private int TotlLeftTime = -1;              //!< 升级所需总时间
    /// <summary>
    /// Last tool count written to the label; starting at -1 makes the first flush always write.
    /// </summary>
    private int curToolNum = -1;                //!< 当前需要的工具数量

    /// <summary>
    /// Full bar width captured once in Awake, because setData overwrites item1Process.width; both
    /// bars scale against it.
    /// </summary>
    private int processLenth;                   //!< 进度条的长度

    /// <summary>
    /// True while the shown part has a running upgrade; gates the per-frame countdown, and coin
    /// buys only go through while it is false.
    /// </summary>
    private bool isShowTimeDown;                //!< 判断是否刷新时间后面的按键状态

    /// <summary>
    /// Awake runs before the first OnEnable, so tweenScales is already filled here.
    /// </summary>
    void OnEnable(){
        for(int i = 0; i < tweenScales.Length; ++i){
            tweenScales[i].enabled = true;
            tweenScales[i].ResetToBeginning();
        }
    }

    /// <summary>
    /// Wires every click and caches the components later methods index into. During tutorial part
    /// two, it also raises the buy button above the tutorial backdrop and shows the buy and
    /// tool-buy fingers.
    /// </summary>
    void Awake () {
        UIEventListener.Get(buyButton).onClick = buyButtonClick;

        if(!Settings.isNeedTutuorPartTwo()){
        }else{
            addTutorBg2(buyButton);
            tutorFinger.enabled = true;
            tutorFingerToolBuy.enabled = true;
        }

        UIEventListener.Get(backButton).onClick = BackButtonClick;
        UIEventListener.Get(engineGrade).onClick = engineGradeClick;
        UIEventListener.Get(carBody).onClick = carBodyClick;
        UIEventListener.Get(underpanGrade).onClick = underpanGradeClick;
        UIEventListener.Get(eletricGrade).onClick = eletricGradeClick;

        UIEventListener.Get(toolBuyButton).onClick = ToolBuyButtonClick;

        tweenScales = GetComponents<UITweener>();

        engineGradeWidgets = engineGrade.GetComponentsInChildren<UIWidget>();
        carBodyWidgets = carBody.GetComponentsInChildren<UIWidget>();
        underpanGradeWidgets = underpanGrade.GetComponentsInChildren<UIWidget>();
        eletricGradeWidgets = eletricGrade.GetComponentsInChildren<UIWidget>();

        leftTimeBuilder = new StringBuilder();

        downButtonActions = new List<UITweener>();
        downButtonActions.Add(leftPart.GetComponent<UITweener>());
        downButtonActions.Add(OrStateSign.GetComponent<UITweener>());
        downButtonActions.Add(rightPart.GetComponent<UITweener>());
        downButtonActions.Add(UpgradingSign.GetComponent<UITweener>());

        processLenth = item1Process.width;

        shopPanelManager = shopPanel.GetComponent<ShopPanelManager>();
    }

    void Start () {
    
    }
    
    /// <summary>
    /// Checks Escape, advances the countdown and refreshes the tool count; the last two only write
    /// their labels when their values change.
    /// </summary>
    void Update () {
        updateTouchBack();
        updateLeftTime();
        flushToolNumLabel();
    }

    /*!过虑返回按钮*/
    void updateTouchBack() {
        // Escape acts as the back button only when this window is top of the screen stack and the
        // stack is not locked; it is ignored for the whole of tutorial part two.
        if (Input.GetKeyDown(KeyCode.Escape)) {
            if(Settings.isNeedTutuorPartTwo()){
                return;
            }

            WindowKind kind = screenManager.winStackPeek();
            if(kind == WindowKind.carUpgradeWindow && !screenManager.getIsLocked()){
                BackButtonClick(backButton);
            }
        }
    }

    /*!添加新手指导背景*/
    private void addTutorBg2(GameObject button){
        // Adds 200 to the depth of every widget under the button so it draws above the tutorial
        // backdrop; removeTutorBg subtracts the same amount, so the two must be called in pairs or
        // depths drift.
        UIWidget[] wigets = button.GetComponentsInChildren<UIWidget>();
        for (int i = 0, imax = wigets.Length; i < imax; ++i)
        {
            wigets[i].depth += 200;
        }
    }

    /*!去除新手指导背景 */
    private void removeTutorBg(GameObject button){
        UIWidget[] wigets = button.GetComponentsInChildren<UIWidget>();
        for (int i = 0, imax = wigets.Length; i < imax; ++i)
        {
            wigets[i].depth -= 200;
        }
    }
    
    //! 更改显示
    public void init(int carIndex){
        // Remembers the car for later clicks and always opens on the engine.
        carId = carIndex;
        initShowState(carIndex, (int)CarPartType.Engine);
    }

    /*! 根据carIndex 和 CarPartType( 0-3 ) 来初始化显示状态 */
    private void initShowState(int carIndex, int carPartKind){
        // The part kind is stored first because updateLeftTime and the click handlers read
        // curPartKind after this returns.
        curPartKind = carPartKind;
        setCurShowItem(carPartKind);
        setData( carIndex, carPartKind );
        initButtonState(carIndex, carPartKind);
    }

    /*!根据carIndex 和 CarPartType( 0-3 ) 来设置对应的数据*/
    private void setData(int carIndex, int carPartKind){
        //显示当前等级
        CarGradeInfo curCarGradeInfo = Settings.getCarGradeInfo(carIndex);
        CarInfo curCarInfo = GameData.getCarInfo(carIndex);
        CarAttribution carAttr        = AttributionInfo.carAttributions[carIndex];

        // Local level, shadowing the field; clamped below only for the pips and hidden controls.
        int curLevel = curCarGradeInfo.getCarUpgradeLevel(carPartKind);

        // At the top level the car's last row is read; its price and gains are hidden below.
        CarUpgradeAttribution curCAAtr = getCarUpgradeAttr( carIndex, Mathf.Min(curLevel, GlobalDefine.MaxCarPartUpgradeLevel - 1));
        CarUpgradeData curCarPartAtt = curCAAtr.getCarPart( carPartKind );

        //调节显示等级灰白色
        if(curLevel >= levelList.Count){        // 满级
            // Clamped to the pip count so the loop lights every pip; the buy button and gain
            // labels are hidden at this level.
            curLevel = levelList.Count;
            buyButton.SetActiveRecursively(false);
            nextLevelUp1.enabled = false;
            nextLevelUp2.enabled = false;
        }else{
            if(!buyButton.active){
                buyButton.SetActiveRecursively(true);
            }
            nextLevelUp1.enabled = true;
            nextLevelUp2.enabled = true;
        }
        // Lights pips 0 to curLevel-1: at level 2 the first two are on and the rest off.
        for(int i = 0, imax = levelList.Count; i < imax; ++i){
            if(i < curLevel){
                levelList[i].SetActiveRecursively(true);
            }else{
                levelList[i].SetActiveRecursively(false);
            }
        }
        //显示价格
        price            = curCarPartAtt.cost;

        // 设置属性描述处
        if (carPartKind == (int)CarPartType.Engine) {
            item1Sign.spriteName = jiasu;
            item2Sign.spriteName = sudu;
            
            // Both bars are a fraction of processLenth placed between this car's min and max for
            // the stat; acceleration time goes through the overload with the flip flag.
            float scale = getShowProcessScale( (float)carAttr.maxAcTime, (float)carAttr.minAcTime, (float)curCarInfo.AcTime, true);
            item1Process.width  = (int)(scale * processLenth);
            item1value.text     = curCarInfo.AcTime.ToString("f1") + "";

            scale = getShowProcessScale(carAttr.minSpeed, carAttr.maxSpeed, curCarInfo.speed);
            item2Process.width = (int)(scale * processLenth);
            item2value.text     = curCarInfo.speed.ToString("f0") + "km/h";

            //设置属性变化值
            nextLevelUp1.text   = "- " + curCarPartAtt.acTimeCut.ToString("f2");
            nextLevelUp2.text   = "+ " + curCarPartAtt.speedUp.ToString("f1");

            Vector3 newPosi     = item1value.transform.localPosition;
            // The gain label goes 14 per character of the value text to the right, minus 7: for
            // text 5.2 that is 3 * 14 - 7 = 35.
            newPosi.x           += item1value.text.Length * 14 - 7;
            nextLevelUp1.transform.localPosition = newPosi;

            newPosi             = item2value.transform.localPosition;
            // Here the printed width of the value is added, and then the whole x, the value
            // label's own offset included, is scaled by 0.75.
            newPosi.x           += item2value.printedSize.x;
            newPosi.x           *= 0.75f;
            nextLevelUp2.transform.localPosition = newPosi;
        } else if (carPartKind == (int)CarPartType.CarBody) {
            item1Sign.spriteName = shanghai;
            item2Sign.spriteName = hp;

            float scale = getShowProcessScale(carAttr.minAtkDamage, carAttr.maxAtkDamage, curCarInfo.AtkDamage);
            item1Process.width  = (int)(scale * processLenth);
            item1value.text     = curCarInfo.AtkDamage.ToString("f0") + "";
            scale = getShowProcessScale(carAttr.minHP, carAttr.maxHP, curCarInfo.HP);
            item2Process.width  = (int)(scale * processLenth);

            item2value.text     = curCarInfo.HP + ( "" );

            nextLevelUp1.text   = "+ " + curCarPartAtt.atcDamageUp.ToString("f0");  
            nextLevelUp2.text   = "+ " + curCarPartAtt.hpUp.ToString();

            Vector3 newPosi     = item1value.transform.localPosition;
            // Same per-character placement, without subtracting 7.
            newPosi.x           += item1value.text.Length * 14;
            nextLevelUp1.transform.localPosition = newPosi;

            newPosi             = item2value.transform.localPosition;
            newPosi.x           += item2value.text.Length * 14;
            nextLevelUp2.transform.localPosition = newPosi;
        } else if (carPartKind == (int)CarPartType.Underpan) {
            // The chassis shows speed and HP, the two stats its gains raise.
            float scale = getShowProcessScale(carAttr.minSpeed, carAttr.maxSpeed, curCarInfo.speed);
            item1Process.width  = (int)(scale * processLenth);
            item1value.text     = curCarInfo.speed.ToString("f0") + "km/h";

            scale = getShowProcessScale(carAttr.minHP, carAttr.maxHP, curCarInfo.HP);
            item2Process.width  = (int)(scale * processLenth);
            item2value.text     = curCarInfo.HP + ( "" );

            item1Sign.spriteName = sudu;
            item2Sign.spriteName = hp;

            nextLevelUp1.text   = "+ " + curCarPartAtt.speedUp.ToString("f1");  
            nextLevelUp2.text   = "+ " + curCarPartAtt.hpUp.ToString();
            
            Vector3 newPosi     = item1value.transform.localPosition;
            newPosi.x           += item1value.printedSize.x;
            newPosi.x           *= 0.75f;
            nextLevelUp1.transform.localPosition = newPosi;

            newPosi             = item2value.transform.localPosition;
            newPosi.x           += item2value.text.Length * 14;
            nextLevelUp2.transform.localPosition = newPosi;
        } else {
            // Any kind not matched above, which includes the electric part, shows acceleration
            // time and damage.
            float scale = getShowProcessScale( (float)carAttr.maxAcTime, (float)carAttr.minAcTime, (float)curCarInfo.AcTime, true);
            item1Process.width  = (int)(scale * processLenth);
            item1value.text     = curCarInfo.AcTime.ToString("f1") + "";            
            
            scale = getShowProcessScale(carAttr.minAtkDamage, carAttr.maxAtkDamage, curCarInfo.AtkDamage);
            item2Process.width  = (int)(scale * processLenth);
            item2value.text     = curCarInfo.AtkDamage.ToString("f0");
        
            item1Sign.spriteName = jiasu;
            item2Sign.spriteName = shanghai;

            nextLevelUp1.text   = "- " + curCarPartAtt.acTimeCut.ToString("f2");  
            nextLevelUp2.text   = "+ " + curCarPartAtt.atcDamageUp.ToString("f0");

            Vector3 newPosi     = item1value.transform.localPosition;
            newPosi.x           += item1value.text.Length * 14 - 7;
            nextLevelUp1.transform.localPosition = newPosi;
            newPosi             = item2value.transform.localPosition;
            newPosi.x           += item2value.text.Length * 14;
            nextLevelUp2.transform.localPosition = newPosi;
        }

        // Resizes the icons to their new sprites after the sprite names changed.
        item1Sign.MakePixelPerfect();
        item2Sign.MakePixelPerfect();

        // The price is still written at the top level, where the buy button is hidden.
        priceValue.text   = price + "";
    }

    /// <summary>
    /// Lets the double stats share the float formula.
    /// </summary>
    private float getShowProcessScale(double minValue, double maxValue, double value){
        return getShowProcessScale((float)minValue, (float)maxValue, (float)value);
    }
    
    private float getShowProcessScale(float minValue, float maxValue, float value){
        // Maps value linearly from ProcessShowScale at minValue to 1 at maxValue, so a weak stat
        // still shows a stub; midway gives (1 + ProcessShowScale) / 2. minValue and maxValue must
        // differ, and values outside the range give bars below the floor or past full width.
        return GlobalDefine.ProcessShowScale + (value - minValue) / (maxValue - minValue)*(1f-GlobalDefine.ProcessShowScale);
    }
    //加速时间越小越好，所以要反过来计算上面进度条长度
    private float getShowProcessScale(float minValue, float maxValue, float value, bool isAcc){
        if(isAcc) {
            // Flipped fraction: value at minValue gives 1 and value at maxValue gives
            // ProcessShowScale.
            return GlobalDefine.ProcessShowScale + (1-(value - minValue) / (maxValue - minValue))*(1f-GlobalDefine.ProcessShowScale);
        }else{
            return getShowProcessScale(minValue,  maxValue,  value );
        }
    }

    //! 设置当前的升级界面
    void setCurShowItem(int kind){
        // Kinds beyond the name table leave the title unchanged.
        if (CarPartName.Length > kind) {
            titleLabel.text = CarPartName[kind];
        }

        // The chosen tab turns white and the other three gray; any kind not matched below
        // highlights the electric tab.
        if(kind == (int)CarPartType.Engine){
            setWidgetsColor(engineGradeWidgets, Color.white);
            setWidgetsColor(carBodyWidgets, Color.gray);
            setWidgetsColor(underpanGradeWidgets, Color.gray);
            setWidgetsColor(eletricGradeWidgets, Color.gray);
        }else if(kind == (int)CarPartType.CarBody){
            setWidgetsColor(engineGradeWidgets, Color.gray);
            setWidgetsColor(carBodyWidgets, Color.white);
            setWidgetsColor(underpanGradeWidgets, Color.gray);
            setWidgetsColor(eletricGradeWidgets, Color.gray);
        }else if(kind == (int)CarPartType.Underpan){
            setWidgetsColor(engineGradeWidgets, Color.gray);
            setWidgetsColor(carBodyWidgets, Color.gray);
            setWidgetsColor(underpanGradeWidgets, Color.white);
            setWidgetsColor(eletricGradeWidgets, Color.gray);
        }else{
            setWidgetsColor(engineGradeWidgets, Color.gray);
            setWidgetsColor(carBodyWidgets, Color.gray);
            setWidgetsColor(underpanGradeWidgets, Color.gray);
            setWidgetsColor(eletricGradeWidgets, Color.white);
        }
    }

//--------------获取数据-----------
    /*!获取汽车在某一等级时的属性值 */
    private CarUpgradeAttribution getCarUpgradeAttr(int carId, int level){
        // Upgrade rows are stored flat, MaxCarPartUpgradeLevel rows per car: car 2 at level 3
        // reads index 2 * MaxCarPartUpgradeLevel + 3. level must stay below the maximum, which is
        // why setData clamps it.
        return AttributionInfo.carUpgradeAttrs[carId*GlobalDefine.MaxCarPartUpgradeLevel + level];
    }     

    //设置某部件开始升级
    private void setCarPartBeginUpdateState( int carId, int carPart ){
        Settings.getCarGradeInfo(carId).setCarPartLeftTime(carPart, getCurCarPartUpdateData(carId, carPart).time);
    }

    //获取某部件的当前等级的升级数据
    private CarUpgradeData getCurCarPartUpdateData(int carId, int carPart){
        return getCarUpgradeAttr(carId, Settings.getCarGradeInfo(carId).getCarUpgradeLevel(carPart)).getCarPart(carPart);
    }

    //初始化购买按钮状态
    private void initButtonState(int carId, int carPart){
        // Cleared so the countdown below always writes its label for the newly shown part.
        curLeftTime = -1;
        // The saved value is a deadline in Settings.onLineTime units; negative means no upgrade
        // has started.
        int leftTime = Settings.getCarGradeInfo(carId).getCarPartLeftTime(carPart);
        curLevel = Settings.getCarGradeInfo(carId).getCarUpgradeLevel(carPart);
        // At the top level there is no next row to read, so the lower buttons are hidden and the
        // rest is skipped; TotlLeftTime and TotleToolNum keep their previous values.
        if(curLevel >= GlobalDefine.MaxCarPartUpgradeLevel ){                                   //到达最高级
            DownButtons.SetActiveRecursively(false);
            return;
        }

        DownButtons.SetActiveRecursively(true);
        // Duration and tool cost for going from the current level to the next.
        TotlLeftTime = getCurCarPartUpdateData(carId, carPart).time;
        TotleToolNum = getCurCarPartUpdateData(carId, carPart).toolCost;

        // Stops the lower-button tweens before the layout below; a purchase restarts them
        // afterwards.
        endButtonClickAction();

        if(leftTime < 0){                                                                       //未开始升级
            isShowTimeDown = false;
            // Idle layout: the buy button alone, with the full duration as its time.
            leftPart.localPosition   = new Vector3(180, 0, 0);
            rightPart.gameObject.SetActiveRecursively(false);
            buttonLeftSign.SetActiveRecursively(true);
            buyButton.SetActiveRecursively(true);
            toolBuyButton.SetActiveRecursively(false);
            UpgradingSign.SetActiveRecursively(false);
            OrStateSign.SetActiveRecursively(false);

            // This also sets curLeftTime to the full duration, so the tool count shows
            // TotleToolNum.
            updateLeftTime(TotlLeftTime);
        }else{                                                                                  //已经开始处理升级
            // Running layout: the tool buy button beside the upgrading mark, with the time still
            // left.
            isShowTimeDown = true;
            leftPart.localPosition   = new Vector3(40, 0, 0);
            rightPart.gameObject.SetActiveRecursively(true);
            rightPart.localPosition  = new Vector3(180, 0, 0);
            buyButton.SetActiveRecursively(false);
            toolBuyButton.SetActiveRecursively(true);
            buttonLeftSign.SetActiveRecursively(false);
            UpgradingSign.SetActiveRecursively(true);
            OrStateSign.SetActiveRecursively(true);

            // Remaining time is deadline minus current online time: a deadline of 1600 at online
            // time 1300 leaves 300. curLevel was just read from the same save data, so
            // updateLeftTime does not rebuild the view from here.
            updateLeftTime(leftTime - Settings.onLineTime);
        }

        flushToolNumLabel();
    }

    private void flushToolNumLabel(){
        // Tools needed is the remaining time divided by the time one tool covers, rounded up. With
        // 3600 in total and 4 tools, each tool covers 900, so 1000 left needs 2 tools, exactly 900
        // needs 1 and 0 needs 0. EPS keeps exact multiples from rounding up.
        float timePerTool = TotlLeftTime * 1.0f/TotleToolNum;
        flushToolNumLabel((int)((curLeftTime + timePerTool - MyMathf.EPS) / timePerTool));
    }

    //刷新道具按钮的显示
    private void flushToolNumLabel(int num){
        // Skips the label write when the count is unchanged, since this runs every frame.
        if(curToolNum == num)   return ;

        curToolNum = num;
        toolNumLabel.text = curToolNum + "";
    }

    //刷新时间
    public void updateLeftTime(){
        if(isShowTimeDown){
            // Remaining time is recomputed from the saved deadline on each call and only
            // reformatted when it changes.
            int nleftTime = Settings.getCarGradeInfo(carId).getCarPartLeftTime(curPartKind) - Settings.onLineTime;
            if(curLeftTime != nleftTime){
                updateLeftTime(nleftTime);
            }
        }
    }
    //刷新时间
    private void updateLeftTime(int leftTime) {
        // The raw value, possibly negative, is kept for the tool count; only the display is
        // clamped to zero.
        curLeftTime = leftTime;
        if(leftTime < 0){
            leftTime = 0;
        }
        // At zero, a saved level that no longer matches curLevel means the level moved on since
        // initButtonState, so the whole view is rebuilt for the new level instead of showing a
        // zero time.
        if(leftTime == 0 && curLevel != Settings.getCarGradeInfo(carId).getCarUpgradeLevel(curPartKind)){   //升级到下一级
            initShowState(carId, curPartKind);
            return ;
        }

        // Clears the reused builder rather than allocating a new one each update.
        leftTimeBuilder.Length = 0;

        // Hours appear only when non-zero and are padded to two digits; minutes and seconds are
        // always two digits. 3725 gives 01:02:05, 59 gives 00:59, and 100 hours or more prints
        // every digit.
        int t = leftTime / 3600;
        if( t > 0 ){
            if(t>= 10)
                leftTimeBuilder.Append(t);
            else{
                leftTimeBuilder.Append("0");
                leftTimeBuilder.Append(t);
            }
            leftTimeBuilder.Append(':');
        }
        leftTime %= 3600;
        t = leftTime / 60;
        if(t >= 10)
            leftTimeBuilder.Append(t);
        else{
            leftTimeBuilder.Append("0");
            leftTimeBuilder.Append(t);
        }

        leftTimeBuilder.Append(':');

        t = leftTime % 60;
        if (t >= 10)
            leftTimeBuilder.Append(t);
        else {
            leftTimeBuilder.Append("0");
            leftTimeBuilder.Append(t);
        }

        upgradeLeftTimeLabel.text = leftTimeBuilder.ToString();
    }

    //设置控件颜色
    private void setWidgetsColor(UIWidget[] widgets, Color color){
        for(int i = 0; i < widgets.Length; ++i){
            widgets[i].color = color;
        }
    }

    //获取当前购买道具所需要的工具的数量
    private int getCurToolNum(){
        return curToolNum;
    }

    //跳转到商店界面
    private void gotoShopPanel(){
        // Opens the store over this window, asks it for shop kind 1 and pushes it on the screen
        // stack, so this window's Escape check stops firing while the store is on top.
        shopPanel.SetActiveRecursively(true);
        shopPanelManager.addNotifyShopKindAction(1);
        screenManager.addWinStatk(WindowKind.storeWindow);
    }

//----------ButtonClick----------
    //返回按键
    private void BackButtonClick(GameObject button){
        // Pops this window from the screen stack and hides it. It then restores the upgrade
        // background with animation 1 and refreshes the car info there, so new levels show.
        screenManager.PopStack(WindowKind.carUpgradeWindow);
        gameObject.SetActiveRecursively(false);
        ccScreenManager.setUpgradeBgUIVisible(true);
        ccScreenManager.PlayUpgradeAnimotion(1);
        upGradeScreenManager.initCarInfo();

        //退出新手指导
        if(tutorFingerExit.enabled){
            // The exit finger only shows at the last tutorial step, so its state decides whether
            // leaving lowers the back button again and advances the tutorial.
            removeTutorBg(backButton);
            tutorFingerExit.enabled = false;
            upGradeScreenManager.addTutorPartTwoStep2();
        }
    }

    //点击发动机按键
    private void engineGradeClick(GameObject button){
        // Each tab click redisplays the same car with the chosen part.
        initShowState(carId, (int)CarPartType.Engine);
    }

    //点击车身按键
    private void carBodyClick(GameObject button){
        initShowState(carId, (int)CarPartType.CarBody);
    }

    //点击底盘按键
    private void underpanGradeClick(GameObject button){
        initShowState(carId, (int)CarPartType.Underpan);
    }

    //点击电器按键
    private void eletricGradeClick(GameObject button){
        initShowState(carId, (int)CarPartType.Electric);
    }   

    //添加按键动作
    private void addButtonClickAction(){
        // Rewinds and replays the four lower tweens so the switch to the running layout animates.
        for(int i = 0, imax = downButtonActions.Count; i < imax; ++i){
            downButtonActions[i].ResetToBeginning();
            downButtonActions[i].enabled = true;
        }
    }

    //结束按键动作
    private void endButtonClickAction(){
        // Only disables them; they are rewound the next time addButtonClickAction runs.
        for(int i = 0, imax = downButtonActions.Count; i < imax; ++i){
            downButtonActions[i].enabled = false;
        }
    }

    //点击购买按键
    private void buyButtonClick(GameObject button){
        // Coin buys only start an upgrade while none is running for this part.
        if(!isShowTimeDown){            
            // addCoin with a negative amount spends the price; when it returns false the money
            // panel opens instead.
            if(upGradeScreenManager.moneyAction.addCoin(-price)){     //改变消费
                int t = getCurCarPartUpdateData(carId, curPartKind).time;
                // Saves the deadline as now plus the duration and registers the same timer with
                // the time manager. This must come before initButtonState, which reads the
                // deadline to pick the running layout.
                Settings.setCarUpgradeLeftTime( carId, curPartKind, t + Settings.onLineTime);
                UpGradeAndFixTimeManager.getInstance().addTime( true, carId, curPartKind, t, Settings.onLineTime);
                initButtonState(carId, curPartKind);
                // Called after initButtonState, which stops the tweens, so that they actually
                // play.
                addButtonClickAction();
            }else{       //直接跳转到付款界面
                upGradeScreenManager.gotoMoneyPanel();
            }
        }
            // Runs whether or not a coin purchase happened: in tutorial part two the first click
            // hides the buy finger and raises the tool buy button above the backdrop.
            if (Settings.isNeedTutuorPartTwo() && tutorFinger.enabled) {
                tutorFinger.enabled = false;
                addTutorBg2(toolBuyButton);
            }
    }

    //点击道具购买按键
    private void ToolBuyButtonClick(GameObject button){
        // Spends the current tool count. On success the part rises a level at once, the view is
        // rebuilt for the new level and the timer is dropped from the time manager. On failure the
        // store opens.
        if(upGradeScreenManager.moneyAction.addUpgradeTool(-getCurToolNum() )){
            Settings.CarLevelDataLevelUp(carId, curPartKind);
            initShowState(carId, curPartKind);

            UpGradeAndFixTimeManager.getInstance().PopCarTime( true, carId, curPartKind);

            //退出新手指导
            if(Settings.isNeedTutuorPartTwo()){
              // Tutorial hand-off: both buy buttons drop back under the backdrop, each matching an
              // earlier addTutorBg2, and the back button is raised with its finger shown.
              tutorFingerToolBuy.enabled = false;
              removeTutorBg(toolBuyButton);
              removeTutorBg(buyButton);

                tutorFingerExit.enabled = true;
                addTutorBg2(backButton);
            }
        }else{
            gotoShopPanel();
        }
    }
}
