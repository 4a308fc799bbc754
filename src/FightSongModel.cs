/*
 * Records one entry into a world task in the table named by TABLE. It holds the user name and
 * nickname, task id, role and treasure ids, an occupy flag, a score and a begin time. write and
 * readFields use matching keys for all of these except isOccupy.
 */
using UnityEngine;
using cn.bmob.io;
/// <summary> 世界任务进入信息
/// </summary>
public class FightSongModel : BmobTable
{
    public const string TABLE = "FightSong";

    public string userName { get; set; }
    public string userNick { get; set; }
    public BmobInt id { get; set; }//世界任务的id号
    public BmobInt roleId { get; set; }//角色id
    public BmobInt equipId { get; set; }//法宝id
    public BmobBoolean isOccupy { get; set; }//法宝下阵是否成功
    public BmobInt score { get; set; }//分数
    public BmobDate beginTime { get; set; }

    public override void write(BmobOutput output, bool all)
    {
        base.write(output, all);

        output.Put("userName", userName);
        output.Put("userNick", userNick);
        output.Put<int>("id", id);
        output.Put<int>("roleId", roleId);
        output.Put<int>("equipId", equipId);
        output.Put<int>("score", score);
        output.Put("beginTime", beginTime);
    }
    public override void readFields(BmobInput input)
    {
        base.readFields(input);

        userName = input.getString("userName");
        userNick = input.getString("userNick");

        id = input.getInt("id");
        roleId = input.getInt("roleId");
        equipId = input.getInt("equipId");
        // isOccupy is read from the record, but write never puts it, so setting it on this object
        // does not change what write sends.
        isOccupy = input.getBoolean("isOccupy");
        score = input.getInt("score");
        beginTime = input.getDate("beginTime");
    }
}
