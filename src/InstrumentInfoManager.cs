/*
 * Keeps a local cache of InstrumentServerInfo keyed by Id and syncs it with the Bmob table
 * "InstrumentInfo" for the logged-in user's userName from LoginManager.
 * GetAllInstrumentServerInfoByCloud replaces the cache with the server rows.
 * UpdateInstrumentServerInfoCloud and DeleteInstrumentServerInfoCloud first look up the row
 * matching both userName and id. They then update, create or delete that row, and change the cache
 * only after the server call succeeds. Server work is asynchronous, and each path calls the
 * optional UpdateComplete callback on both success and failure.
 */
using UnityEngine;
using System.Collections.Generic;

public class InstrumentInfoManager : MonoBehaviour {

	public static InstrumentInfoManager Instance { get; private set; }


	/// <summary>
	/// AddInstrumentServerInfo never overwrites an existing id, so replacing an entry takes a
	/// Remove followed by an Add, as the update path does.
	/// </summary>
	private Dictionary<int,InstrumentServerInfo> instrumentInfoServerDict=new Dictionary<int, InstrumentServerInfo>();
	/// <summary>
	/// Returns the field itself, so callers that change this dictionary change the cache.
	/// </summary>
	public Dictionary<int,InstrumentServerInfo> InstrumentInfoServerDict
	{
		get
		{ return instrumentInfoServerDict;}
	}
	void Awake()
	{
		Instance = this;
	}
	void Start () {
	
	}
	

	void Update () {
	
	}

	void OnTestComplete1()
	{
		int instrumentId = LoginManager.Instance.userInfo.instrumentId;
		Debug.Log ("OnTestComplete1>> instrumentId:"+instrumentId);
	}

	void OnTestComplete2()
	{
		int petId = LoginManager.Instance.userInfo.petId;
		Debug.Log ("OnTestComplete2>> petId:"+petId);
	}

	/// <summary>
	/// Adds only when the id has no stored value; for a duplicate id the first stored info is kept
	/// and the new one is ignored.
	/// </summary>
	public void AddInstrumentServerInfo(InstrumentServerInfo info)
	{
		InstrumentServerInfo tmp = null;
		instrumentInfoServerDict.TryGetValue (info.Id, out tmp);
		if (tmp == null) {
			instrumentInfoServerDict.Add (info.Id,info);
		}
	}

	/// <summary>
	/// Returns null when the id is not cached.
	/// </summary>
	public InstrumentServerInfo GetInstrumentServerInfo(int id)
	{
		InstrumentServerInfo tmp=null;
		instrumentInfoServerDict.TryGetValue (id, out tmp);
		return tmp;
	}

	/// <summary>
	/// An id that is not cached is a no-op.
	/// </summary>
	public void RemoveInstrumentServerInfo(int id)
	{
		InstrumentServerInfo tmp=null;
		instrumentInfoServerDict.TryGetValue (id, out tmp);
		if (tmp != null) {
			instrumentInfoServerDict.Remove (id);
		}
	}

	/// <summary>
	/// Signals that a cloud call has finished, whether it succeeded or failed; it carries no
	/// result.
	/// </summary>
	public delegate void UpdateComplete();
	//从服务器获取乐器信息
	public void GetAllInstrumentServerInfoByCloud(UpdateComplete callback=null)
	{
		// Unity treats a destroyed or missing LoginManager as false here; on this early return the
		// callback is not called.
		if(!LoginManager.Instance)
		{
			Debug.LogError("LoginManager is null");
			return;
		}
		string userName=LoginManager.Instance.userInfo.userName;
		cn.bmob.io.BmobQuery query = new cn.bmob.io.BmobQuery();
		query.WhereEqualTo("userName", userName);
		
		
		// Filters by userName only, so every row of this user is returned.
		LoginManager.Instance.Bmob.Find<InstrumentModel>("InstrumentInfo", query, (resp, exception) => {
			if(exception != null){
				
				print("查询失败, 失败原因为： " + exception.Message);
				if(callback!=null)
				{
					callback();
				}
				return ;
			}
			
			
			
			
			List <InstrumentModel> petList = resp.results;
			// The cache is cleared only after a successful response, so a failed query leaves the
			// old entries in place; models that GetInfoByModel turns into null are skipped.
			instrumentInfoServerDict.Clear();
			
			foreach(InstrumentModel model in petList)
			{
				print("GetGetAllPetInfoByCloud>>>获取的对象为： " + AlvadexTool.Util.JsonToString(model));
				InstrumentServerInfo info = InstrumentServerInfo.GetInfoByModel(model);
				if(info!=null)
				{
					AddInstrumentServerInfo(info);
				}
			}		

			if(callback!=null)
			{
				callback();
			}
			
			
		}
		);
		
		
	}

