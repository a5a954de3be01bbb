/*
 * Holds the game's loaded config tables as static lists that other code reads directly. Each set
 * method replaces its list reference with the caller's list, so later edits to that list are seen
 * here as well. Nothing checks these lists for null, so the setters must run before readers such
 * as GameData and CarInfo use them. The two print methods throw if their list was never set.
 */
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// 车辆、武器等属性信息
/// </summary>
public static class AttributionInfo
{
    public static Vector2[] carForces = { new Vector2(10, 20), new Vector2(8, 20), new Vector2(10, 20) };

    public static List<CarAttribution> carAttributions;
    /// <summary>
    /// CarInfo reads this as one flat list, indexed by the car's start row plus the level. Rows
    /// must therefore be grouped by car and ordered by level, with the same number of rows for
    /// every car.
    /// </summary>
    public static List<CarUpgradeAttribution> carUpgradeAttrs;

    public static List<WeaponAttribution> weaponAttributions;
    public static List<WeaponUpGradeInfo> weaponUpGradeInfos;
    public static List<EscapeModelData> escapeModelDatas;
    public static List<AICarData> AICarDatas;

    public static List<AchievementData> achivementData;

    // 初始化时使用
    public static void setCarAttribution(List<CarAttribution> attribution)
    {
        // Stores the reference as given and makes no copy. A null argument clears the table.
        carAttributions = attribution;
    }

    public static void setCarUpgradeAttribution(List<CarUpgradeAttribution> attribution)
    {
        carUpgradeAttrs = attribution;
    }

    public static void setWeaponAttributions(List<WeaponAttribution> attribution)
    {
        weaponAttributions = attribution;
    }

    public static void setWeaponUpGradeInfos(List<WeaponUpGradeInfo> attribution)
    {
        weaponUpGradeInfos = attribution;
    }

    public static void setEscapeModelDatas(List<EscapeModelData> escapeModelData)
    {
        escapeModelDatas = escapeModelData;
    }

    public static void setAICarDatas(List<AICarData> aiCardatas)
    {
        AICarDatas = aiCardatas;
    }

    public static void setAchievementData(List<AchievementData> data)
    {
        achivementData = data;
    }

    public static void printCarAttribution()
    {
        // Logs one line per car, with id, level and type separated by spaces.
        for (int i = 0; i < carAttributions.Count; i++)
        {
            UnityEngine.Debug.Log(carAttributions[i].carId + " " + carAttributions[i].carLevel + " " + carAttributions[i].carType);
        }
    }

    public static void printCarUpgradeCarAttrs()
    {
        // Logs only the body part for each row; the other three parts are not shown.
        for (int i = 0; i < carUpgradeAttrs.Count; i++)
        {
            UnityEngine.Debug.Log(carUpgradeAttrs[i].carId + " " + carUpgradeAttrs[i].level + " "+ carUpgradeAttrs[i].carBodyUpgrade);
        }
    }
}
