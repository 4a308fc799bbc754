/// <summary>
/// Plain holder for a status flag's id, version text, status code and name.
/// </summary>
public class StatusFlagInfo
{
    public StatusFlagInfo()
    {

    }
    public int id { get; set; }
    public string version { get; set; }
    public int status { get; set; }
    public string flagName { get; set; }
}
