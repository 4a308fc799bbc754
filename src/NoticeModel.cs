/*
 * Holds one notice row, an integer index and its text content, converted to and from Bmob fields
 * by write and readFields.
 */
using System;

using cn.bmob.api;
using cn.bmob.io;

public class NoticeModel : BmobTable
{
    public const string TABLE = "NoticeInfo";


    public BmobInt index { get; set; }

    public string content { get; set; }

    /// <summary>
    /// The keys here must stay equal to those readFields looks up, since the two sides are matched
    /// by name.
    /// </summary>
    public override void write(BmobOutput output, Boolean all)
    {
        base.write(output, all);
        output.Put("index", index);
        output.Put("content", content);
    }

    public override void readFields(BmobInput input)
    {
        base.readFields(input);
        this.index = input.getInt("index");
        this.content = input.getString("content");
    }
}
