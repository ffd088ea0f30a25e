/*
 * Keeps one audio object across scene loads: the first instance survives through
 * DontDestroyOnLoad, and later copies destroy themselves in Awake. Music runs on musicSource,
 * either the looping lobby clip or a random level track. Effects play as one-shots on soundSource
 * from fixed slots of the sounds array.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// 单例模式
    /// </summary>
    public static AudioManager instance = null;

    /// <summary>
    /// 背景音乐剪辑
    /// </summary>
    public AudioSource musicSource;
    public AudioSource soundSource;
    public AudioClip bgClip;
    /// <summary>
    /// 游戏局内音乐
    /// </summary>
    public AudioClip[] LevelMusics;
    /// <summary>
    /// 当前播放的音乐
    /// -1表示不播放
    /// </summary>
    private int curMusic = -1;

    public AudioClip[] sounds;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            DestroyImmediate(gameObject);
        }
    }

    public void SwitchMusic(bool isOn)
    {
        musicSource.mute = !isOn;
    }

    public void SwitchSound(bool isOn)
    {
        soundSource.mute = !isOn;
    }

    public void InitMusicSource()
    {
        musicSource.clip = bgClip;
        musicSource.loop = true;
        musicSource.Play();
    }

    public void SleepMusicSource()
    {
        musicSource.loop = false;
        musicSource.Stop();
    }

    public void pauseMusic()
    {
        musicSource.Pause();
    }
    public void ResumeMusic()
    {
        musicSource.Play();
    }

    public void RandomPlay()
    {
        if (curMusic == -1)
        {
            //如果当前没有播放音乐
            curMusic = Random.Range(0, LevelMusics.Length);
        }
        else
        {
            int rdm = Random.Range(0, LevelMusics.Length);
            //防止高概率随机到同一首音乐
            while (curMusic == rdm && LevelMusics.Length > 1)
            {
                rdm = Random.Range(0, LevelMusics.Length);
            }
            curMusic = rdm;
        }
        //赋值,修改播放剪辑
        musicSource.clip = LevelMusics[curMusic];
        //开始播放
        musicSource.Play();
    }

    public float GetCurrentMusicProgress()
    {
        // Returns the fraction of the current clip already played, from 0 to 1; for example, 30 s
        // into a 120 s clip gives 0.25. AIManager stops spawning when this is near 0.
        return musicSource.time / musicSource.clip.length;
    }

    public void OpenSprint()
    {
        // The slots used are 0 level start, 1 click, 2 shoot, 3 sprint, 4 shield, 5 magnet, 6
        // obstacle hit and 7 car hit, so the array needs at least eight clips.
        soundSource.PlayOneShot(sounds[3]);
    }

    public void OpenShield()
    {
        soundSource.PlayOneShot(sounds[4]);
    }

    public void OpenMagnet()
    {
        soundSource.PlayOneShot(sounds[5]);
    }

    public void Click()
    {
        soundSource.PlayOneShot(sounds[1]);
    }

    public void Shoot()
    {
        soundSource.PlayOneShot(sounds[2]);
    }

    public void LevelStart()
    {
        soundSource.PlayOneShot(sounds[0]);
    }

    //撞到障碍物
    public void DashObstacle()
    {
        soundSource.PlayOneShot(sounds[6]);
    }

    //撞到其他车辆
    public void DashCar()
    {
        soundSource.PlayOneShot(sounds[7]);
    }
}
