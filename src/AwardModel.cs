/*
 * Defines one reward entry of the AwardInfo table, with id, name, description and an end date,
 * serialized field by field through write and readFields using identical column keys.
 */
using UnityEngine;
using cn.bmob.io;

public class AwardModel : BmobTable
{
	public const string TABLE="AwardInfo";

	//奖励id
	public BmobInt id {get;set;}

	//奖励名
	public string name {get;set;}

	//奖励说明
	public string content {get;set;}
	
	//截至日期
	public BmobDate endDate {get;set;}
	
	public override void write(BmobOutput output,bool all) 
	{
		base.write (output, all);
		
		output.Put<int> ("id", id);
		output.Put ("name", name);
		output.Put ("content", content);
		// endDate is only carried as a BmobDate; no code here compares it with the current time.
		output.Put ("endDate", endDate);
	}
	
	public override void readFields(BmobInput input) 
	{
		base.readFields (input);
		
		id=input.getInt("id");
		name=input.getString("name");
		content=input.getString("content");
		endDate = input.getDate ("endDate");
	}

}
