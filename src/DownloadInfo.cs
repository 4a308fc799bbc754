/// <summary>
/// File name, source url and local path for one download, with no logic.
/// </summary>
public class DownloadInfo{

	public DownloadInfo ()
	{	}

	public string filename { get; set; }

	public string url { get; set; }

	public string localPath { get; set; }
}
