/// <summary>
/// Plain holder for one notice: its position index and its text content.
/// </summary>
public class NoticeInfo
{
    public NoticeInfo()
    {

    }
    public int index { get; set; }
    public string content { get; set; }
}
