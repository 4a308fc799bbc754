/*
 * Holds the player's song, level and score data in memory and syncs it with Bmob tables for the
 * logged-in user. Awake sends five default unlock records and registers the bundled songs. Start
 * then runs a chain of delayed cloud loads (shared level highs, player level records, weekly
 * highs, unlocks), each callback starting the next, and ends with a download-flag check and
 * ReadStageInfo. Update tells LoginManager the data is ready once three load flags are set.
 * InitUserSong merges config tables with the loaded server data, UpdateSongUser pushes round
 * results out to weekly and shared highs, and StartGame maps a level to its stage row and enters
 * it.
 */
using System.Collections;
using System.Collections.Generic;
using cn.bmob.io;
using System;
using UnityEngine;
/// <summary>
/// 内容资源数据管理
/// </summary>
public class SongManager : MonoBehaviour {

    public static bool isGoto = false;
    public static DifficultyType difficultyType;
    public static int chapterSongId ;
    /// <summary>
    /// OnLoadSongComplete reads this static, not the id passed to StartGame, to find the stage row,
    /// so it must hold the chosen level before a song load finishes.
    /// </summary>
    public static int levelId ;
    public static SoundModeType modeType = SoundModeType.None;
    public static int ModeChapterId =  1;
    /// <summary>
    /// 查询歌曲回掉
    /// </summary>
    /// <param name="info"></param>
    public delegate void QueryUpdateSongComplete(SongInfo info);
    /// <summary>
    /// 查询关卡回掉
    /// </summary>
    /// <param name="info"></param>
    public delegate void QueryUpdateSongUserComplete(SongUserInfo info);

    /// <summary>
    /// Receives a SongBaseInfo after a shared-high lookup or write: UpdateSongBaseInfoCloud passes
    /// the cached entry after an update, or the caller's own info when the write is skipped or a
    /// new row is created.
    /// </summary>
    public delegate void QueryUpdateSongBaseComplete(SongBaseInfo info);

    /// <summary>
    /// 查询玩家纪录回掉
    /// </summary>
    public delegate void QuerySongUserComplete();
    /// <summary>
    /// 查询歌曲信息回掉
    /// </summary>
    public delegate void QuerySongUnlockComplete(List<SongModel> list);

    public delegate void QueryAllSongComplete(List<SongBaseModel> list);

    public delegate void QueryUpdateScoreComplete(int score);

    /// <summary>
    /// Parameterless completion callback used by most cloud reads and writes here; several of them
    /// also call it on failure, so it signals that the call finished, not that it succeeded.
    /// </summary>
    public delegate void QueryUpdateComplete();

    /// <summary>
    /// Assigned in Awake; if more than one SongManager wakes, the last one wins.
    /// </summary>
    public static SongManager Instance{get;private set;}

    /// <summary>
    /// The level record most recently passed to UpdateSongUserInfoCloud; OnGetSongBaseComplete
    /// later compares its score with the shared weekly high, so it must be set before that handler
    /// runs.
    /// </summary>
    private SongUserInfo curSongUserForUpdate;

    /// <summary>
    /// currentStageMode and currentChangeId are stored by StartGame and handed to the stage
    /// component in OnLoadSongComplete once the clip has loaded.
    /// </summary>
    private FormulaBase.StageMode currentStageMode;
    /// <summary>
    /// Stars newly earned this round, set by UpdateSongUserByCloud and read inside
    /// UpdateSongUserInfoCloud's response handler to add to the user's star total in Free mode; a
    /// later call overwrites it before an earlier response reads it.
    /// </summary>
    private int curRoundStarNum;
    private int currentChangeId = -1;

    //歌名列表
    public Dictionary<int, SongInfo> songInfoDict = new Dictionary<int, SongInfo>();
    //关卡列表
    public Dictionary<int, SongUserInfo> songUserInfoDict = new Dictionary<int, SongUserInfo>();
    //关卡临时列表
    public Dictionary<int, SongUserInfo> TemporaryUseDit = new Dictionary<int, SongUserInfo>();

    //通用关卡信息
    public Dictionary<int, SongBaseInfo> songBaseInfoDict = new Dictionary<int, SongBaseInfo>();

    //服务器备份 Id,SongUserInfo
    public Dictionary<int, SongUserInfo> songUserInfoServerDict = new Dictionary<int, SongUserInfo>();
    //服务器备份 id,SongInfo
    public Dictionary<int, SongInfo> songInfoServerDict = new Dictionary<int, SongInfo>();

    //玩家本周最高纪录
    public Dictionary<int, UserWeekHighScoreInfo> userWeekHighScoreDict = new Dictionary<int, UserWeekHighScoreInfo>();

    /// <summary>
    /// Set once Update sees all three load flags below; nothing here clears it again.
    /// </summary>
    public bool isFirstInit;
    /// <summary>
    /// Load flags set by GetAllSongBaseInfoByCloud, GetAllSongUserInfoByCloud and the unlock loads;
    /// Update consumes them together and resets all three.
    /// </summary>
    bool isSongBaseInit;
    bool isSongUserInit;
    bool isSongUnlockInit;
   /// <summary>
   /// Becomes true when InitLastDefualtComplete has counted a finished write for every entry in
   /// defaultSongs.
   /// </summary>
   public bool isDefaultInitOk = false;
    void Awake()
    {
        // Instance is assigned before the admin check, so other code can reach this component in
        // admin mode too.
        Instance = this;
        if (LoginManager.Instance.isAdminMode)
        {
            return;
        }
        // StartCoroutine runs InitDefaultSong up to its first yield right away, so the first
        // default song is sent before InitLocalSong runs; the remaining four follow 0.3 s apart.
        StartCoroutine(InitDefaultSong());
        InitLocalSong();
    }
	// Use this for initialization
	void Start () {
        // In admin mode no cloud data is loaded and song data is reported ready at once.
        if (LoginManager.Instance.isAdminMode)
        {
            LoginManager.Instance.isSongInited = true;
            return;
        }
        InitSongData();
	}
	
	// Update is called once per frame
	void Update () {

        // Fires when the base, user and unlock loads have all reported; the weekly-high load sets
        // no flag and is not waited on. isSongUserInit is set only by GetAllSongUserInfoByCloud,
        // which only the startup chain calls, so after the reset this block runs once per chain
        // run even if the base or unlock loads are repeated later.
        if (isSongBaseInit && isSongUserInit && isSongUnlockInit)
        {
            isFirstInit = true;
            LoginManager.Instance.isSongInited = true;
            isSongBaseInit = false;
            isSongUserInit = false;
            isSongUnlockInit = false;
        }
	}

    /// <summary>
    /// 新内容数据管理逻辑
    /// </summary>
    private void InitSongData()
    {
        Debug.Log("InitSongData>>>> ");
        // Each step of the chain waits briefly, starts one cloud query and passes the next step as
        // its callback, so the queries run strictly one after another: base highs, user records,
        // weekly highs, unlocks, then OnUpdateSongDowned.
        StartCoroutine(OnGetSongBase());
    }

    IEnumerator OnGetSongBase()
    {
        // If GetAllSongBaseInfoByCloud returns early because LoginManager is missing, its callback
        // is never called and the chain stops here.
        yield return new WaitForSeconds(0.5f);
        GetAllSongBaseInfoByCloud(OnGetAllSongBaseCallback);
    }

    void OnGetAllSongBaseCallback()
    {
        // Called after both success and failure of the base load, so a cloud error still moves on
        // to the user records.
        StartCoroutine(OnGetAllUserSong());
    }

    IEnumerator OnGetAllUserSong()
    {
        yield return new WaitForSeconds(0.5f);
        GetAllSongUserInfoByCloud(OnGetAllSongUserCallback);
    }

    void OnGetAllSongUserCallback()
    {
        // GetAllUserWeekHighScoreByCloud returns without calling back when LoginManager is
        // missing, which would end the chain before the unlock load.
        StartCoroutine(OnGetAllWeekHigh());
    }

    IEnumerator OnGetAllWeekHigh()
    {
        yield return new WaitForSeconds(0.5f);
        GetAllUserWeekHighScoreByCloud(OnGetWeekHighCallback);
    }

    void OnGetWeekHighCallback()
    {
        // Runs after success or failure of the weekly-high load, so the unlock load always follows
        // a completed query.
        StartCoroutine(OnGetSongUnlock());
    }

    IEnumerator OnGetSongUnlock()
    {
        yield return new WaitForSeconds(0.3f);
        Debug.Log("OnGetSongUnlock>>>> 获取未解锁歌曲！！！！");
       
        // OnGetSongCloudComplete is also the callback of UpdateAllSongUnlock, so a later unlock
        // refresh repeats the download check and ReadStageInfo.
        GetSongUnlockInfoByCloud(OnGetSongCloudComplete);
    }

    void OnGetSongCloudComplete()
    {
        // A coroutine is used so the download corrections can pause between cloud writes.
        StartCoroutine(OnUpdateSongDowned());
    }


    /// <summary>
    /// Reconciles server download flags with files on the device: a non-bundled song the server
    /// marks as downloaded but the device lacks is flagged false both in songInfoServerDict and on
    /// the server. Only property values change during the loop, not the dictionary's keys, so the
    /// enumeration is not disturbed. ReadStageInfo runs once the loop ends.
    /// </summary>
    IEnumerator OnUpdateSongDowned()
    {
        foreach (var song in songInfoServerDict)
        {
            SongInfo info = song.Value;
            // Bundled ids (the keys of localSongDict) are skipped, and nothing is checked when no
            // SongDownloadManager exists.
            if (!IsLocalSong(info.soundId) && SongDownloadManager.Instance)
            {

                if (info.isDownLoad)
                {
                    bool isDownloaded = SongDownloadManager.Instance.IsSongDownloaded(info.soundId);
                    // When isApplyForGDJ is set and applyTypeForGDJ is anything other than
                    // Account_3, the device check is bypassed and the song counts as downloaded.
                    if (LoginManager.Instance.isApplyForGDJ && LoginManager.Instance.applyTypeForGDJ != LoginManager.ApplyType.Account_3)
                    {
                        isDownloaded = true;
                    }
                    if (!isDownloaded)
                    {
                        Debug.Log("后端标志了已下载，但实际未下载，更新标志>>" + info.soundId);
                        song.Value.isDownLoad = false;
                        UpdateSongDownloadStateCloud(info.soundId, false);
                        // The 0.3 s pause follows only a correction write, so consecutive writes
                        // are spaced out while songs needing no change add no delay.
                        yield return new WaitForSeconds(0.3f);
                    }
                }
                else
                {
                    Debug.Log("歌曲未下载>>" + info.soundId);
                }
            }
        }
        ReadStageInfo();
    }

