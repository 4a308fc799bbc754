/*
 * Downloads files through a ThreadManager on the same GameObject and tracks progress with string
 * lists shared by a coroutine and the thread callback. DownloadFile starts one download.
 * DownloadFileList prepares directories, deletes old copies, maps each url to its local path, then
 * starts the downloads one at a time. For each, it polls every frame until OnDownloadCallback has
 * added that path to downloadFiles. Every thread notification goes through OnDownloadCallback,
 * which also forwards it to the latest per-download callback. OnExtractResource copies a file from
 * dataPath to appResPath and raises OnDownloadComplete when the copied count matches loadingFile's
 * count. Start must have found threadMgr before any download begins.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using AlvadexTool;
using System.IO;
using System;

/**
 * 下载管理者
 */
public class DownloadManager : MonoBehaviour
{
    public static DownloadManager Instance { get; set; }
    /// <summary>
    /// Fetched in Start, so any download begun before Start runs has no ThreadManager to queue on.
    /// </summary>
    private ThreadManager threadMgr;
    public string dataPath;
    public string appResPath;

    private string curCopyFileName = string.Empty;
    bool isCopyFileAble = false;
    public delegate void DownloadEvent(NotiData data);
    public delegate void DownloadComleteDel();
    /// <summary>
    /// Raised only by OnExtractResource, when every loading file has been copied.
    /// </summary>
    public DownloadComleteDel OnDownloadComplete;
    /// <summary>
    /// A single shared slot. A non-null callback replaces the previous one, and a null callback
    /// leaves the previous one in place.
    /// </summary>
    private DownloadEvent curDownloadEvent;
    [HideInInspector]
    public bool isStartDownload = false;

    /// <summary>
    /// Maps a url to its local path. The first path registered for a url is kept, as AddLocalFile
    /// shows.
    /// </summary>
    Dictionary<string, string> localFileDict = new Dictionary<string, string>();
    List<string> needDownloadFiles = new List<string>();
    /// <summary>
    /// Local paths whose download has reported completion, which IsDownOK checks.
    /// </summary>
    List<string> downloadFiles = new List<string>();
    List<string> copiedFiles = new List<string>();
    /// <summary>
    /// Urls still being fetched by the list coroutine. Its count is the target for copiedFiles in
    /// OnExtractResource.
    /// </summary>
    List<string> loadingFile = new List<string>();
    List<string> localFiles = new List<string>();
    string wwwpath = "file:///e:/testMusic.ogg";
    void Awake()
    {
        Instance = this;
        dataPath = Util.GetDataPath();
        appResPath = Util.GetAppResPath();
    }

    // Use this for initialization
    void Start()
    {
        threadMgr = this.gameObject.GetComponent<ThreadManager>();
    }

    void Update()
    {
        if (isCopyFileAble)
        {
            isCopyFileAble = false;
        }
    }

    /// <summary>
    /// 下载文件
    /// </summary>
    /// <param name="info">下载信息（下载链接和本地保存地址）</param>
    /// <param name="callback">下载回调</param>
    public void DownloadFile(DownloadInfo info, DownloadEvent callback = null)
    {
        // Any exception from directory creation or queuing is caught and nothing else happens.
        try
        {
            string localPath = info.localPath;

            //预先创建路径
            string dirPath = Path.GetDirectoryName(localPath);
            Debug.LogError("path>> " + dirPath);

            if (!Directory.Exists(dirPath))
            {
                Directory.CreateDirectory(dirPath);
            }

            needDownloadFiles.Add(localPath);

            BeginDownload(info.url, localPath, callback);

        }
        catch (Exception e)
        {

        }
    }

    public void DownloadFileList(List<DownloadInfo> list, DownloadComleteDel callback = null)
    {
        // An empty list starts nothing and never calls the callback.
        if (list.Count > 0)
        {
            StartCoroutine(OnDownloadFileList(list, callback));
        }
    }

    IEnumerator OnDownloadFileList(List<DownloadInfo> downloadList, DownloadComleteDel callback = null)
    {
        List<string> pending = new List<string>();
        foreach (var item in downloadList)
        {
            // Entries without a url get no directory, deletion or bookkeeping.
            if (string.IsNullOrEmpty(item.url))
            {
                continue;
            }

            string localFile = item.localPath;
            string path = Path.GetDirectoryName(localFile);
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            needDownloadFiles.Add(localFile);
			// Clears any old copy before downloading. File.Delete does not throw when the file is
			// absent.
			File.Delete(localFile);
            loadingFile.Add(item.url);
            pending.Add(item.url);
            localFiles.Add(localFile);

            //记录下路径
            AddLocalFile(item.url, localFile);
        }

        //开始下载
        if (pending.Count > 0)
        {
            foreach (var item in pending)
            {
                string name = GetLocalFile(item);

                print(">>" + name);

                // Drops any earlier completion of the same path, so the wait below cannot pass at
                // once.
                downloadFiles.Remove(name);
                BeginDownload(item, name);

                //等待下载结束
                while (false == IsDownOK(name))
                {
                    yield return new WaitForEndOfFrame();
                }

                loadingFile.Remove(item);
                // Runs after each file, so a list of 3 files calls it 3 times.
                if (callback != null) { callback(); }

            }


        }
        else
        {
            print("没有需要下载的文件。");
        }
    }

