/*
 * Keeps one backpack entry in BackpackInfo as a user name, item id and item count, with write and
 * readFields mirroring the same three keys.
 */
using UnityEngine;
using cn.bmob.api;
using cn.bmob.exception;
using cn.bmob.io;
using cn.bmob.response;
using cn.bmob.http;
public class BackpackModel : BmobTable
{
	public string username {get;set;}
	public BmobInt id {get;set;}
	public BmobInt count {get;set;}
	
	public const string TABLE="BackpackInfo";

	public override void write(BmobOutput output,bool all) 
	{
		base.write (output, all);

		// The column key here is lower-case username, unlike userName in the other player tables,
		// so queries against this table must use this spelling.
		output.Put ("username", username);
		output.Put<int> ("id", id); 
		output.Put<int> ("count",count);
	}
	
	public override void readFields(BmobInput input) 
	{
		base.readFields (input);
		
		username = input.getString ("username");
		id=input.getInt("id");
		count=input.getInt("count"); 
	}
}