    /// <summary>
    /// Builds the in-memory song and level tables from config rows merged with the server
    /// dictionaries loaded at startup, so it reflects only what that chain has loaded when it is
    /// called. Entries go through the add-if-absent helpers, so a second call leaves existing
    /// entries as they were instead of refreshing them.
    /// </summary>
    public void InitUserSong()
    {
        if (ConfigPool.Instance.GetCount("DownSongs_Base") > 0)
        {
            int totalSongCount = ConfigPool.Instance.GetCount("DownSongs_Base");

            // Config rows are addressed by their 1-based index converted to a string.
            for (int i = 1; i <= totalSongCount; i++)
            {
                SongInfo info1 = new SongInfo();
                info1.soundId = (int)ConfigPool.Instance.GetConfigValue("DownSongs_Base", i.ToString(), "SoundID");
                info1.musicName = ConfigPool.Instance.GetConfigValue("DownSongs_Base", i.ToString(), "MusicName").ToString();
                info1.songName = ConfigPool.Instance.GetConfigValue("DownSongs_Base", i.ToString(), "Name").ToString();
                info1.stars = (int)ConfigPool.Instance.GetConfigValue("DownSongs_Base", i.ToString(), "Stars");
                info1.needDiamond = (int)ConfigPool.Instance.GetConfigValue("DownSongs_Base", i.ToString(), "NeedDiamond");
                info1.getDiamond = (int)ConfigPool.Instance.GetConfigValue("DownSongs_Base", i.ToString(), "GetDiamond");
                info1.imageId = ConfigPool.Instance.GetConfigValue("DownSongs_Base", i.ToString(), "ImageName").ToString();
                // isLock is true when the config row has zero stars or the player has a server
                // unlock record; a row with Stars 3 and no record gets false.
                if ((int)ConfigPool.Instance.GetConfigValue("DownSongs_Base", i.ToString(), "Stars") == 0 || GetSongUnlockInfoServer(info1.soundId) != null)
                {
                    info1.isLock = true;
                }
                else
                {
                    info1.isLock = false;
                }
                // Download and award flags come from the server unlock record; without one both
                // are false.
                if (GetSongUnlockInfoServer(info1.soundId)!=null)
                {
                    info1.isDownLoad = GetSongUnlockInfoServer(info1.soundId).isDownLoad;
                    info1.isAward = GetSongUnlockInfoServer(info1.soundId).isAward;
                }
                else
                {
                    info1.isDownLoad = false;
                    info1.isAward = false;
                }
                
                AddSongInfo(info1);
            }
        }
        // The FreemodeHard_Base loop sits inside this block, so hard levels are read only when
        // FreemodeEasy_Base has at least one row.
        if (ConfigPool.Instance.GetCount("FreemodeEasy_Base") > 0)
        {
            int totalSongCount = ConfigPool.Instance.GetCount("FreemodeEasy_Base");

            for (int i = 1; i <= totalSongCount; i++)
            {
                SongUserInfo info1 = new SongUserInfo();

                info1.id = (int)ConfigPool.Instance.GetConfigValue("FreemodeEasy_Base", i.ToString(), "ID");
                info1.mode = "FreemodeEasy_Base";
                info1.hard = (int)ConfigPool.Instance.GetConfigValue("FreemodeEasy_Base", i.ToString(), "Hard");
               // Leaderboard fields take the shared weekly high score, its holder's nickname and
               // the worship count from songBaseInfoDict; a level with no shared record gets 0, an
               // empty name and 0.
               SongBaseInfo baseInfo = GetSongBaseInfo(info1.id);
               if (baseInfo != null)
               {
                   info1.highScores = baseInfo.weekhighScore;
                   info1.highName = baseInfo.weekhighUserNick;
                   info1.worship = baseInfo.worship;
               }
               else
               {
                   info1.highScores = 0;
                   info1.highName = string.Empty;
                   info1.worship = 0;
               }

               // The player's own best and stars come from the server record when one exists;
               // otherwise the config's UserRecord value is used with all three stars off.
               if (GetSongUserInfoServer(info1.id) != null)
               {
                   info1.userRecord = GetSongUserInfoServer(info1.id).userRecord;
                   info1.levelStar1 = GetSongUserInfoServer(info1.id).levelStar1;
                   info1.levelStar2 = GetSongUserInfoServer(info1.id).levelStar2;
                   info1.levelStar3 = GetSongUserInfoServer(info1.id).levelStar3;
               }
               else
               {
                   info1.userRecord = (int)ConfigPool.Instance.GetConfigValue("FreemodeEasy_Base", i.ToString(), "UserRecord"); ;
                   info1.levelStar1 = false;
                   info1.levelStar2 = false;
                   info1.levelStar3 = false;
               }
                info1.energy = (int)ConfigPool.Instance.GetConfigValue("FreemodeEasy_Base", i.ToString(), "Energy");
                info1.condition1 = (int)ConfigPool.Instance.GetConfigValue("FreemodeEasy_Base", i.ToString(), "Condition1");
                info1.value1 = (int)ConfigPool.Instance.GetConfigValue("FreemodeEasy_Base", i.ToString(), "Value1");
                info1.condition2 = (int)ConfigPool.Instance.GetConfigValue("FreemodeEasy_Base", i.ToString(), "Condition2");
                info1.value2 = (int)ConfigPool.Instance.GetConfigValue("FreemodeEasy_Base", i.ToString(), "Value2");
                info1.condition3 = (int)ConfigPool.Instance.GetConfigValue("FreemodeEasy_Base", i.ToString(), "Condition3");
                info1.value3 = (int)ConfigPool.Instance.GetConfigValue("FreemodeEasy_Base", i.ToString(), "Value3");
                info1.imgID = ConfigPool.Instance.GetConfigValue("FreemodeEasy_Base", i.ToString(), "ImgID").ToString();

                info1.section = (int)ConfigPool.Instance.GetConfigValue("FreemodeEasy_Base", i.ToString(), "Section");
                info1.num = (int)ConfigPool.Instance.GetConfigValue("FreemodeEasy_Base", i.ToString(), "Serial");
                info1.soundId = (int)ConfigPool.Instance.GetConfigValue("FreemodeEasy_Base", i.ToString(), "SoundNumber");
                info1.bpm = (int)ConfigPool.Instance.GetConfigValue("FreemodeEasy_Base", i.ToString(), "BPM");
                info1.dropItem1 = (int)ConfigPool.Instance.GetConfigValue("FreemodeEasy_Base", i.ToString(), "DropItem1");
                info1.dropItem2 = (int)ConfigPool.Instance.GetConfigValue("FreemodeEasy_Base", i.ToString(), "DropItem2");

                // Keyed by the config ID, so a repeated ID keeps the first row read.
                AddSongUserInfo(info1);
            }

            // Same mapping as the easy loop, reading FreemodeHard_Base; here GetCount is evaluated
            // again on every iteration.
            for (int i = 1; i <= ConfigPool.Instance.GetCount("FreemodeHard_Base"); i++)
            {
                SongUserInfo info1 = new SongUserInfo();

                info1.id = (int)ConfigPool.Instance.GetConfigValue("FreemodeHard_Base", i.ToString(), "ID");
                info1.mode = "FreemodeHard_Base";
                info1.hard = (int)ConfigPool.Instance.GetConfigValue("FreemodeHard_Base", i.ToString(), "Hard");
                SongBaseInfo baseInfo = GetSongBaseInfo(info1.id);
                if (baseInfo != null)
                {
                    info1.highScores = baseInfo.weekhighScore;
                    info1.highName = baseInfo.weekhighUserNick;
                    info1.worship = baseInfo.worship;
                }
                else
                {
                    info1.highScores = 0;
                    info1.highName = string.Empty;
                    info1.worship = 0;
                }

                if (GetSongUserInfoServer(info1.id) != null)
                {
                    info1.userRecord = GetSongUserInfoServer(info1.id).userRecord;
                    info1.levelStar1 = GetSongUserInfoServer(info1.id).levelStar1;
                    info1.levelStar2 = GetSongUserInfoServer(info1.id).levelStar2;
                    info1.levelStar3 = GetSongUserInfoServer(info1.id).levelStar3;
                }
                else
                {
                    info1.userRecord = (int)ConfigPool.Instance.GetConfigValue("FreemodeHard_Base", i.ToString(), "UserRecord"); ;
                    info1.levelStar1 = false;
                    info1.levelStar2 = false;
                    info1.levelStar3 = false;
                }
                info1.energy = (int)ConfigPool.Instance.GetConfigValue("FreemodeHard_Base", i.ToString(), "Energy");
                info1.condition1 = (int)ConfigPool.Instance.GetConfigValue("FreemodeHard_Base", i.ToString(), "Condition1");
                info1.value1 = (int)ConfigPool.Instance.GetConfigValue("FreemodeHard_Base", i.ToString(), "Value1");
                info1.condition2 = (int)ConfigPool.Instance.GetConfigValue("FreemodeHard_Base", i.ToString(), "Condition2");
                info1.value2 = (int)ConfigPool.Instance.GetConfigValue("FreemodeHard_Base", i.ToString(), "Value2");
                info1.condition3 = (int)ConfigPool.Instance.GetConfigValue("FreemodeHard_Base", i.ToString(), "Condition3");
                info1.value3 = (int)ConfigPool.Instance.GetConfigValue("FreemodeHard_Base", i.ToString(), "Value3");


                info1.imgID = ConfigPool.Instance.GetConfigValue("FreemodeHard_Base", i.ToString(), "ImgID").ToString();

                info1.section = (int)ConfigPool.Instance.GetConfigValue("FreemodeHard_Base", i.ToString(), "Section");
                info1.num = (int)ConfigPool.Instance.GetConfigValue("FreemodeHard_Base", i.ToString(), "Serial");
                info1.soundId = (int)ConfigPool.Instance.GetConfigValue("FreemodeHard_Base", i.ToString(), "SoundNumber");
                info1.bpm = (int)ConfigPool.Instance.GetConfigValue("FreemodeHard_Base", i.ToString(), "BPM");
                info1.dropItem1 = (int)ConfigPool.Instance.GetConfigValue("FreemodeHard_Base", i.ToString(), "DropItem1");
                info1.dropItem2 = (int)ConfigPool.Instance.GetConfigValue("FreemodeHard_Base", i.ToString(), "DropItem2");

                AddSongUserInfo(info1);
            }
            
           
            Debug.Log("挑战模式未开放，敬请期待！");
            Debug.Log("对战模式未开放，敬请期待！");

        }
    }

    /// <summary>
    /// 本地歌曲
    /// </summary>
    Dictionary<int, string> localSongDict = new Dictionary<int, string>();
    /// <summary>
    /// Filled by InitDefaultSong; its Count is the total InitLastDefualtComplete waits for.
    /// </summary>
    List<SongInfo> defaultSongs = new List<SongInfo>();
    /// <summary>
    /// Maps a level id to the 1-based stage config row, as a string, where that id first appears;
    /// filled by ReadStageInfo and read by StartGame and OnLoadSongComplete.
    /// </summary>
    Dictionary<int, string> myLevleSongDic = new Dictionary<int, string>();

