/*
 * Holds one channel's latest and audit version strings and its app URL. It has no conversion
 * logic.
 */
using UnityEngine;
using AlvadexTool;

public class AndroidVersionInfo
{

    public AndroidVersionInfo()
    { }
    public int channelId { get; set; }
    public string channelName { get; set; }
    public string latestVersion { get; set; }
    public string auditVersion { get; set; }
    public string appUrl { get; set; }
}
