/// <summary>
/// Holds the latest and audit version strings together with an app URL.
/// </summary>
public class VersionInfo
{
    public string latestVersion
    {
        get;
        set;
    }

    public string auditVersion
    {
        get;
        set;
    }

    public string appUrl
    {
        get;
        set;
    }
}