    /// <summary>
    /// Registers the songs that ship with the app, keyed by the same ids as the five default unlock
    /// records. Dictionary.Add throws on a repeated key, so this must run only once, which Awake
    /// does.
    /// </summary>
    public void InitLocalSong()
    {
        localSongDict.Add(1,"y_song_016");
        localSongDict.Add(2,"y_song_028");
        localSongDict.Add(9,"y_song_008");
        localSongDict.Add(17,"y_song_030");
        localSongDict.Add(25,"y_song_026");
    }

    /// <summary>
    /// Used by OnUpdateSongDowned to skip songs that never need downloading.
    /// </summary>
    public bool IsLocalSong(int id)
    {
        return localSongDict.ContainsKey(id);
    }
    /// <summary>
    /// Counts completions reported to InitLastDefualtComplete; it is never reset.
    /// </summary>
    int initDefaultCount;

    /// <summary>
    /// 歌曲信息
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public SongInfo GetSongInfo(int id)
    {
        // Null when no song has this soundId; TryGetValue does not throw for a missing key.
        SongInfo info = null;
        songInfoDict.TryGetValue(id,out info);
        return info;
    }

    /// <summary>
    /// Add-if-absent: an entry already stored under the same soundId is kept and the new one
    /// ignored, so replacing an entry needs RemoveSongInfo first.
    /// </summary>
    public void AddSongInfo(SongInfo songInfo)
    {
        SongInfo song = null;
        songInfoDict.TryGetValue(songInfo.soundId, out song);
        if (song == null)
        {
            songInfoDict.Add(songInfo.soundId,songInfo);
        }
    }

    //待用
    public void RemoveSongInfo(int id)
    {
        SongInfo song = null;
        songInfoDict.TryGetValue(id, out song);
        if (song != null)
        {
            songInfoDict.Remove(id);
        }
    }

    /// <summary>
    /// Level entries built by InitUserSong, keyed by config ID; null when absent.
    /// </summary>
    public SongUserInfo GetSongUserInfo(int id)
    {
        SongUserInfo info = null;
        songUserInfoDict.TryGetValue(id,out info);
        return info;
    }

    /// <summary>
    /// Same add-if-absent rule, keyed by level id; UpdateSongUserInfoCloud patches fields of the
    /// stored object rather than replacing it.
    /// </summary>
    public void AddSongUserInfo(SongUserInfo songInfo)
    {
        SongUserInfo song = null;
        songUserInfoDict.TryGetValue(songInfo.id, out song);
        if (song == null)
        {
            songUserInfoDict.Add(songInfo.id, songInfo);
        }
    }


    //待用
    public void RemoveSongUserSong(int id)
    {
        SongUserInfo song = null;
        songUserInfoDict.TryGetValue(id, out song);
        if (song != null)
        {
            songUserInfoDict.Remove(id);
        }
    }
    void AddUserWeekHighScore(UserWeekHighScoreInfo info)
    {
        if (!userWeekHighScoreDict.ContainsValue(info))
        {
            userWeekHighScoreDict.Add(info.id,info);
        }
    }

    void RemoveUserWeekHighScore(int id)
    {
        if (!userWeekHighScoreDict.ContainsKey(id))
        {
            userWeekHighScoreDict.Remove(id);
        }
    }

    /// <summary>
    /// Null when the player has no weekly record for this level; GetWeekHighScoreById turns that
    /// into 0.
    /// </summary>
    UserWeekHighScoreInfo GetUserWeekHighScoreById(int id)
    {
        UserWeekHighScoreInfo info = null;
        userWeekHighScoreDict.TryGetValue(id,out info);
        return info;
    }
    /// <summary>
    /// 通用关卡数据
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public SongBaseInfo GetSongBaseInfo(int id)
    {
        SongBaseInfo info = null;
        songBaseInfoDict.TryGetValue(id, out info);
        return info;
    }

    /// <summary>
    /// Add-if-absent; GetSongBaseInfoByCloud removes the old entry first so a fetched record
    /// replaces the cached one.
    /// </summary>
    public void AddSongBaseInfo(SongBaseInfo songInfo)
    {
        SongBaseInfo song = null;
        songBaseInfoDict.TryGetValue(songInfo.id, out song);
        if (song == null)
        {
            songBaseInfoDict.Add(songInfo.id, songInfo);
        }
    }

    /// <summary>
    /// Removes only after confirming the id is present, leaving the dictionary unchanged for
    /// unknown ids.
    /// </summary>
    public void RemoveSongBaseInfo(int id)
    {
        SongBaseInfo song = null;
        songBaseInfoDict.TryGetValue(id, out song);
        if (song != null)
        {
            songBaseInfoDict.Remove(id);
        }
    }

    /// <summary>
    /// 查询关卡信息
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public SongUserInfo GetSongUserInfoServer(int id)
    {
        // Reads the player's records as last loaded from or written to the cloud, as opposed to
        // songUserInfoDict, which InitUserSong builds from config.
        SongUserInfo info = null;
        songUserInfoServerDict.TryGetValue(id, out info);
        return info;
    }

    /// <summary>
    /// Add-if-absent keyed by level id; later result writes patch the stored object's fields
    /// instead of adding a new one.
    /// </summary>
    public void AddSongUserInfoServer(SongUserInfo songInfo)
    {
        SongUserInfo song = null;
        songUserInfoServerDict.TryGetValue(songInfo.id, out song);
        if (song == null)
        {
            songUserInfoServerDict.Add(songInfo.id, songInfo);
            Debug.Log("AddSongUserInfoServer>>" + songInfo.id);
        }
    }

    public void RemoveSongUserInfoServer(int id)
    {
        SongUserInfo song = null;
        songUserInfoServerDict.TryGetValue(id, out song);
        if (song != null)
        {
            songUserInfoServerDict.Remove(id);
        }
    }

    /// <summary>
    /// 查询歌曲信息
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public SongInfo GetSongUnlockInfoServer(int id)
    {
        // Keyed by soundId; holds the player's rows from the SongUnlockInfo table.
        SongInfo info = null;
        songInfoServerDict.TryGetValue(id, out info);
        return info;
    }

    /// <summary>
    /// Add-if-absent keyed by soundId, so a record fetched or written later is only added when none
    /// is cached yet.
    /// </summary>
    public void AddSongUnlockInfoServer(SongInfo songInfo)
    {
        SongInfo song = null;
        songInfoServerDict.TryGetValue(songInfo.soundId, out song);
        if (song == null)
        {
            songInfoServerDict.Add(songInfo.soundId, songInfo);
        }
    }

    public void RemoveSongUnlockInfoServer(int id)
    {
        SongInfo song = null;
        songInfoServerDict.TryGetValue(id, out song);
        if (song != null)
        {
            songInfoServerDict.Remove(id);
        }
    }
    ///bmob API
    void GetAllSongBaseInfoByCloud(QueryUpdateComplete callback = null)
    {
        // Loads every SongBaseInfo row and rebuilds songBaseInfoDict from scratch. The callback
        // runs on both success and failure, which keeps the startup chain moving.
        Debug.Log("GetAllSongBaseInfoByCloud>>>> ");
        if (!LoginManager.Instance)
        {
            Debug.LogError("LoginManager is null");
            return;
        }
        string deviceId = SystemInfo.deviceUniqueIdentifier;
        Debug.Log("GetSongInfoByCloud>>" + deviceId);
        BmobQuery query = new BmobQuery();

        // The requested count comes back in resp.count and is used only for logging.
        query.Count();

        //执行查询方法
        LoginManager.Instance.Bmob.Find<SongBaseModel>("SongBaseInfo", query, (resp, exception) =>
        {
            // Set before the error check, so a failed query still counts as loaded for Update.
            isSongBaseInit = true;
            if (exception != null)
            {
                print("查询失败, 失败原因为： " + exception.Message);
                //查询失败
                if (callback != null)
                {
                    callback();
                }
                return;
            }
            List<SongBaseModel> ls = resp.results;
            //ls可以用来拿到全部的数据
            BmobInt count = resp.count;

            print("GetAllSongBaseInfoByCloud>>对象个数为： " + count.Get());
            // The cache is cleared only after a successful response, so a failed refresh keeps the
            // previous entries.
            songBaseInfoDict.Clear();
            foreach (SongBaseModel info in ls)
            {
                SongBaseInfo sInfo = SongBaseInfo.GetInfoByModel(info);
                if (sInfo!=null)
                {
                    AddSongBaseInfo(sInfo);
                }
            }
            if (callback != null)
            {
                callback();
            }
        });
    }



    /// <summary>
    /// 查询指定id列表分数排行
    /// </summary>
    /// <param name="callback"></param>
    void GetSongBaseInfoByCloud(SongBaseInfo info, QueryUpdateSongBaseComplete callback = null)
    {

        // Fetches one shared level record by id and replaces the cached copy. If the server has no
        // row, the given info goes to UpdateSongBaseInfoCloud, which creates one, with the same
        // callback passed along. A failed query or a missing LoginManager ends without calling
        // back.
        if (!LoginManager.Instance)
        {
            Debug.LogError("LoginManager is null");
            return;
        }
        string deviceId = SystemInfo.deviceUniqueIdentifier;
        Debug.Log("GetSongBaseInfoByCloud>>" + info.id);
        BmobQuery query = new BmobQuery();

        query.WhereEqualTo("id", info.id);

        //执行查询方法
        LoginManager.Instance.Bmob.Find<SongBaseModel>("SongBaseInfo", query, (resp, exception) =>
        {
            if (exception != null)
            {
                print("查询失败, 失败原因为： " + exception.Message);
                //查询失败
                return;
            }

            List<SongBaseModel> ls = resp.results;

            SongBaseModel model = null;
            //ls可以用来拿到全部的数据
            BmobInt count = resp.count;

            print("GetSongBaseInfoByCloud>>对象个数： " + ls.Count);

            // When several rows share the id, the last one returned is the one used.
            foreach (SongBaseModel addModel in ls)
            {
                print("GetSongBaseInfoByCloud>>对象： " + AlvadexTool.Util.JsonToString(addModel));
                model = addModel;
            }
            if (model != null)
            {
                SongBaseInfo info1 = SongBaseInfo.GetInfoByModel(model);
                // Remove then Add, because AddSongBaseInfo would otherwise keep the stale entry.
                RemoveSongBaseInfo(info1.id);
                AddSongBaseInfo(info1);
                if (callback != null)
                {
                    callback(info1);
                }
            }
            else
            {
                Debug.Log("没有找到这条记录");

                UpdateSongBaseInfoCloud(info, callback);

            }
        });
    }

