// The start: plays the Game scene from typed commands, one a line (see README.md).
using System;
using System.IO;
using UnityEngine;

const string prefs = "playerprefs.txt";
bool newSave = !File.Exists(prefs);
PlayerPrefs.Open(prefs);
if (newSave)
{
    // a new save gets three of each item, so that the items can be tried
    PlayerData.instance.SprintTimes = PlayerData.instance.ShieldTimes = PlayerData.instance.MagnetTimes = 3;
}
GameScene.Start();
Console.WriteLine(GameScene.Run("wait 0"));
string line;
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
{
    Console.WriteLine(GameScene.Run(line));
}
