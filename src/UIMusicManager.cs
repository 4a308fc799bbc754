/*
 * Plays a randomly chosen background clip on this object's AudioSource and switches the
 * UIPlaySound components in gameSounds. Awake picks and loads the clip, Start plays it, and the A
 * and S keys replay or stop it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GameLogic;

public class UIMusicManager : MonoBehaviour
{
    public static UIMusicManager Instance { get; private set; }
    private static string[] UIBgMusic = new string[] { "bg_music_01", "bg_music_02"};
    public const string UIMusicPath = "Audio/UIMusic/";
    /// <summary>
    /// Static, so shared across instances and scenes; null entries are skipped whenever it is
    /// walked.
    /// </summary>
    public static List<UIPlaySound> gameSounds = new List<UIPlaySound> ();
    private AudioSource bgAudioSource;

    void Awake()
    {
        Instance = this;
        bgAudioSource = gameObject.GetComponent<AudioSource>();
        SetRandomUIBgMusic();
    }
    void Start ()
    {
        PlayUIBgMusic();
    }
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.A))
        {
            PlayUIBgMusic();
        }
        if (Input.GetKeyDown(KeyCode.S))
        {
            StopBgMusic();
        }
    }
    public void PlayUIBgMusic()
    {
        if (bgAudioSource != null)
        {
            bgAudioSource.Play();
        }
    }
    //随机设置背景音乐
    public void SetRandomUIBgMusic()
    {
        if (bgAudioSource!=null)
        {
            // Random.Range with int arguments excludes the maximum, so the index is 0 or 1; for
            // example, 1 gives Audio/UIMusic/bg_music_02.
            string music = UIBgMusic[UnityEngine.Random.Range(0, UIBgMusic.Length)];
            string bgMusicPath = UIMusicPath + music;
            bgAudioSource.clip = null;
            // Resources.Load gives null for a missing path, and the as cast gives null for a
            // non-clip asset, leaving no clip to play.
            bgAudioSource.clip = Resources.Load(bgMusicPath) as AudioClip;
        }
        else
        {
            Debug.LogError("UI背景音乐资源不存在！");
        }
        
    }
    public void StopBgMusic()
    {
        if (bgAudioSource != null)
        {
            bgAudioSource.Stop();
        }
    }
    public void SetGameSoundState(bool state)
    {
        // The global flag is stored even when the list is empty.
        GameGlobal.GameSoundState = state;
        foreach (UIPlaySound audioSource in gameSounds)
        {
            if (audioSource != null)
            {
                audioSource.enabled = state;
            }
        }
    }
    private void SetGameSoundPower(float power)
    {
        foreach (UIPlaySound audioSource in gameSounds)
        {
            if (audioSource != null)
            {
                audioSource.volume = power;
            }
        }
    }
}