    /// <summary>
    /// Runs on a freshly fetched shared record and compares it with the player's score in
    /// curSongUserForUpdate, so UpdateSongUserInfoCloud must have set that field first. Only a
    /// score above the shared weekly high triggers a write, and the all-time high is filled in only
    /// when it is beaten too. Example: weekly 800, all-time 1200, player 1000 gives weekhighScore
    /// 1000 with highScore left at its default, so UpdateSongBaseInfoCloud changes only the weekly
    /// fields.
    /// </summary>
    void OnGetSongBaseComplete(SongBaseInfo info)
    {
        Debug.Log("OnGetSongBaseComplete>>获取指定id关卡信息");
        if (curSongUserForUpdate.userRecord > info.weekhighScore)
        {
            Debug.Log("OnGetSongBaseComplete>>玩家破本周最高纪录:" + info.id + ",当前最高分:" + info.highScore + ",玩家：" + curSongUserForUpdate.userRecord);
            SongBaseInfo woodInfo = new SongBaseInfo();
            if (curSongUserForUpdate.userRecord > info.highScore)
            {
                woodInfo.highScore = curSongUserForUpdate.userRecord;
            }
            woodInfo.weekhighScore = curSongUserForUpdate.userRecord;
            woodInfo.highUser = LoginManager.Instance.userInfo.nickName;
            woodInfo.id = info.id;
            woodInfo.worship = info.worship;
            // OnUpdateSongBaseAfterGetComplete then copies the stored result into the level's
            // entry in songUserInfoDict.
            UpdateSongBaseInfoCloud(woodInfo, OnUpdateSongBaseAfterGetComplete);
            
        }
    }

    /// <summary>
    /// 更新关卡通用最高纪录，挑战胜利回掉
    /// </summary>
    /// <param name="callback"></param>
    public void UpdateSongBaseInfoCloud(SongBaseInfo info, QueryUpdateSongBaseComplete callback = null)
    {

        // Creates or updates the shared SongBaseInfo row for info.id in the logged-in user's name;
        // nothing happens without LoginManager or a user name. A weekly score below the server's
        // ends early with callback(info) and no write, while an equal score is still written.
        // Example: server weekly 900 and all-time 1500, info weekly 1000 and highScore 0 → the
        // weekly fields become this user and 1000, the all-time fields stay.
        if (!LoginManager.Instance)
        {
            return;
        }
        string uname = LoginManager.Instance.userInfo.userName;
        string nickName = LoginManager.Instance.userInfo.nickName;
        //歌曲是否已经存在
        if (!string.IsNullOrEmpty(uname))
        {
            SongBaseModel model = null;
            SongBaseModel updateMdel = new SongBaseModel();

            BmobQuery query = new BmobQuery();
            query.WhereEqualTo("id", info.id);

            LoginManager.Instance.Bmob.Find<SongBaseModel>("SongBaseInfo", query, (resp, exception) =>
            {
                if (exception != null)
                {
                    print("查询失败, 失败原因为： " + exception.Message);
                    return;
                }

                List<SongBaseModel> ls = resp.results;

                Debug.Log("OnUpdateSongBaseInfoCloud>>查到个数:" + ls.Count);

                // The last matching row is the one compared and updated.
                foreach (SongBaseModel addModel in ls)
                {
                    print("OnUpdateSongBaseInfoCloud>>返回对象：" + AlvadexTool.Util.JsonToString(addModel));
                    model = addModel;
                }
            if (model != null)
            {
                // Server values are Bmob wrapper types, converted to int through their string
                // form.
                int curHighScore = int.Parse(model.highScore.ToString());
                int curWeekHighScore = int.Parse(model.weekhighScore.ToString());

                if (info.weekhighScore < curWeekHighScore)
                {
                    if (callback != null)
                        {
                            callback(info);
                        }
                        return;
                    }
                    // The all-time holder and score are filled on updateMdel only for a new
                    // all-time best; the weekly holder and score are always filled.
                    if (info.highScore > curHighScore)
                    {
                        updateMdel.highUser = uname;
                        updateMdel.highUserNick = nickName;
                        updateMdel.highScore = info.highScore;
                    }
                    updateMdel.weekhighUser = uname;
                    updateMdel.weekhighUserNick = nickName;
                    updateMdel.weekhighScore = info.weekhighScore;

                    Debug.Log("id>>" + info.id + ",highscore>>" + info.highScore + "model.objectId>>" + model.objectId);
                    LoginManager.Instance.Bmob.Update("SongBaseInfo", model.objectId, updateMdel, (resp2, exception2) =>
                    {
                        //更新操作完成
                        if (exception2 != null)
                        {
                            print("保存失败1, 失败原因为： " + exception2.Message);
                            return;
                        }
                        // After a successful write the cached entry is patched by the same rules
                        // instead of being refetched; when this id has no cached entry, info
                        // itself is added.
                        SongBaseInfo info1 = GetSongBaseInfo(info.id);
                        SongBaseModel newModel = null;
                        if (info1 != null)
                        {
                            if (newModel != null)
                            {
                                SongBaseInfo newInfo = SongBaseInfo.GetInfoByModel(newModel);
                                RemoveSongBaseInfo(info1.id);
                                AddSongBaseInfo(newInfo);
                                Debug.Log("UpdateSongBaseInfoCloud 1>>weekhighScore:" + newInfo.weekhighScore);
                            }
                            else
                            {
                                if (info.highScore > curHighScore)
                                {
                                    info1.highUser = uname;
                                    info1.highUserNick = nickName;
                                    info1.highScore = info.highScore;
                                }
                                info1.weekhighUser = uname;
                                info1.weekhighUserNick = nickName;
                                info1.weekhighScore = info.weekhighScore;
                                Debug.Log("UpdateSongBaseInfoCloud 2>>weekhighScore:" + info.weekhighScore);
                            }
                            
                        }
                        else
                        {
                            if (newModel != null)
                            {
                                SongBaseInfo newInfo = SongBaseInfo.GetInfoByModel(newModel);
                                AddSongBaseInfo(newInfo);
                            }
                            else
                            {
                                AddSongBaseInfo(info);
                            }
                            
                        }

                        // Receives the cached entry for info.id after the patch or add above.
                        if (callback != null)
                        {
                            callback(GetSongBaseInfo(info.id));
                        }
                        UnityEngine.MonoBehaviour.print("保存成功1, @");
                    });
                }
                else
                {
                    // No row yet: both the all-time and weekly holders are this user, and worship
                    // starts at 0.
                    updateMdel.id = info.id;
                    updateMdel.songName = info.songName;
                    updateMdel.highScore = info.highScore;
                    updateMdel.highUserNick = nickName;
                    updateMdel.highUser = uname;
                    updateMdel.weekhighScore = info.weekhighScore;
                    updateMdel.weekhighUser = uname;
                    updateMdel.weekhighUserNick = nickName;
                    updateMdel.worship = 0;
                    LoginManager.Instance.Bmob.Create("SongBaseInfo", updateMdel, (resp2, exception2) =>
                    {
                        if (exception2 != null)
                        {
                            print("保存失败2, 失败原因为： " + exception2.Message);
                            return;
                        }
                        // info is cached only if no entry exists for this id yet.
                        AddSongBaseInfo(info);
                        print("UpdateSongBaseInfoCloud>>>保存成功2, @" + resp2.createdAt);
                        if (callback != null)
                        {
                            callback(info);
                        }
                    });
                }

            });

        }
        else
        {
            Debug.Log("username is null or empty!");
        }
    }

    /// <summary>
    /// Copies the shared weekly high score, its holder's nickname and the worship count into the
    /// level's entry in songUserInfoDict; logs an error and stops when the result or the level
    /// entry is missing.
    /// </summary>
    void OnUpdateSongBaseAfterGetComplete(SongBaseInfo info)
    {
        if (info == null)
        {
            Debug.LogError("查询完成后更新本地该关卡最高纪录>>> info null!");
            return;
        }
        SongUserInfo ui = GetSongUserInfo(info.id);
        if (ui == null)
        {
            Debug.LogError("查询完成后更新本地该关卡最高纪录>>> uInfo null!");
            return;
        }
        ui.highScores = info.weekhighScore;
        ui.highName = info.weekhighUserNick;
        ui.worship = info.worship;
    }


    /// <summary>
    /// Loads every SongUserInfo row for the current user name and rebuilds songUserInfoServerDict.
    /// The callback and isSongUserInit fire on success, and on failure only when a callback was
    /// supplied; the startup chain always supplies one.
    /// </summary>
    void GetAllSongUserInfoByCloud(QuerySongUserComplete callback = null)
    {
        if (!LoginManager.Instance)
        {
            Debug.LogError("LoginManager is null");
            if (callback != null)
            {
                callback();
            }
            return;
        }
        string uName = LoginManager.Instance.userInfo.userName;
        Debug.Log("GetSongUserInfoByCloud>>" + uName);
        BmobQuery query = new BmobQuery();
        query.WhereEqualTo("userName",uName);
        query.Count();
        //执行查询方法
        LoginManager.Instance.Bmob.Find<SongUserModel>("SongUserInfo", query, (resp, exception) =>
        {
            if (exception != null)
            {
                print("查询失败, 失败原因为： " + exception.Message);
                //查询失败
                if (callback != null)
                {
                    isSongUserInit = true;
                    callback();
                }
               
                return;
            }
            // The old cache is cleared only after a successful response.
            List<SongUserModel> ls = resp.results;
            //ls可以用来拿到全部的数据

            songUserInfoServerDict.Clear();
            foreach (SongUserModel songModel in ls)
            {
                SongUserInfo info = SongUserInfo.GetInfoByModel(songModel);
                if (info != null)
                {
                    AddSongUserInfoServer(info);
                }
            }
            isSongUserInit = true;
            if (callback != null)
            {
                callback();
            }
        });
    }

    void OnGetSongUserComplete()
    {
        Debug.Log("OnGetSongUserComplete>>");
    }



