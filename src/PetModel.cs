/*
 * Stores one pet per row in PetInfo, tied to a user by userName, with a level and, for each of six
 * parts, a bought count and an equipped count. write sends the base fields first and then every
 * property under a key equal to its name, and readFields reads the same keys back. Adding a part
 * therefore means adding two properties plus a matching line for each in both methods.
 */
using System;

using cn.bmob.api;
using cn.bmob.io;

public class PetModel : BmobTable
{
    public const string TABLE = "PetInfo";

    //宠物唯一id

    public BmobInt id { get; set; }

    //角色对应用户

    public string userName { get; set; }

    //宠物等级

    public BmobInt Starts { get; set; }

    //第1部件购买数量

    public BmobInt BuyPart1 { get; set; }

    //第1部件已装备数量

    public BmobInt EqpPart1 { get; set; }

    //第2部件购买数量

    public BmobInt BuyPart2 { get; set; }

    //第2部件已装备数量

    public BmobInt EqpPart2 { get; set; }

    //第3部件购买数量

    public BmobInt BuyPart3 { get; set; }

    //第3部件已装备数量

    public BmobInt EqpPart3 { get; set; }

    //第4部件购买数量

    public BmobInt BuyPart4 { get; set; }

    //第4部件已装备数量

    public BmobInt EqpPart4 { get; set; }
    
    //第5部件购买数量

    public BmobInt BuyPart5 { get; set; }

    //第5部件已装备数量

    public BmobInt EqpPart5 { get; set; }
    
    //第6部件购买数量

    public BmobInt BuyPart6 { get; set; }

    //第6部件已装备数量

    public BmobInt EqpPart6 { get; set; }

    public override void write(BmobOutput output, Boolean all)
    {
        base.write(output, all);
        output.Put("userName", userName);
        output.Put("id", id);
        output.Put("Starts", Starts);
        // Parts go in pairs, bought then equipped, for parts 1 through 6; keep each pair's key
        // spelling identical to the one used in readFields.
        output.Put("BuyPart1", BuyPart1);
        output.Put("EqpPart1", EqpPart1);
        output.Put("BuyPart2", BuyPart2);
        output.Put("EqpPart2", EqpPart2);
        output.Put("BuyPart3", BuyPart3);
        output.Put("EqpPart3", EqpPart3);
        output.Put("BuyPart4", BuyPart4);
        output.Put("EqpPart4", EqpPart4);
        output.Put("BuyPart5", BuyPart5);
        output.Put("EqpPart5", EqpPart5);
        output.Put("BuyPart6", BuyPart6);
        output.Put("EqpPart6", EqpPart6);
    }

    public override void readFields(BmobInput input)
    {
        base.readFields(input);
        // Reads the same fifteen keys that write puts; the key Starts keeps its capital S,
        // matching both the property and the written column.
        this.userName = input.getString("userName");
        this.id = input.getInt("id");
        this.Starts = input.getInt("Starts");
        this.BuyPart1 = input.getInt("BuyPart1");
        this.EqpPart1 = input.getInt("EqpPart1");
        this.BuyPart2 = input.getInt("BuyPart2");
        this.EqpPart2 = input.getInt("EqpPart2");
        this.BuyPart3 = input.getInt("BuyPart3");
        this.EqpPart3 = input.getInt("EqpPart3");
        this.BuyPart4 = input.getInt("BuyPart4");
        this.EqpPart4 = input.getInt("EqpPart4");
        this.BuyPart5 = input.getInt("BuyPart5");
        this.EqpPart5 = input.getInt("EqpPart5");
        this.BuyPart6 = input.getInt("BuyPart6");
        this.EqpPart6 = input.getInt("EqpPart6");
        
    }
}
