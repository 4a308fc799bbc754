/*
 * Stores, removes and reads per-user lock records in the Bmob table "LockUserInfo", matched by
 * userName. The public UpdateLockUser, DeleteLockUser and FindLockUser forward to private workers
 * that query rows for the userName and act on the last row returned. Update overwrites that row
 * with the lock times and isPermanent flag, or creates a row when none exists. Delete removes the
 * row, and Find converts it to LockUserInfo. Results arrive asynchronously through the optional
 * callback, which is not called when a server request fails. No local copy is kept.
 */
using UnityEngine;

public class LockUserManager : MonoBehaviour {
	
	public static LockUserManager Instance { get; private set; }
	

	// Use this for initialization
	void Awake () {
		Instance = this;
	}
	
	/// <summary>
	/// On success after either Update or Create, the callback gets back the same info that was
	/// passed in.
	/// </summary>
	void UpdateLockUserInfoCloud(LockUserInfo info,UpdateLockUserComplete callback=null)
	{

		LockUserModel model=null;
		
		cn.bmob.io.BmobQuery query = new cn.bmob.io.BmobQuery();
		query.WhereEqualTo("userName", info.userName);
		
		
		LoginManager.Instance.Bmob.Find<LockUserModel>("LockUserInfo", query, (resp, exception) => {
			if(exception != null){
				
				print("查询失败, 失败原因为： " + exception.Message);
				return ;
			}
			
			
			
			
			System.Collections.Generic.List <LockUserModel> sModels = resp.results;
			Debug.Log("UpdateBoxInfoCloud>>返回个数"+sModels.Count);
			foreach(LockUserModel tmp in sModels)
			{
				print("UpdateBoxInfoCloud>>返回对象： " + AlvadexTool.Util.JsonToString(tmp));
				// When several rows match, model ends as the last one returned.
				model=tmp;
			}


			// Built fresh with only these four fields, so Update writes just these onto the found
			// row, whose objectId comes from the query.
			LockUserModel createModel=new LockUserModel();
			createModel.userName=info.userName;
			createModel.lockBeginTime=info.lockBeginTime;
			createModel.lockEndTime=info.lockEndTime;
			createModel.isPermanent=info.isPermanent;


			
			if(model!=null)
			{			
				LoginManager.Instance.Bmob.Update ("LockUserInfo", model.objectId, createModel, (resp2, exception2) => {
					if(exception2 != null){
						
						print("保存失败1, 失败原因为： " + exception2.Message);
						return ;
					}
					print("UpdateBoxInfoCloud>>保存成功1, @");
					if(callback!=null)
					{
						callback(info);
					}
				});
			}
			else
			{
				print("UpdateBoxInfoCloud>>"+createModel.userName);
				LoginManager.Instance.Bmob.Create("LockUserInfo", createModel, (resp2, exception2) => {   
					if(exception2 != null){
						
						print("保存失败2, 失败原因为： " + exception2.Message);
						return;
					}
					print("UpdateBoxInfoCloud>>保存成功2, @" );
					if(callback!=null)
					{
						callback(info);
					}
				});
			}
			
			
		}
		);
		
	}

	/// <summary>
	/// The callback gets userName after a successful delete, or null when no row matched.
	/// </summary>
	void DelteLockUserInfoCloud(string userName,DeleteLockUserComplete callback=null)
	{
		
		LockUserModel model=null;
		
		cn.bmob.io.BmobQuery query = new cn.bmob.io.BmobQuery();
		query.WhereEqualTo("userName", userName);
		
		
		LoginManager.Instance.Bmob.Find<LockUserModel>("LockUserInfo", query, (resp, exception) => {
			if(exception != null){
				
				print("查询失败, 失败原因为： " + exception.Message);
				return ;
			}
			
			
			
			
			System.Collections.Generic.List <LockUserModel> sModels = resp.results;
			Debug.Log("DeleteLockUser>>返回个数"+sModels.Count);
			foreach(LockUserModel tmp in sModels)
			{
				print("DeleteLockUser>>返回对象： " + AlvadexTool.Util.JsonToString(tmp));
				model=tmp;
			}
			

			
			if(model!=null)
			{			
				// Only the last matching row is deleted; any earlier duplicates stay on the
				// server.
				LoginManager.Instance.Bmob.Delete("LockUserInfo", model.objectId, (resp2, exception2) => {
					if(exception2 != null){
						
						print("删除失败, 失败原因为： " + exception2.Message);
						return ;
					}
					print("删除锁定信息成功！");
					if(callback!=null)
					{
						callback(userName);
					}
				});
			}
			else
			{
				if(callback!=null)
				{
					callback(null);
				}
			}
			
			
		}
		);
		
	}

	/// <summary>
	/// The callback gets a LockUserInfo built from the last matching row, or null when there is
	/// none.
	/// </summary>
	void FindLockUserInfo(string userName,UpdateLockUserComplete callback=null)
	{
		LockUserModel model=null;
		cn.bmob.io.BmobQuery query = new cn.bmob.io.BmobQuery();
		query.WhereEqualTo("userName", userName);
		
		
		LoginManager.Instance.Bmob.Find<LockUserModel>("LockUserInfo", query, (resp, exception) => {
			if(exception != null){
				
				print("查询失败, 失败原因为： " + exception.Message);
				return ;
			}
			

			
			System.Collections.Generic.List <LockUserModel> sModels = resp.results;
			Debug.Log("DeleteLockUser>>返回个数"+sModels.Count);
			foreach(LockUserModel tmp in sModels)
			{
				print("DeleteLockUser>>返回对象： " + AlvadexTool.Util.JsonToString(tmp));
				model=tmp;
			}
			
			
			
			if(model!=null)
			{	
				LockUserInfo info= LockUserInfo.GetInfoByModel(model);
				if(callback!=null)
				{
					callback(info);
				}

			}
			else
			{
				if(callback!=null)
				{
					callback(null);
				}
			}
			
			
		}
		);
		
	}

	/// <summary>
	/// Shared by update and find; for find, a null info means the user has no lock record.
	/// </summary>
	public delegate void UpdateLockUserComplete(LockUserInfo info);
	public void UpdateLockUser(LockUserInfo info,UpdateLockUserComplete callback=null)
	{
		UpdateLockUserInfoCloud (info, callback);
	}

	public delegate void DeleteLockUserComplete(string userName);
	public void DeleteLockUser(string userName,DeleteLockUserComplete callback=null)
	{
		DelteLockUserInfoCloud (userName, callback);
	}

	public void FindLockUser(string userName,UpdateLockUserComplete callback=null)
	{
		FindLockUserInfo (userName, callback);
	}
}