   /// <summary>
   /// 更新关卡最高纪录
   /// </summary>
   /// <param name="callback"></param>
    void UpdateSongUserInfoCloud(SongUserInfo info, QueryUpdateComplete callback = null)
    {

        // Pushes one level result for the current user: it stores info in curSongUserForUpdate,
        // then finds the user's SongUserInfo row for info.id. The response handler credits stars
        // and gold, decides from the cached server record whether a write is needed, updates or
        // creates the row, then updates the weekly high and, when beaten, the shared level high.
        // From UpdateSongUserByCloud's existing-record path, info carries only newly earned stars.
        if (!LoginManager.Instance)
        {
            return;
        }
        curSongUserForUpdate = info;
        string uname = LoginManager.Instance.userInfo.userName;
        //歌曲是否已经存在
        if (!string.IsNullOrEmpty(uname))
        {
            // userName is combined with an And sub-query on id.
            BmobQuery query = new BmobQuery();
            query.WhereEqualTo("userName", uname);
            List<BmobQuery> queryList = new List<BmobQuery>();
            BmobQuery subQuery = new BmobQuery();
            subQuery.WhereEqualTo("id", info.id);
            queryList.Add(subQuery);
            query.And(queryList.ToArray());

            SongUserModel model = null;
            SongUserModel updateMdel = new SongUserModel();
            LoginManager.Instance.Bmob.Find<SongUserModel>("SongUserInfo", query, (resp, exception) =>
            {
                // Gold and stage mode are read when the response arrives, so they reflect the
                // state at that moment.
                int curGold = GameKernel.Instance.GetWholeGold();
                FormulaBase.StageMode mode = FormulaBase.StageBattleComponent.Instance.stageMode;
                UserModel uModel = new UserModel();
                switch (mode)
                {
                    case FormulaBase.StageMode.Free:
                        {
                            // In Free mode the round's new stars and the kernel's whole gold are
                            // added to the user's stored totals: star 20, coin 300, two new stars
                            // and 50 gold gives star 22 and coin 350. This runs before the error
                            // check, so it is applied even when the lookup failed.
                            if (curRoundStarNum > 0 || curGold > 0)
                            {
                                uModel.star = LoginManager.Instance.userInfo.star + curRoundStarNum;
                                uModel.coin = LoginManager.Instance.userInfo.coin + curGold;
                            }
                        }
                        break;
                    default:
                        break;
                }

                if (uModel != null)
                {
                    LoginManager.Instance.userInfo.UpdateUserInfo(uModel, null);
                }

                // A write is needed when a star newly turns on or the record rises compared with
                // the cached server record, or when nothing is cached. Example: cached 800 with
                // star1; info 750 with star2 → needed because of star2; info 750 with only star1 →
                // not needed.
                bool isNeedUpdate = false;
                SongUserInfo songInfo = GetSongUserInfoServer(info.id);
                if (songInfo != null)
                {
                    if (!songInfo.levelStar1 && info.levelStar1 ||
                        !songInfo.levelStar2 && info.levelStar2 ||
                        !songInfo.levelStar3 && info.levelStar3 ||
                        songInfo.userRecord < info.userRecord)
                    {
                        isNeedUpdate = true;
                    }
                }
                else
                {
                    isNeedUpdate = true;
                }

                // When no write is needed the row is left alone, and only the weekly-high step
                // (SetUserWeekHighScore, which skips scores not above the cached weekly high) and
                // the shared-high step below run.
                if (isNeedUpdate)
                {
                    if (exception != null)
                    {
                        print("查询失败, 失败原因为： " + exception.Message);
                        // Returning here also skips the weekly and shared high-score steps below.
                        return;
                    }

                    List<SongUserModel> ls = resp.results;
                    foreach (SongUserModel addModel in ls)
                    {
                        model = addModel;
                    }
                    if (model != null)
                    {
                        // Server values are converted to int through their string form, and the
                        // stars are unwrapped with Get().
                        int curScore = int.Parse(model.userRecord.ToString());
                        bool Stars1 = model.levelStar1.Get();
                        bool Stars2 = model.levelStar2.Get();
                        bool Stars3 = model.levelStar3.Get();

                        Debug.Log("OnUpdateSongUserInfoCloud>>curRecord:" + curScore);
                        bool isUpToDate = false;
                        // The server row already has an equal or better score: a write still
                        // happens if a star is new on the server, otherwise the callback runs and
                        // the row stays as it is.
                        if (curScore >= info.userRecord)
                        {
                            if (info.levelStar1 && !Stars1 ||
                                info.levelStar2 && !Stars2 ||
                                info.levelStar3 && !Stars3)
                            {
                                //继续更新
                            }
                            else
                            {
                                if (callback != null)
                                {
                                    callback();
                                }
                                isUpToDate = true;
                            }
                        }

                        if (!isUpToDate)
                        {
                            // Only stars that are on and a higher score are placed on updateMdel.
                            if (info.levelStar1)
                            {
                                updateMdel.levelStar1 = info.levelStar1;
                            }
                            if (info.levelStar2)
                            {
                                updateMdel.levelStar2 = info.levelStar2;
                            }
                            if (info.levelStar3)
                            {
                                updateMdel.levelStar3 = info.levelStar3;
                            }
                            if (curScore < info.userRecord)
                            {
                                updateMdel.userRecord = info.userRecord;
                            }
                            Debug.Log("更新当前关卡记录:id>>" + model.id + ",score>>" + info.userRecord + "model.objectId>>" + model.objectId);
                            LoginManager.Instance.Bmob.Update("SongUserInfo", model.objectId, updateMdel, (resp2, exception2) =>
                            {
                                //更新操作完成
                                if (exception2 != null)
                                {
                                    print("保存失败1, 失败原因为： " + exception2.Message);
                                    return;
                                }
                                // On success the cached server record is merged with the result,
                                // built from the fetched row if it was not cached, and then copied
                                // into the songUserInfoDict entry.
                                SongUserInfo newInfo = GetSongUserInfoServer(info.id);
                                if (newInfo == null)
                                {
                                    newInfo = SongUserInfo.GetInfoByModel(model);
                                    AddSongUserInfoServer(newInfo);
                                }
                                // Merge rule: the higher score is kept and a star already on is
                                // never switched off.
                                if (newInfo.userRecord < info.userRecord)
                                {
                                    newInfo.userRecord = info.userRecord;
                                }
                                if (!newInfo.levelStar1)
                                {
                                    newInfo.levelStar1 = info.levelStar1;
                                }
                                if (!newInfo.levelStar2)
                                {
                                    newInfo.levelStar2 = info.levelStar2;
                                }
                                if (!newInfo.levelStar3)
                                {
                                    newInfo.levelStar3 = info.levelStar3;
                                }

                                SongUserInfo localSongUser = GetSongUserInfo(info.id);
                                if (localSongUser == null)
                                {
                                    Debug.LogError("UpdateSongUserInfoCloud>>> localSongUser null.");
                                }
                                else
                                {
                                    localSongUser.userRecord = newInfo.userRecord;
                                    localSongUser.levelStar1 = newInfo.levelStar1;
                                    localSongUser.levelStar2 = newInfo.levelStar2;
                                    localSongUser.levelStar3 = newInfo.levelStar3;
                                }
                                print("保存成功1, @");
                                if (callback != null)
                                {
                                    callback();
                                }
                            });
                        }
                    }
                    else
                    {
                        // No row for this user and level: a new row is created with all of info's
                        // values.
                        updateMdel.userName = uname;
                        updateMdel.id = info.id;
                        updateMdel.userRecord = info.userRecord;
                        updateMdel.levelStar1 = info.levelStar1;
                        updateMdel.levelStar2 = info.levelStar2;
                        updateMdel.levelStar3 = info.levelStar3;
                        LoginManager.Instance.Bmob.Create("SongUserInfo", updateMdel, (resp2, exception2) =>
                        {
                            if (exception2 != null)
                            {
                                print("保存失败2, 失败原因为： " + exception2.Message);
                                return;
                            }
                            // info becomes the cached server record; the songUserInfoDict entry is
                            // patched, or info itself is added when the level has no entry.
                            AddSongUserInfoServer(info);
                            SongUserInfo newInfo = GetSongUserInfo(info.id);
                            if (newInfo != null)
                            {
                                newInfo.userRecord = info.userRecord;
                                newInfo.levelStar1 = info.levelStar1;
                                newInfo.levelStar2 = info.levelStar2;
                                newInfo.levelStar3 = info.levelStar3;
                            }
                            else
                            {
                                newInfo = new SongUserInfo();
                                newInfo.userRecord = info.userRecord;
                                newInfo.levelStar1 = info.levelStar1;
                                newInfo.levelStar2 = info.levelStar2;
                                newInfo.levelStar3 = info.levelStar3;
                                AddSongUserInfo(info);
                            }

                            if (callback != null)
                            {
                                callback();
                            }
                            print("保存成功2, @" + resp2.createdAt);
                        });
                    }
                }
                //更新个人关卡纪录
                SetUserWeekHighScore(info.id, info.userRecord);

                //更新通用关卡最高纪录
                //先查询通用id当前最高纪录
                SongBaseInfo baseInfo = GetSongBaseInfo(info.id);
                // With a cached shared record, the server copy is refetched only when the score
                // beats the cached weekly high, and OnGetSongBaseComplete then compares against
                // the fresh values. Without one, a new shared record naming this user as both
                // all-time and weekly holder goes to UpdateSongBaseInfoCloud.
                if (baseInfo != null)
                {
                    if (info.userRecord > baseInfo.weekhighScore)
                    {
                        print("更新通用关卡最高分>>" + info.id + "," + info.userRecord);
                        GetSongBaseInfoByCloud(baseInfo, OnGetSongBaseComplete);
                    }
                }
                else
                {
                    baseInfo = new SongBaseInfo();
                    baseInfo.highScore = curSongUserForUpdate.userRecord;
                    baseInfo.highUser = LoginManager.Instance.userInfo.userName;
                    baseInfo.highUserNick = LoginManager.Instance.userInfo.nickName;
                    baseInfo.weekhighScore = curSongUserForUpdate.userRecord;
                    baseInfo.weekhighUser = LoginManager.Instance.userInfo.userName;
                    baseInfo.weekhighUserNick = LoginManager.Instance.userInfo.nickName;
                    baseInfo.id = info.id;
                    baseInfo.worship = 0;
                    print("添加通用关卡最高分>>" + info.id + "," + info.userRecord);
                    UpdateSongBaseInfoCloud(baseInfo, OnUpdateSongBaseAfterGetComplete);
                }

            });

        }
        else
        {
            Debug.Log("username is null or empty!");
        }
    }


    /// <summary>
    /// Loads the user's SongUnlockInfo rows and rebuilds songInfoServerDict. On success the
    /// callback runs before isSongUnlockInit is set, so with the startup callback
    /// OnUpdateSongDowned starts first and may already have run ReadStageInfo. On failure the flag
    /// is set first and the old cache is kept.
    /// </summary>
    void GetSongUnlockInfoByCloud(QueryUpdateComplete callback = null)
    {
        if (!LoginManager.Instance)
        {
            Debug.LogError("LoginManager is null");
            return;
        }
        string uName = LoginManager.Instance.userInfo.userName;
        Debug.Log("GetSongUserInfoByCloud>>" + uName);
        BmobQuery query = new BmobQuery();
        query.WhereEqualTo("userName", uName);
        query.Count();
        //执行查询方法
        LoginManager.Instance.Bmob.Find<SongModel>("SongUnlockInfo", query, (resp, exception) =>
        {
            if (exception != null)
            {
                print("查询失败, 失败原因为： " + exception.Message);
                //查询失败
                isSongUnlockInit = true;
                if (callback != null)
                {
                    callback();
                }
                return;
            }
            List<SongModel> ls = resp.results;
            songInfoServerDict.Clear();
            foreach (SongModel songModel in ls)
            {
                SongInfo info = SongInfo.GetInfoByModel(songModel);
                if (info != null)
                {
                    AddSongUnlockInfoServer(info);
                }

                
            }
            if (callback != null)
            {
                callback();
            }
            isSongUnlockInit = true;
            
        });
    }

