//车辆属性
public class CarInfo
{
    public int carId;
    public string name;
    public CarType carType;

    public CarLevel carLevel;     //惊险指数FA-SS4
    public double mass;            //重量
    public double speed;           //速度
    public double AcTime;          //加速值
    public double HP;              //生命力
    public double AtkDamage;       //撞击力

    public int updatePrice;          //价格
    public float updateTime;
    public int toolCost;

    /// <summary>
    /// Zeroes the four summed stats so the object can serve as the start of an upgrade total.
    /// </summary>
    public CarInfo()
    {
        speed = 0;
        AcTime = 0;
        HP = 0;
        AtkDamage = 0;
    }

    /// <summary>
    /// Copies every field, including the upgrade price, time and tool cost.
    /// </summary>
    public CarInfo(CarInfo carInfo)
    {
        this.carId = carInfo.carId;
        this.name = carInfo.name;
        this.carType = carInfo.carType;
        this.carLevel = carInfo.carLevel;
        this.mass = carInfo.mass;
        this.speed = carInfo.speed;
        this.AcTime = carInfo.AcTime;
        this.HP = carInfo.HP;
        this.AtkDamage = carInfo.AtkDamage;
        this.updateTime = carInfo.updateTime;
        this.updatePrice = carInfo.updatePrice;
        this.toolCost = carInfo.toolCost;
    }

    /// <summary>
    /// Builds a car's current stats. It starts from the attribution's minimum values, then, for
    /// each part, adds the first L upgrade rows, where L is that part's level.
    /// carUpgradAttrbutionFrom is the index of the car's first row. For example, with a start of 10
    /// and engine level 2, the engine data of rows 10 and 11 is added.
    /// </summary>
    public CarInfo(CarAttribution carAttribution, int carUpgradAttrbutionFrom, CarGradeInfo carGradeInfo)
    {
        carId = carAttribution.carId;
        name = carAttribution.name;
        carType = carAttribution.carType;
        carLevel = carAttribution.carLevel;
        mass = carAttribution.mass;
        speed = carAttribution.minSpeed;
        AcTime = carAttribution.minAcTime;
        HP = carAttribution.minHP;
        AtkDamage = carAttribution.minAtkDamage;
        

        // A separate accumulator is needed because the + operator returns a new CarInfo carrying
        // only the four stats.
        CarInfo appendCarInfo = new CarInfo();

        for (int i = 0; i < (int)CarPartType.CarPartCnt; i++)
        {
            for (int j = 0; j < carGradeInfo.getCarUpgradeLevel(i); j++)
            {
                // Each row adds its own gain, so the total is the sum of rows 0 to L-1 and not
                // just the last row. A level beyond the table's rows throws.
                appendCarInfo += AttributionInfo.carUpgradeAttrs[carUpgradAttrbutionFrom + j].getCarPart(i);
            }
        }

        // Only speed, AcTime, HP and AtkDamage are summed. updatePrice, updateTime and toolCost
        // stay 0 from this constructor.
        addActivePartInfo(appendCarInfo);
    }

    public void print()
    {
        string s = string.Empty;
        s = s + " CarId " + carId;
        s = s + " carType " + carType;
        s = s + " carLevel " + carLevel;
        s = s + " mass " + mass;
        s = s + " speed " + speed;
        s = s + " AcTime " + AcTime;
        s = s + " HP " + HP;
        s = s + " AtkDamage " + AtkDamage;

        s = s + " updatePrice " + updatePrice;
        s = s + " updateTime " + updateTime;
        s = s + " toolCost " + toolCost;
        UnityEngine.Debug.Log(s);
    }
    
    private void addActivePartInfo(CarInfo carInfo)
    {
        this.speed += carInfo.speed;
        this.AcTime += carInfo.AcTime;
        this.HP += carInfo.HP;
        this.AtkDamage += carInfo.AtkDamage;
    }

    /// <summary>
    /// acTimeCut is subtracted, so an AcTime of 5 with a cut of 0.5 gives 4.5. The result has only
    /// the four stats set; id, name, type, level and mass are left at their defaults.
    /// </summary>
    public static CarInfo operator +(CarInfo c1, CarUpgradeData c2)
    {
        return new CarInfo() 
        { 
            speed = c1.speed + c2.speedUp,
            AcTime = c1.AcTime - c2.acTimeCut,
            HP = c1.HP + c2.hpUp,
            AtkDamage = c1.AtkDamage + c2.atcDamageUp
        };
    }
};
