/*
 * Maps one row of the cloud table named by TABLE to typed properties. write puts each property
 * under a column key and readFields reads the same keys back, so the two key lists must stay
 * identical.
 */
using UnityEngine;
using cn.bmob.io;
/// <summary> 箱子数据信息
/// </summary>
public class BoxModel : BmobTable
{
    public const string TABLE = "BoxInfo";
    public BmobInt id { get; set; }//箱子id
    public string userName { get; set; }//用户名
    public BmobInt type { get; set; }//箱子种类1-18
    public BmobInt count { get; set; }//箱子的个数

    public override void write(BmobOutput output, bool all)
    {
        base.write(output, all);

        output.Put("userName", userName);
        output.Put<int>("id", id);
        
        output.Put<int>("type", type);
        output.Put<int>("count", count);
    }
    public override void readFields(BmobInput input)
    {
        base.readFields(input);
        userName = input.getString("userName");
        id = input.getInt("id");

        type = input.getInt("type");
        count = input.getInt("count");
    }
}
