/*
 * Brings local config files in line with the ConfigFile cloud table and reports through a stored
 * CheckUpdateComplete callback. It passes 0 when updating is off, when a query or download fails,
 * or when nothing changed, and 1 after the changed files are copied. The table rows are cached by
 * file name, then a manifest named ConfigFileMd5.txt is downloaded and each name|md5 line is
 * compared with the file under dataPath. Stale or absent files are downloaded one at a time
 * through ThreadManager. Its completion handler only records the path and raises a flag, and
 * Update then starts the copy from dataPath into appResPath.
 */
using UnityEngine;
using System.Collections;
using AlvadexTool;

using System.IO;
using System;
using System.Collections.Generic;

using cn.bmob.api;
using cn.bmob.response;
using cn.bmob.io;
using cn.bmob.http;



public class UpdateManager : MonoBehaviour
{
	/// <summary>
	/// The callback is kept in CheckCompleteCallback because every later step reports through that
	/// field rather than through a parameter; with isUpdateConfig false the answer is 0 at once.
	/// </summary>
	public void CheckConfigUpdate(CheckUpdateComplete callback)
	{
		if (isUpdateConfig == true)
		{
			CheckCompleteCallback = callback;
			OnGetConfigListFromBmob(OnGetConfigsComplete);
		}
		else
		{
			callback(0);
		}
	}
	
	//从bmob获取配置文件列表
	private void OnGetConfigListFromBmob(GetConfigListComplete callback)
	{
		Debug.Log ("OnGetConfigListFromBmob>>>");

		// Count asks the service to return the total number of matches in resp.count alongside the
		// rows; here that total is only logged.
		BmobQuery query = new BmobQuery();

		//查询符合条件的数量
		query.Count();

		//查询ConfigFile表下的数据
		LoginManager.Instance.Bmob.Find<ConfigFileModel>("ConfigFile", query, (resp, exception) =>  
		                                                 {
			// A failed query ends the whole check with code 0 through the stored callback, and the
			// callback passed to this method is not invoked.
			if (exception != null)
			{
				print("查询失败, 失败原因为： " + exception.Message);
				CheckCompleteCallback(0);
				return;
			}
			
			List<ConfigFileModel> results = resp.results;
			BmobInt count = resp.count;
			
			//满足条件的对象个数
			print("满足条件的对象个数为： " + count.Get());
			
			// AddConfigFile keeps only the first row for each fileName, so a duplicate name in the
			// table is ignored.
			foreach(ConfigFileModel file in results)
			{
				AddConfigFile(file);
			}

			callback();

			return;
		}
		);
	}
	
	//获取表内的配置文件列表成功
	private void OnGetConfigsComplete()
	{
		//先更新md5文件
		
		ConfigFileModel md5File = GetConfigFile("ConfigFileMd5.txt");
		
		// The manifest row is the only one fetched here; the other cached rows are used later,
		// once a manifest line names them.
		if(md5File != null)
		{
			print("更新存配置文件md5的文件>>" + md5File.fileName);

			StartCoroutine(OnDownloadMd5File(md5File.configFile.url, md5File.fileName));
		}
		else
		{
			print("md5File is null!");
		}
		
	}
	
