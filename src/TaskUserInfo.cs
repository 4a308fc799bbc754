/// <summary>
/// Plain holder for a player's current task id and its status.
/// </summary>
public class TaskUserInfo
{
    public TaskUserInfo()
    {

    }
    public string curTaskId
    {
        get; set;
    }
    public int status
    {
        get; set;
    }
}
