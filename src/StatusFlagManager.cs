/*
 * Loads status flag rows from the cloud table StatusFlag and caches them in two lookups for other
 * code to query. Start runs the load once, and GetStatusFlagByCloud can be called again with a
 * callback that runs only after a successful load. Each row becomes a StatusFlagInfo stored both
 * by flag name and by name joined with version.
 */
using System.Collections.Generic;
using cn.bmob.response;
using UnityEngine;
using AlvadexTool;
using cn.bmob.io;
using cn.bmob.exception;
using cn.bmob.http;

public class StatusFlagManager : MonoBehaviour
{
    public delegate void GetStatusFlagComplete();
    private Dictionary<string, StatusFlagInfo> statusFlagDict = new Dictionary<string, StatusFlagInfo>();
    private Dictionary<string, StatusFlagInfo> statusDict = new Dictionary<string, StatusFlagInfo>();
    public static StatusFlagManager Instance { get; private set; }
    private void Awake()
    {
        Instance = this;
    }
    void Start()
    {
        GetStatusFlagByCloud();
    }
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.V))
        {
            Debug.Log("当前游戏版本:" + Application.version);
        }
    }
    private void AddStatusFlagInfo(StatusFlagInfo info)
    {
        StatusFlagInfo tmp = null;
        // Keeps the first row seen for a name, so later rows with the same name, such as other
        // versions, are ignored.
        statusFlagDict.TryGetValue(info.flagName, out tmp);
        if (tmp == null)
        {
            statusFlagDict.Add(info.flagName, info);
        }
    }
    public StatusFlagInfo GetStatusFlagByName(string name)
    {
        StatusFlagInfo tmp = null;
        statusFlagDict.TryGetValue(name, out tmp);
        return tmp;
    }
    private void AddStatus(StatusFlagInfo info)
    {
        StatusFlagInfo tmp = null;
        // Name and version are joined with no separator, so a flag "a" whose version prints as "1"
        // is stored as "a1", and GetStatus needs that same string.
        string id = info.flagName + info.version;
        statusDict.TryGetValue(id, out tmp);
        if (tmp == null)
        {
            statusDict.Add(id, info);
        }
    }
    public StatusFlagInfo GetStatus(string id)
    {
        StatusFlagInfo tmp = null;
        statusDict.TryGetValue(id, out tmp);
        return tmp;
    }
    public void GetStatusFlagByCloud(GetStatusFlagComplete callback = null)
    {
        BmobQuery bquery = new BmobQuery();
        bquery.Limit(10000);
        LoginManager.Instance.Bmob.Find<StatusFlagModel>("StatusFlag", bquery, (resp, exception) => {
            if (exception != null)
            {
                print("查询失败, 失败原因为： " + exception.Message);
            }
            else
            {
                List<StatusFlagModel> lsModel = resp.results;
                // Only the by-name lookup is cleared before reloading; statusDict keeps entries
                // from earlier loads.
                statusFlagDict.Clear();
                foreach (StatusFlagModel m in lsModel)
                {
                    StatusFlagInfo info = new StatusFlagInfo();
                    info.status = int.Parse(m.status.ToString());
                    info.flagName = m.flagName;
                    info.version = m.version;
                    AddStatusFlagInfo(info);
                    AddStatus(info);
                }
                if(callback!=null)
                {
                    callback();
                }
            }
        });
    }
}
