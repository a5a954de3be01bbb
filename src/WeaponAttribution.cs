/*
 * One weapon's stats row, filled column by column through setIndexData with columns 0 to 11.
 * Integers go through int.TryParse, and the two timing values are parsed as invariant-culture
 * doubles; a failed parse leaves 0. GameData uses the getMax accessors to find each stat's largest
 * value across weapons.
 */
using System.Globalization;

//武器属性
public class WeaponAttribution
{
    public int weaponId;
    public int price;
    public int attackDamage;
    public int MaxAttackDamage;
    public int shootDistance;
    public int MaxShootDistance;
    public int damageRange;
    public int MaxDamageRange;
    public int clipCnt;
    public int MaxClipCnt;

    public double attackDeltaTime;
    public double fillingTime;

    public int getMaxAtkDamage()
    {
        // Odd weapon ids double the value, so id 3 with 40 gives 80, while id 4 gives 40. A
        // negative odd id has remainder -1 and is not doubled.
        return ((weaponId % 2 == 1) ? MaxAttackDamage*2: MaxAttackDamage);
    }

    public int getMaxClipCnt()
    {
        return MaxClipCnt;
    }

    public int getMaxShootDistance()
    {
        return MaxShootDistance;
    }

    public int getMaxDamageRange()
    {
        return MaxDamageRange;
    }

    public void setIndexData(int index, string str)
    {
        // Indexes outside 0 to 11 are ignored, and the field keeps its previous value.
        switch (index)
        {
            case 0:
                int.TryParse(str, out weaponId); break;
            case 1:
                int.TryParse(str, out price); break;

            case 2:
                int.TryParse(str, out attackDamage); break;
            case 3:
                int.TryParse(str, out MaxAttackDamage); break;
            case 4:
                int.TryParse(str, out shootDistance); break;
            case 5:
                int.TryParse(str, out MaxShootDistance); break;
            case 6:
                int.TryParse(str, out damageRange); break;
            case 7:
                int.TryParse(str, out MaxDamageRange); break;
            case 8:
                int.TryParse(str, out clipCnt); break;
            case 9:
                int.TryParse(str, out MaxClipCnt); break;

            case 10:
                double.TryParse(str, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out attackDeltaTime); break;
            case 11:
                double.TryParse(str, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out fillingTime); break;
        }
    }
}