    /// <summary>
    /// 更新歌曲信息（无需查询，入参拥有断点续传功能）
    /// </summary>
    /// <param name="callback"></param>
    public void UpdateSongInfoCloud(SongInfo info, QueryUpdateComplete callback = null)
    {
        // Writes a song's download and award flags to the user's SongUnlockInfo row, updating the
        // row found for userName and soundId or creating one. The callback runs on every outcome,
        // failed lookups and failed writes included, which lets InitLastDefualtComplete count all
        // default songs.
        Debug.Log("UpdateSongInfoCloud>>" + info.songName);
        SongModel model = null;
        BmobQuery query = new BmobQuery();
        string username = LoginManager.Instance.userInfo.userName;
        query.WhereEqualTo("userName",username);

        BmobInt soundId = info.soundId;
        List<BmobQuery> queryList = new List<BmobQuery>();
        BmobQuery subQuery = new BmobQuery();
        subQuery.WhereEqualTo("id", soundId);
        queryList.Add(subQuery);
        query.And(queryList.ToArray());
        LoginManager.Instance.Bmob.Find<SongModel>("SongUnlockInfo", query, (resp, exception) =>
        {
            if (exception != null)
            {
                print("查询失败, 失败原因为： " + exception.Message);
                //查询失败
                if (callback != null)
                {
                    callback();
                }
                return;
            }
            List<SongModel> ls = resp.results;

            Debug.Log("UpdateSongInfoCloud count>>" + ls.Count);
            
            foreach (SongModel addModel in ls)
            {
                model = addModel;
            }
            // The update path sets the cached unlock record's flags, or caches info when none
            // exists.
            if (model != null)
            {
                SongModel updateMdel = new SongModel();
                updateMdel.isDownloaded = info.isDownLoad;
                updateMdel.isAward = info.isAward;
                updateMdel.userName = LoginManager.Instance.userInfo.userName;
                updateMdel.songName = info.songName;
                //更新操作完成
                LoginManager.Instance.Bmob.Update("SongUnlockInfo", model.objectId, updateMdel, (resp2, exception2) =>
                {
                    if (exception2 != null)
                    {
                        print("UpdateSongInfoCloud>>保存失败1, 失败原因为： " + exception2.Message);
                        if (callback != null)
                        {
                            callback();
                        }
                        return;
                    }
                    SongInfo newInfo = GetSongUnlockInfoServer(info.soundId);
                    if (newInfo != null)
                    {
                        newInfo.isDownLoad = info.isDownLoad;
                        newInfo.isAward = info.isAward;
                    }
                    else
                    {
                        AddSongUnlockInfoServer(info);
                    }
                        
                    print("UpdateSongInfoCloud>>保存成功1");
                    if (callback != null)
                    {
                        callback();
                    }
                });
            }
            else
            {
                
                // Create path: the new row's id is the song's soundId.
                SongModel sm = new SongModel();

                sm.id = info.soundId;
                BmobBoolean isAward = info.isAward;
                BmobBoolean isDown = info.isDownLoad;
                sm.userName = LoginManager.Instance.userInfo.userName;
                sm.songName = info.songName;
                sm.isAward = isAward;
                sm.isDownloaded = isDown;
                LoginManager.Instance.Bmob.Create("SongUnlockInfo", sm, (resp2, exception2) =>
                {
                    if (exception2 != null)
                    {
                        print("保存失败2, 失败原因为： " + exception2.Message);
                        if (callback != null)
                        {
                            callback();
                        }
                        return;
                    }
                    // info is cached only if no record for this soundId exists yet.
                    AddSongUnlockInfoServer(info);
                    if (callback != null)
                    {
                        callback();
                    }
                });
            }
        });
    }

    /// <summary>
    /// 更新歌曲下载状态
    /// </summary>
    /// <param name="id"></param>
    /// <param name="isDownloaded"></param>
    public void UpdateSongDownloadStateCloud(int id, bool isDownloaded, QueryUpdateComplete callback = null)
    {
        // Sets only the isDownloaded column on the user's existing unlock row for id, then the
        // cached record's isDownLoad. If the lookup fails or no row matches, nothing is written
        // and the callback is not called. After an update the callback runs before the error
        // check, so it fires on both success and failure.
        Debug.Log("UpdateSongDownloadStateCloud>>" + isDownloaded);
        SongModel model = null;
        BmobQuery query = new BmobQuery();
        string username = LoginManager.Instance.userInfo.userName;
        query.WhereEqualTo("userName", username);

        List<BmobQuery> queryList = new List<BmobQuery>();
        BmobQuery subQuery = new BmobQuery();
        subQuery.WhereEqualTo("id", id);
        queryList.Add(subQuery);
        query.And(queryList.ToArray());
        LoginManager.Instance.Bmob.Find<SongModel>("SongUnlockInfo", query, (resp, exception) =>
        {
            if (exception != null)
            {
                print("查询失败, 失败原因为： " + exception.Message);
                //查询失败

                return;
            }
            List<SongModel> ls = resp.results;

            Debug.Log("UpdateSongDownloadStateCloud count>>" + ls.Count);

            foreach (SongModel addModel in ls)
            {
                model = addModel;
            }
            if (model != null)
            {
                SongModel updateMdel = new SongModel();
                updateMdel.isDownloaded = isDownloaded;
                //更新操作完成
                LoginManager.Instance.Bmob.Update("SongUnlockInfo", model.objectId, updateMdel, (resp2, exception2) =>
                {
                    if (callback != null)
                    {
                        callback();
                    }
                    if (exception2 != null)
                    {
                        print("UpdateSongDownloadStateCloud>>保存失败1, 失败原因为： " + exception2.Message);
                        return;
                    }

                    // A song without a cached record is updated on the server only.
                    SongInfo newInfo = GetSongUnlockInfoServer(id);
                    if (newInfo != null)
                    {
                        newInfo.isDownLoad = isDownloaded;
                    }

                    print("UpdateSongDownloadStateCloud>>保存成功1, @");
                });
            }
        });
    }


    /// <summary>
    /// Reloads all of the user's unlock rows into songInfoServerDict the same way as
    /// GetSongUnlockInfoByCloud, also logging the server count and each row as JSON.
    /// </summary>
    void GetSongUnlockInfoByIdCloud(QueryUpdateComplete callback = null)
    {
        if (!LoginManager.Instance)
        {
            Debug.LogError("LoginManager is null");
            return;
        }
        string uName = LoginManager.Instance.userInfo.userName;
        Debug.Log("GetSongUserInfoByCloud>>" + uName);
        BmobQuery query = new BmobQuery();
        query.WhereEqualTo("userName", uName);
        query.Count();
        //执行查询方法
        LoginManager.Instance.Bmob.Find<SongModel>("SongUnlockInfo", query, (resp, exception) =>
        {
            if (exception != null)
            {
                print("查询失败, 失败原因为： " + exception.Message);
                //查询失败
                isSongUnlockInit = true;
                if (callback != null)
                {
                    callback();
                }
                return;
            }
            List<SongModel> ls = resp.results;
            //ls可以用来拿到全部的数据
            BmobInt count = resp.count;
            print("GetSongUnlockInfoByCloud>>对象个数为： " + count.Get());
            songInfoServerDict.Clear();
            foreach (SongModel songModel in ls)
            {
                print("GetSongUnlockInfoByCloud对象为： " + AlvadexTool.Util.JsonToString(songModel));
                SongInfo info = SongInfo.GetInfoByModel(songModel);
                if (info != null)
                {
                    AddSongUnlockInfoServer(info);
                }


            }
            if (callback != null)
            {
                callback();
            }
            isSongUnlockInit = true;
        });
    }

    #region 玩家本周最高纪录
    //获取设备玩家本周最高纪录
    void GetAllUserWeekHighScoreByCloud(QuerySongUserComplete callback = null)
    {
        // Loads the user's UserWeekHighScore rows into userWeekHighScoreDict, which is cleared
        // only after a successful response. No init flag is set here; the callback runs on success
        // and on failure, and is skipped when LoginManager is missing.
        if (!LoginManager.Instance)
        {
            Debug.LogError("LoginManager is null");
            return;
        }
       string uName = LoginManager.Instance.userInfo.userName;
        BmobQuery query = new BmobQuery();
        query.WhereEqualTo("userName", uName);
        query.Count();
        //执行查询方法
        LoginManager.Instance.Bmob.Find<UserWeekHighScoreModel>("UserWeekHighScore", query, (resp, exception) =>
        {
            if (exception != null)
            {
                print("GetAllUserWeekHighScoreByCloud>> 查询失败, 失败原因为： " + exception.Message);
                //查询失败
                if (callback != null)
                {
                    callback();
                }
                return;
            }
            List<UserWeekHighScoreModel> ls = resp.results;
            //ls可以用来拿到全部的数据
            BmobInt count = resp.count;
            userWeekHighScoreDict.Clear();
            foreach (UserWeekHighScoreModel model in ls)
            {
                UserWeekHighScoreInfo info = UserWeekHighScoreInfo.GetInfoByModel(model);
                if (info != null)
                {
                    AddUserWeekHighScore(info);
                }


            }
            if (callback != null)
            {
                callback();
            }
        });
    }




