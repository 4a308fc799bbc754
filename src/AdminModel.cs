/*
 * Represents an adminInfo row with account type, login status, account name and password,
 * converted to and from the cloud format through matching write and readFields keys.
 */
using UnityEngine;
using cn.bmob.io;

/// <summary>
/// bmob_admin对应bmob云数据库tabel-adminInfo
/// type用来表示账户类别，1表示管理员账号， 2表示客户账号
/// status为1时，登录成功
/// </summary>
public class AdminModel : BmobTable
{
	//注意：表名第一个字母必须是小写
	public const string TABLE="adminInfo";

	/// <summary>
	/// Per the class summary, 1 marks an administrator and 2 a client account; nothing in this
	/// class checks the range.
	/// </summary>
	public BmobInt type { get; set; }
	public BmobInt status { get; set; }
	
	public string account { get; set; }
	public string password { get; set; }

	public override void write(BmobOutput output, bool all)
	{
		base.write(output,all);
		
		output.Put<int>("type",type);
		output.Put<int>("status",status);

		output.Put("account",account);
		output.Put("password",password);
	}
	
	public override void readFields(BmobInput input)
	{
		base.readFields(input);
		
		type=input.getInt("type");
		status=input.getInt("status");
		account=input.getString("account");
		password=input.getString("password");
	}
}
