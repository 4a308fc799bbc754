/// <summary>
/// A named URL entry with a settable name and url and no logic.
/// </summary>
public class ConfigInfo{

    public ConfigInfo()
	{	}

	public string name { get; set; }

	public string url { get; set; }
}
