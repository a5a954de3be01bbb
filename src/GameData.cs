/*
 * Builds view objects from the loaded tables and the saved player state. Car and weapon info
 * combine an AttributionInfo row with the levels held in Settings. The two "max" builders record
 * the best value of each stat across all rows. The index-taking getters return null instead of
 * throwing when the index is out of range.
 */
using System;



public class GameData
{
    public GameData() { }

    public static CarInfo getCarInfo(int kind)
    {
        // Only the attribution list is range-checked. kind also indexes Settings.carGradeInfo,
        // which is not checked here.
        if (AttributionInfo.carAttributions == null || kind < 0 || kind >= AttributionInfo.carAttributions.Count)
        {
            return null;
        }
        // The car's upgrade rows start at kind × MaxCarPartUpgradeLevel. For example, with a max
        // level of 5, car 2 starts at row 10.
        return new CarInfo(AttributionInfo.carAttributions[kind], kind*GlobalDefine.MaxCarPartUpgradeLevel, Settings.carGradeInfo[kind]);
    }
    public static WeaponInfo getWeaponInfo(int curIndex) 
    {
        // Unlike getCarInfo, this does not null-check weaponAttributions. It does bound the index
        // by both the table and Settings.weaponLevel.
        if (curIndex < 0 || curIndex >= AttributionInfo.weaponAttributions.Count || curIndex >= Settings.weaponLevel.Length)
        {
            return null;
        }
        return new WeaponInfo(AttributionInfo.weaponAttributions[curIndex], Settings.weaponLevel[curIndex]);
    }

    public static WeaponInfo getmaxWeaponInfo()
    {
        WeaponInfo maxWeaponInfo = new WeaponInfo();
        for (int i = 0; i < AttributionInfo.weaponAttributions.Count; i++)
        {
            // Each stat becomes the larger of its running value and that weapon's max. Attack
            // damage uses getMaxAtkDamage, which doubles odd ids.
            maxWeaponInfo.attackDamage = UnityEngine.Mathf.Max(maxWeaponInfo.attackDamage, AttributionInfo.weaponAttributions[i].getMaxAtkDamage());
            maxWeaponInfo.shootDistance = UnityEngine.Mathf.Max(maxWeaponInfo.shootDistance, AttributionInfo.weaponAttributions[i].getMaxShootDistance());
            maxWeaponInfo.damageRange = UnityEngine.Mathf.Max(maxWeaponInfo.damageRange, AttributionInfo.weaponAttributions[i].getMaxDamageRange());
            maxWeaponInfo.clipCnt = UnityEngine.Mathf.Max(maxWeaponInfo.clipCnt, AttributionInfo.weaponAttributions[i].getMaxClipCnt());
        }
        return maxWeaponInfo;
    }

    public static  CarAttribution getmaxCarAttribution()
    {
        CarAttribution maxCarAtt = new CarAttribution();
        // maxAcTime starts high and keeps the smallest value, while the other three stats keep the
        // largest. If no row qualifies, maxAcTime stays 100000 and the other stats stay 0.
        maxCarAtt.maxAcTime = 100000;
        for (int i = 0, size = AttributionInfo.carAttributions.Count; i < size; i++)
        {
            // Rows with maxAcTime at or below EPS are skipped entirely, so none of their other
            // stats count. For example, with maxAcTime values 0, 6 and 4 the result is 4, and the
            // first row's HP is ignored.
            if (AttributionInfo.carAttributions[i].maxAcTime <= MyMathf.EPS)
            {
                continue;
            }
            maxCarAtt.maxAcTime = AttributionInfo.carAttributions[i].maxAcTime < maxCarAtt.maxAcTime ? AttributionInfo.carAttributions[i].maxAcTime : maxCarAtt.maxAcTime;
            maxCarAtt.maxAtkDamage = AttributionInfo.carAttributions[i].maxAtkDamage > maxCarAtt.maxAtkDamage ? AttributionInfo.carAttributions[i].maxAtkDamage : maxCarAtt.maxAtkDamage;
            maxCarAtt.maxHP = AttributionInfo.carAttributions[i].maxHP > maxCarAtt.maxHP ? AttributionInfo.carAttributions[i].maxHP : maxCarAtt.maxHP;
            maxCarAtt.maxSpeed = AttributionInfo.carAttributions[i].maxSpeed > maxCarAtt.maxSpeed ? AttributionInfo.carAttributions[i].maxSpeed : maxCarAtt.maxSpeed;
        }
        return maxCarAtt;
    }
}