    /// <summary>
    /// 创建或更新玩家本周最高纪录
    /// </summary>
    /// <param name="info"></param>
    /// <param name="callback"></param>
    public void UpdateUserWeekHighScoreToCloud(UserWeekHighScoreInfo info,QueryUpdateComplete callback = null)
    {

        // Creates or updates the user's weekly high row for info.id, stamping the user name,
        // nickname and the current time. A score below the stored one ends with the callback and
        // no write, while an equal score is rewritten with a new date. Example: server 900, info
        // 850 → no write; info 900 or 950 → update.
        if (!LoginManager.Instance)
        {
            return;
        }
        string uName = LoginManager.Instance.userInfo.userName;
        string nickName = LoginManager.Instance.userInfo.nickName;
        if (!string.IsNullOrEmpty(uName))
        {
            Debug.Log(@"UpdateUserWeekHighScoreToCloud>> 更新个人本周最高分 id:" + info.id + ",weekHighScore:" + info.weekHighScore);
            UserWeekHighScoreModel model = null;
            UserWeekHighScoreModel updateMdel = new UserWeekHighScoreModel();
            updateMdel.userNick = nickName;
            updateMdel.recordDate = DateTime.Now;
            updateMdel.userName = uName;
            BmobQuery query = new BmobQuery();
            query.WhereEqualTo("id", info.id);

            List<BmobQuery> queryList = new List<BmobQuery>();
            BmobQuery subQuery = new BmobQuery();
            subQuery.WhereEqualTo("userName", uName);
            queryList.Add(subQuery);
            query.And(queryList.ToArray());

            LoginManager.Instance.Bmob.Find<UserWeekHighScoreModel>("UserWeekHighScore", query, (resp, exception) =>
            {
                if (exception != null)
                {
                    print("查询失败, 失败原因为： " + exception.Message);
                    return;
                }

                List<UserWeekHighScoreModel> ls = resp.results;

                foreach (UserWeekHighScoreModel addModel in ls)
                {
                    model = addModel;
                }
                if (model != null)
                {
                    int curScore = int.Parse(model.weekHighScore.ToString());
                    if (info.weekHighScore < curScore)
                    {
                        print("分数小于后台当本周最高分，不予更新:" + info.weekHighScore + ", " + curScore);
                        if (callback != null)
                        {
                            callback();
                        }
                        return;
                    }

                    updateMdel.weekHighScore = info.weekHighScore;

                    Debug.Log("更新本周最高分 id>>" + info.id + ",highscore>>" + info.weekHighScore);
                    LoginManager.Instance.Bmob.Update("UserWeekHighScore", model.objectId, updateMdel, (resp2, exception2) =>
                    {
                        //更新操作完成
                        if (exception2 != null)
                        {
                            Debug.LogError("UpdateUserWeekHighScoreToCloud>> 保存失败1, 失败原因为： " + exception2.Message);
                            return;
                        }
                        // The cached record is patched, or info is added when absent; a failed
                        // update returns without calling back.
                        UserWeekHighScoreInfo newInfo = GetUserWeekHighScoreById(info.id);
                        if (newInfo != null)
                        {
                            newInfo.weekHighScore = info.weekHighScore;
                        }
                        else
                        {
                            AddUserWeekHighScore(info);
                        }


                        if (callback != null)
                        {
                            callback();
                        }
                        Debug.Log("UpdateUserWeekHighScoreToCloud >> 更新成功1, @");
                    });
                }
                else
                {
                    // New row: id and score are added to the name, nickname and date already set
                    // on updateMdel.
                    updateMdel.id = info.id;
                    updateMdel.weekHighScore = info.weekHighScore;
                    LoginManager.Instance.Bmob.Create("UserWeekHighScore", updateMdel, (resp2, exception2) =>
                    {
                        if (exception2 != null)
                        {
                            Debug.LogError("UpdateUserWeekHighScoreToCloud>> 添加失败： " + exception2.Message);
                            if (callback != null)
                            {
                                callback();
                            }
                            return;
                        }
                        AddUserWeekHighScore(info);
                        Debug.Log("UpdateUserWeekHighScoreToCloud>>>本周最高：添加新纪录成功2, @" + resp2.createdAt);
                        if (callback != null)
                        {
                            callback();
                        }
                    });
                }

            });

        }
        else
        {
            Debug.Log("username is null or empty!");
        }
    }
    #endregion

    /// <summary>
    /// Builds five default song records for the current user, all with zero stars and costs and
    /// with isLock, isAward and isDownLoad on, and sends each to UpdateSongInfoCloud 0.3 s apart.
    /// The user name is read when Awake starts this coroutine, so LoginManager must already hold
    /// the logged-in user. The soundIds 1, 2, 9, 17 and 25 match the keys of localSongDict.
    /// </summary>
    IEnumerator InitDefaultSong()
    {
        Debug.Log("InitDefaultSong >>> *******  注册时初始化保存默认歌曲！！！！");
        string username = LoginManager.Instance.userInfo.userName;
        SongInfo info1 = new SongInfo();
        info1.userName = username;
        info1.soundId = 1;
        info1.songName = "火焰射线";
        info1.stars = 0;
        info1.needDiamond = 0;
        info1.getDiamond = 0;
        info1.isLock = true;
        info1.isAward = true;
        info1.isDownLoad = true;
        defaultSongs.Add(info1);

        SongInfo info2 = new SongInfo();
        info2.soundId = 2;
        info2.userName = username;
        info2.songName = "风云际会";
        info2.stars = 0;
        info2.needDiamond = 0;
        info2.getDiamond = 0;
        info2.isLock = true;
        info2.isAward = true;
        info2.isDownLoad = true;
        defaultSongs.Add(info2);

        SongInfo info3 = new SongInfo();
        info3.soundId = 9;
        info3.userName = username;
        info3.songName = "雪地藏獒";
        info3.stars = 0;
        info3.needDiamond = 0;
        info3.getDiamond = 0;
        info3.isLock = true;
        info3.isAward = true;
        info3.isDownLoad = true;
        defaultSongs.Add(info3);

        SongInfo info4 = new SongInfo();
        info4.soundId = 17;
        info4.userName = username;
        info4.songName = "振奋时刻";
        info4.stars = 0;
        info4.needDiamond = 0;
        info4.getDiamond = 0;
        info4.isLock = true;
        info4.isAward = true;
        info4.isDownLoad = true;
        defaultSongs.Add(info4);

        SongInfo info5 = new SongInfo();
        info5.soundId = 25;
        info5.userName = username;
        info5.songName = "舞蹈使命";
        info5.stars = 0;
        info5.needDiamond = 0;
        info5.getDiamond = 0;
        info5.isLock = true;
        info5.isAward = true;
        info5.isDownLoad = true;
        defaultSongs.Add(info5);

        foreach (SongInfo it in defaultSongs)
        {
            UpdateSongInfoCloud(it, InitLastDefualtComplete);
            Debug.Log("InitDefaultSong >>> ****  添加歌曲！！！！");
            yield return new WaitForSeconds(0.3f);

        }

    }



    /// <summary>
    /// Counts finished default-song writes; when the count equals defaultSongs.Count,
    /// isDefaultInitOk becomes true. The counter is never reset, so this happens only once.
    /// </summary>
    void InitLastDefualtComplete()
    {
        initDefaultCount++;
        Debug.Log("InitLastDefualtComplete >>> 默认歌曲初始化已完成:" + initDefaultCount + "/" + defaultSongs.Count);
        if (initDefaultCount == defaultSongs.Count)
        {
            isDefaultInitOk = true;
            Debug.Log("InitLastDefualtComplete>> 全部默认歌曲初始化完成:" + songInfoServerDict.Count);
        }
    }

    /// <summary>
    /// 更新所有关卡基本信息
    /// </summary>
    public void UpdateAllSongBase()
    {
        // Reloads every shared level record with no callback; it also sets isSongBaseInit, which
        // Update acts on only together with the other two flags.
        Debug.Log("UpdateAllSongBase>> 更新本地所有关卡基本信息");
        GetAllSongBaseInfoByCloud();
    }

    /// <summary>
    /// 更新指定id关卡基本信息
    /// </summary>
    /// <param name="info"></param>
    public void UpdateSongBase(SongBaseInfo info)
    {
        // Refetches one shared record and runs OnGetSongBaseComplete, which reads
        // curSongUserForUpdate, so it relies on an earlier UpdateSongUserInfoCloud call.
        GetSongBaseInfoByCloud(info, OnGetSongBaseComplete);
    }

  

    /// <summary>
    /// 更新关卡信息
    /// </summary>
    /// <param name="info"></param>
    public void UpdateSongUser(int id, int score, bool condion1 = false, bool condion2 = false, bool condion3 = false, QueryUpdateComplete callback = null)
    {
        // Entry point after a round. The cloud work is skipped, with the callback called at once,
        // when the cached server record has exactly these stars, a record of at least score and a
        // weekly high of at least score. Any star difference, even fewer stars than stored, passes
        // the check. Example: record 1000, weekly 900, same stars, score 950 → proceeds because
        // 900 < 950. With no cached record it always proceeds.
        Debug.Log("UpdateSongUser >>> 更新玩家关卡信息:" + id + "," + score + "," + condion1 + condion2 + condion3);
        SongUserInfo info = GetSongUserInfoServer(id);
        SongBaseInfo baseInfo = GetSongBaseInfo(id);

        if (info != null)
        {
            Debug.Log("UpdateSongUser 1 >>>当前关卡信息存在");
            int curWeekScore = GetWeekHighScoreById(id);

            Debug.Log("UpdateSongUser 2 >>>当前个人本周最高记录:" + curWeekScore);

            if (info.levelStar1 == condion1 &&
                info.levelStar2 == condion2 &&
                info.levelStar3 == condion3 &&
                info.userRecord >= score &&
                curWeekScore >= score)
            {
                Debug.Log("UpdateSongUser 3>> 个人关卡数据不满足更新条件！");
                if (callback != null)
                {
                    callback();
                }
                return;
            }
        }
        Debug.Log("UpdateSongUser 4>> 满足更新条件！");
        // A fresh SongUserInfo carries the result, so no cached record is modified here.
        SongUserInfo updateInfo = new SongUserInfo();
        updateInfo.id = id;
        updateInfo.userRecord = score;
        updateInfo.highUser = LoginManager.Instance.userInfo.userName;
        updateInfo.levelStar1 = condion1;
        updateInfo.levelStar2 = condion2;
        updateInfo.levelStar3 = condion3;
        Debug.Log("UpdateSongUser 5>> 调用更新:UpdateSongUserByCloud");
        UpdateSongUserByCloud(updateInfo, callback);
    }

