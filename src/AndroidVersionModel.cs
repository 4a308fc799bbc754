/*
 * Stores one Android release channel's version row from the AndroidVersion table. VersionManager
 * queries this table, copies each row into an AndroidVersionInfo keyed by channelId, and compares
 * latestVersion and auditVersion against the running build.
 */
using UnityEngine;
using cn.bmob.io;

/// <summary>
/// Android平台app版本数据
/// </summary>
public class AndroidVersionModel : BmobTable
{
	public const string TABLE = "AndroidVersion";
	/// <summary>
	/// 渠道id：对应VersionManager.AppChannel
	/// </summary>
	public BmobInt channelId{ set; get; }
	
	/// <summary>
	/// 渠道名称：没什么用，记录下
	/// </summary>
	public string channelName{ set; get; }
	
	/// <summary>
	/// 最新版本号：格式x.x.x
	/// </summary>
	public string latestVersion{ set; get; }
	
	/// <summary>
	/// 审核版本号：用途是提交待审核版本，当setting>latest出现不一致，则代表待审核
	/// </summary>
	public string auditVersion{ set; get; }
	
	//下载url， from "http://"
	public string appUrl{ set; get; }
	public override void write(BmobOutput output, bool all)
	{
		base.write (output, all);
		
		// channelId is written as an integer so that VersionManager's WhereEqualTo("channelId",
		// id) query, which passes an AppChannel cast to int, can match it.
		output.Put<int> ("channelId", channelId);
		output.Put ("channelName", channelName);
		output.Put ("latestVersion", latestVersion);
		output.Put ("auditVersion", auditVersion);
		output.Put ("appUrl", appUrl);
	}
	
	public override void readFields(BmobInput input)
	{
		base.readFields (input);
		
		channelId = input.getInt ("channelId");
		channelName = input.getString ("channelName");
		latestVersion = input.getString ("latestVersion");
		auditVersion = input.getString ("auditVersion");
		appUrl = input.getString ("appUrl");
	}
}
