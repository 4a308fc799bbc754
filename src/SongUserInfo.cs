/// <summary>
/// Holds a player's per-song record together with many other song fields; GetInfoByModel fills only
/// the id, the user record and the three star flags from a SongUserModel row, and returns null for
/// a null row.
/// </summary>
public class SongUserInfo
{
    public SongUserInfo()
    {

    }
    public int id{ get; set; }
    public int userRecord { get; set; }
    public string highUser { get; set; }
    public int highScores { get; set; }
    public string highName { get; set; }
    public int worship { get; set; }
    public bool levelStar1 { get; set; }
    public bool levelStar2 { get; set; }
    public bool levelStar3 { get; set; }
    public int section { get; set; }
    public int num { get; set; }
    public int soundId { get; set; }
    public int hard { get; set; }
    public int bpm { get; set; }
    public int energy { get; set; }
    public int condition1 { get; set; }
    public int value1 { get; set; }
    public	int condition2 { get; set; }
    public int value2 { get; set; }
    public int condition3 { get; set; }
    public int value3 { get; set; }
    public string imgID { get; set; }
    public int dropItem1 { get; set; }
    public int dropItem2 { get; set; }
    /// <summary>
    /// A public field rather than a property, and GetInfoByModel leaves it null.
    /// </summary>
    public string mode;

    public static SongUserInfo GetInfoByModel(SongUserModel model)
    {
        if (model != null)
        {
            // Every property not set here, such as highScores, bpm and the condition and value
            // pairs, keeps its default of 0, null or false.
            return new SongUserInfo
            {
                id = int.Parse(model.id.ToString()),
                userRecord = int.Parse(model.userRecord.ToString()),
                levelStar1 = model.levelStar1.Get(),
                levelStar2 = model.levelStar2.Get(),
                levelStar3 = model.levelStar3.Get(),
            };
        }
        return null;
    }
}
