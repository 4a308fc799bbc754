/*
 * Stores one user's diamond month card record in the table named by TABLE: the owner's user name,
 * start and end dates, the date of the last claim, an integer dayGet value and a claimable flag.
 * write and readFields use identical keys, each named after its property.
 */
using UnityEngine;
using cn.bmob.io;
/// <summary> 钻石月卡信息
/// </summary>
public class DiamondMonthCardModel : BmobTable
{
    public const string TABLE = "DiamondMonthCardInfo";
    public string userName { get; set; }
    public BmobDate startDate { get; set; }
    public BmobDate endDate { get; set; }
    public BmobDate lastGetDate { get; set; }
    /// <summary>
    /// dayGet is only a stored integer column; no daily amount is computed in this class.
    /// </summary>
    public BmobInt dayGet { get; set; }
    public BmobBoolean isAbleGet { get; set; }

    public override void write(BmobOutput output, bool all)
    {
        base.write(output, all);

        output.Put("userName", userName);
        output.Put("startDate", startDate);
        output.Put("endDate", endDate);
        output.Put("lastGetDate", lastGetDate);
        output.Put<int>("dayGet", dayGet);
        output.Put<bool>("isAbleGet", isAbleGet);
    }
    public override void readFields(BmobInput input)
    {
        base.readFields(input);

        userName = input.getString("userName");
        startDate = input.getDate("startDate");
        endDate = input.getDate("endDate");
        lastGetDate = input.getDate("lastGetDate");
        dayGet = input.getInt("dayGet");
        isAbleGet = input.getBoolean("isAbleGet");
    }
}
