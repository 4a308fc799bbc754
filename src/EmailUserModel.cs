/*
 * Links a user name to a send time for one record of the table named by TABLE. write and
 * readFields carry only these two keys beyond whatever the base class handles.
 */
using UnityEngine;
using cn.bmob.io;
/// <summary> 邮件信息
/// </summary>
public class EmailUserModel : BmobTable
{
    public const string TABLE = "EmailUserInfo";
    public string userName { get; set; }//用户名
    public BmobDate dateTime { get; set; }//发送时间
    public override void write(BmobOutput output, bool all)
    {
        base.write(output, all);

        output.Put("userName", userName);
        output.Put("dateTime", dateTime);
    }
    public override void readFields(BmobInput input)
    {
        base.readFields(input);
        userName = input.getString("userName");
        dateTime = input.getDate("dateTime");

    }
}
