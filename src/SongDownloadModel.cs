/*
 * Describes a downloadable song in SongDownloadInfo by its id, its name and a BmobFile reference,
 * written and read through the usual paired overrides.
 */
using System;

using cn.bmob.api;
using cn.bmob.io;
using UnityEngine;

public class SongDownloadModel : BmobTable
{
    public const string TABLE = "SongDownloadInfo";


    public BmobInt id { get; set; }

    //歌曲名字
    public string songName { get; set; }

    public BmobFile songFile { get; set; }

    public override void write(BmobOutput output, Boolean all)
    {
        base.write(output, all);
        output.Put("id", id);
        output.Put("songName", songName);
        output.Put("songFile", songFile);
    }

    public override void readFields(BmobInput input)
    {
        base.readFields(input);
        this.id = input.getInt("id");
        this.songName = input.getString("songName");
        // getFile rebuilds the file field as a BmobFile, the same type that write put under
        // songFile.
        this.songFile = input.getFile("songFile");
    }
}
