/*
 * Holds one player's record in the ActivityUserInfo table: account, nickname, activity id, claimed
 * items as a single string, and last login time. It is serialized by paired write and readFields
 * calls, and every key written must match the key read back.
 */
using UnityEngine;
using cn.bmob.api;
using cn.bmob.exception;
using cn.bmob.io;
using cn.bmob.response;
using cn.bmob.http;
//ActivityUserInfo表对应活动表
public class ActivityUserModel : BmobTable
{
	public const string TABLE = "ActivityUserInfo";

	//玩家账号
	public string userName {get;set;}

	//玩家昵称
	public string name {get;set;}
	
	//玩家活动id
	public BmobInt activityId {get;set;}

	//已经领取的物品
	public string itemsGot {get;set;}

	//最后登录时间
	public BmobDate lastTime {get;set;}

	public override void write(BmobOutput output,bool all) 
	{
		base.write (output, all);
		
		output.Put ("userName", userName);
		// This column ties the row to an activity by its numeric id; its key is activityId, not id
		// as in ActivityInfo.
		output.Put<int> ("activityId", activityId);
		output.Put ("name", name);
		output.Put ("itemsGot", itemsGot);
		output.Put ("lastTime", lastTime);
	}
	
	public override void readFields(BmobInput input) 
	{
		base.readFields (input);
		
		userName = input.getString ("userName");
		activityId = input.getInt ("activityId");
		name = input.getString ("name");
		itemsGot = input.getString ("itemsGot");
		lastTime = input.getDate ("lastTime");
	}

}
