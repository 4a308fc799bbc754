/*
 * Caches the logged-in user's box counts by box id from the Bmob "BoxInfo" table and writes
 * changes back to it. Start queries rows by "userName" unless in admin mode. OnGetBoxComplete then
 * turns them into BoxInfo objects and raises LoginManager.isBoxInited, even when the query fails.
 * AddBoxById adds a delta to the cached count, and UpdateBoxInfo clamps the count and fixes the
 * type at 0. UpdateBoxInfoCloud then updates the user's matching row or creates one, patches the
 * cache and calls back.
 */
using UnityEngine;
using System.Collections.Generic;
using cn.bmob.io;
using AlvadexTool;
using System.Security.Cryptography;
using System;
using cn.bmob.http;
using cn.bmob.api;

using cn.bmob.response;
using cn.bmob.exception;

using UnityEngine.SceneManagement;
using LitJson;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class BoxInfoManager : MonoBehaviour {
	
	
	/// <summary>
	/// Set after both a successful and a failed load, so it marks that the attempt finished rather
	/// than that it succeeded.
	/// </summary>
	public bool isFirstInit = false;
	
	/// <summary>
	/// One entry per box id, because AddBoxInfo ignores duplicate ids.
	/// </summary>
	public Dictionary<int, BoxInfo> boxInfoDict = new Dictionary<int, BoxInfo>();
	
	public static BoxInfoManager Instance { get; private set; }
	
	// Use this for initialization
	void Awake () {
		BoxInfoManager.Instance = this;
		
	}
	
	void Start ()
	{
		
		if (LoginManager.Instance.isAdminMode == true) {
			
			// In admin mode nothing is loaded, but the flag is raised so waiting code can go on.
			LoginManager.Instance.isBoxInited = true;
			return;
		}

		GetAllBoxByCloud(OnGetBoxComplete);

	}
	
	void Update ()
	{
		
	}

	void AddBoxInfo(BoxInfo info){
		
		BoxInfo getInfo = null;
		boxInfoDict.TryGetValue (info.id, out getInfo);
		
		if (getInfo == null) {
			
			boxInfoDict.Add (info.id, info);
		}
	}

	public BoxInfo GetBoxInfo(int id){
		BoxInfo getInfo = null;
		boxInfoDict.TryGetValue (id, out getInfo);

		return getInfo;
	}
	void RemoveBoxInfo(int id){
		BoxInfo getInfo = null;
		boxInfoDict.TryGetValue (id, out getInfo);
		
		if (getInfo != null) {
			
			boxInfoDict.Remove (id);
		}
	}
	
	

	/// <summary>
	/// 云端获取用户宝物信息
	/// </summary>
	public delegate void QueryGetBoxComplete(List<BoxModel> list);
	public delegate void QueryUpdateComplete();
	void GetAllBoxByCloud(QueryGetBoxComplete callback = null){
		Debug.Log ("GetAllBoxByCloud");
		BmobQuery query = new BmobQuery(); 

		string username = LoginManager.Instance.userInfo.userName;
		// This table filters on "userName", while the backpack table uses "username".
		query.WhereEqualTo("userName",username);
		query.Count();
		
        LoginManager.Instance.Bmob.Find<BoxModel>("BoxInfo", query, (QueryCallbackData<BoxModel> resp, BmobException exception) =>
        {
            if (exception != null)
            {
                MonoBehaviour.print("查询失败, 失败原因为： " + exception.Message);

                if (callback != null)
                {
                    // A null list is how failure is signalled to OnGetBoxComplete.
                    callback(null);
                }
                return;
            }


            List<BoxModel> lst = resp.results;//把json信息转成这个表对应的类进行处理
            if (callback != null)
            {
                callback(lst);
            }

            return;
        });

    }
	void OnGetBoxComplete(List<BoxModel> list){

        // On failure the dictionary keeps its old contents, but both flags are still set so
        // startup is not blocked.
        if (list == null)
        {
            isFirstInit = true;
            LoginManager.Instance.isBoxInited = true;
			return;
        }
        boxInfoDict.Clear();

        foreach (BoxModel model in list)
        {
            BoxInfo info = new BoxInfo();
            // Each BmobInt is converted through its string form; text that is not an integer makes
            // int.Parse throw FormatException, and the loop stops.
            info.id = int.Parse(model.id.ToString());
            info.type = int.Parse(model.type.ToString());
            info.count = int.Parse(model.count.ToString());
            AddBoxInfo(info);
        }

        isFirstInit = true;
        LoginManager.Instance.isBoxInited = true;

    }
	void UpdateBoxInfoCloud(BoxInfo info ,QueryUpdateComplete callback = null){

		if (!LoginManager.Instance) {
			
			return;
		}

		Debug.Log ("UpdateBoxInfoCloud>>更新宝箱:"+info.id);
		
		string  username= LoginManager.Instance.userInfo.userName;

		// With an empty user name nothing is queried, and the request only logs.
		if (!string.IsNullOrEmpty (username)) {
			
			BmobQuery query = new BmobQuery(); 
			query.WhereEqualTo("userName",username);
			query.WhereEqualTo("id",info.id);
            
			
			
			
			BmobInt infoType = (BmobInt)info.type;

            BoxModel model = null;
			 
            LoginManager.Instance.Bmob.Find<BoxModel>("BoxInfo", query, (QueryCallbackData<BoxModel> resp, BmobException exception) =>
            {
                if (exception != null)
                {
                    MonoBehaviour.print("查询失败, 失败原因为： " + exception.Message);
                    return;
                }

                List<BoxModel> lst = resp.results;


                // If several rows match, the last one in the results is the one updated.
                foreach (BoxModel m in lst)
                {
					MonoBehaviour.print("UpdateBoxInfoCloud>>返回对象： "+AlvadexTool.Util.JsonToString(m));
                    model = m;
                }


                // The outgoing model is built inside the query callback, after the match is known,
                // and is used for either update or create.
                BoxModel updateMdel = new BoxModel();


                updateMdel.userName = username;
                updateMdel.id = (BmobInt)info.id;

                updateMdel.type = infoType;


                // Negative counts are stored as 0, and info is changed in place.
                if (info.count < 0)
                {
					Debug.Log("宝箱传入个数小于0");
                    info.count = 0;
                }


                updateMdel.count = (BmobInt)info.count;


                if (model != null)
                {

                    LoginManager.Instance.Bmob.Update("BoxInfo", model.objectId.ToString(), updateMdel, (UpdateCallbackData resp2, BmobException exception2) =>
                    {
                        if (exception2 != null)
                        {
                            MonoBehaviour.print("保存失败1, 失败原因为： " + exception2.Message);
                            return;
                        }
						// On success the existing cached object's count is overwritten in place,
						// so anyone holding that object sees the new value; a missing entry is
						// added instead.
						BoxInfo saveInfo = GetBoxInfo(info.id);
						if (saveInfo == null) {
							AddBoxInfo(info);
						} else {
							saveInfo.count = info.count;
						}
						MonoBehaviour.print("UpdateBoxInfoCloud>>保存成功1, @");
                        if (callback != null)
                        {
                            callback();
                        }
                        return;

                    });
                }
                else
                {
                    LoginManager.Instance.Bmob.Create("BoxInfo", updateMdel, (CreateCallbackData resp2, BmobException exception2) =>
                    {
                        if (exception2 != null)
                        {
                            // The callback has no argument, so a caller cannot tell a failed
                            // create from a successful one.
                            if (callback != null)
                            {
                                callback();
                            }
                            MonoBehaviour.print("保存失败2, 失败原因为： " + exception2.Message);
                            return;
                        }
                        // If an entry for this id is already cached, AddBoxInfo leaves it
                        // unchanged.
                        AddBoxInfo(info);
						MonoBehaviour.print("UpdateBoxInfoCloud>>保存成功2, @");
                        if (callback != null)
                        {
                            callback();
                        }
                        return;

                    });
                }
                return;

            });
        } else {
			Debug.Log ("username is null or empty!");
		}

	}

	public void UpdateBoxInfo(int id,int count ,QueryUpdateComplete callback = null){
		
		
		BoxInfo info = new BoxInfo ();
		info.userName = LoginManager.Instance.userInfo.userName;
		info.id = id;
		// Both zero and negative counts are logged, and the count is stored as 0.
		if (count <= 0) {
			Debug.Log("UpdateBoxInfo>>>宝箱数量小于0");
			count = 0;
		}
		info.count = count;
		// Every write through this path sets type to 0.
		info.type = 0;
		UpdateBoxInfoCloud (info, callback);
	}


	public void AddBoxById(int id, int count, QueryUpdateComplete callback = null){
		// Id 0 is never stored; the callback runs at once.
		if(id == 0)
		{
			if(callback != null){
				callback();
			}
			return;
		}
		BoxInfo info = GetBoxInfo (id);
		// Example: cached 2 plus 3 sends 5; if the id is not cached, 3 is sent as is.
		if (info != null) {
			count = info.count + count;
		}
		UpdateBoxInfo (id, count, callback);
	}
}
