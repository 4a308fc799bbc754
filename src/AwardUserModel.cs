/*
 * Records one reward handed to a player in AwardUserInfo, holding the account, nickname,
 * redemption code, reward id and time obtained. These five columns are serialized through paired
 * write and readFields calls.
 */
using UnityEngine;
using cn.bmob.api;
using cn.bmob.exception;
using cn.bmob.io;
using cn.bmob.response;
using cn.bmob.http;
public class AwardUserModel : BmobTable
{
	public const string TABLE="AwardUserInfo";

	//玩家账号
	public string userName {get;set;}
	//玩家昵称
	public string nick {get;set;}
	
	//兑换码
	public string code {get;set;}

	//奖励id
	public BmobInt id {get;set;}

	//获取时间
	public BmobDate getDate {get;set;}
	public override void write(BmobOutput output,bool all) 
	{
		base.write (output, all);

		output.Put<int> ("id", id);
		output.Put ("userName",userName);
		output.Put ("nick", nick);
		output.Put ("code",code); 
		output.Put ("getDate", getDate);

	}
	
	public override void readFields(BmobInput input) 
	{
		base.readFields (input);

		id=input.getInt("id");
		userName = input.getString ("userName");
		nick = input.getString ("nick");
		code = input.getString ("code"); 
		// The property getDate and the reader method input.getDate share a name; because the call
		// is made on input, it resolves to the reader, not the property.
		getDate = input.getDate ("getDate");
	}
}
