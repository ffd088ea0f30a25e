/*
 * Holds the HUD's buttons, texts, fill bars and panels, wired up by whoever builds the scene, and
 * writes game values into them on request. Awake makes the object the static instance and
 * OnDestroy clears it, so other scripts reach the HUD through GameUI.instance while it lives.
 * Start, on the first frame after Awake, calls AudioManager's LevelStart and RandomPlay and
 * AIManager's StartUp, so AudioManager.instance and AIManager.instance must be set by then.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class GameUI : MonoBehaviour
{
    public static GameUI instance = null;

    //按钮 0冲刺 1护盾 2磁铁 3子弹
    public Button[] buttons;
    //道具数量
    public Text[] itemCounts;
    //道具进度
    public Image[] itemFills;
    //血条
    public Image hpBar;
    //精力值
    public Text energyText;
    //行进距离
    public Text distanceText;

    //暂停界面
    public GameObject pausePanel;
    //复活界面
    public GameObject revivalPanel;
    //复活倒计时
    public Text revivalTimeText;
    //油卡复活按钮
    public GameObject oilCardRevival;
    //结算界面
    public GameObject gameOverPanel;
    public Text gameOverDistance;
    public Text gameOverBestDistance;
    public Text gameOverOilCount;

    private void Awake()
    {
        instance = this;
    }

    private void OnDestroy()
    {
        instance = null;
    }

    void Start()
    {
        //开局音效
        AudioManager.instance.LevelStart();
        //播放关卡音乐
        AudioManager.instance.RandomPlay();
        //开局的设置逻辑
        AIManager.instance.StartUp();
    }

    public void AddListener(int index, UnityAction action)
    {
        // Indexes follow the buttons order: 0 sprint, 1 shield, 2 magnet, 3 shoot.
        buttons[index].onClick.AddListener(action);
    }

    public void SetItemCount(int index, int count)
    {
        itemCounts[index].text = count.ToString();
    }

    public void SetFillValue(int index, float value)
    {
        itemFills[index].fillAmount = value;
    }

    public void SetHpBar(float value)
    {
        hpBar.fillAmount = value;
    }

    public void SetEnergy(float energy)
    {
        // At most one decimal, a trailing zero dropped: 12.34 shows 12.3, 5.0 shows 5.
        energyText.text = energy.ToString("0.#");
    }

    public void SetDistance(float distance)
    {
        // Whole units only: 12.6 shows 13.
        distanceText.text = distance.ToString("0");
    }

    public void SetPausePanel(bool isShow)
    {
        pausePanel.SetActive(isShow);
    }

    public void SetRevivalPanel(bool isShow)
    {
        revivalPanel.SetActive(isShow);
    }

    public void SetGameOverPanel(bool isShow)
    {
        gameOverPanel.SetActive(isShow);
    }

    public void SetRevivalTime(string time)
    {
        revivalTimeText.text = time;
    }

    /// <summary>
    /// 油卡够100张才显示油卡复活
    /// </summary>
    public void CheckRevivalOilCard()
    {
        // 99 cards hide the button, 100 show it.
        oilCardRevival.SetActive(PlayerData.instance.OilCardCount >= 100);
    }

    public void SetGameOverDistance(float distance)
    {
        gameOverDistance.text = distance.ToString("0");
    }

    public void SetGameOverBestDistance(float distance)
    {
        gameOverBestDistance.text = distance.ToString("0");
    }

    public void SetGameOverOilCount(int count)
    {
        gameOverOilCount.text = count.ToString();
    }
}
