/// <summary>
/// Holds a song's name, its all-time and weekly top scores with their holders' names and nicknames,
/// and a worship count, read from a SongBaseModel row.
/// </summary>
public class SongBaseInfo
{
    public SongBaseInfo()
    {

    }
    public int id { get; set; }
    public string songName { get; set; }
    public int highScore { get; set; }
    public string highUser { get; set; }
    public string highUserNick { get; set; }
    public int weekhighScore { get; set; }
    public string weekhighUser { get; set; }
    public string weekhighUserNick { get; set; }
    public int worship { get; set; }

    public static SongBaseInfo GetInfoByModel(SongBaseModel model)
    {
        if (model != null)
        {
            // Each number is parsed from its text, so a malformed value throws, while a null row
            // returns null instead; the name strings are taken as they stand.
            return new SongBaseInfo
            {
                id = int.Parse(model.id.ToString()),
                songName = model.songName,
                highScore = int.Parse(model.highScore.ToString()),
                highUser = model.highUser,
                highUserNick = model.highUserNick,
                weekhighScore = int.Parse(model.weekhighScore.ToString()),
                weekhighUser = model.weekhighUser,
                weekhighUserNick = model.weekhighUserNick,
                worship = int.Parse(model.worship.ToString()),
            };
        }
        return null;
    }
}
