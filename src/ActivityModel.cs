/*
 * Maps one row of the ActivityInfo cloud table to typed properties. write pushes each property
 * into a BmobOutput under its column key after the base fields, and readFields pulls the same keys
 * back, so the two key lists must stay in step when a column is added or renamed.
 */
using UnityEngine;
using cn.bmob.io;

//ActivityInfo表对应活动表
public class ActivityModel : BmobTable
{
	public const string TABLE="ActivityInfo";

	//活动id
	public BmobInt id {get;set;}
	
	//活动名字
	public string name {get;set;}
	
	//活动说明
	public string content {get;set;}

	//活动描述
	public string describe {get;set;}

	//活动开始时间
	public BmobDate beginTime {get;set;}
	
	//活动截至时间
	public BmobDate endTime {get;set;}

	public override void write(BmobOutput output,bool all) 
	{
		base.write (output, all);
		
		output.Put<int> ("id", id);
		output.Put ("content", content);
		output.Put ("name", name);
		output.Put ("describe", describe);
		output.Put ("beginTime", beginTime);
		output.Put ("endTime", endTime);
	}
	
	public override void readFields(BmobInput input) 
	{
		base.readFields (input);
		
		id=input.getInt("id");
		name=input.getString("name");
		content=input.getString("content");
		describe = input.getString ("describe");
		beginTime = input.getDate ("beginTime");
		endTime = input.getDate ("endTime");
	}

}
