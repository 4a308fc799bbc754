/*
 * Keeps the logged-in user's backpack item counts in memory, keyed by item id, and mirrors them to
 * the Bmob "BackpackInfo" table. Start loads every row for the user's name and rebuilds the
 * dictionary, except in admin mode. Either way it raises LoginManager.isBackpackInited so other
 * code can wait for it. UpdateBackpack adds a delta to the cached count and UpdateBackpackNum sets
 * an absolute count. Both pass to UpdateBackpackCloud, which finds the user's row for that id,
 * updates or creates it, and only then refreshes the cache and calls back. LoginManager.Instance
 * and its userInfo must exist before any of these run.
 */
using UnityEngine;
using System.Collections.Generic;
using cn.bmob.io;
using AlvadexTool;
using System.Security.Cryptography;
using cn.bmob.http;
using cn.bmob.api;

using cn.bmob.response;
using cn.bmob.exception;
using LitJson;
using UnityEngine.UI;

public class BackpackInfoMangager : MonoBehaviour {

	/// <summary>
	/// Set true only after a cloud load succeeds; the failure path leaves it false.
	/// </summary>
	public bool isFirstInit = false;
	/// <summary>
	/// Only InitDefaultBackpack sets this, and that method does nothing else.
	/// </summary>
	public bool isDefaultInitOk = false;

	/// <summary>
	/// Holds at most one entry per item id, because AddBackpackInfo ignores an id that is already
	/// present.
	/// </summary>
	public Dictionary<int, BackpackInfo> backpackInfoDict = new Dictionary<int, BackpackInfo>();

	public static BackpackInfoMangager Instance { get; private set; }

	// Use this for initialization
	void Awake () {
		// Awake dereferences LoginManager.Instance without a null check, so LoginManager must
		// already have run its own Awake.
		BackpackInfoMangager.Instance = this;

		if (LoginManager.Instance.isAdminMode == true) {

			return;
		}
		if (LoginManager.Instance.isFirstLogin) {
			InitDefaultBackpack ();
		}

	}
	
	void Start ()
	{
		if (LoginManager.Instance.isAdminMode == true) {
			
			// No cloud load happens in admin mode, but the flag is still raised so code waiting on
			// it goes on with an empty dictionary.
			LoginManager.Instance.isBackpackInited = true;
			return;
		}
		GetBackpackInfoByCloud (OnGetBakcpackComplete);

	}

	void Update ()
	{
	
	}

	/// <summary>
	/// 预留
	/// </summary>
	/// <param name="info">Info.</param>
	void AddBackpackInfo(BackpackInfo info){

		// A second add for an id that is already cached is ignored, so callers that want to
		// replace an entry must remove it first.
		BackpackInfo getInfo = null;
		backpackInfoDict.TryGetValue (info.id, out getInfo);

		if (getInfo == null) {

			backpackInfoDict.Add (info.id, info);
		}
	}

	/// <summary>
	/// Gets the backpack info.
	/// </summary>
	/// <returns>The backpack info.</returns>
	/// <param name="id">Identifier.</param>
	public BackpackInfo GetBackpackInfo(int id){
		// Returns null when the id is not cached.
		BackpackInfo getInfo = null;
		backpackInfoDict.TryGetValue (id, out getInfo);

			return getInfo;
	}

	void RemoveBackpackInfo(int id){
		BackpackInfo getInfo = null;
		backpackInfoDict.TryGetValue (id, out getInfo);

		if (getInfo != null) {
		
			backpackInfoDict.Remove (id);
		}
	}



