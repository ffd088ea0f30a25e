/*
 * Holds fixed string names for item counts, car entries and player values. The car fields' values
 * drop the Car_ prefix, and every other value equals its field name.
 */
using UnityEngine;

public class DataName
{
    #region 道具
    public static string SprintCount = "SprintCount";
    public static string ShieldCount = "ShieldCount";
    public static string MagnetCount = "MagnetCount";
    #endregion

    #region 车辆
    public static string Car_QJStar = "QJStar";

    public static string Car_JDSearch = "JDSearch";

    public static string Car_YGStar = "YGStar";
    #endregion

    #region 玩家
    public static string CarId = "CarId";
    public static string BestDistance = "BestDistance";
    public static string OilCardCount = "OilCardCount";
    #endregion
}