    //是否下载结束
    bool IsDownOK(string file)
    {
        // True only once OnDownloadCallback has added a string equal to this path, so the thread's
        // event parameter must convert to exactly this path.
        return downloadFiles.Contains(file); ;
    }

    //解压缩单个资源
    IEnumerator OnExtractResource(string filename)
    {
        if (!Directory.Exists(appResPath))
        {
            Directory.CreateDirectory(appResPath);
        }
        // Example: with filename dataPath + "a/b.bundle", the relative part is "a/b.bundle". The
        // source is dataPath + "a/b.bundle" and the destination infile is appResPath +
        // "a/b.bundle".
        string tempfilename = filename.Replace(dataPath, string.Empty);
        string infile = appResPath + tempfilename;
        string outfile = dataPath + tempfilename;

        //可写目录存在则修改
        if (File.Exists(infile)) { File.Delete(infile); }
        // On Android the source is read through WWW and written as bytes. Elsewhere File.Copy
        // overwrites the destination.
        if (Application.platform == RuntimePlatform.Android)
        {
            WWW www = new WWW(outfile);
            yield return www;
            if (www.isDone)
            {
                File.WriteAllBytes(infile, www.bytes);
            }
        }
        else
        {

            File.Copy(outfile, infile, true);
        }

        yield return new WaitForEndOfFrame();
        copiedFiles.Add(filename);

        curCopyFileName = string.Empty;
        // Example: with 2 urls still in loadingFile, completion fires on the second copy and then
        // clears the url lists and the url map.
        if (copiedFiles.Count == loadingFile.Count)
        {
            loadingFile.Clear();
            localFiles.Clear();
            localFileDict.Clear();
            if (OnDownloadComplete != null)
            {
                OnDownloadComplete();
            }
            yield return 0;
        }
    }

    /// <summary>
    /// 开启线程下载
    /// </summary>
    /// <param name="url">下载链接</param>
    /// <param name="file">要保存到的地址</param>
    void BeginDownload(string url, string file, DownloadEvent callback = null)
    {
        try
        {
            Debug.LogError("url>> " + url);
            // The thread event receives the url first and then the local path.
            object[] param = new object[] { url, file };

            ThreadEvent ev = new ThreadEvent();
            ev.Key = "UpdateDownload";
            ev.evParams.AddRange(param);
            if (callback != null)
            {
                curDownloadEvent = callback;
            }
            

            isStartDownload = true;

            threadMgr.AddEvent2(ev, OnDownloadCallback);

        }
        catch (Exception e)
        {

        }
    }

    /// <summary>
    /// 下载完成回调
    /// </summary>
    /// <param name="data"></param>
    void OnDownloadCallback(NotiData data)
    {
        // The user callback sees every event type, including progress, before it is handled here.
        if (curDownloadEvent != null) { curDownloadEvent(data); }
        switch (data.evName)
        {
            //解压完成
            case "UpdateExtract":
                break;
            //下载完成
            case "UpdateDownload":
                isStartDownload = false;
                // The path is recorded as finished, which releases the wait in OnDownloadFileList.
                downloadFiles.Add(data.evParam.ToString());
                break;
            //更新下载进度
            case "UpdateProgress":
                // evParam must hold a boxed float, or this unboxing cast throws.
                float progress = (float)data.evParam;
                break;
        }
    }

    public void CancelDownload()
    {
        // Does nothing if called before Start has found threadMgr.
        if (threadMgr != null)
        {
            threadMgr.CancelDownload();
        }
    }

    //异步加载音效
    void TestLoadClips()
    {
        List<string> paths = new List<string>();
    }

    IEnumerator LoadAudioClip(string filename)
    {

        //创建文件读取流
        string path = Path.Combine(Application.streamingAssetsPath, filename);
        path = "file:///" + path;
        //创建文件读取流
        WWW www = new WWW(path);
        yield return www;
        if (www.isDone)
        {

            //转成 AudioClip
            AudioClip song = www.GetAudioClip(false, false, AudioType.OGGVORBIS);

            // Yields a frame at a time until the clip's data has finished loading.
            while (song != null && song.loadState != AudioDataLoadState.Loaded)
            {
                yield return null;
            }
            song.name = filename;
            Debug.Log("LoadAudioClip success!");
        }
    }

    void AddLocalFile(string url, string localpath)
    {
        string filename = null;

        // TryGetValue leaves filename null when the url is new, so only unseen urls are added.
        localFileDict.TryGetValue(url, out filename);
        if (filename == null)
        {
            localFileDict.Add(url, localpath);
        }
    }


    string GetLocalFile(string url)
    {
        string filename = null;

        // Returns null for a url that was never registered.
        localFileDict.TryGetValue(url, out filename);
        return filename;
    }

}