	/// <summary>
	/// 云端获取用户宝物信息
	/// </summary>
	public delegate void QueryBackpackComplete();
	/// <summary>
	/// The callback receives the cached entry for the item after the operation, which is null if
	/// none is cached.
	/// </summary>
	public delegate void QueryUpdateComplete(BackpackInfo info = null);
	public void GetBackpackInfoByCloud(QueryBackpackComplete callback = null){
		Debug.Log ("GetBackpackInfoByCloud>>");
		if (!LoginManager.Instance) {

			Debug.LogError ("LoginManager is null");
		
			return;
		}
		string username = LoginManager.Instance.userInfo.userName;

		
		BmobQuery query = new BmobQuery(); 
		query.WhereEqualTo("username",username);
        LoginManager.Instance.Bmob.Find<BackpackModel>("BackpackInfo", query, (QueryCallbackData<BackpackModel> resp, BmobException exception) =>
        {
            // On failure the callback still runs and the init flag is still raised, so startup
            // does not stall; the dictionary keeps its old contents.
            if (exception != null)
            {
                MonoBehaviour.print("查询失败, 失败原因为： " + exception.Message);

                if (callback != null)
                {
                    callback();
                }
                LoginManager.Instance.isBackpackInited = true;
                return;
            }


            List<BackpackModel> lst = resp.results;

            // Cleared before refilling, so rows deleted in the cloud also disappear locally.
            backpackInfoDict.Clear();

            foreach (BackpackModel model in lst)
            {
                BackpackInfo info = BackpackInfo.GetInfoByModel(model);
                // Models for which GetInfoByModel returns null are skipped.
                if (info != null)
                {
                    AddBackpackInfo(info);
                }

            }

            isFirstInit = true;
            LoginManager.Instance.isBackpackInited = true;
            if (callback != null)
            {
                callback();
            }

            return;
        });

    }
	void OnGetBakcpackComplete(){
		
		Debug.Log ("OnGetBakcpackComplete>>");
	}
	public void UpdateBackpackCloud(BackpackInfo info ,QueryUpdateComplete callback = null){
		Debug.Log ("UpdateBackpackCloud 1>>> 更新背包："+info.id+","+info.count);

		string username = LoginManager.Instance.userInfo.userName;
		BmobQuery query = new BmobQuery(); 
		query.WhereEqualTo("username",username);
		// Filtering by both username and id normally narrows the result to one row.
		BmobInt infoID = (BmobInt)info.id;
		query.WhereEqualTo("id",infoID);

       
        BackpackModel model = null;

        // This model carries id, count and username, and is sent either as the update or as the
        // new row.
        BackpackModel updateMdel = new BackpackModel();

        updateMdel.id = (BmobInt)info.id;

		// Clamps in place, so both the stored row and the cached copy hold 0. Example: cached 3
		// plus a delta of -5 gives -2 in UpdateBackpack, which is saved here as 0.
		if (info.count < 0) {
			
			info.count = 0;
		}

        updateMdel.count = (BmobInt)info.count;

        updateMdel.username = username;

        LoginManager.Instance.Bmob.Find<BackpackModel>("BackpackInfo", query, (QueryCallbackData<BackpackModel> resp, BmobException exception) =>
        {
            if (exception != null)
            {
                MonoBehaviour.print("查询失败, 失败原因为： " + exception.Message);
                if (callback != null)
                {
                    // On query failure the callback gets the unchanged cached entry.
                    callback(GetBackpackInfo(info.id));
                }
                return;
            }

            List<BackpackModel> lst = resp.results;


            // If several rows match, the last one in the results is the one updated.
            foreach (BackpackModel m in lst)
            {
                model = m;
            }

            if (model != null)
            {

                LoginManager.Instance.Bmob.Update("BackpackInfo", model.objectId.ToString(), updateMdel, (UpdateCallbackData resp2, BmobException exception2) =>
                {
                    if (exception2 != null)
                    {
                        MonoBehaviour.print("保存失败1, 失败原因为： " + exception2.Message);
                        return;
                    }
					Debug.Log ("UpdateBackpackCloud 2>>> 更新成功："+info.id+","+info.count);
					// AddBackpackInfo ignores existing ids, so the old entry must be removed first
					// for the new count to replace it. The cache keeps a copy rather than the
					// caller's object.
					BackpackInfo backpackInfo = BackpackInfo.Copy(info);
					RemoveBackpackInfo(info.id);
					AddBackpackInfo(backpackInfo);
                    if (callback != null)
                    {
						callback(GetBackpackInfo(backpackInfo.id));
                    }
                    return;

                });
            }
            else
            {
                // No row exists for this user and id yet, so one is created.
                LoginManager.Instance.Bmob.Create("BackpackInfo", updateMdel, (CreateCallbackData resp2, BmobException exception2) =>
                {
                    if (exception2 != null)
                    {
                        if (callback != null)
                        {
							callback(GetBackpackInfo(info.id));
                        }
                        return;
                    }
					
					// The caller's own object is cached here, not a copy.
					AddBackpackInfo(info);
					Debug.Log ("UpdateBackpackCloud 3>>> 添加背包成功："+info.id+","+info.count);
                    if (callback != null)
                    {
						callback(GetBackpackInfo(info.id));
                    }
                    return;
					
                });
            }
            return;

        });
	}



	/// <summary>
	/// Adds count to the cached total. Example: cached 5 plus 3 sends 8; if the id is not cached, 3
	/// is sent. The result depends on the cache having been loaded first.
	/// </summary>
	public void UpdateBackpack(int id,int count ,QueryUpdateComplete callback = null){


		Debug.Log ("UpdateBackpack 1>>> 添加数量:"+id+","+count);
		BackpackInfo info = new BackpackInfo ();
		info.username = LoginManager.Instance.userInfo.userName;
		info.id = id;
		BackpackInfo saveInfo = GetBackpackInfo(id) ;
		if (saveInfo != null) {
			info.count = saveInfo.count + count;
		} else {
			info.count = count;
		}

		Debug.Log ("UpdateBackpack 2>>> 更新背包物品总数:"+id+","+count);
		UpdateBackpackCloud (info, callback);
	}

	/// <summary>
	/// 修改物品数量
	/// </summary>
	/// <param name="id">Identifier.</param>
	/// <param name="num">Number.</param>
	public void UpdateBackpackNum(int id,int num ,QueryUpdateComplete callback = null){
		
		
		// Sets an absolute count and ignores whatever is cached.
		BackpackInfo info = new BackpackInfo ();
		info.username = LoginManager.Instance.userInfo.userName;
		info.id = id;
		info.count = num;
			UpdateBackpackCloud (info, callback);

	}



	public void InitDefaultBackpack(){

		isDefaultInitOk = true;
			
	}

	void InitLastDefualtComplete(BackpackInfo info){

		Debug.Log ("InitLastDefualtComplete>>++++++++");
	}
}
