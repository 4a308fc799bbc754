/*
 * Describes one shop item record of the table named by TABLE, made of six integer fields and three
 * text fields. write puts each one under a column key of the same name, and readFields reads those
 * keys back in the same order. Both methods run after the base class has processed its own fields.
 */
using UnityEngine;
using cn.bmob.io;
/// <summary> 商品数据信息
/// </summary>
public class CommodityModel : BmobTable
{
    public const string TABLE = "CommodityInfo";
    public BmobInt cargoId { get; set; }
    public BmobInt propId { get; set; }
    public BmobInt amount { get; set; }
    public BmobInt moreIn { get; set; }
    /// <summary>
    /// currency and cost are plain integers here; nothing in this class ties a currency value to a
    /// price or a meaning.
    /// </summary>
    public BmobInt currency { get; set; }
    public BmobInt cost { get; set; }
    public string propName { get; set; }
    public string text { get; set; }
    public string privilege { get; set; }

    public override void write(BmobOutput output, bool all)
    {
        base.write(output, all);

        output.Put<int>("cargoId", cargoId);
        output.Put<int>("propId", propId);
        output.Put<int>("amount", amount);
        output.Put<int>("moreIn", moreIn);
        output.Put<int>("currency", currency);
        output.Put<int>("cost", cost);
        output.Put("propName", propName);
        output.Put("text", text);
        output.Put("privilege", privilege);
    }
    public override void readFields(BmobInput input)
    {
        base.readFields(input);
        cargoId = input.getInt("cargoId");
        propId = input.getInt("propId");
        amount = input.getInt("amount");
        moreIn = input.getInt("moreIn");
        currency = input.getInt("currency");
        cost = input.getInt("cost");
        propName = input.getString("propName");
        text = input.getString("text");
        privilege = input.getString("privilege");
    }
}
