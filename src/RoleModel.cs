/*
 * Represents one game role in RoleInfo: a numeric id, the role name, its owner's userName, a
 * nickname, a level and a grade. Matching write and readFields overrides convert these to and from
 * Bmob fields.
 */
using System;

using cn.bmob.api;
using cn.bmob.io;

public class RoleModel : BmobTable
{
    public const string TABLE = "RoleInfo";

    //角色id

    public BmobInt id { get; set; }

    //角色名字

    public string roleName { get; set; }

    //角色对应用户

    public string userName { get; set; }

    //昵称

    public string nickName { get; set; }

    //角色等级

    public BmobInt level { get; set; }

    //角色品阶

    public BmobInt grade { get; set; }

    public override void write(BmobOutput output, Boolean all)
    {
        base.write(output, all);
        output.Put("id", id);
        output.Put("roleName", roleName);
        output.Put("userName", userName);
        output.Put("nickName", nickName);
        output.Put("level", level);
        output.Put("grade", grade);
    }

    /// <summary>
    /// Restores the base fields first, then each column by the key write used, so renaming a column
    /// means changing both methods.
    /// </summary>
    public override void readFields(BmobInput input)
    {
        base.readFields(input);
        this.id = input.getInt("id");
        this.roleName = input.getString("roleName");
        this.userName = input.getString("userName");
        this.nickName = input.getString("nickName");
        this.level = input.getInt("level");
        this.grade = input.getInt("grade");
    }
}
