/*
 * Represents one redeem-code record of the table named by TABLE, pairing a code string and a name
 * with an award id, an end date and an awarded flag. write and readFields move the same five keys
 * out and in after the base class handles its own fields.
 */
using UnityEngine;
using cn.bmob.io;
/// <summary> 兑换码信息
/// </summary>
public class CodeModel : BmobTable
{
    public const string TABLE = "CodeInfo";
    public string code { get; set; }
    public string name { get; set; }
    public BmobInt awardId { get; set; }
    public BmobDate endDate { get; set; }
    public BmobBoolean isAwarded { get; set; }

    public override void write(BmobOutput output, bool all)
    {
        base.write(output, all);

        output.Put("code", code);
        output.Put("name", name);
        output.Put<int>("awardId", awardId);
        output.Put("endDate", endDate);
        output.Put<bool>("isAwarded", isAwarded);
    }
    public override void readFields(BmobInput input)
    {
        base.readFields(input);
        code = input.getString("code");
        name = input.getString("name");
        awardId = input.getInt("awardId");
        endDate = input.getDate("endDate");
        isAwarded = input.getBoolean("isAwarded");
    }
}
