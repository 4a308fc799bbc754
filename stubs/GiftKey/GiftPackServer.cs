// Stand-in for the partner's gift pack server (activity 1007's key): hands out codes from its own list over HTTP on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using UnityEngine;

/// <summary>
/// Answers POST /gift/packs/requestPack.action with the form field "param": the text
/// "user_id=ID&amp;platform=N" DES-encrypted (CBC, IV 1..8, key Key) and Base64-encoded, as the
/// client sends it. The answer is {"result": 100, "msg": "ok", "code": CODE} with the player's code
/// (the same code again for the same player), result 101 once the codes are gone, 102 for a param
/// that does not decrypt or has no user_id.
/// </summary>
public class GiftPackServer : IDisposable
{
    public const string Key = "CHANGEME";
    public const string Path = "/gift/packs/requestPack.action";

    private static readonly byte[] IV = { 0x1, 0x2, 0x3, 0x4, 0x5, 0x6, 0x7, 0x8 };

    private readonly HttpListener listener = new HttpListener();
    private readonly Queue<string> freeCodes = new Queue<string>();
    private readonly Dictionary<string, string> given = new Dictionary<string, string>();
    private readonly object gate = new object();
    private Thread thread;

    /// <summary>The code list the server hands out, in order.</summary>
    public GiftPackServer(params string[] codes)
    {
        if (codes == null || codes.Length == 0)
        {
            codes = new string[] { "SGS-1007-0001", "SGS-1007-0002", "SGS-1007-0003" };
        }
        foreach (string code in codes)
        {
            freeCodes.Enqueue(code);
        }
    }

    /// <summary>The request address, e.g. http://127.0.0.1:19090/gift/packs/requestPack.action.</summary>
    public string Url { get; private set; }

    /// <summary>The user_id of every request that decrypted, in order.</summary>
    public readonly List<string> Users = new List<string>();

    /// <summary>The decrypted text of every such request, in order.</summary>
    public readonly List<string> Texts = new List<string>();

    /// <summary>Listens on 127.0.0.1:port until Dispose.</summary>
    public void Start(int port)
    {
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/gift/packs/");
        listener.Start();
        Url = "http://127.0.0.1:" + port + Path;
        thread = new Thread(Serve);
        thread.IsBackground = true;
        thread.Start();
    }

    private void Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext ctx;
            try
            {
                ctx = listener.GetContext();
            }
            catch (HttpListenerException)
            {
                return;
            }
            catch (ObjectDisposedException)
            {
                return;
            }
            string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
            byte[] answer = Encoding.UTF8.GetBytes(Answer(body));
            ctx.Response.ContentType = "application/json";
            ctx.Response.OutputStream.Write(answer, 0, answer.Length);
            ctx.Response.Close();
        }
    }

    private string Answer(string form)
    {
        string param = null;
        foreach (string pair in form.Split('&'))
        {
            int eq = pair.IndexOf('=');
            if (eq > 0 && Uri.UnescapeDataString(pair.Substring(0, eq)) == "param")
            {
                param = Uri.UnescapeDataString(pair.Substring(eq + 1).Replace('+', ' '));
            }
        }
        string text = Decrypt(param);
        string userId = UserOf(text);
        if (userId == null)
        {
            return Reply(102, "bad param", "");
        }
        lock (gate)
        {
            Users.Add(userId);
            Texts.Add(text);
            string code;
            if (!given.TryGetValue(userId, out code))
            {
                if (freeCodes.Count == 0)
                {
                    return Reply(101, "no code left", "");
                }
                code = freeCodes.Dequeue();
                given[userId] = code;
            }
            return Reply(100, "ok", code);
        }
    }

    private static string Reply(int result, string msg, string code)
    {
        return "{\"result\":" + result + ",\"msg\":\"" + msg + "\",\"code\":\"" + code + "\"}";
    }

    private static string Decrypt(string param)
    {
        if (string.IsNullOrEmpty(param))
        {
            return null;
        }
        try
        {
            byte[] data = Convert.FromBase64String(param);
            using (DES des = DES.Create())
            {
                des.Key = Encoding.UTF8.GetBytes(Key);
                des.IV = IV;
                byte[] plain = des.CreateDecryptor().TransformFinalBlock(data, 0, data.Length);
                return Encoding.UTF8.GetString(plain);
            }
        }
        catch (Exception e)
        {
            Debug.Log("[GiftPackServer] param does not decrypt: " + e.Message);
            return null;
        }
    }

    private static string UserOf(string text)
    {
        if (text == null)
        {
            return null;
        }
        foreach (string pair in text.Split('&'))
        {
            if (pair.StartsWith("user_id=") && pair.Length > "user_id=".Length)
            {
                return pair.Substring("user_id=".Length);
            }
        }
        return null;
    }

    public void Dispose()
    {
        try
        {
            listener.Close();
        }
        catch (ObjectDisposedException)
        {
        }
    }
}
