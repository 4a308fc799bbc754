using System;
using System.Collections;
using System.IO;
using AlvadexTool;
using UnityEngine;

/// <summary>
/// The battle's music and the sound volumes: loads the current song's clip, plays, pauses and resumes it,
/// and gives its playback time, the clock that the battle follows.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance { get; private set; }

    private AudioSource backGroundMusic;

    private float effectVolume = 1f;

    private float musicTime;

    private bool musicPlaying;

    private bool musicPaused;

    void Awake()
    {
        Instance = this;
        backGroundMusic = gameObject.GetComponent<AudioSource>();
        if (backGroundMusic == null)
        {
            backGroundMusic = gameObject.AddComponent<AudioSource>();
        }
        backGroundMusic.playOnAwake = false;
    }

    public float GetBgmVolume()
    {
        return backGroundMusic.volume;
    }

    public void SetBgmVolume(float volume)
    {
        backGroundMusic.volume = Mathf.Clamp01(volume);
    }

    public void SetEffectVolume(float volume)
    {
        effectVolume = Mathf.Clamp01(volume);
    }

    public void PauseBackGroundMusic()
    {
        musicPaused = true;
        backGroundMusic.Pause();
    }

    public void ResumeBackGroundMusic()
    {
        musicPaused = false;
        backGroundMusic.UnPause();
    }

    public void SetBackGroundMusicTimeScale(float scale)
    {
        backGroundMusic.pitch = scale;
    }

    /// <summary>
    /// Starts the current clip and the music clock from 0.
    /// </summary>
    public void PlayBackGroundMusic()
    {
        musicTime = 0f;
        musicPlaying = true;
        musicPaused = false;
        backGroundMusic.Play();
    }

    public void StopBackGroundMusic()
    {
        musicPlaying = false;
        backGroundMusic.Stop();
    }

    /// <summary>
    /// Seconds of music played since PlayBackGroundMusic: the clock runs in game time at the
    /// music's pitch while the music is not paused, on past the end of a short clip.
    /// </summary>
    public float GetBackGroundMusicTime()
    {
        return musicTime;
    }

    void Update()
    {
        if (!musicPlaying || musicPaused)
        {
            return;
        }
        musicTime += Time.deltaTime * backGroundMusic.pitch;
    }

    public float GetCurrentMusicLength()
    {
        return backGroundMusic.clip == null ? 0f : backGroundMusic.clip.length;
    }

    /// <summary>
    /// Loads the clip of the stage's song: the stage's level row names the song, and the song's download
    /// record names its file in the data folder (a song that came with the game has none: a silent
    /// clip under its music name); then hands the file name on.
    /// </summary>
    public void LoadCurSongClip(int stageId, Action<string> callback)
    {
        StartCoroutine(LoadClip(stageId, callback));
    }

    IEnumerator LoadClip(int stageId, Action<string> callback)
    {
        int levelId = (int)ConfigPool.Instance.GetConfigValue("stage", stageId.ToString(), "levelId");
        int soundId = SongManager.Instance.GetSongUserInfo(levelId).soundId;
        string songName = SongDownloadManager.Instance.GetDownloadRecord(soundId);
        if (songName == null)
        {
            songName = SongManager.Instance.GetSongInfo(soundId).musicName;
        }
        string file = Util.GetDataPath() + songName;
        if (File.Exists(file))
        {
            WWW www = new WWW("file://" + file);
            yield return www;
            backGroundMusic.clip = www.GetAudioClip(false, false, AudioType.OGGVORBIS);
            Debug.Log("AudioManager>> stage " + stageId + ", level " + levelId + ": song file " + file + " loaded");
        }
        else
        {
            backGroundMusic.clip = AudioClip.CreateSilent(songName, AudioClip.DefaultLength);
            Debug.Log("AudioManager>> stage " + stageId + ", level " + levelId + ": no song file " + file);
        }
        backGroundMusic.clip.name = songName;
        if (callback != null)
        {
            callback(songName);
        }
    }
}
