/*
 * Calls the scene's scripts directly (AudioManager, ADManager, BtnSound, the colour changers,
 * Set60Fps) and checks their effects through Play.log, Host.objects, mesh colours, Time and saved
 * PlayerData. Most tests build only the objects they need after Play.Reset and let Host.Run pass
 * frames; Play.New is used where the whole Game scene must be running.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// jobs 11 to 16: the scripts on their own, and saved data
public class ScriptTests
{
    [Fact]
    public void AudioManagerPlaysItsMusicAndSoundSlots()
    {
        Play.New();
        AudioManager audio = AudioManager.instance;
        AudioSource music = audio.musicSource;
        Play.log.Clear();
        // With sound switched off this Click logs nothing, which is why the expected list starts
        // at sprint.
        audio.SwitchSound(false);
        audio.Click();
        audio.SwitchSound(true);
        audio.OpenSprint();
        audio.OpenShield();
        audio.OpenMagnet();
        audio.Click();
        audio.Shoot();
        audio.LevelStart();
        audio.DashObstacle();
        audio.DashCar();
        Assert.Equal(new[] { "sprint", "shield", "magnet", "click", "shoot", "start", "obstacle", "car" }.Select(s => "sound: " + s), Play.log);

        // InitMusicSource plays bgClip looped; SleepMusicSource stops it and clears the loop.
        audio.InitMusicSource();
        Assert.True(music.clip == audio.bgClip && music.loop && music.isPlaying);
        audio.SleepMusicSource();
        Assert.False(music.loop || music.isPlaying);
        Play.log.Clear();
        audio.SwitchMusic(false);
        audio.RandomPlay();
        Assert.DoesNotContain(Play.log, l => l.StartsWith("music"));
        audio.SwitchMusic(true);
        GameScene.Run("wait 1");
        // Paused music keeps its time across a second of frames, and progress is that time divided
        // by the clip length.
        audio.pauseMusic();
        float time = music.time;
        GameScene.Run("wait 1");
        audio.ResumeMusic();
        Assert.Equal(time, music.time);
        Assert.Equal(time / music.clip.length, audio.GetCurrentMusicProgress());
        // Across 20 picks RandomPlay never repeats the clip that just played.
        for (int i = 0; i < 20; i++)
        {
            AudioClip last = music.clip;
            audio.RandomPlay();
            Assert.NotSame(last, music.clip);
        }
        // with a single level track, each pick plays it again
        audio.LevelMusics = new[] { music.clip };
        // With one track, two picks must finish within a second, and the assert fails if they
        // don't.
        Assert.True(System.Threading.Tasks.Task.Run(() => { audio.RandomPlay(); audio.RandomPlay(); }).Wait(1000));

        // the first track of a start can be any of them
        HashSet<string> first = new HashSet<string>();
        // Thirty fresh starts must include track1 at least once.
        for (int i = 0; i < 30; i++)
        {
            Play.New();
            first.Add(AudioManager.instance.musicSource.clip.name);
        }
        Assert.Contains("track1", first);
    }

    [Fact]
    public void ADManagerForwardsToTheSDK()
    {
        Play.Reset();
        // Only the manager with IsAutoManageBanner shows a banner on the first frame and logs its
        // closing when destroyed.
        new GameObject("auto").AddComponent<ADManager>().IsAutoManageBanner = true;
        ADManager ads = new GameObject("ads").AddComponent<ADManager>();
        Host.Run(0);
        Assert.Equal(new[] { "ad: banner" }, Play.log);
        UnityEngine.Object.Destroy(Play.Find("auto"));
        UnityEngine.Object.Destroy(ads.gameObject);
        Host.Run(0);
        // Each call logs exactly one line, in call order.
        ads.ShowNative();
        ads.ShowNativeHall();
        ads.ShowVideoStatic();
        ads.ShowInsert();
        ads.OnPressBack();
        Assert.Equal(new[] { "ad: banner", "ad: banner closed", "ad: native", "ad: native hall", "ad: video", "ad: insert", "ad: back pressed" }, Play.log);
    }

    [Fact]
    public void EveryButtonClicksAndBtnSoundLeavesOtherObjects()
    {
        Play.New();
        // Opening all three panels brings their buttons into Host.objects, and each button click
        // must log one click sound.
        GameUI.instance.SetPausePanel(true);
        GameUI.instance.SetRevivalPanel(true);
        GameUI.instance.SetGameOverPanel(true);
        Host.Run(0);
        Button[] buttons = Host.objects.Select(g => g.GetComponent<Button>()).Where(b => b).ToArray();
        Play.log.Clear();
        foreach (Button b in buttons)
        {
            b.onClick.Invoke();
        }
        Assert.Equal(buttons.Length, Play.log.Count(l => l == "sound: click"));
        // A BtnSound on an object with no Button is gone after one frame.
        BtnSound lone = new GameObject("lone").AddComponent<BtnSound>();
        Host.Run(0);
        Assert.False(lone);
    }

    [Fact]
    public void ColourChangersTintByTimeAndPlace()
    {
        Play.Reset();
        Vector3[] vertices = { Vector3.zero, Vector3.right, Vector3.up };
        GameObject whole = new GameObject("whole");
        whole.transform.position = new Vector3(3, 0, 0);
        // The whole mesh, at x 3, gets one colour for every vertex, each channel the absolute sine
        // of time at its own rate plus 1.
        Mesh one = whole.AddComponent<MeshFilter>().mesh = new Mesh { vertices = vertices };
        whole.AddComponent<ColorChanger>();
        Mesh each = new GameObject("each").AddComponent<MeshFilter>().mesh = new Mesh { vertices = vertices };
        // The vertex mesh starts with an empty colour array and is filled with one colour per
        // vertex: |sin t| for vertex 0, |sin(t + 1)| for vertices 1 and 2.
        each.colors = new Color[0];
        Play.Find("each").AddComponent<ColorChangerVertex>();
        Host.Run(1);
        float t = Time.timeSinceLevelLoad;
        Assert.All(one.colors, c => Assert.Equal(one.colors[0], c));
        Assert.Equal(Math.Abs(Math.Sin(t + 1)), one.colors[0].r, 4);
        Assert.Equal(Math.Abs(Math.Sin(t * 0.45f + 1)), one.colors[0].g, 4);
        Assert.Equal(Math.Abs(Math.Sin(t * 1.2f + 1)), one.colors[0].b, 4);
        Assert.Equal(Math.Abs(Math.Sin(t)), each.colors[0].r, 4);
        Assert.Equal(Math.Abs(Math.Sin(t + 1)), each.colors[1].r, 4);
        Assert.Equal(each.colors[1], each.colors[2]);
    }

    [Fact]
    public void Set60FpsSetsTheFrameRateThatPlayRunsAt()
    {
        Play.Reset();
        new GameObject("fps").AddComponent<Set60Fps>();
        Host.Run(0);
        Assert.Equal(60, Application.targetFrameRate);
        // Once the rate is set, each frame that Host.Run passes advances time by 1/60 s.
        Host.Run(1);
        Assert.Equal(1 / 60f, Time.deltaTime);
    }

    [Fact]
    public void SavedDataLastsToTheNextStart()
    {
        string file = Path.GetTempFileName();
        PlayerPrefs.Open(file);
        PlayerData.instance.SprintTimes = 2;
        PlayerData.instance.CarId = 2;
        PlayerData.instance.BestDistance = 12.5f;
        // Opening the same file again loads what was saved, as a new start would; the file is
        // deleted before the asserts so a failure leaves no file behind.
        PlayerPrefs.Open(file);
        GameScene.Start();
        GameScene.Run("wait 0");
        File.Delete(file);
        Assert.Equal(2, PlayerData.instance.SprintTimes);
        Assert.Equal(12.5f, PlayerData.instance.BestDistance);
        Assert.Equal("2", Play.Text("sprintCount"));
        Assert.Equal(2, Play.Car.carId);
    }
}
