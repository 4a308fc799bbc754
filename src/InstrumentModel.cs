/*
 * Saves one user's formation in the table named by TABLE. It holds the id and level of an opened
 * slot, a current reputation value, the user name, and six slot ids for the six battle positions.
 * write puts each property under a key of the same name, and readFields reads the same keys back
 * after the base class handles its own fields.
 */
using UnityEngine;
using cn.bmob.io;
/// <summary> 阵型保存信息
/// </summary>
public class InstrumentModel : BmobTable
{
    public const string TABLE = "InstrumentInfo";
    public BmobInt id { get; set; }//开启孔Id
    public BmobInt Level { get; set; }//开启孔等级
    public BmobInt CurReputation { get; set; }//当前声望值

    public string userName { get; set; }

    /// <summary>
    /// HoleForm1 to HoleForm6 are six fixed columns, one per battle position. The number of
    /// positions is therefore set by these properties and by their keys in both methods.
    /// </summary>
    public BmobInt HoleForm1 { get; set; }//出战1号孔Id
    public BmobInt HoleForm2 { get; set; }//出战2号孔Id
    public BmobInt HoleForm3 { get; set; }//出战3号孔Id
    public BmobInt HoleForm4 { get; set; }//出战4号孔Id
    public BmobInt HoleForm5 { get; set; }//出战5号孔Id
    public BmobInt HoleForm6 { get; set; }//出战6号孔Id

    public override void write(BmobOutput output, bool all)
    {
        base.write(output, all);

        output.Put("userName", userName);
        output.Put<int>("id", id);
        output.Put<int>("Level", Level);
        output.Put<int>("CurReputation", CurReputation);
        output.Put<int>("HoleForm1", HoleForm1);
        output.Put<int>("HoleForm2", HoleForm2);
        output.Put<int>("HoleForm3", HoleForm3);
        output.Put<int>("HoleForm4", HoleForm4);
        output.Put<int>("HoleForm5", HoleForm5);
        output.Put<int>("HoleForm6", HoleForm6);
    }
    public override void readFields(BmobInput input)
    {
        base.readFields(input);
        userName = input.getString("userName");
        id = input.getInt("id");
        Level = input.getInt("Level");
        CurReputation = input.getInt("CurReputation");
        HoleForm1 = input.getInt("HoleForm1");
        HoleForm2 = input.getInt("HoleForm2");
        HoleForm3 = input.getInt("HoleForm3");
        HoleForm4 = input.getInt("HoleForm4");
        HoleForm5 = input.getInt("HoleForm5");
        HoleForm6 = input.getInt("HoleForm6");
    }
}
