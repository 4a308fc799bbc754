/// <summary>
/// Plain holder for a task's string id and its integer status.
/// </summary>
public class TaskInfo
{
    public TaskInfo()
    {

    }
    public string id
    {
        get; set;
    }
    public int status
    {
        get; set;
    }
}
