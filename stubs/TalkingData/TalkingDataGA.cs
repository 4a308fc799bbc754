// Stand-in for the TalkingData Game Analytics SDK (nothing is sent): records each call it is given and prints it through Debug.Log.
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

public class TalkingDataGA
{
    /// <summary>Every analytics call made so far, one line each, e.g. "TDGAMission.OnBegin(12)".</summary>
    public static readonly List<string> Recorded = new List<string>();

    public static void OnStart(string appId, string channelId)
    {
        // Only records the call; the real OnStart initialises the SDK and starts a session that
        // the other calls report into.
        Record("TalkingDataGA.OnStart", appId, channelId);
    }

    public static void OnEnd()
    {
        Record("TalkingDataGA.OnEnd");
    }

    public static string GetDeviceId()
    {
        return SystemInfo.deviceUniqueIdentifier;
    }

    public static void OnEvent(string actionId, Dictionary<string, object> parameters)
    {
        StringBuilder text = new StringBuilder();
        if (parameters != null)
        {
            foreach (KeyValuePair<string, object> pair in parameters)
            {
                if (text.Length > 0)
                {
                    text.Append(", ");
                }
                text.Append(pair.Key).Append('=').Append(Text(pair.Value));
            }
        }
        Record("TalkingDataGA.OnEvent", actionId, "{" + text + "}");
    }

    internal static void Record(string call, params object[] args)
    {
        StringBuilder line = new StringBuilder(call);
        line.Append('(');
        for (int i = 0; i < args.Length; i++)
        {
            if (i > 0)
            {
                line.Append(", ");
            }
            line.Append(Text(args[i]));
        }
        line.Append(')');
        Recorded.Add(line.ToString());
        Debug.Log("TalkingData>> " + line);
    }

    private static string Text(object value)
    {
        if (value == null)
        {
            return "null";
        }
        return System.Convert.ToString(value, CultureInfo.InvariantCulture);
    }
}
