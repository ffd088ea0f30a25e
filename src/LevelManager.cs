/*
 * Publishes the level's LevelInfo through a static instance set in Awake; GetLevelInfo hands out
 * that same object, not a copy.
 */
using UnityEngine;

/// <summary>
/// 关卡的等级信息
/// </summary>
[System.Serializable]
public class LevelInfo
{
    //生成AI的间隔时间
    public float createAIRate = 10;
}

public class LevelManager : MonoBehaviour
{
    public static LevelManager instance = null;
    //当前关卡的等级信息
    public LevelInfo levelInfo;

    private void Awake()
    {
        instance = this;
    }

    public LevelInfo GetLevelInfo()
    {
        return levelInfo;
    }
}
