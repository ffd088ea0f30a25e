/*
 * Spawns AI cars ahead of the player at the level's rate while the game is Playing. Each car is
 * parented under this object and handed the player's Transform as its target. Spawning switches
 * off while the background music's progress is at or near zero and back on otherwise. ClearAI
 * removes every spawned car.
 */
using UnityEngine;

public class AIManager : MonoBehaviour
{
    //AI的预制体
    public GameObject AIPrefab;
    //创建时间
    private float createTime;
    //是否生成Ai
    public bool isCreate;
    //当前关卡的等级信息
    private LevelInfo levelInfo;
    //管理AI的单例脚本
    public static AIManager instance = null;
    //玩家的空间坐标
    private Transform playerTr;

    private void Awake()
    {
        instance = this;
    }

    private void OnDestroy()
    {
        instance = null;
    }

    private void Start()
    {
        playerTr = GameObject.FindWithTag("Player").transform;
        isCreate = true;
        //根据LevelInfo中的等级数据,调整AI创建的速度
        levelInfo = LevelManager.instance.GetLevelInfo();
    }

    /// <summary>
    /// GameUI调动开局的设置逻辑
    /// </summary>
    public void StartUp()
    {
        Invoke("StartCreate", 20);
    }

    /// <summary>
    /// 在一定的时间之后
    /// </summary>
    private void StartCreate()
    {
        levelInfo = LevelManager.instance.GetLevelInfo();
    }

    void Update()
    {
        //只有游戏处于正常运行的时候,AI才会被触发
        if (GameGlobal.gameState != GameState.Playing) return;

        //是否允许生成
        if (isCreate)
        {
            createTime += Time.deltaTime;
            if (createTime >= levelInfo.createAIRate)
            {
                //创建AI
                Vector3 createPos = playerTr.position + playerTr.forward * 40;
                if (createPos.x > 0)
                {
                    createPos.x = 0.8f;
                }
                else if (createPos.x < 0)
                {
                    createPos.x = -0.8f;
                }
                else createPos.x = 0;
                createPos.y = 0;
                GameObject g = Instantiate(AIPrefab, createPos, Quaternion.identity, transform);
                g.GetComponent<AIController>().target = playerTr;

                createTime = 0;
            }
        }
        // Progress reads 0 when the clip has not started or has been stopped, as well as at the
        // very start of playback.
        if (AudioManager.instance.GetCurrentMusicProgress() <= 0.0001f)
        {
            //如果背景音乐播放完毕,那么直接停止AI生成
            createTime = 0;
            isCreate = false;
        }
        else
        {
            isCreate = true;
        }
    }

    /// <summary>
    /// 清理AI
    /// </summary>
    public void ClearAI()
    {
        createTime = 0;
        //将AI车辆全部删除
        for (int i = 0; i < this.transform.childCount; i++)
        {
            // Destroy takes effect at the end of the frame, so childCount stays fixed during the
            // loop and every child is reached.
            Destroy(this.transform.GetChild(i).gameObject);
        }
    }
}
