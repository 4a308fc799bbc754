/*
 * Holds shared per-song records in SongBaseInfo: the all-time high score with its user and
 * nickname, the weekly high score with its user and nickname, a worship count and the song name.
 * Several properties are stored under keys that differ from their names. The key strings in write
 * and readFields, not the property names, define the columns.
 */
using System;

using cn.bmob.api;
using cn.bmob.io;

public class SongBaseModel : BmobTable
{
    public const string TABLE = "SongBaseInfo";


    public BmobInt id { get; set; }

    public string highUser { get; set; }

    public string highUserNick { get; set; }

    public BmobInt highScore { get; set; }

    public BmobInt weekhighScore { get; set; }

    public string weekhighUser { get; set; }

    public string weekhighUserNick { get; set; }

    public BmobInt worship { get; set; }


    //简谱名字
    public string songName { get; set; }
    public override void write(BmobOutput output, Boolean all)
    {
        base.write(output, all);

        output.Put("id", id);
        output.Put("highUser", highUser);
        output.Put("highUserNick", highUserNick);
        output.Put("highScore", highScore);
        // The three weekly properties map to weekRecordScore, weekRecordUserName and
        // weekRecordUserNick, and readFields uses the same three keys.
        output.Put("weekRecordScore", weekhighScore);
        output.Put("weekRecordUserName",weekhighUser);
        output.Put("weekRecordUserNick",weekhighUserNick);
        output.Put("worship", worship);

        // Stored under SongName with a capital S, unlike the lower-case songName key in
        // SongDownloadModel and SongModel.
        output.Put("SongName", songName);
        
    }

    public override void readFields(BmobInput input)
    {
        base.readFields(input);
        
        this.id = input.getInt("id");
        this.highUser = input.getString("highUser");
        this.highScore = input.getInt("highScore");
        this.highUserNick = input.getString("highUserNick");
        this.weekhighScore = input.getInt("weekRecordScore");
        this.weekhighUser = input.getString("weekRecordUserName");
        this.weekhighUserNick = input.getString("weekRecordUserNick");
        this.worship = input.getInt("worship");
        this.songName = input.getString("SongName");
    }
}