    /// <summary>
    /// Splits a result into what is new compared with the cached server record: the score gain goes
    /// to RankManager and the number of newly earned stars to curRoundStarNum. Example: cached 800
    /// with star1; result 950 with star1 and star2 → addScore 150, one new star, and the record
    /// sent carries only star2. With no cached record the whole score counts as gain and every
    /// earned star counts.
    /// </summary>
    void UpdateSongUserByCloud(SongUserInfo levelInfo, QueryUpdateComplete callback = null)
    {

        if (levelInfo == null)
        {
            return;
        }
        Debug.Log("UpdateSongUserByCloud 1>>> 更新关卡信息：" + levelInfo.id + "," + levelInfo.userRecord + "," + levelInfo.levelStar1 + levelInfo.levelStar2 + levelInfo.levelStar3);
        bool isGetScore = false;
        int addScore = 0;
        int starCoutn = 0;
        SongUserInfo serverInfo = GetSongUserInfoServer(levelInfo.id);//先查询
        if (serverInfo != null)
        {
            Debug.Log("UpdateSongUserByCloud 2>>个人关卡信息存在:" + levelInfo.id);
            SongUserInfo newInfo = new SongUserInfo();
            newInfo.id = serverInfo.id;
            newInfo.userRecord = levelInfo.userRecord;

            // newInfo carries the submitted score even when it is lower; UpdateSongUserInfoCloud
            // writes it only when it beats the stored one.
            if (levelInfo.userRecord > serverInfo.userRecord)
            {
                isGetScore = true;
                addScore = levelInfo.userRecord - serverInfo.userRecord;
            }
            if (levelInfo.levelStar1 && !serverInfo.levelStar1)
            {
                newInfo.levelStar1 = true;
                starCoutn++;
            }
            if (levelInfo.levelStar2 && !serverInfo.levelStar2)
            {
                newInfo.levelStar2 = true;
                starCoutn++;
            }
            if (levelInfo.levelStar3 && !serverInfo.levelStar3)
            {
                newInfo.levelStar3 = true;
                starCoutn++;
            }
            // Set before the cloud call because UpdateSongUserInfoCloud reads it in its response
            // handler.
            curRoundStarNum = starCoutn;
            Debug.Log("UpdateSongUserByCloud 3>>> 调用函数更新后台个人关卡数据:UpdateSongUserInfoCloud");
            UpdateSongUserInfoCloud(newInfo, callback);
        }
        else
        {

            if (levelInfo.levelStar1)
            {
                starCoutn++;
            }
            if (levelInfo.levelStar2)
            {
                starCoutn++;
            }
            if (levelInfo.levelStar3)
            {
                starCoutn++;
            }
            Debug.Log("UpdateSongUserByCloud 4>>>> 个人关卡信息不存在,添加新纪录:" + levelInfo.levelStar1 + levelInfo.levelStar2 + levelInfo.levelStar3);
            isGetScore = true;
            addScore = levelInfo.userRecord;
            Debug.Log("UpdateSongUserByCloud 5>>> 调用函数更新后台个人关卡数据:UpdateSongUserInfoCloud");
            curRoundStarNum = starCoutn;

            UpdateSongUserInfoCloud(levelInfo, callback);
        }
        // The rank total is sent regardless of whether the record write later succeeds.
        if (isGetScore)
        {
            Debug.Log("UpdateSongUserByCloud 7>>>更新个人增加的总分:" + addScore);
            RankManager.Instance.UpdateGameScore(addScore, OnUpdateGameScoreComlete);
        }

    }

    /// <summary>
    /// Logs RankManager's total after the gain is applied.
    /// </summary>
    void OnUpdateGameScoreComlete()
    {
        Debug.Log("当前总分:" + RankManager.Instance.curScore);
    }

    /// <summary>
    /// 更新玩家关卡纪录
    /// </summary>
    /// <param name="info"></param>
    public void SetUserWeekHighScore(int id, int score)
    {
        // Sends a new personal weekly high only when score beats the cached one: cached 900 with
        // score 900 does nothing, score 901 is sent. With no cached record any score is sent, and
        // no callback is passed.
        UserWeekHighScoreInfo info = new UserWeekHighScoreInfo();
        UserWeekHighScoreInfo curInfo = GetUserWeekHighScoreById(id);
        if (curInfo != null)
        {
            if (score <= curInfo.weekHighScore)
            {
                return;
            }
        }
        Debug.Log("SetUserWeekHighScore>> 更新本周最高分 id:" + id + ", socre: " + score);

        info.id = id;
        info.recordDate = System.DateTime.Now;
        info.weekHighScore = score;

        UpdateUserWeekHighScoreToCloud(info);
    }

    public int GetWeekHighScoreById(int id)
    {
        // 0 when the player has no weekly record for id, so any positive score beats it in
        // UpdateSongUser.
        int score = 0;
        UserWeekHighScoreInfo info = GetUserWeekHighScoreById(id);
        if (info != null)
        {
            score = info.weekHighScore;
        }
        return score;
    }

    public void UpdateAllSongUnlock()
    {
        // Reloads the unlock records and, through OnGetSongCloudComplete, reruns the download
        // check and ReadStageInfo.
        Debug.LogError("UpdateAllSongUnlock");
        GetSongUnlockInfoByCloud(OnGetSongCloudComplete);
    }


    public void FindSongInfoCloud(int id)
    {
        // Queries the user's unlock rows for id and only logs each one as JSON; no cache is
        // changed.
        Debug.Log("FindSongInfoCloud>>" + id);
        BmobQuery query = new BmobQuery();
        BmobQuery query1 = new BmobQuery();
        string username = LoginManager.Instance.userInfo.userName;
        query.WhereEqualTo("userName", username);
        query.WhereEqualTo("id", id);
        LoginManager.Instance.Bmob.Find<SongModel>("SongUnlockInfo", query, (resp, exception) =>
        {
            if (exception != null)
            {
                print("查询失败, 失败原因为： " + exception.Message);
                //查询失败
                return;
            }
            List<SongModel> ls = resp.results;

            Debug.Log("FindSongInfoCloud count>>" + ls.Count);

            foreach (SongModel addModel in ls)
            {
                print("UpdateSongInfoCloud返回对象： " + AlvadexTool.Util.JsonToString(addModel));
            }
        });
    }





    public void LevelInfo(SoundModeType _modeType, DifficultyType _diffType)
    {
        // Fills TemporaryUseDit with the level entries for one mode and difficulty, chosen by id
        // range: Easy takes ids below 1200000 and Hard ids strictly between 1200000 and 1300000,
        // so 1200000 itself falls in neither. Other modes only log and leave it empty. It is
        // cleared first and songUserInfoDict keys are unique, so Add never meets a duplicate.
        TemporaryUseDit.Clear();
        switch (_modeType)
        {
            case SoundModeType.Freemode_Base:
                switch (_diffType)
                {
                    case DifficultyType.Easy:
                        foreach (var item in songUserInfoDict.Values)
                        {
                            if (item.id < 1200000)
                            {
                                TemporaryUseDit.Add(item.id, item);
                            }
                        }
                        break;
                    case DifficultyType.Hard:
                        foreach (var item in songUserInfoDict.Values)
                        {
                            if (item.id > 1200000 && item.id < 1300000)
                            {
                                Debug.Log("                                          困难模式id  ：" + item.id);
                                TemporaryUseDit.Add(item.id, item);
                            }
                        }
                        break;
                    default:
                        break;
                }
                break;
            case SoundModeType.XXXXXX_Base:
                Debug.Log("挑战模式未开放，敬请期待！");
                break;
            case SoundModeType.YYYYYY_Base:
                Debug.Log("对战模式未开放，敬请期待！");
                break;
        }

    }

    //已下载歌曲数目
    public int DownloadSoundCount()
    {
        int a = -5;
        foreach (var item in songInfoDict.Values)
        {
            if (item.isDownLoad)
            {
                a++;
            }
        }
        return a;
    }
    //未解锁歌曲数目
    public int LockSongCount()
    {
        int a = -9;
        foreach (var item in songInfoDict.Values)
        {
            if (item.isLock)
            {
                a++;
            }
        }
        return a;
    }

    public bool StartGame(int dgId, int _id, int changeId = -1, FormulaBase.StageMode mode = FormulaBase.StageMode.None)
    {
        // Looks _id up in myLevleSongDic, filled by ReadStageInfo, and returns false if it is
        // absent. Otherwise it calls LoginManager.OnUpdateUserInfo for the physical value with -5
        // and continues only when that returns true, then shows the mask, loads the clip for the
        // stage row and starts the analytics event. OnLoadSongComplete then enters the stage. A
        // false result shows popup 1 and returns false.
        Debug.LogError("StartGame>>> dgId=" + dgId + ", _id=" + _id);
        string realId = null;
        myLevleSongDic.TryGetValue(_id, out realId);
        if (realId == null)
        {
            return false;
        }
        // Stored before the physical check, so they are overwritten even when the start is
        // refused.
        this.currentStageMode = mode;
        this.currentChangeId = changeId;
        if (LoginManager.Instance.OnUpdateUserInfo(UserInfoType.physical, -5))
        {
            string desc = string.Empty;
            // The analytics label names _id for Free mode and dgId for Pass and Occupy; other
            // modes send an empty label.
            if (mode == FormulaBase.StageMode.Free)
            {
                desc = "自由模式_" + _id;
            }
            else if (mode == FormulaBase.StageMode.Pass)
            {
                desc = "斗歌通关_" + dgId;
            }
            else if (mode == FormulaBase.StageMode.Occupy)
            {
                desc = "斗歌占领_" + dgId;
            }
            LoginManager.Instance.ShowMask(true);
            // The song clip is loaded by the stage row index, not by the level id.
            uint id = uint.Parse(realId);
            AudioManager.Instance.LoadCurSongClip((int)id, OnLoadSongComplete);
            Debug.LogError("                             进  入   游  戏  的  关  卡  id  描  述 ：" + desc);
            Engin_TalkingDataGA.Instance.OnBegin(desc);
            return true;
        }
        else
        {
            PopupInfo.Instance.PopupInfoShow(1, "1", string.Empty, string.Empty);
            return false;
        }
    }

    void OnLoadSongComplete(string songName)
    {
        // Runs when the clip has loaded. It looks up the static levelId rather than StartGame's
        // _id, so callers set levelId to the same level first, and uint.Parse throws when levelId
        // has no row. The row index becomes the battle id, the mode and change id saved by
        // StartGame are applied, and the stage is entered.
        Debug.Log("OnLoadSongComplete>>歌曲加载完成:" + songName);
        string realId = null;
        myLevleSongDic.TryGetValue(levelId, out realId);
        Debug.Log("OnLoadSongComplete>> 进入游戏 关卡：" + levelId + ",编号:" + realId);
        uint id = uint.Parse(realId);
        GameLogic.GameGlobal.CurBattleId = id;
        GameLogic.GameGlobal.CurBattleLevel = 0;
        FormulaBase.StageBattleComponent.Instance.SetStageId(id);
        FormulaBase.StageBattleComponent.Instance.SetStageMode(currentStageMode, currentChangeId);
        FormulaBase.StageBattleComponent.Instance.Enter(id);
    }

    public void ReadStageInfo()
    {
        // Maps each level id in the stage config to the first 1-based row that holds it, stored as
        // a string: if rows 3 and 7 both have levelId 42, then 42 maps to "3". Existing keys are
        // skipped, so a rerun after an unlock refresh adds nothing and never throws.
        int totalCount = ConfigPool.Instance.GetMusicCount();
        for (int i = 1; i <= totalCount; i++)
        {
            int id = (int)ConfigPool.Instance.GetConfigValue("stage", i.ToString(), "levelId");
            string key;
            myLevleSongDic.TryGetValue(id, out key);
            if (key == null)
            {
                myLevleSongDic.Add(id, i.ToString());
            }
        }
    }

}
