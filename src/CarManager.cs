/*
 * Runs one game scene. Start hides every car, stops the lobby music, sets the state to Playing and
 * resets revivals to 2; GameStart then activates the chosen car and hands it to the camera after a
 * second. The manager moves GameGlobal.gameState between Playing, Pause and GameOver for pausing,
 * revival and results. A revival clears the AI cars, resets the car and leaves the game paused.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class CarManager : MonoBehaviour
{
    private CarController carController;
    public GameObject[] cars;
    public CamFollow camFollow;
    // 生成位置的空间坐标
    public Transform startPoint;
    public static CarManager instance = null;

    private void Awake()
    {
        instance = this;
    }

    void Start()
    {
        foreach (GameObject g in cars)
        {
            g.SetActive(false);
        }
        AudioManager.instance.SleepMusicSource();
        GameGlobal.gameState = GameState.Playing;
        PlayerData.instance.revivalTimes = 2;
        StartCoroutine(GameStart());
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            GamePause();
        }
    }

    private void OnDestroy()
    {
        instance = null;
    }

    /// <summary>
    /// 游戏开始
    /// </summary>
    IEnumerator GameStart()
    {
        int carId = PlayerData.instance.CarId;
        // PlayerData.CarId indexes cars directly, so the array order must match the car ids.
        GameObject car = cars[carId];
        car.SetActive(true);
        car.transform.position = startPoint.position;
        carController = car.GetComponent<CarController>();
        // The camera holds still for one second before it starts following the car at startPoint.
        yield return new WaitForSeconds(1);
        //摄像机开始追踪
        camFollow.target = car.transform;
    }

    /// <summary>
    /// 游戏暂停
    /// </summary>
    public void GamePause()
    {
        // Only a running game pauses, so the revival and result screens stay.
        if (GameGlobal.gameState != GameState.Playing) return;
        GameGlobal.gameState = GameState.Pause;
        AudioManager.instance.pauseMusic();
        GameUI.instance.SetPausePanel(true);
        //游戏暂停界面弹出50%概率启动插屏
        if (Random.Range(0, 10) % 2 == 0)
        {
            SDK_Manager.instance.ShowInsert();
        }
    }

    /// <summary>
    /// 游戏恢复
    /// </summary>
    public void GameResume()
    {
        GameGlobal.gameState = GameState.Playing;
        AudioManager.instance.ResumeMusic();
        GameUI.instance.SetPausePanel(false);
    }

    /// <summary>
    /// 游戏重试
    /// </summary>
    public void GameRetry()
    {
        int index = SceneManager.GetActiveScene().buildIndex;
        SceneManager.LoadScene(index);
    }

    public void BackLobby()
    {
        //原生广告
        SDK_Manager.instance.ShowNative();
        SceneManager.LoadScene("Lobby");
    }

    /// <summary>
    /// 等待复活
    /// </summary>
    public void WaitRevival()
    {
        GameGlobal.gameState = GameState.GameOver;
        GameUI.instance.CheckRevivalOilCard();
        GameUI.instance.SetRevivalPanel(true);
        // Each revival spends one of the two allowed. With none left, the results screen replaces
        // the revival panel at once.
        if (PlayerData.instance.revivalTimes > 0)
        {
            StartCoroutine(WaitTime());
        }
        else
        {
            GameOver();
        }
    }

    IEnumerator WaitTime()
    {
        // Counts from 5 down to 0 over 5 s, then waits 0.5 s. A revival changes the state, so the
        // check below skips the results screen.
        int time = 5;
        GameUI.instance.SetRevivalTime(time.ToString());
        while (time > 0)
        {
            yield return new WaitForSeconds(1);
            time--;
            GameUI.instance.SetRevivalTime(time.ToString());
        }
        GameUI.instance.SetRevivalTime(time.ToString());
        yield return new WaitForSeconds(0.5f);
        if (GameGlobal.gameState != GameState.GameOver) yield break;
        //结算
        GameOver();
    }

    /// <summary>
    /// 游戏结束
    /// </summary>
    public void GameOver()
    {
        //原生广告
        SDK_Manager.instance.ShowNative();
        GameUI.instance.SetRevivalPanel(false);
        GameUI.instance.SetGameOverPanel(true);
        GameUI.instance.SetGameOverDistance(PlayerData.instance.Distance);
        GameUI.instance.SetGameOverBestDistance(PlayerData.instance.BestDistance);
        // One oil card is given per started 5 units; for example, distance 123 gives ceil(24.6) =
        // 25 cards, added to the saved total.
        int oilCount = Mathf.CeilToInt(PlayerData.instance.Distance / 5f);
        PlayerData.instance.OilCardCount += oilCount;
        GameUI.instance.SetGameOverOilCount(oilCount);
    }

    /// <summary>
    /// 用油卡复活
    /// </summary>
    public void GameRevivalByOil()
    {
        // A revival by oil costs 100 cards. With fewer, nothing happens and the countdown keeps
        // running.
        if (PlayerData.instance.OilCardCount < 100)
        {
            return;
        }
        PlayerData.instance.OilCardCount -= 100;

        Revival();
    }

    /// <summary>
    /// 免费复活
    /// </summary>
    public void GameRevivalFree()
    {
        //静态视频
        SDK_Manager.instance.ShowVideoStatic();
        Revival();
    }

    //复活
    private void Revival()
    {
        PlayerData.instance.revivalTimes--;
        AIManager.instance.ClearAI();
        carController.Revival();
        GameUI.instance.SetRevivalPanel(false);
        // The state is set to Playing first because GamePause returns early otherwise. The player
        // then continues from the pause panel.
        GameGlobal.gameState = GameState.Playing;
        GamePause();
    }
}
