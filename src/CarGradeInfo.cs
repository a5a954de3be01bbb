/// <summary>
/// Tracks whether a car is bought, plus the upgrade level and remaining time of four parts, which
/// start at level 0 and time -1. The three accessors map a CarPartType number to its field with an
/// if chain whose final else catches every other value. So any number that is not Engine, CarBody
/// or Underpan reads or writes the eletric fields. CarInfo calls getCarUpgradeLevel for each part
/// index below CarPartCnt to decide how many upgrade rows to add.
/// </summary>
public class CarGradeInfo
{
    public bool isBought;
    public int engineGrade;
    public int carBodyGrade;
    public int underpanGrade;
    public int eletricGrade;

    public int engineLeftTime;
    public int carBodyLeftTime;
    public int underpanLeftTime;
    public int eletricLeftTime;


    public CarGradeInfo(bool isBuy)
    {
        this.isBought = isBuy;
        this.engineGrade = 0;
        this.carBodyGrade = 0;
        this.underpanGrade = 0;
        this.eletricGrade = 0;
        this.engineLeftTime = -1;
        this.carBodyLeftTime = -1;
        this.underpanLeftTime = -1;
        this.eletricLeftTime = -1;
    }

    public int getCarUpgradeLevel(int carPartKind)
    {
        if (carPartKind == (int)CarPartType.Engine)
        {
            return engineGrade;
        }
        else if (carPartKind == (int)CarPartType.CarBody)
        {
            return carBodyGrade;
        }
        else if (carPartKind == (int)CarPartType.Underpan)
        {
            return underpanGrade;
        }
        else
        {
            return eletricGrade;
        }
    }

    public int getCarPartLeftTime(int carPartKind)
    {
        if (carPartKind == (int)CarPartType.Engine)
        {
            return engineLeftTime;
        }
        else if (carPartKind == (int)CarPartType.CarBody)
        {
            return carBodyLeftTime;
        }
        else if (carPartKind == (int)CarPartType.Underpan)
        {
            return underpanLeftTime;
        }
        else
        {
            return eletricLeftTime;
        }
    }

    public void setCarPartLeftTime(int carPartKind, int time)
    {
        if (carPartKind == (int)CarPartType.Engine)
        {
            this.engineLeftTime = time;
        }
        else if (carPartKind == (int)CarPartType.CarBody)
        {
            this.carBodyLeftTime = time;
        }
        else if (carPartKind == (int)CarPartType.Underpan)
        {
            this.underpanLeftTime = time;
        }
        else
        {
            this.eletricLeftTime = time;
        }
    }
}
