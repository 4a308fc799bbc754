/// <summary>
/// Holds one user's name, nickname, rank position and total score as plain settable properties.
/// </summary>
public class UserRankInfo
{
    public string userName
    {
        get;
        set;
    }

    public string userNick
    {
        get;
        set;
    }

    public int rank
    {
        get;
        set;
    }

    public int totalScore
    {
        get;
        set;
    }
}
