/*
 * Holds one car's base stats loaded from a table. The loader calls setIndexData once per column
 * with that column's text, and the switch maps column numbers 0 to 17 to fields. Any index outside
 * that range is ignored. A value that fails to parse leaves its field at 0, because TryParse
 * writes the default on failure. Decimal columns use the invariant culture, so "1,234.5" reads as
 * 1234.5 on any device locale. CarInfo starts from the min stats, and GameData scans the max
 * stats.
 */
using System;
using System.Globalization;



//车辆属性
public class CarAttribution
{   
    public int carId;
    public string name;
    public CarType carType;

    public CarLevel carLevel;     //惊险指数FA-SS4
    public double mass;            //重量
    public double minSpeed;        //速度
    public double maxSpeed;
    public double minAcTime;       //加速时间
    public double maxAcTime;
    public double minHP;           //生命力
    public double maxHP;          
    public double minAtkDamage;    //撞击力
    public double maxAtkDamage;
    public int price;              //价格

    public int fixLimited;         //每天可以维修的次数
    public int fixPrice;           //维修价格
    public int fixTime;            //维修时间
    public int fixToolNum;         //维修需要的工具数

    /// <summary>
    /// isFromXLSL changes only how the fixTime column is read.
    /// </summary>
    public void setIndexData(int index, string str, bool isFromXLSL)
    {
        switch (index)
        {
            case 0:
                // int.TryParse uses the current culture's default integer style, so the integer
                // columns reject thousands separators and decimals.
                int.TryParse(str, out this.carId); break;
            case 1:
                this.name = str; break;
            case 2:
                int carTypeindex;
                int.TryParse(str, out carTypeindex);
                // Any integer is cast to CarType, even one with no matching member.
                this.carType = (CarType)carTypeindex; break;
            case 3:
                // Matches the text against CarLevel member names, case-sensitive. The position i
                // in GetNames is cast as the level value, which gives the right member only when
                // CarLevel's values run 0, 1, 2 and so on in declaration order.
                string[] names = System.Enum.GetNames(CarLevel.FA.GetType());
                bool isFind = false;
                for (int i = 0; i < names.Length; i++)
                {
                    if (names[i] == str)
                    {
                        isFind = true;
                        this.carLevel = (CarLevel)i;
                        break;
                    }
                }
                // If no name matches, the text is read as a number, so "3" becomes (CarLevel)3.
                // Unparseable text becomes level 0.
                if (!isFind)
                {
                    int carLevelIndex = 0;
                    int.TryParse(str, out carLevelIndex);
                    this.carLevel = (CarLevel)carLevelIndex;
                }
                break;
            case 4:
                double.TryParse(str, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out this.mass); break;
            case 5:
                double.TryParse(str, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out this.minSpeed); break;
            case 6:
                double.TryParse(str, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out this.maxSpeed); break;
            case 7:
                double.TryParse(str, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out this.minAcTime); break;
            case 8:
                double.TryParse(str, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out this.maxAcTime); break;
            case 9:
                double.TryParse(str, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out this.minHP); break;
            case 10:
                double.TryParse(str, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out this.maxHP); break;
            case 11:
                double.TryParse(str, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out this.minAtkDamage); break;
            case 12:
                double.TryParse(str, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out this.maxAtkDamage); break;
            case 13:
                int.TryParse(str, out this.price); break;
            case 14:
                int.TryParse(str, out this.fixLimited); break;
            case 15:
                int.TryParse(str, out this.fixPrice); break;
            case 16:
                int.TryParse(str, out this.fixTime); 
                // For rows from the XLSL source the value is multiplied by 60, so 5 becomes 300.
                // Rows from other sources are stored as read.
                if(isFromXLSL)
                    this.fixTime *= 60; break;
            case 17:
                int.TryParse(str, out this.fixToolNum); break;
        }
    }
}
