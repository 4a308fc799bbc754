/*
 * Marks a user as locked in the table named by TABLE, storing the user name, a lock begin time, a
 * lock end time and a permanent flag. write and readFields move these four keys after the base
 * class handles its own fields.
 */
using UnityEngine;
using cn.bmob.io;
/// <summary> 锁定用户信息
/// </summary>
public class LockUserModel : BmobTable
{
    public const string TABLE = "LockUserInfo";
    public string userName { get; set; }
    public BmobDate lockBeginTime { get; set; }
    public BmobDate lockEndTime { get; set; }
    /// <summary>
    /// This class makes no check between isPermanent and lockEndTime; both are simply stored side
    /// by side.
    /// </summary>
    public BmobBoolean isPermanent { get; set; }

    public override void write(BmobOutput output, bool all)
    {
        base.write(output, all);

        output.Put("userName", userName);
        output.Put("lockBeginTime", lockBeginTime);
        output.Put("lockEndTime", lockEndTime);
        output.Put<bool>("isPermanent", isPermanent);
    }
    public override void readFields(BmobInput input)
    {
        base.readFields(input);
        userName = input.getString("userName");
        lockBeginTime = input.getDate("lockBeginTime");
        lockEndTime = input.getDate("lockEndTime");
        isPermanent = input.getBoolean("isPermanent");
    }
}