	//更新乐器信息到服务器
	public void  UpdateInstrumentServerInfoCloud(InstrumentServerInfo info,UpdateComplete callback=null)
	{
		string userName=LoginManager.Instance.userInfo.userName;
		List<cn.bmob.io.BmobQuery> andQuerys = new List<cn.bmob.io.BmobQuery>();
		cn.bmob.io.BmobQuery andQuery1 = new cn.bmob.io.BmobQuery();
		andQuery1.WhereEqualTo("userName", userName);
		cn.bmob.io.BmobQuery andQuery2 = new cn.bmob.io.BmobQuery();
		andQuery2.WhereEqualTo("id", info.Id);
		andQuerys.Add(andQuery2);
		// andQuery1 keeps its userName condition and is ANDed with the id condition, so only this
		// user's row for info.Id is matched.
		andQuery1.And(andQuerys.ToArray());
		
		InstrumentModel model=null;
		
		// Converted once and used by whichever of Update or Create runs below.
		InstrumentModel updateMdel=InstrumentServerInfo.TranToModel(info);
		
		LoginManager.Instance.Bmob.Find<InstrumentModel>("InstrumentInfo", andQuery1, (resp, exception) => {
			// A failed lookup still calls callback before returning.
			if(exception != null){
				if(callback!=null)
				{
					callback();
				}
				
				print("查询失败, 失败原因为： " + exception.Message);
				return ;
			}
			
			
			
			
			List <InstrumentModel> petList = resp.results;
			// When several rows match, model ends as the last one returned, and only that row is
			// updated.
			foreach(InstrumentModel tmp in petList)
			{
				print("UpdateInstrumentServerInfoCloud>> " + AlvadexTool.Util.JsonToString(tmp));
				model=tmp;
			}
			
			if(model!=null)
			{			
				LoginManager.Instance.Bmob.Update ("InstrumentInfo", model.objectId, updateMdel, (resp2, exception2) => {
					if(exception2 != null){
						
						print("保存失败1, 失败原因为： " + exception2.Message);
						if(callback!=null)
						{
							callback();
						}
						return ;
					}
					// Stores a copy made by InstrumentServerInfo.Copy rather than info itself; the
					// Remove must come first because Add ignores an id already present.
					InstrumentServerInfo tmpInfo=InstrumentServerInfo.Copy(info);
					RemoveInstrumentServerInfo(info.Id);
					AddInstrumentServerInfo(tmpInfo);
					if(callback!=null)
					{
						callback();
					}
					print("保存成功1, @");
				});
			}
			else
			{
				Debug.Log("添加一行数据!");
				LoginManager.Instance.Bmob.Create("InstrumentInfo", updateMdel, (resp2, exception2) => {   
					if(exception2 != null){
						
						print("保存失败2, 失败原因为： " + exception2.Message);
						if(callback!=null)
						{
							callback();
						}
						return ;
					}
					
					
					// The created entry stores info itself; if the id is already cached, Add
					// leaves the old entry unchanged.
					AddInstrumentServerInfo(info);
					if(callback!=null)
					{
						callback();
					}
					print("保存成功2, @" + resp2.createdAt );
				});
			}
			
			
		}
		);
		
	}
	//从服务器删除乐器信息
	public void  DeleteInstrumentServerInfoCloud(int id,UpdateComplete callback=null)
	{
		cn.bmob.io.BmobQuery andQuery1 = new cn.bmob.io.BmobQuery();
		string userName=LoginManager.Instance.userInfo.userName;
		andQuery1.WhereEqualTo("userName", userName);
		List<cn.bmob.io.BmobQuery> andQuerys = new List<cn.bmob.io.BmobQuery>();
		cn.bmob.io.BmobQuery andQuery2 = new cn.bmob.io.BmobQuery();
		andQuery2.WhereEqualTo("id", id);
		andQuerys.Add(andQuery2);
		// Same userName AND id filter as in the update path.
		andQuery1.And(andQuerys.ToArray());
		
		InstrumentModel model=null;
		
		
		LoginManager.Instance.Bmob.Find<InstrumentModel>("InstrumentInfo", andQuery1, (resp, exception) => {
			if(exception != null){
				
				print("查询失败, 失败原因为： " + exception.Message);
				if(callback!=null)
				{
					callback();
				}
				return ;
			}
			
			
			List <InstrumentModel> petList = resp.results;
			foreach(InstrumentModel tmp in petList)
			{
				print("UpdateInstrumentServerInfoCloud>> " + AlvadexTool.Util.JsonToString(tmp));
				// As in the update path, only the last matching row is deleted.
				model=tmp;
			}
			
			if(model!=null)
			{			
				LoginManager.Instance.Bmob.Delete("InstrumentInfo", model.objectId, (resp2, exception2) => {
					if(exception2 != null){
						
						print("保存失败1, 失败原因为： " + exception2.Message);
						if(callback!=null)
						{
							callback();
						}
						return ;
					}
					
					// The cache entry is dropped only after the server delete succeeds.
					RemoveInstrumentServerInfo(id);
					if(callback!=null)
					{
						callback();
					}
					print("删除乐器成功2, @" + id);
				});
			}
			
			
			
			
			// Runs here only when no row was found; otherwise the Delete callback calls it after
			// the cache entry is removed.
			else if(callback!=null)
			{
				callback();
			}
			
			
		}
		);
		
	}

	public void TestAddInstrumentServerInfo()
	{
		// Sends two independent asynchronous saves for ids 1001 and 1002, so they may finish in
		// either order.
		InstrumentServerInfo tmpinfo=new InstrumentServerInfo();
		tmpinfo.Id=1001;
		UpdateInstrumentServerInfoCloud (tmpinfo);
		InstrumentServerInfo tmpinfo2=new InstrumentServerInfo();
		tmpinfo2.Id=1002;
		UpdateInstrumentServerInfoCloud (tmpinfo2);
	}

}
