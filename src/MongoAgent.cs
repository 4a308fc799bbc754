using System;
using LitJson;

/// <summary>
/// Client of the game's HTTP server (the "rhygame" service in front of its database): each call
/// posts one JSON request {m: module, f: function, p: params} through HttpModule. The server's
/// address is the setting GAME_HTTP_URL (default: this machine, port 22011).
/// </summary>
public static class MongoAgent
{
    private const string DEFAULT_URL = "http://127.0.0.1:22011/rhygame/";

    public static string ServerUrl
    {
        get
        {
            string url = Environment.GetEnvironmentVariable("GAME_HTTP_URL");
            return string.IsNullOrEmpty(url) ? DEFAULT_URL : url;
        }
    }

    /// <summary>
    /// Asks the user module for the uid of the account in request (username, password); the
    /// answer's "d" holds it.
    /// </summary>
    public static void GetUid(JsonData request, HttpResponseDelegate response)
    {
        Call("user", "GetUid", request, response);
    }

    private static void Call(string module, string func, JsonData param, HttpResponseDelegate response)
    {
        if (HttpModule.Instance == null)
        {
            if (response != null)
            {
                response(null);
            }
            return;
        }
        JsonData jd = new JsonData();
        jd[HttpModule.FUNC_KEY_MODULE] = module;
        jd[HttpModule.FUNC_KEY_FUNC] = func;
        jd[HttpModule.FUNC_KEY_PARAM] = param;
        HttpModule.Instance.Request(jd.ToJson(), response);
    }
}
