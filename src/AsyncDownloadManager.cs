/*
 * Streams a URL into a local file with WebRequest's Begin/End asynchronous pattern:
 * DownloadFileAsyn opens the file and requests the response, RespCallback starts reading, and
 * ReadCallBack writes each chunk, reports progress and queues the next read until the stream ends.
 * Per-transfer state travels in a RequestState passed as the async state object, while the
 * progress callback and percent are shared fields, so a new download replaces the callback used by
 * any earlier one. StopDownload only sets a flag that the next chunk read observes. These
 * completion callbacks run outside Unity's main thread.
 */
using UnityEngine;
using System.Net;
using System.IO;
using System;

public class RequestState
{
    //缓冲区
    public byte[] bufferRead;
    //储存路径
    public string savePath;
    //web请求对象
    public WebRequest request;
    //web响应对象
    public WebResponse response;
    //响应流
    public Stream responseStream;
    //文件流
    public FileStream fileStream;
    //是否中断
    public bool isStop;
    public long downloadRead;//已经下载的字节长度
    public long totalBytes;//总的字节长度

    /// <summary>
    /// Default size only; DownloadFileAsyn replaces it with 4096 before allocating bufferRead.
    /// </summary>
    public int bufferSize = 1024;
    public RequestState()
    {
    }
}

public class AsyncDownloadManager : MonoBehaviour
{
    private SongDownloadManager.DownloadProgress downloadProgressCallback;
    private WebRequest myHttpWebRequest;
    IAsyncResult myAsynResult;
    // The running transfer, which StopDownload stops.
    private RequestState current;
    float percent;
    /// <summary>
    /// 单例对象
    /// </summary>
    public static AsyncDownloadManager Instance { get; private set; }

    void Awake()
    {
        Instance = this;
    }
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    void OnDownloadCallback(float progress)
    {
        Debug.LogError("OnDownloadCallback>> progress:" + progress);
    }
    public void DownloadFileAsyn(string url, string filename, SongDownloadManager.DownloadProgress callback = null)
    {
        try
        {
            //设置回调
            downloadProgressCallback = callback;

            myHttpWebRequest = WebRequest.Create(url);

            WebRequest request = WebRequest.Create(url);
            RequestState rs = new RequestState();
            rs.bufferSize = 1024 * 4;//4K缓冲区
            rs.bufferRead = new byte[rs.bufferSize];
            rs.request = request;
            rs.savePath = filename;
            string saveDirectory = Path.GetDirectoryName(filename);
            // 如果文件路径不存在, 则新建文件夹
            if (!Directory.Exists(saveDirectory))
            {
                Directory.CreateDirectory(saveDirectory);
            }
            // FileMode.Create truncates an existing file at this path, so a restarted download
            // starts from zero bytes.
            rs.fileStream = new FileStream(filename, FileMode.Create);

            // Each transfer keeps its own stop flag and counters, so a stopped one cannot count
            // for the next.
            current = rs;
            request.BeginGetResponse(new AsyncCallback(RespCallback), rs);
        }
        catch (Exception ex)
        {
            // Setup errors are only logged; if one occurs before current is assigned, StopDownload
            // still targets the previous transfer.
            Debug.LogError(ex.ToString());
        }
    }

    void RespCallback(IAsyncResult result)
    {
        try
        {
            RequestState rs = result.AsyncState as RequestState;
            WebRequest request = rs.request;
            rs.response = request.EndGetResponse(result);
            // ContentLength is the denominator for the progress fraction.
            rs.totalBytes = rs.response.ContentLength;

            Stream responseStream = rs.response.GetResponseStream();
            rs.responseStream = responseStream;

            responseStream.BeginRead(rs.bufferRead, 0, rs.bufferRead.Length, new AsyncCallback(ReadCallBack), rs);
        }
        catch (Exception ex)
        {
            Debug.LogError(ex.ToString());
            Release(result.AsyncState as RequestState);
        }
    }

    void ReadCallBack(IAsyncResult result)
    {
        try
        {
            RequestState rs = result.AsyncState as RequestState;
            Stream responseStream = rs.responseStream;
            int read = responseStream.EndRead(result);
            if (read > 0)
            {
                // A stopped download closes the response and the file and removes the partial file,
                // unless a newer transfer is writing the same path.
                if (rs.isStop)
                {
                    rs.response.Close();
                    rs.fileStream.Close();
                    if (current == rs || current.savePath != rs.savePath)
                        File.Delete(rs.savePath);
                    return;
                }
                rs.downloadRead += read;
                // Example: with totalBytes 10000 and a 4096-byte first chunk, percent is 0.4096;
                // after a third read of 1808 bytes it reaches 1.0.
                percent = (float)rs.downloadRead / rs.totalBytes;

                if (downloadProgressCallback != null)
                    downloadProgressCallback(percent);
                // Progress is reported before the chunk is written, so a value of 1.0 can arrive
                // before the final write and close.
                rs.fileStream.Write(rs.bufferRead, 0, read);

                IAsyncResult ar = responseStream.BeginRead(rs.bufferRead, 0, rs.bufferRead.Length, new AsyncCallback(ReadCallBack), rs);

            }
            else
            {
                // Zero bytes read means end of stream; the file is closed and kept even if isStop
                // was set after the last chunk.
                rs.response.Close();
                rs.fileStream.Close();
            }
        }
        catch (Exception ex)
        {
            Debug.LogError(ex.ToString());
            Release(result.AsyncState as RequestState);
        }
    }

    // A transfer that failed in a callback closes its response and file.
    void Release(RequestState rs)
    {
        // response is still null when EndGetResponse itself threw.
        if (rs.response != null)
            rs.response.Close();
        rs.fileStream.Close();
    }

    /// <summary>
    /// 中断下载函数
    /// </summary>
    public void StopDownload()
    {
        // Only flags the transfer; the response and file are closed by ReadCallBack when its next
        // non-empty read completes.
        if (current != null)
        {
            current.isStop = true;
        }
    }
    //timeOut时的回调函数
    private void TimeoutCallback(object state, bool timeout)
    {
        if (timeout)
        {
            HttpWebRequest request = state as HttpWebRequest;
            if (request != null)
            {
                request.Abort();
            }
        }
    }

    public void OnDestroy()
    {
        // Destroying the component flags the running transfer to stop.
        StopDownload();
    }
}
