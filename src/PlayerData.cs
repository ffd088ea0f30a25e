/*
 * Keeps the run's distance and revival count as plain fields and maps each other value onto a
 * PlayerPrefs key named in DataName, read and written on every access with nothing cached, so a
 * key never set reads as 0.
 */
using UnityEngine;

/// <summary>
/// 玩家数据,用PlayerPrefs保存在DataName的键下
/// </summary>
public class PlayerData
{
    /// <summary>
    /// The shared instance, made before the class is first used.
    /// </summary>
    public static PlayerData instance = new PlayerData();

    //本局的行驶距离
    public float Distance;
    //本局剩余的复活次数
    public int revivalTimes;

    //冲刺次数
    public int SprintTimes
    {
        get { return PlayerPrefs.GetInt(DataName.SprintCount); }
        set { PlayerPrefs.SetInt(DataName.SprintCount, value); }
    }

    //护盾次数
    public int ShieldTimes
    {
        get { return PlayerPrefs.GetInt(DataName.ShieldCount); }
        set { PlayerPrefs.SetInt(DataName.ShieldCount, value); }
    }

    //磁铁次数
    public int MagnetTimes
    {
        get { return PlayerPrefs.GetInt(DataName.MagnetCount); }
        set { PlayerPrefs.SetInt(DataName.MagnetCount, value); }
    }

    //选中的车辆
    public int CarId
    {
        get { return PlayerPrefs.GetInt(DataName.CarId); }
        set { PlayerPrefs.SetInt(DataName.CarId, value); }
    }

    //最远距离
    public float BestDistance
    {
        get { return PlayerPrefs.GetFloat(DataName.BestDistance); }
        set { PlayerPrefs.SetFloat(DataName.BestDistance, value); }
    }

    //油卡数量
    public int OilCardCount
    {
        get { return PlayerPrefs.GetInt(DataName.OilCardCount); }
        set { PlayerPrefs.SetInt(DataName.OilCardCount, value); }
    }
}
