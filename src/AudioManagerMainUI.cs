/*
 * Main-screen background music is played through the AudioSource found on the scene object "UI
 * Root/Camera", reached through a lazily created singleton. SetUIbackGroundMusic loads a clip from
 * Resources into that source, and PlayBackGroundMusic starts it, so the clip must be set before
 * playing.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
//声音播放
public struct AudioWithClips
{
    public string name;  //声音播放实体名字   如：fxAudio

    public AudioSource source;//声音播放实体

    public ArrayList clips;//片段列表

    public AudioWithClips(string name, AudioSource source, ArrayList clips)
    {
        this.name = name;
        this.source = source;
        this.clips = clips;
    }
}

//资源
public struct ClipWithName
{
    public string name;//资源名字
    public AudioClip clips;//资源实体
    public ClipWithName(string name, AudioClip clips)
    {
        this.name = name;
        this.clips = clips;
    }
}
//声音管理器
public class AudioManagerMainUI
{
    private static AudioManagerMainUI instance = null;

    public static AudioManagerMainUI Instance
    {
        get  {
            if (instance == null)   {
                // The constructor calls ReloadAllResource, so the first read of Instance already
                // needs the camera object in the scene.
                instance = new AudioManagerMainUI();
            }
            return instance;
        }
    }
    AudioSource backGroundMusic;
    public const string UI_MUSIC_PATH = "Audio/UIMusic/";
    public AudioManagerMainUI()
    {
        ReloadAllResource();
    }
    /// <summary>
    /// 声音管理器初始化
    /// </summary>
    public void ReloadAllResource()
    {
		// The path must match the scene hierarchy exactly, or there is no object to take the
		// component from.
		backGroundMusic = GameObject.Find("UI Root/Camera").GetComponent<AudioSource>();
    }
	public bool IsBackGroundMusicPlaying()
	{
		// A missing source or an empty clip both count as not playing.
		if (backGroundMusic == null || backGroundMusic.clip == null) {
			return false;
		}
		return backGroundMusic.isPlaying;
	}
    /// <summary>
    /// 设置背景音乐
    /// </summary>
    public void SetUIbackGroundMusic(string fileName)
    {
        Debug.Log("设置主界面背景音乐");
        if (backGroundMusic == null)
        {
            ReloadAllResource();
        }
        // For example, "Main" becomes "Audio/UIMusic/Main", a path inside a Resources folder with
        // no file extension.
        string filepath = UI_MUSIC_PATH + fileName;
        backGroundMusic.clip = null;
        // Resources.Load returns null for an unknown path, which leaves the source without a clip.
        backGroundMusic.clip = (AudioClip)Resources.Load(filepath);
    }
	
	public void PlayBackGroundMusic()
	{
		backGroundMusic.Play();
		// Reading the clip length needs the clip set by SetUIbackGroundMusic first.
		Debug.Log("main ui play background music " + backGroundMusic.clip.length);
	}
}
