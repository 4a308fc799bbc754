/*
 * Holds app version data from AppVersion: the latest version, the version under review and the
 * store url. All three are plain strings mapped by key.
 */
using System;

using cn.bmob.api;
using cn.bmob.io;

public class VersionModel : BmobTable
{
	public const string TABLE = "AppVersion";

    //最新版本号

    public string latestVersion { get; set; }

    //审核版本号

    public string auditVersion { get; set; }

    //苹果商店url

    public string appUrl { get; set; }

    public override void write(BmobOutput output, Boolean all)
    {
        base.write(output, all);
        output.Put("latestVersion", latestVersion);
        output.Put("auditVersion", auditVersion);
        output.Put("appUrl", appUrl);
    }

    /// <summary>
    /// All three fields are read with getString, mirroring the three string keys that write puts.
    /// </summary>
    public override void readFields(BmobInput input)
    {
        base.readFields(input);
        this.latestVersion = input.getString("latestVersion");
        this.auditVersion = input.getString("auditVersion");
        this.appUrl = input.getString("appUrl");
    }
}