	//配置文件md5文件下载
	private IEnumerator OnDownloadMd5File(string url,string fileName)
	{
		string random = DateTime.Now.ToString("yyyymmddhhmmss");
		Debug.Log ("OnDownloadFile>>>" + url);

		WWW www = new WWW(url);
		yield return www;

		// WWW reports failure through a non-empty error string, so a failed download reports 0 and
		// stops the coroutine.
		if(!string.IsNullOrEmpty(www.error))
		{
			Debug.Log ("md5 file download failed>>" + www.error);
			CheckCompleteCallback(0);
			yield break;
		}
		
		Debug.Log ("md5文件下载完成>>" + dataPath + fileName);

		// The manifest is saved under dataPath before it is parsed, and WriteAllBytes replaces any
		// earlier copy.
		if(Directory.Exists(dataPath)== false)
		{
			Directory.CreateDirectory(dataPath);
		}
		
		//存md5文件
		File.WriteAllBytes (dataPath+fileName,www.bytes);

		Debug.Log ("下载完成>>>" + www.text);

		
		//文件内容
		string filesText= www.text;
		
		// Each line is read as name|md5. For example, "cfg/a.txt|" followed by a hash gives
		// keyValue[0] "cfg/a.txt" and the hash in keyValue[1]. Blank lines, such as the one after
		// a trailing newline, are skipped.
		string[] files=filesText.Split('\n');
		
		for(int i=0;i<files.Length;i++)
		{
			if(string.IsNullOrEmpty(files[i])){
				continue;
			}
			string[] keyValue=files[i].Split('|');
			
			string fileLocalName = keyValue[0];

			// Trim removes surrounding whitespace from the combined path, including a carriage
			// return left on the line by splitting only on '\n'.
			string f = (dataPath + fileLocalName).Trim ();

			// A name that resolves outside dataPath, for instance through "..", is skipped before
			// any directory is created or any file deleted.
			if(IsUnderDataPath(f) == false)
			{
				Debug.Log ("skip file outside data path>>" + fileLocalName);
				continue;
			}

			string fillDirectory=Path.GetDirectoryName(f);
			if(Directory.Exists(fillDirectory)==false)
			{
				Directory.CreateDirectory(fillDirectory);
			}
			
			bool isNeedUpdate=false;
			// A missing file is queued without looking at the hash, so keyValue[1] is read only
			// when the file already exists.
			if(File.Exists(f)==false)
			{
				isNeedUpdate=true;
			}
			else
			{
				//获取本地md5
				string fmd5=keyValue[1].Trim();
				
				//计算文件md5
				string nowfmd5=Util.GetMd5file(f);
				
				//md5不一致需要更新
				if(!fmd5.Equals(nowfmd5))
				{
					// The stale file is deleted before its download and its path is recorded in
					// needDownloadFiles; absent files are not added to that list.
					needDownloadFiles.Add(f);
					File.Delete(f);
					isNeedUpdate=true;
				}
				
			}
			
			//下载更新该文件
			if(isNeedUpdate==true)
			{
				// The manifest name is looked up among the cached table rows, and a name with no
				// matching row is never queued.
				ConfigFileModel file = GetConfigFile(fileLocalName);

				if(file != null)
				{
					string url2 = file.configFile.url;

					// loadingFile holds download URLs, and localFileDict maps each URL back to its
					// local path so the loop below can recover the target.
					loadingFile.Add(url2); //待更新的文件
					localFiles.Add(f);
					AddLocalFile(url2,f);
				}
			}
		}

		// Files download strictly one after another: after each BeginDownload the coroutine waits
		// frame by frame until the path string reported by the thread callback equals localPath,
		// while copies proceed separately from Update.
		if(loadingFile.Count > 0)
		{
			print("需要更新配置文件个数>>" + loadingFile.Count);

			//对每一个需要更新的文件进行更新
			foreach(string file in loadingFile)
			{
				string localPath = GetLocalFile(file);

				print("localPath>>" + localPath);

				print("更新文件22>>" + localPath);

				BeginDownload(file,localPath);
				
				//等待该文件下载更新完成
				while (IsDownOK(localPath)==false)
				{
					yield return new WaitForEndOfFrame ();
				}
			}
		}
		else
		{
			print("没有配置配置文件需要更新！");

			// With nothing queued, the check ends with code 0, the same code used for a failure.
			CheckCompleteCallback(0); //没有需要更新的配置文件
		}
	}

	//开始下载文件
	private void BeginDownload(string url,string file)
	{
		// url and file go into the event parameters in that order, and the key UpdateDownload is
		// the name OnThreadCompleted switches on.
		object[] param=new object[2]{url,file}; 
		//唯一的key,用来回调识别使用
		ThreadEvent ev=new ThreadEvent();
		ev.Key="UpdateDownload";
		ev.evParams.AddRange(param);
		threadMgr.AddEvent(ev,OnThreadCompleted);
	}
	
	//下载线程回调
	private void OnThreadCompleted(NotiData data)
	{
		// Rather than copying here, the handler records the path for IsDownOK, stores the name
		// relative to dataPath, and sets isCopyFileAble so that the next Update starts the copy
		// coroutine.
		switch(data.evName){
		case "UpdateExtract":
			break;
		case "UpdateDownload":
			
			Debug.Log(data.evParam.ToString()+" 下载完成!");
			downloadFiles.Add(data.evParam.ToString());
			
			Debug.Log("downloadFiles>>" + downloadFiles.Count + ",needDownloadFiles>>" + needDownloadFiles);
			
			Debug.Log ("OnThreadCompleted>>下载完成开始复制");
			//从persist复制文件

			curCopyFileName = data.evParam.ToString().Replace(dataPath,string.Empty);
			isCopyFileAble = true;

			break;
		}
	}
	
