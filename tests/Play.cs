using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// the game and the stand-in share static state, so the tests run one at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// starts and reads the game as the example joins it
static class Play
{
    public static List<string> log = new List<string>();

    public static void Reset()
    {
        Host.Reset();
        log.Clear();
        Host.print = log.Add;
    }

    // a new start, with a save of its own kept in memory
    public static void New(int carId = 0, int items = 0, int oilCards = 0)
    {
        Reset();
        PlayerPrefs.Open(null);
        PlayerData.instance.CarId = carId;
        PlayerData.instance.SprintTimes = PlayerData.instance.ShieldTimes = PlayerData.instance.MagnetTimes = items;
        PlayerData.instance.OilCardCount = oilCards;
        GameScene.Start();
        GameScene.Run("wait 0");
    }

    // four obstacles in the left lane use up car 0's hp
    public static void Die()
    {
        GameScene.Run("left");
        GameScene.Run("wait 8");
    }

    public static CarController Car => GameObject.FindWithTag("Player").GetComponent<CarController>();
    public static GameState State => GameGlobal.gameState;
    public static GameObject Find(string name) => Host.objects.First(g => g.name == name);
    public static bool Shown(string name) => Find(name).activeInHierarchy;
    public static string Text(string name) => Find(name).GetComponent<Text>().text;
    public static float Fill(string name) => Find(name).GetComponent<Image>().fillAmount;
}
