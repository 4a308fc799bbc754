/*
 * Loads a list of named config files from the Bmob ConfigFile table into configDict, mapping each
 * file name to its download url. It then downloads the file named filterwords and appends its
 * comma-separated entries to filterWords. Start runs the lookup, and its callback starts the
 * download, so filterWords stays empty until both have finished. The callback also runs when the
 * lookup fails; then the filterwords entry is missing and nothing is downloaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using UnityEngine.UI;
using cn.bmob.io;
using cn.bmob.api;
using cn.bmob.http;
using cn.bmob.response;
using cn.bmob.exception;

public class ConfigManager : MonoBehaviour {

    /// <summary>
    /// Assigned in Awake; unlike the other manager, the setter is public.
    /// </summary>
    public static ConfigManager Instance
    {
        get;
        set;
    }

    public delegate void GetConfigCompleteCallback();
    public const string FILTER_CONFIG = "filterwords";
    //配置文件
    public Dictionary<string, ConfigInfo> configDict = new Dictionary<string, ConfigInfo>();

    //敏感字（包括英文，区分大小写）
    [HideInInspector]
    public List<string> filterWords = new List<string>();

    private void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        GetConfigInfoCloud(OnComplete);
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnComplete()
    {
        GetFilterwords();
    }

    //获取配置文件
    /// <summary>
    /// 获得配置的信息
    /// </summary>
    /// <param name="name">  配置文件名: 包括filterword</param>
    public ConfigInfo GetConfigInfo(string name)
    {
         ConfigInfo info = null;
        // Returns null for an unknown name, including before the cloud lookup has finished.
        configDict.TryGetValue(name, out info);

        return info;

    }

    //获得配置的json文件(address)
    private void GetConfigInfoCloud(GetConfigCompleteCallback callback = null)
    {
        BmobQuery query = new BmobQuery();
        query.Count();
        ConfigFileModel model = null;
        // No Limit is set on this query; from each row only fileName and the url of the attached
        // file are kept.
        LoginManager.Instance.Bmob.Find<ConfigFileModel>("ConfigFile", query, (resp, exception) =>
        {
            if (exception != null)
            {
                if (callback != null)
                {
                    callback();
                }
                print("查询失败, 失败原因为： " + exception.Message);
                return;
            }

            List<ConfigFileModel> resList = resp.results;
            if (resList != null)
            {
                foreach (ConfigFileModel m in resList)
                {
                    ConfigInfo info = new ConfigInfo();
                    info.name = m.fileName;
                    info.url = m.configFile.url;
                    // The first row for a name wins and later rows with the same name are skipped.
                    if (!configDict.ContainsKey(info.name))
                    {
                        configDict.Add(info.name, info);
                    }
                }
            }
            if (callback != null)
            {
                callback();
            }
        });
    }

    public void GetFilterwords()
    {
        ConfigInfo info = GetConfigInfo(FILTER_CONFIG);
        if (info != null)
        {
            // With no filterwords entry, nothing is downloaded and filterWords stays as it is.
            StartCoroutine(LoadConfigFile(info.url));
        }
    }

    IEnumerator LoadConfigFile(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        // On a download error nothing is added to filterWords.
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("LoadFilterWord>>加载敏感字失败:" + www.error);
            yield break;
        }

        string allcontent = www.text;
        // Example: the text "a, b ,c" splits into three entries, which become "a", "b" and "c"
        // after Trim; they are added to any words already in the list.
        string[] words = allcontent.Split(',');
        Debug.Log("LoadFilterWord>>加载敏感字:" + words.Length);
        if (words.Length > 0)
        {
            for (int a = 0; a < words.Length; a++)
            {
                filterWords.Add(words[a].Trim());
            }
        }
    }

}
