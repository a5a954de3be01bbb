/*
 * Upgrade tables for cars. Each CarUpgradeAttribution row holds, for one car id and level, a
 * CarUpgradeData for each of four parts: engine, body, underpan and electric. Each part carries
 * stat gains, cost, time and tool count. Rows are filled column by column, either through
 * setIndexData (30 columns, times multiplied by 60) or through setXMLIndexData (22 columns, fewer
 * stats per part, times stored as read). getCarPart maps a CarPartType number to a part, and
 * CarInfo sums the part gains across levels. The + operator on CarUpgradeData sums gains but keeps
 * the right operand's cost, time and toolCost.
 */
using System.Globalization;

public class CarUpgradeData
{
    public double speedUp;
    public double acTimeCut;
    public int hpUp;
    public int atcDamageUp;
    public int cost;
    public int time;
    public int toolCost;

    /// <summary>
    /// Sets every field, including the two doubles, to x. With x = 0 this gives an empty entry to
    /// start a sum from.
    /// </summary>
    public CarUpgradeData(int x)
    {
        speedUp = x;
        acTimeCut = x;
        hpUp = x;
        atcDamageUp = x;
        cost = x;
        time = x;
        toolCost = x;
    }
    /// <summary>
    /// Gains add up, while cost, time and toolCost come from c2 alone. For example, speedUp 1 with
    /// cost 100, plus speedUp 2 with cost 200, gives speedUp 3 and cost 200.
    /// </summary>
    public static CarUpgradeData operator +(CarUpgradeData c1, CarUpgradeData c2)
    {
        return new CarUpgradeData(0) 
        { 
            speedUp = c1.speedUp + c2.speedUp, 
            acTimeCut = c1.acTimeCut + c2.acTimeCut,
            hpUp = c1.hpUp + c2.hpUp, 
            atcDamageUp = c1.atcDamageUp + c2.atcDamageUp, 
            cost = c2.cost,
            time = c2.time, 
            toolCost = c2.toolCost 
        };
    }
}

public class CarUpgradeAttribution
{   
    public int carId;
    public int level;
    public CarUpgradeData engineUpgrade;
    public CarUpgradeData carBodyUpgrade;
    public CarUpgradeData underpanUpgrade;
    public CarUpgradeData eletricUpgrade;

    /// <summary>
    /// All four parts start as zero entries, so columns that a loader never sets stay 0.
    /// </summary>
    public CarUpgradeAttribution()
    {
        this.carId = 0;
        this.level = 0;
        engineUpgrade = new CarUpgradeData(0);
        carBodyUpgrade = new CarUpgradeData(0);
        underpanUpgrade = new CarUpgradeData(0);
        eletricUpgrade = new CarUpgradeData(0);
    }

    /// <summary>
    /// Fills id, level and every part field with the same value x.
    /// </summary>
    public CarUpgradeAttribution(int x)
    {
        this.carId = x;
        this.level = x;
        engineUpgrade = new CarUpgradeData(x);
        carBodyUpgrade = new CarUpgradeData(x);
        underpanUpgrade = new CarUpgradeData(x);
        eletricUpgrade = new CarUpgradeData(x);
    }

    /// <summary>
    /// The final else takes any number that is not Engine, CarBody or Underpan, including negatives
    /// and CarPartCnt.
    /// </summary>
    public CarUpgradeData getCarPart(int curPartKind)
    {
        if (curPartKind == (int)CarPartType.Engine)
        {
            return engineUpgrade;
        }
        else if (curPartKind == (int)CarPartType.CarBody)
        {
            return carBodyUpgrade;
        }
        else if (curPartKind == (int)CarPartType.Underpan)
        {
            return underpanUpgrade;
        }
        else
        {
            return eletricUpgrade;
        }
    }

