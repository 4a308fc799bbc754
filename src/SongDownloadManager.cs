/*
 * Downloads songs by id and remembers which ones finished. A song id is looked up in the Bmob
 * "SongDownloadInfo" table, and the matching record becomes a SongDownloadInfo. Its URL is then
 * passed to AsyncDownloadManager, with a target path under dataPath. Progress reaches a single
 * OnDownloadProgress listener in two ways: directly from the downloader's callback, or through
 * Update, which relays values that OnDownloadEvent stores. Finished songs are kept in
 * downloadedSongLocal and written as "id,songName" to SongDownloaded.txt, which Start reads back.
 * Awake must run before Start, because ReadLocalLoadSong reads the file from dataPath.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using AlvadexTool;
using cn.bmob.api;
using cn.bmob.io;
using cn.bmob.http;
using cn.bmob.response;
using cn.bmob.exception;

/// <summary>
/// 歌曲下载管理
/// </summary>
public class SongDownloadManager : MonoBehaviour
{
    public delegate void QueryGetAllSongDownloadComplete(List<SongDownloadModel> list);
    public delegate void QueryGetSongDownloadComplete(SongDownloadInfo info);
    public delegate void DownloadProgress(float progress); 

    /// <summary>
    /// Holds one listener only; DownloadSongById replaces it when given a callback and otherwise
    /// leaves the previous listener in place.
    /// </summary>
    public DownloadProgress OnDownloadProgress;

    /// <summary>
    /// Event path with dataPath removed; for example, dataPath "/data/" and parameter "/data/a.mp3"
    /// give "a.mp3".
    /// </summary>
    public string curDownloadedFile = string.Empty;

    /// <summary>
    /// Maps song id to song name, one entry per id; filled from the file at Start and after each
    /// finished download.
    /// </summary>
    public Dictionary<int, string> downloadedSongLocal = new Dictionary<int, string>();
    public static string loacalLoadedFileName = "SongDownloaded.txt";

    /// <summary>
    /// The song whose download was last started; the completion handlers read it to write the
    /// record.
    /// </summary>
    private SongDownloadInfo curSonngDownloadInfo;

	/// <summary>
	/// Assigned in Awake, so the most recently awakened component wins.
	/// </summary>
	public static SongDownloadManager Instance{get;private set;}

    public string dataPath;

	/// <summary>
	/// Written by OnDownloadEvent and CancelDownload, then read in Update, which reports it to the
	/// listener.
	/// </summary>
	private float downloadProgress;
    private bool isDowndComplete;
    private bool isStartDownload;
    private bool isCancelDownload;

	void Awake()
	{
		Instance = this;

        dataPath = Util.GetDataPath();
	}

	void Start () 
	{
        ReadLocalLoadSong();
	}
	
	void Update () 
	{
        // The completion flag is handled once: it is cleared, progress is forced to 1 and then
        // reported.
        if(isDowndComplete)
        {
            isDowndComplete = false;
            downloadProgress = 1;
            if (OnDownloadProgress != null)
            {
                OnDownloadProgress(downloadProgress);
            }
            Debug.Log("歌曲下载完成>>>" + curDownloadedFile);
        }
        // While DownloadManager reports an active download, the stored progress is re-sent every
        // frame unless it is 0 or cancelled, so the listener may get the same value many times.
        if (DownloadManager.Instance != null && DownloadManager.Instance.isStartDownload)
        {
            if (downloadProgress > 0 && isCancelDownload == false)
            {
                if (OnDownloadProgress != null)
                {
                    OnDownloadProgress(downloadProgress);
                }
            }
        }
	}

    private void OnDownloadCallback(float progress)
    {
        Debug.LogError("OnDownloadCallback>> progress:"+progress);
    }

	//======================================================== 歌曲下载 ========================================================//
    /// <summary>
    /// 获取歌曲列表下载信息
    /// </summary>
    /// <param name="callback"></param>
    private void GetAllSongDownloadInfoByCloud(QueryGetAllSongDownloadComplete callback = null)
	{
		// Without a logged-in manager there is no Bmob client, so the callback is never called.
		if(!LoginManager.Instance)
		{
			Debug.LogError("LoginManager is null");
			return;
		}

		BmobQuery query = new BmobQuery();
		query.Count();
        var bmob = LoginManager.Instance.Bmob;

        bmob.Find<SongDownloadModel>("SongDownloadInfo", query, (resp, exception) =>
            {
                if (exception != null)
                {
                    print("查询失败, 失败原因为： " + exception.Message);
                    // On failure the callback gets null; on success it gets the whole result list,
                    // which may be empty.
                    if(callback != null)
                    {
                        callback(null);
                    }
                }
                else
                {
                    // 成功   
                    SongDownloadModel userModel = null;
                    List<SongDownloadModel> resultList = resp.results;
                    foreach (SongDownloadModel au in resultList)
                    {
                        print("GetSignInInfoByCloud>>>签到对象： " + Util.JsonToString(au));
                        userModel = au;
                    }

                    if(callback != null)
                    {
                        callback(resultList);
                    }

                }
            });
    }

    private void OnGetAllSongDownloadComplete(List<SongDownloadModel> list)
    {
    }

    /// <summary>
    /// 通过Id下载歌曲
    /// </summary>
    /// <param name="id"></param>
    /// <param name="callback"></param>
    public void DownloadSongById(int id, DownloadProgress callback = null)
    {
        if(callback != null)
        {
            // A null callback keeps the earlier listener, so progress still goes to it.
            OnDownloadProgress = callback;
        }

        // A new download clears an earlier cancel.
        isCancelDownload = false;
        // The download starts only after the cloud query answers, and only when it returns a song
        // and was not cancelled meanwhile.
        GetSongDownloadInInfoCloud(id, new QueryGetSongDownloadComplete(OnGetSongDownloadComplete));
    }
        

    /// <summary>
    /// 根据歌曲ID获取歌曲信息
    /// </summary>
    /// <param name="id"></param>
    /// <param name="callback"></param>
    private void GetSongDownloadInInfoCloud(int id, QueryGetSongDownloadComplete callback = null)
    {
        BmobQuery query = new BmobQuery();
        // If several records share the id, the loop below keeps the last one.
        query.WhereEqualTo("id", id);
        SongDownloadModel userModel = null;
        LoginManager.Instance.Bmob.Find<SongDownloadModel>("SongDownloadInfo", query, (resp, exception) =>
            {
                if (exception != null)
                {
                    if(callback != null)
                    {
                        callback(null);
                    }
                    print("查询失败, 失败原因为： " + exception.Message);
                }
                else
                {
                    // 成功   
                    List<SongDownloadModel> resultList = resp.results;
                    SongDownloadInfo songDownloadInfo = null;
                    // The callback gets null on a query error, on a null result list, or when
                    // nothing matched.
                    if(resultList != null)
                    {
                        foreach (SongDownloadModel au in resultList)
                        {
                            userModel = au;
                        }

                        if (userModel != null)
                        {
                            songDownloadInfo = SongDownloadInfo.GetInfoByModel(userModel);
                        }
                        else
                        {
                            Debug.Log("GetSongDownloadInInfoCloud>>没有找到该下载歌曲：" + id);
                        }
                    }    

                    if(callback != null)
                    {
                        callback(songDownloadInfo);
                    }
                }
            });
    }

    private void OnGetSongDownloadComplete(SongDownloadInfo info)
    {
        try
        {
            // A cancel issued while the cloud query was pending stops the download from starting
            // at all.
            if (isCancelDownload)
            {
                return;
            }
            if (info != null)
            {
                DownloadInfo downloadInfo = new DownloadInfo();
                downloadInfo.filename = info.songName;
                downloadInfo.url = info.songUrl;
                // The target is dataPath plus the song name, trimmed; for example, "/data/" and
                // "a.mp3" give "/data/a.mp3".
                downloadInfo.localPath = ((dataPath) + info.songName).Trim();
                // Names that resolve outside dataPath, such as "../x.mp3", are refused.
                if (!IsInsideDataPath(downloadInfo.localPath))
                {
                    Debug.Log("OnGetSongDownloadComplete>>歌曲路径无效：" + info.songName);
                    return;
                }
                // Set before the download starts so that the progress callback can record this
                // song.
                curSonngDownloadInfo = info;
                AsyncDownloadManager.Instance.DownloadFileAsyn(downloadInfo.url, downloadInfo.localPath, OnDownloadProgressCallback);
            }
            else
            {
                Debug.Log("OnGetSongDownloadComplete>>没有找到该歌曲！");
            }
        }
        catch(System.Exception)
        {
           
        }
    }

    /// <summary>
    /// Both paths are made absolute, and the base gets a trailing separator when dataPath ends in a
    /// slash or is empty. For example, base "/data/" accepts "/data/a.mp3" but refuses "/data/../x"
    /// (which becomes "/x") and refuses "/data/" itself, because the length must be strictly
    /// greater. The comparison is ordinal, so letter case matters.
    /// </summary>
    private bool IsInsideDataPath(string path)
    {
        string basePath = Path.GetFullPath(string.IsNullOrEmpty(dataPath) ? "." : dataPath);
        bool baseIsFolder = string.IsNullOrEmpty(dataPath) || dataPath.EndsWith("/") || dataPath.EndsWith("\\");
        if (baseIsFolder && !basePath.EndsWith(Path.DirectorySeparatorChar.ToString()) && !basePath.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
        {
            basePath += Path.DirectorySeparatorChar;
        }
        string fullPath = Path.GetFullPath(path);
        return fullPath.Length > basePath.Length && fullPath.StartsWith(basePath, System.StringComparison.Ordinal);
    }

    private void OnDownloadProgressCallback(float progress)
    {
        if (OnDownloadProgress != null)
        {
            OnDownloadProgress(progress);
        }

        // Each report at 1 or above calls the writer, which ignores ids already recorded, so
        // repeated reports add no duplicates.
        if(progress >= 1 && curSonngDownloadInfo != null)
        {
            WriteLoadedSongTolocal(curSonngDownloadInfo.id, curSonngDownloadInfo.songName);
        }
    }

    private void OnDownloadEvent(NotiData data)
    {
        if (data == null) return;
        // Events are told apart by name; "UpdateExtract" is accepted and ignored.
        switch (data.evName)
        {
            case "UpdateExtract":
                break;

            case "UpdateDownload":
                curDownloadedFile = data.evParam.ToString().Replace(dataPath, string.Empty);
                isDowndComplete = true;

                if (OnDownloadProgress != null)
                {
                    // Update sets progress to 1 on completion anyway, so this only matters before
                    // that frame.
                    downloadProgress = 1;
                }

                if(curSonngDownloadInfo != null)
                {
                    WriteLoadedSongTolocal(curSonngDownloadInfo.id, curSonngDownloadInfo.songName);
                }
                break;

            case "UpdateProgress":
                // The cast unboxes evParam, so the event must carry a boxed float; any other boxed
                // type throws.
                downloadProgress =  (float)data.evParam;
                break;
        }
    }

    /// <summary>
    /// 取消下载
    /// </summary>
    public void CancelDownload()
    {
        Debug.Log("CancelDownload>>取消下载！");
        // Stops the transfer and sets the flag that blocks a pending query from starting.
        // Resetting progress to 0 stops Update from relaying.
        AsyncDownloadManager.Instance.StopDownload();
        isCancelDownload = true;
        downloadProgress = 0;
    }

  

    /// <summary>
    /// 读取本地歌曲
    /// </summary>
    private void ReadLocalLoadSong()
    {
        // The map is rebuilt from scratch; when LoadFile returns null it stays empty.
        downloadedSongLocal.Clear();
        ArrayList strList = Util.LoadFile(dataPath, loacalLoadedFileName);
        if(strList == null)
        {
            Debug.Log("没有读到数据");
            return;
        }

        foreach (string str in strList)
        {
            if(string.IsNullOrEmpty(str))
            {
                continue;
            }
            // Each entry is "id,songName": the first field is parsed as the int id and the second
            // is the name. Repeated ids keep their first name.
            string[] downSongInfo = str.Split(',');
            int id = int.Parse(downSongInfo[0]);
            string songName = downSongInfo[1];
            Debug.Log("读取已下载歌曲>>" + id + "," + songName);
            AddDownloadRecord(id, songName);
        }
    }

    /// <summary>
    /// 保存歌曲到本地
    /// </summary>
    private void WriteLoadedSongTolocal(int id, string songName)
    {
        Debug.LogError("WriteLoadedSongTolocal>>下载完成：" + id + "," + songName);
        // The in-memory map decides whether the song is already known, so an id loaded at Start or
        // recorded earlier is not written again.
        string record = GetDownloadRecord(id);
        if (!string.IsNullOrEmpty(record))
        {
            Debug.Log("WriteLoadedSongTolocal>>已添加记录：" + id + "," + songName);
            return;
        }

        Debug.Log("WriteLoadedSongTolocal>>添加本地下载记录：" + id);

        // The file is written before the map is updated, using the same "id,songName" form that
        // ReadLocalLoadSong parses.
        string content = id + "," + songName;
        Util.WriteFile(dataPath, loacalLoadedFileName, content);
        AddDownloadRecord(id, songName);
    }


    public void AddDownloadRecord(int id, string songName)
    {
        string songInfo;
        // The first name stored for an id is kept, and later names for it are ignored.
        downloadedSongLocal.TryGetValue(id, out songInfo);
        if(string.IsNullOrEmpty(songInfo))
        {
            downloadedSongLocal.Add(id, songName);
        }
    }

    public void RemoveDownloadRecord(int id)
    {
        string songInfo;
        // Changes only the in-memory map; the next ReadLocalLoadSong adds the id back if the file
        // still lists it.
        downloadedSongLocal.TryGetValue(id, out songInfo);
        if (!string.IsNullOrEmpty(songInfo))
        {
            downloadedSongLocal.Remove(id);
        }
    }

    public string GetDownloadRecord(int id)
    {
        string songInfo;
        // Returns null for an unknown id, which WriteLoadedSongTolocal treats as not recorded.
        downloadedSongLocal.TryGetValue(id, out songInfo);
        return songInfo;
    }

    public bool IsSongDownloaded(string songName)
    {
        // Lookup by name scans every value in the map, and only a hit is logged.
        bool isExist = downloadedSongLocal.ContainsValue(songName);
        if(isExist)
            Debug.Log("IsSongDownloaded>>歌曲是否存在:" + songName + " " + isExist);

        return isExist;
    }

    public bool IsSongDownloaded(int id)
    {
        // Lookup by id is a direct key check.
        return downloadedSongLocal.ContainsKey(id);
    }

}
