/*
 * Extends the Bmob user type with game profile data: nickname, progress, VIP level, prestige, two
 * stamina-style counters, coin and diamond balances, the chosen role, pet and instrument ids, and
 * the current task and current song. write and readFields call the base user versions first.
 * Account fields inherited from BmobUser are handled there, and only the game columns are added
 * here by key.
 */
using System;

using cn.bmob.api;
using cn.bmob.io;

public class UserModel : BmobUser
{
    public UserModel()
    { }

    //游戏昵称

    public string nickname { get; set; }

    //用户当前关卡

    public BmobInt star { get; set; }

    //用户vip等级

    public BmobInt vipLevel { get; set; }

    //用户声望

    public BmobInt prestige { get; set; }

    //用户体力

    public BmobInt hp { get; set; }

    //用户体力

    public BmobInt physical { get; set; }

    //用户虚拟币数量

    public BmobInt coin { get; set; }

    //用户钻石数量

    public BmobInt diamond { get; set; }

    //用户角色类型

    public BmobInt roleType { get; set; }

    //用户拥有的精灵id

    public BmobInt petId { get; set; }

    //用户拥有的乐器id

    public BmobInt instrumentId { get; set; }

    //用户当前接受的任务

    public string curTaskId { get; set; }

    //用户当前挑战的歌曲

    public BmobInt currentFightSongId { get; set; }

    public override void write(BmobOutput output, Boolean all)
    {
        base.write(output, all);
        output.Put("nickname", nickname);
        output.Put("roleType", roleType);
        output.Put("star", star);
        output.Put("vipLevel", vipLevel);
        // physical and hp are separate columns with their own keys, and both are written on every
        // call.
        output.Put("physical", physical);
        output.Put("hp", hp);
        output.Put("coin", coin);
        output.Put("diamond", diamond);
        output.Put("prestige", prestige);
        output.Put("curTaskId", curTaskId);
        output.Put("petId", petId);
        output.Put("instrumentId", instrumentId);
        output.Put("currentFightSongId", currentFightSongId);
    }

    public override void readFields(BmobInput input)
    {
        base.readFields(input);

        this.nickname = input.getString("nickname");
        this.roleType = input.getInt("roleType");
        this.star = input.getInt("star");
        this.vipLevel = input.getInt("vipLevel");
        this.physical = input.getInt("physical");
        this.hp = input.getInt("hp");
        this.coin = input.getInt("coin");
        this.diamond = input.getInt("diamond");
        this.prestige = input.getInt("prestige");
        // Apart from nickname, curTaskId is the only game column read as a string; every other
        // column here uses getInt.
        this.curTaskId = input.getString("curTaskId");
        this.petId = input.getInt("petId");
        this.instrumentId = input.getInt("instrumentId");
        this.currentFightSongId = input.getInt("currentFightSongId");
    }
}