    /// <summary>
    /// Logs the id, the level, then seven values per part in the order engine, body, underpan,
    /// electric. This matches the column order of setIndexData, with times shown after scaling.
    /// </summary>
    public void print()
    {
        string s = string.Empty + carId;
        s = s + " " + level;

        s = s + " " + engineUpgrade.speedUp;
        s = s + " " + engineUpgrade.acTimeCut;
        s = s + " " + engineUpgrade.hpUp;
        s = s + " " + engineUpgrade.atcDamageUp;
        s = s + " " + engineUpgrade.cost;
        s = s + " " + engineUpgrade.time;
        s = s + " " + engineUpgrade.toolCost;

        s = s + " " + carBodyUpgrade.speedUp;
        s = s + " " + carBodyUpgrade.acTimeCut;
        s = s + " " + carBodyUpgrade.hpUp;
        s = s + " " + carBodyUpgrade.atcDamageUp;
        s = s + " " + carBodyUpgrade.cost;
        s = s + " " + carBodyUpgrade.time;
        s = s + " " + carBodyUpgrade.toolCost;

        s = s + " " + underpanUpgrade.speedUp;
        s = s + " " + underpanUpgrade.acTimeCut;
        s = s + " " + underpanUpgrade.hpUp;
        s = s + " " + underpanUpgrade.atcDamageUp;
        s = s + " " + underpanUpgrade.cost;
        s = s + " " + underpanUpgrade.time;
        s = s + " " + underpanUpgrade.toolCost;

        s = s + " " + eletricUpgrade.speedUp;
        s = s + " " + eletricUpgrade.acTimeCut;
        s = s + " " + eletricUpgrade.hpUp;
        s = s + " " + eletricUpgrade.atcDamageUp;
        s = s + " " + eletricUpgrade.cost;
        s = s + " " + eletricUpgrade.time;
        s = s + " " + eletricUpgrade.toolCost;

        UnityEngine.Debug.Log(s);
    }

    /// <summary>
    /// Column 0 is the id and column 1 the level. Each part then takes seven columns (speedUp,
    /// acTimeCut, hpUp, atcDamageUp, cost, time, toolCost), starting at columns 2, 9, 16 and 23. So
    /// column 11 is 9 + 2, which is the body's hpUp. Indexes outside 0 to 29 are ignored.
    /// </summary>
    public void setIndexData(int index, string str)
    {
        switch (index)
        {
            case 0:
                int.TryParse(str, out this.carId); break;
            case 1:
                int.TryParse(str, out this.level); break;
            case 2:
                // Doubles use the invariant culture with thousands allowed, but the integer
                // columns use int.TryParse's defaults. So "1,000" parses as 1000 for a double
                // column but becomes 0 for an int column.
                double.TryParse(str, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out engineUpgrade.speedUp); break;
            case 3:
                double.TryParse(str, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out engineUpgrade.acTimeCut); break;
            case 4:
                int.TryParse(str, out engineUpgrade.hpUp); break;
            case 5:
                int.TryParse(str, out engineUpgrade.atcDamageUp); break;
            case 6:
                int.TryParse(str, out engineUpgrade.cost); break;
            case 7:
                int.TryParse(str, out engineUpgrade.time);
                // The time is multiplied by 60 after parsing, so 3 becomes 180. A failed parse
                // stays 0.
                engineUpgrade.time *=60; break;

            case 8:
                int.TryParse(str, out engineUpgrade.toolCost); break;
            case 9:
                double.TryParse(str, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out carBodyUpgrade.speedUp); break;
            case 10:
                double.TryParse(str, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out carBodyUpgrade.acTimeCut); break;
            case 11:
                int.TryParse(str, out carBodyUpgrade.hpUp); break;
            case 12:
                int.TryParse(str, out carBodyUpgrade.atcDamageUp); break;
            case 13:
                int.TryParse(str, out carBodyUpgrade.cost); break;
            case 14:
                int.TryParse(str, out carBodyUpgrade.time);
                // The same ×60 scaling as the engine time.
                carBodyUpgrade.time *= 60; break;
            case 15:
                int.TryParse(str, out carBodyUpgrade.toolCost); break;
            case 16:
                double.TryParse(str, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out underpanUpgrade.speedUp); break;
            case 17:
                double.TryParse(str, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out underpanUpgrade.acTimeCut); break;
            case 18:
                int.TryParse(str, out underpanUpgrade.hpUp); break;
            case 19:
                int.TryParse(str, out underpanUpgrade.atcDamageUp); break;
            case 20:
                int.TryParse(str, out underpanUpgrade.cost); break;
            case 21:
                int.TryParse(str, out underpanUpgrade.time);
                underpanUpgrade.time *= 60; break;

            case 22:
                int.TryParse(str, out underpanUpgrade.toolCost); break;
            case 23:
                double.TryParse(str, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out eletricUpgrade.speedUp); break;
            case 24:
                double.TryParse(str, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out eletricUpgrade.acTimeCut); break;
            case 25:
                int.TryParse(str, out eletricUpgrade.hpUp); break;
            case 26:
                int.TryParse(str, out eletricUpgrade.atcDamageUp); break;
            case 27:
                int.TryParse(str, out eletricUpgrade.cost); break;
            case 28:
                int.TryParse(str, out eletricUpgrade.time);
                eletricUpgrade.time *= 60; break;

            case 29:
                int.TryParse(str, out eletricUpgrade.toolCost); break;
        }
    }
    