	/// <summary>
	/// True once the thread callback has recorded this exact path string; List.Contains compares
	/// strings case-sensitively and character by character.
	/// </summary>
	bool IsDownOK(string file){
		return downloadFiles.Contains(file);
	}

	/// <summary>
	/// Both paths are resolved to absolute form, and the file path must be strictly longer than the
	/// base and start with it under ordinal comparison, so dataPath itself is rejected. When
	/// dataPath is empty, the base is the working directory followed by a separator.
	/// </summary>
	private bool IsUnderDataPath(string path)
	{
		string basePath = string.IsNullOrEmpty(dataPath)
			? Directory.GetCurrentDirectory() + Path.DirectorySeparatorChar
			: Path.GetFullPath(dataPath);
		string fullPath = Path.GetFullPath(path);
		return fullPath.Length > basePath.Length && fullPath.StartsWith(basePath, StringComparison.Ordinal);
	}
	
	/// <summary>
	/// Receives a name relative to dataPath from Update, so the Replace matters only if an absolute
	/// path is passed; the old copy under appResPath is deleted before the new one is written.
	/// </summary>
	IEnumerator OnExtractResource (string filename)
	{
		//还没释放过
		if (!Directory.Exists(appResPath))
		{
			Directory.CreateDirectory(appResPath);
		}
		//去掉persist路径
		string tempfilename = filename.Replace (dataPath, string.Empty);
		string infile=appResPath+tempfilename;
		string outfile = dataPath + tempfilename;

		//删除原来资源文件再复制
		if(File.Exists(infile))
		{
			File.Delete(infile);
		}
		//ios读不到path路径，复制过去
		if(Application.platform==RuntimePlatform.IPhonePlayer)
		{
			WWW www = new WWW(outfile);
			yield return www;
			if (www.isDone)
			{
				File.WriteAllBytes(infile, www.bytes);
			}
		}//android可以获取到path路径
		else
		{
			Debug.Log ("复制文件>>" + filename);

			Debug.Log("outfile>>" + outfile + ",\ninfile" + infile);

			File.Copy(outfile,infile,true);
		}
		
		yield return new WaitForEndOfFrame();
		
		// copiedFiles gets relative names while loadingFile holds URLs, so only their counts are
		// compared; for example, three queued URLs finish the check after the third copy.
		copiedFiles.Add(filename);

		curCopyFileName = string.Empty;

		//所有文件复制完成！
		if(copiedFiles.Count == loadingFile.Count)
		{
			Debug.Log ("所有配置文件复制完成！");

			loadingFile.Clear();
			localFiles.Clear();
			localFileDict.Clear();
			copiedFiles.Clear();
			downloadFiles.Clear();

			CheckCompleteCallback(1);

			yield return 0;
		}
	}

	#region 


	/// <summary>
	/// The paths are resolved in Awake so they are set before any coroutine or Update uses them.
	/// </summary>
	void Awake()
	{

		dataPath = Util.GetDataPath();
		appResPath = Util.GetAppResPath();
		
	}
	
	void Start()
	{
		
		// ThreadManager is looked up on the same GameObject; threadMgr stays null until Start
		// runs, and BeginDownload depends on it.
		threadMgr = (ThreadManager)this.gameObject.GetComponent ("ThreadManager");

	}

	void Update()
	{
		// The flag is checked once per frame and cleared before the coroutine starts, so one
		// completion leads to a single copy.
		if(isCopyFileAble == true)
		{
			isCopyFileAble = false;

			//从data目录更新streamingAsset目录文件
			StartCoroutine(OnExtractResource(curCopyFileName));
		}

	}

	//添加bmob配置文件信息
	private void AddConfigFile(ConfigFileModel file)
	{
		// TryGetValue leaves temp null for a new name, so only the first row with a given fileName
		// is stored.
		ConfigFileModel temp = null;
		
		configFileDict.TryGetValue(file.fileName,out temp);
		
		if(temp == null)
		{
			configFileDict.Add(file.fileName, file);
		}
	}
	
	//获取配置文件信息
	private ConfigFileModel GetConfigFile(string filename)
	{
		
		ConfigFileModel temp = null;
		
		configFileDict.TryGetValue(filename,out temp);
		
		return temp;
	}

	//添加本地文件信息
	private void AddLocalFile(string url, string localpath)
	{
		string temp = null;
		
		// As with config rows, only the first local path recorded for a URL is kept.
		localFileDict.TryGetValue(url,out temp);
		
		if(temp == null)
		{
			localFileDict.Add(url, localpath);
		}
	}
	
