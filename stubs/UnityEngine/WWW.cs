// Stand-in for Unity's WWW and WWWForm (engine not rebuilt): files read from disk, http(s) fetched with HttpClient in the background.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> m_fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            m_fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        }

        // The fields URL-encoded, as the request body.
        public byte[] data
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < m_fields.Count; i++)
                {
                    if (i > 0)
                    {
                        sb.Append('&');
                    }
                    sb.Append(Uri.EscapeDataString(m_fields[i].Key));
                    sb.Append('=');
                    sb.Append(Uri.EscapeDataString(m_fields[i].Value));
                }
                return Encoding.UTF8.GetBytes(sb.ToString());
            }
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient s_http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        readonly string m_url;
        readonly object m_lock = new object();
        readonly CancellationTokenSource m_cancel = new CancellationTokenSource();
        byte[] m_bytes = new byte[0];
        string m_error;
        volatile bool m_isDone;
        Texture2D m_texture;

        public WWW(string url) : this(url, (byte[])null)
        {
        }

        public WWW(string url, WWWForm form) : this(url, form != null ? form.data : new byte[0])
        {
        }

        // With postData the request is a POST of that body (form-encoded), otherwise a GET.
        public WWW(string url, byte[] postData)
        {
            m_url = url ?? "";
            if (m_url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || m_url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                StartHttp(postData);
            }
            else
            {
                ReadFile();
            }
        }

        public string url
        {
            get { return m_url; }
        }

        public bool isDone
        {
            get { return m_isDone; }
        }

        public float progress
        {
            // Here progress jumps straight from 0 to 1. Unity's WWW reports the fraction
            // downloaded so far.
            get { return m_isDone ? 1f : 0f; }
        }

        public override bool keepWaiting
        {
            get { return !m_isDone; }
        }

        // Null on success; the reason otherwise.
        public string error
        {
            get
            {
                lock (m_lock)
                {
                    return m_isDone ? m_error : null;
                }
            }
        }

        public byte[] bytes
        {
            get
            {
                lock (m_lock)
                {
                    return m_isDone ? m_bytes : new byte[0];
                }
            }
        }

        public string text
        {
            get
            {
                string s = Encoding.UTF8.GetString(bytes);
                if (s.Length > 0 && s[0] == '\uFEFF')
                {
                    s = s.Substring(1);
                }
                return s;
            }
        }

        // A blank texture (images are not decoded).
        public Texture2D texture
        {
            get
            {
                if (ReferenceEquals(m_texture, null))
                {
                    m_texture = new Texture2D(8, 8);
                }
                return m_texture;
            }
        }

        public AudioClip GetAudioClip(bool threeD)
        {
            return GetAudioClip(threeD, false, AudioType.UNKNOWN);
        }

        public AudioClip GetAudioClip(bool threeD, bool stream)
        {
            return GetAudioClip(threeD, stream, AudioType.UNKNOWN);
        }

        // A silent clip as long as the downloaded Ogg Vorbis or WAV data.
        public AudioClip GetAudioClip(bool threeD, bool stream, AudioType audioType)
        {
            string clipPath = m_url;
            int query = clipPath.IndexOf('?');
            if (query >= 0)
            {
                clipPath = clipPath.Substring(0, query);
            }
            string clipName = Path.GetFileNameWithoutExtension(clipPath);
            return AudioClip.CreateSilent(clipName, bytes);
        }

        public void Dispose()
        {
            if (!m_isDone)
            {
                m_cancel.Cancel();
            }
        }

        void ReadFile()
        {
            string path = m_url;
            if (path.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
            {
                try
                {
                    path = new Uri(path).LocalPath;
                }
                catch (UriFormatException)
                {
                    path = path.Substring(5).TrimStart('/');
                    path = "/" + path;
                }
            }
            try
            {
                Finish(File.ReadAllBytes(path), null);
            }
            catch (Exception e)
            {
                if (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException)
                {
                    Finish(new byte[0], "Couldn't open file " + path);
                }
                else
                {
                    throw;
                }
            }
        }

        void StartHttp(byte[] postData)
        {
            HttpRequestMessage request;
            if (postData != null)
            {
                request = new HttpRequestMessage(HttpMethod.Post, m_url);
                ByteArrayContent content = new ByteArrayContent(postData);
                content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
                request.Content = content;
            }
            else
            {
                request = new HttpRequestMessage(HttpMethod.Get, m_url);
            }
            s_http.SendAsync(request, m_cancel.Token).ContinueWith(delegate(System.Threading.Tasks.Task<HttpResponseMessage> sent)
            {
                if (sent.IsCanceled)
                {
                    Finish(new byte[0], "Request aborted");
                    return;
                }
                if (sent.IsFaulted)
                {
                    Exception e = sent.Exception.GetBaseException();
                    Finish(new byte[0], "Cannot connect to destination host: " + e.Message);
                    return;
                }
                HttpResponseMessage response = sent.Result;
                byte[] body;
                try
                {
                    body = response.Content.ReadAsByteArrayAsync().Result;
                }
                catch (Exception e)
                {
                    Finish(new byte[0], "Failed to receive data: " + e.GetBaseException().Message);
                    return;
                }
                string err = null;
                if (!response.IsSuccessStatusCode)
                {
                    err = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
                Finish(body, err);
            });
        }

        void Finish(byte[] data, string err)
        {
            lock (m_lock)
            {
                m_bytes = data ?? new byte[0];
                m_error = err;
            }
            m_isDone = true;
        }
    }
}
