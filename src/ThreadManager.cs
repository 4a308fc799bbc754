/*
 * Downloads a file off the main thread and hands the result back on the main thread. Begin takes
 * only the download event and starts a thread-pool job with a new cancellation token. Download
 * fetches the url over HTTP(S) or reads it as a local path, writes the target file, then queues a
 * progress notice and a file notice. Update empties that locked queue each frame and runs the
 * callbacks there. A failure is only logged, so the callback hears nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using UnityEngine;

/// <summary>
/// Runs the download events off the main thread ("UpdateDownload": evParams [url, localFile]) and hands
/// their notices back on the main thread: "UpdateProgress" with a float, then "UpdateDownload" with the file.
/// </summary>
public class ThreadManager : MonoBehaviour
{
    public delegate void ThreadCallback(NotiData data);

    private readonly Queue<KeyValuePair<ThreadCallback, NotiData>> notices = new Queue<KeyValuePair<ThreadCallback, NotiData>>();

    /// <summary>
    /// Holds only the latest job's source, because each Begin replaces it; CancelDownload stops
    /// that job alone.
    /// </summary>
    private CancellationTokenSource cancel;

    public void AddEvent(ThreadEvent ev, ThreadCallback func)
    {
        Begin(ev, func);
    }

    public void AddEvent2(ThreadEvent ev, ThreadCallback func)
    {
        Begin(ev, func);
    }

    public void CancelDownload()
    {
        if (cancel != null)
        {
            cancel.Cancel();
        }
    }

    void Begin(ThreadEvent ev, ThreadCallback func)
    {
        // Events with any other key are dropped without a notice.
        if (ev.Key != NotiConst.UPDATE_DOWNLOAD)
        {
            return;
        }
        string url = ev.evParams[0].ToString();
        string file = ev.evParams[1].ToString();
        cancel = new CancellationTokenSource();
        CancellationToken token = cancel.Token;
        ThreadPool.QueueUserWorkItem(state => Download(url, file, func, token));
    }

    void Download(string url, string file, ThreadCallback func, CancellationToken token)
    {
        try
        {
            string dir = Path.GetDirectoryName(file);
            if (!string.IsNullOrEmpty(dir))
            {
                Directory.CreateDirectory(dir);
            }
            byte[] data;
            if (url.StartsWith("http://") || url.StartsWith("https://"))
            {
                using (HttpClient client = new HttpClient())
                {
                    data = client.GetByteArrayAsync(url, token).GetAwaiter().GetResult();
                }
            }
            else
            {
                data = File.ReadAllBytes(url.StartsWith("file://") ? new Uri(url).LocalPath : url);
            }
            // Checked after the read, so a cancelled job writes no file and sends no notice.
            token.ThrowIfCancellationRequested();
            File.WriteAllBytes(file, data);
            // Progress is sent once, as 1, and it is queued before the finished notice.
            Notify(func, new NotiData(NotiConst.UPDATE_PROGRESS, 1f));
            Notify(func, new NotiData(NotiConst.UPDATE_DOWNLOAD, file));
        }
        catch (Exception e)
        {
            Debug.LogError("ThreadManager download " + url + " failed: " + e.Message);
        }
    }

    void Notify(ThreadCallback func, NotiData data)
    {
        lock (notices)
        {
            notices.Enqueue(new KeyValuePair<ThreadCallback, NotiData>(func, data));
        }
    }

    void Update()
    {
        // Drains every queued notice this frame. Each callback runs outside the lock, so the
        // worker's Notify never waits on it.
        while (true)
        {
            KeyValuePair<ThreadCallback, NotiData> next;
            lock (notices)
            {
                if (notices.Count == 0)
                {
                    return;
                }
                next = notices.Dequeue();
            }
            next.Key(next.Value);
        }
    }
}
