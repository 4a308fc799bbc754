// Stand-in for the iOS keychain plugin KeyChainBinding (no keychain): entries kept in memory for the run.
using System.Collections.Generic;

public class KeyChainBinding
{
    private static readonly Dictionary<string, string> entries = new Dictionary<string, string>();
    private static string lastService;

    /// <summary>The entry stored last; empty strings when nothing was stored.</summary>
    public static void GetKeyChainData(out string service, out string data)
    {
        if (lastService == null)
        {
            service = string.Empty;
            data = string.Empty;
            return;
        }
        service = lastService;
        data = entries[lastService];
    }

    public static void SetKeyChainData(string service, string data)
    {
        entries[service] = data;
        lastService = service;
    }
}
