/// <summary>
/// Holds a song's state for one user; GetInfoByModel fills only the id, the two names and the
/// download and award flags from a SongModel row.
/// </summary>
public class SongInfo
{
    public SongInfo()
    {

    }
    public int soundId { get; set; }
    public string songName { get; set; }
    public string userName { get; set; }
    public bool isDownLoad { get; set; }
    public bool isAward { get; set; }
    public string musicName { get; set; }
    public int stars { get; set; }
    public int needDiamond { get; set; }
    public int getDiamond { get; set; }
    public bool isLock { get; set; }
    public string imageId { get; set; }

    public static SongInfo GetInfoByModel(SongModel model)
    {
        if (model != null)
        {
            // The row's id becomes soundId, while musicName, stars, the two diamond values, isLock
            // and imageId keep their defaults of null, 0 or false.
            return new SongInfo
            {
                soundId = int.Parse(model.id.ToString()),
                songName = model.songName,
                userName = model.userName,
                isDownLoad = model.isDownloaded.Get(),
                isAward = model.isAward.Get(), 
            };
        }
        return null;
    }

}