	//获取本地文件信息
	private string GetLocalFile(string url)
	{
		
		string temp = null;
		
		localFileDict.TryGetValue(url,out temp);
		
		return temp;
	}

	/// <summary>
	/// A path containing "://" is fetched through WWW, because File.ReadAllText accepts only
	/// file-system paths.
	/// </summary>
	private IEnumerator LoadConfigFile(string filename)
	{
		string content=string.Empty;
		
		string path= Path.Combine(Application.streamingAssetsPath, filename);

		Debug.Log ("LoadConfigFile>>" + path);
		
		if (path.Contains("://"))
		{

			Debug.Log ("LoadConfigFile>>>1111");

			WWW www = new WWW(path);
			yield return www;
			content = www.text;

			Debug.Log ("LoadConfigFile>>>22");
			
		}//windows 支持读streamAssets文件
		else
		{	
			content=File.ReadAllText(path);
		}


	}
	
	//音乐文件下载
	private IEnumerator OnDownloadMusicFile(string url,string fileName)
	{
		string random = DateTime.Now.ToString("yyyymmddhhmmss");
		Debug.Log ("OnDownloadMusicFile>>>" + url);
		
		WWW www = new WWW(url);
		yield return www;
		
		Debug.Log ("文件下载完成>>" + dataPath + fileName);
		
		if(Directory.Exists(dataPath)== false)
		{
			Directory.CreateDirectory(dataPath);
		}
		
		//存文件
		File.WriteAllBytes (dataPath+fileName,www.bytes);

	}

	//下载线程回调
	private void OnDownloadMusicCompleted(NotiData data)
	{
		switch(data.evName){
		case "UpdateExtract":
			break;
		case "UpdateDownload":
			
			Debug.Log ("OnThreadCompleted>>下载完成开始复制");
			//从persist复制文件
			
			curCopyFileName = data.evParam.ToString().Replace(dataPath,string.Empty);
			isCopyFileAble = true;
			
			Debug.Log ("OnDownloadMusicCompleted>>curCopyFileName:" + curCopyFileName);
			break;
		}
	}
	
	//开始下载文件
	private void BeginDownloadMusic(string url,string file)
	{
		object[] param=new object[2]{url,file}; 
		//唯一的key,用来回调识别使用
		ThreadEvent ev=new ThreadEvent();
		ev.Key="UpdateDownload";
		ev.evParams.AddRange(param);
		threadMgr.AddEvent(ev,OnDownloadMusicCompleted);
	}


	/// <summary>
	/// downloadFiles receives paths as the thread reports them and is polled by IsDownOK.
	/// </summary>
	private List<string> downloadFiles=new List<string>();
	private List<string> needDownloadFiles=new List<string>();
	private List<string> copiedFiles=new List<string>();

	/// <summary>
	/// loadingFile holds the URLs queued in the current run, and its count is the target that ends
	/// the copy phase.
	/// </summary>
	private List<string> loadingFile = new List<string>();

	private List<string> localFiles = new List<string> ();

	//以配置文件名为key存配置文件信息
	private Dictionary<string,ConfigFileModel> configFileDict = new Dictionary<string, ConfigFileModel>();
	//以配置文件url为key存本地文件信息
	private Dictionary<string,string> localFileDict = new Dictionary<string, string>();

	/// <summary>
	/// When false, CheckConfigUpdate reports 0 without contacting the service.
	/// </summary>
	public bool isUpdateConfig=false;

	/// <summary>
	/// Set by CheckConfigUpdate and invoked by the later steps with 0 or 1.
	/// </summary>
	private CheckUpdateComplete CheckCompleteCallback;

	//用于在主线程里开始复制
	private bool isCopyFileAble = false;
	/// <summary>
	/// Relative name handed from the download callback to Update, emptied after each copy.
	/// </summary>
	private string curCopyFileName = string.Empty;

	//测试code
	private string wwwpath="file:///E:/testMusic.ogg";

	/// <summary>
	/// Set in Awake from Util and joined to file names by plain string concatenation rather than
	/// Path.Combine.
	/// </summary>
	private string dataPath;
	private string appResPath;

	private ThreadManager threadMgr;

	//更新检查完成code
	public delegate void CheckUpdateComplete(int ret);

	//获取bmob的配置文件列表
	public delegate void GetConfigListComplete();
	#endregion
	
}
