/// <summary>
/// Holds a song's id, name and download address, taken from the url of the row's songFile; the row
/// is not null-checked, so it must be non-null.
/// </summary>
public class SongDownloadInfo
{
    public SongDownloadInfo()
    {

    }
    public int id { get; set; }
    public string songName { get; set; }
    public string songUrl { get; set; }
    public static SongDownloadInfo GetInfoByModel(SongDownloadModel model)
    {
        return new SongDownloadInfo
        {
            id = int.Parse(model.id.ToString()),
            songName = model.songName,
            songUrl = model.songFile.url,
        };
    }
}
