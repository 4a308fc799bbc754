/*
 * Pairs a file name with a BmobFile reference for one record of the table named by TABLE.
 * readFields and write both use the keys fileName and configFile, so the two methods must keep
 * those keys in step.
 */
using UnityEngine;
using cn.bmob.io;
/// <summary>  配置文件信息
/// </summary>
public class ConfigFileModel : BmobTable
{
    public const string TABLE = "ConfigFile";
    public string fileName { get; set; }

    public BmobFile configFile { get; set; }

    public override void readFields(BmobInput input)
    {
        base.readFields(input);
        fileName = input.getString("fileName");

        configFile = input.getFile("configFile");
    }

    public override void write(BmobOutput output, bool all)
    {
        base.write(output, all);
        output.Put("fileName", fileName);

        output.Put("configFile", configFile);
    }
}