		//为了方便升级包加载
		public void setXMLIndexData(int index, string str)
		{
			// The column layout differs by part. Engine uses columns 2–6 (speedUp, acTimeCut,
			// cost, time, toolCost). Body uses 7–11 (hpUp, atcDamageUp, cost, time, toolCost).
			// Underpan uses 12–16 (speedUp, hpUp, cost, time, toolCost). Electric uses 17–21
			// (acTimeCut, atcDamageUp, cost, time, toolCost). Fields with no column keep their
			// constructor value.
			switch (index)
			{
				case 0:
					int.TryParse(str, out this.carId); break;
				case 1:
					int.TryParse(str, out this.level); break;
				case 2:
					double.TryParse(str, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out engineUpgrade.speedUp); break;
				case 3:
					double.TryParse(str, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out engineUpgrade.acTimeCut); break;
			
				case 4:
					int.TryParse(str, out engineUpgrade.cost); break;
				case 5:
					// Unlike setIndexData, the time is stored as read, with no ×60, so times from
					// this path are not scaled.
					int.TryParse(str, out engineUpgrade.time);
					break;
	
				case 6:
					int.TryParse(str, out engineUpgrade.toolCost); break;
				case 7:
					int.TryParse(str, out carBodyUpgrade.hpUp); break;
				case 8:
					int.TryParse(str, out carBodyUpgrade.atcDamageUp); break;
				case 9:
					int.TryParse(str, out carBodyUpgrade.cost); break;
				case 10:
					int.TryParse(str, out carBodyUpgrade.time);
					break;
				case 11:
					int.TryParse(str, out carBodyUpgrade.toolCost); break;
				case 12:
					double.TryParse(str, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out underpanUpgrade.speedUp); break;
				case 13:
					int.TryParse(str, out underpanUpgrade.hpUp); break;
				
				case 14:
					int.TryParse(str, out underpanUpgrade.cost); break;
				case 15:
					int.TryParse(str, out underpanUpgrade.time);
					break;
				
				case 16:
					int.TryParse(str, out underpanUpgrade.toolCost); break;
				case 17:
					double.TryParse(str, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out eletricUpgrade.acTimeCut); break;
				
				case 18:
					int.TryParse(str, out eletricUpgrade.atcDamageUp); break;
				case 19:
					int.TryParse(str, out eletricUpgrade.cost); break;
				case 20:
					int.TryParse(str, out eletricUpgrade.time);
					break;
				
				case 21:
					int.TryParse(str, out eletricUpgrade.toolCost); break;
			}
		}
}
