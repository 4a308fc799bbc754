/*
 * Holds a player's profile values in memory and saves changes to a Bmob cloud user record.
 * Single-field changes build a UserModel with just that field set, then OnUpdateUser logs in again
 * to get the objectId and session token and calls UpdateUser. On success, OnUpdateComplete copies
 * the sent value into the local field and fires the callbacks. The multi-field
 * UpdateUserInfo(UserModel) instead saves, refetches the whole user through FindUser and lands in
 * the MultiValues1 branch, which reports gains to activities and spends to MissionCheck.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using AlvadexTool;


public class UserInfo
{
	public UserInfo.UserInfoChangeDel OnUserInfoChangeCallback;

    public UserInfo.UpdateCompleteDel OnUpdateCompleteCallback;

	public UserInfo.UpdateUserInfoComplete OnUpdateUserInfoCompleteCallback;

	/// <summary>
	/// Set by OnChangeRole and invoked by OnUpdateComplete after a roleType save succeeds; each
	/// OnChangeRole call replaces it, and it is not cleared after firing.
	/// </summary>
	public UserInfo.UpdateChangeComplete OnChangeRoleComplete;

	public UserInfo.UpdateChangeComplete OnChangePetComplete;

	public UserInfo.UpdateChangeComplete OnChangeInstrumentComplete;

	/// <summary>
	/// Stores the callback from the last successful multi-field save; the MultiValues1 branch of
	/// OnUpdateComplete invokes it.
	/// </summary>
	private UserInfo.UserInfoChangeDel OnUpdateMultiValues;

	private Queue<UserInfo.UpdateUserInfoComplete> updateUserInfoQueue = new Queue<UserInfo.UpdateUserInfoComplete>();

    /// <summary>
    /// Ensures SignInManager.UpdateGetPhysic starts only once while saved physical stays below 30.
    /// </summary>
    private bool isTimerIng = false;

	/// <summary>
	/// Raised at the end of OnUpdateComplete with the type that was saved, after any per-call
	/// callback.
	/// </summary>
	public event UserInfo.UserInfoChangeDel OnUserInfoChangeEvent;

    public string userName
    {
        get;
        set;
    }

    public string password
    {
        get;
        set;
    }

    public string nickName
    {
        get;
        set;
    }

    public int vipLevel
    {
        get;
        set;
    }

    public int star
    {
        get;
        set;
    }

    public int physical
    {
        get;
        set;
    }

    public int hp
    {
        get;
        set;
    }

    public int coin
    {
        get;
        set;
    }

    public int diamond
    {
        get;
        set;
    }

    public int prestige
    {
        get;
        set;
    }

    public int roleType
    {
        get;
        set;
    }

    public int petId
    {
        get;
        set;
    }

    public int instrumentId
    {
        get;
        set;
    }

    public string curTaskId
    {
        get;
        set;
    }

    public int currentFightSongId
    {
        get;
        set;
    }

    /// <summary>
    /// Applies a signed delta to one of five counters and rejects any result below zero. The local
    /// field changes before the cloud save is sent and is not reverted if that save fails. For
    /// example, coin 100 with count -30 sends 70, sets coin to 70 and calls MissionCheck(coin, 30).
    /// Coin 20 with count -30 sets flag false, invokes the callback and saves nothing. The return
    /// value says whether the change was accepted, not whether it was saved.
    /// </summary>
    public bool UpdateUserInfo(UserInfoType type, int count, UserInfo.UpdateUserInfoComplete callback = null)
	{
		Debug.Log(string.Concat(new object[]
		{
			"[UserInfo] type=",
			type,
			",count=",
			count
		}));
		bool flag = true;
		UserModel userModel = new UserModel();
		switch (type)
		{
			case UserInfoType.star:
				if (this.star + count < 0)
				{
					flag = false;
				}
				else
				{
					// The model carries the new total, not the delta.
					userModel.star = new cn.bmob.io.BmobInt(this.star + count);
					this.star += count;
				}
				break;
			case UserInfoType.physical:
				if (this.physical + count < 0)
				{
					flag = false;
				}
				else
				{
					userModel.physical = new cn.bmob.io.BmobInt(this.physical + count);
					this.physical += count;
				}
				break;
			case UserInfoType.coin:
				if (this.coin + count < 0)
				{
					flag = false;
				}
				else
				{
					userModel.coin = new cn.bmob.io.BmobInt(this.coin + count);
					this.coin += count;
					// Only coin gains are reported as activity data, under key 1.
					if (count > 0)
					{
						ActivityInfoManager.Instance.SetRegalData(1, count);
					}
				}
				break;
			case UserInfoType.diamond:
				if (this.diamond + count < 0)
				{
					flag = false;
				}
				else
				{
					userModel.diamond = new cn.bmob.io.BmobInt(this.diamond + count);
					this.diamond += count;
				}
				// Diamond gains are reported under key 2.
				if (count > 0)
				{
					ActivityInfoManager.Instance.SetRegalData(2, count);
				}
				break;
			case UserInfoType.prestige:
				if (this.prestige + count < 0)
				{
					flag = false;
				}
				else
				{
					userModel.prestige = new cn.bmob.io.BmobInt(this.prestige + count);
					this.prestige += count;
				}
				break;
		}
		if (!flag)
		{
			global::UnityEngine.Debug.Log("数量不足！");
			if (callback != null)
			{
				callback();
			}
		}
		else
		{
			// Only spends reach mission tracking, passed as a positive amount; count -5 becomes 5.
			if (count < 0)
			{
				int num = -count;
				Debug.Log(string.Concat(new object[]
				{
					"检查任务>>count:",
					count,
					", consumeCnt:",
					num
				}));
				this.MissionCheck(type, num);
			}
			this.OnUpdateUser(userModel, type, callback);
		}
		return flag;
	}

    /// <summary>
    /// Logs in with the stored userName and LoginManager.globalPassword so the response supplies
    /// objectId and sessionToken for UpdateUser. If the save fails, only the callback runs. Without
    /// a LoginManager the callback runs at once and nothing is saved.
    /// </summary>
    private void OnUpdateUser(UserModel user, UserInfoType type = UserInfoType.other, UserInfo.UpdateUserInfoComplete callback = null)
	{
		Debug.Log("[UserInfo] OnUpdateUser type=" + type);
		LoginManager instance = LoginManager.Instance;
		user.username = this.userName;
		if (instance != null)
		{
			instance.Bmob.Login(this.userName, instance.globalPassword, delegate(UserModel resp, cn.bmob.exception.BmobException ex)
			{
				instance.Bmob.UpdateUser(resp.objectId, user, resp.sessionToken, delegate(cn.bmob.response.UpdateCallbackData updateResp, cn.bmob.exception.BmobException updateException)
				{
					if (updateException != null)
					{
						Debug.LogError(string.Concat(new object[]
						{
							"OnUpdateUser 1>>>保存失败, type： ",
							type,
							",",
							updateException.Message
						}));
						if (callback != null)
						{
							callback();
						}
					}
					else
					{
						Debug.Log("OnUpdateUser 2>>>保存成功, type: " + type);
						// Local values are taken from the model that was sent, not from the server
						// response.
						this.OnUpdateComplete(user, type, callback);
					}
				});
			});
		}
		else if (callback != null)
		{
			callback();
		}
	}

    /// <summary>
    /// Copies the saved field from the model into the matching property, then runs the callback and
    /// OnUserInfoChangeEvent in that order. This order holds for every type, including types with
    /// no case here.
    /// </summary>
    private void OnUpdateComplete(UserModel user, UserInfoType type, UserInfo.UpdateUserInfoComplete callback = null)
	{
		switch (type)
		{
			case UserInfoType.nick:
				this.nickName = user.nickname;
				break;
			case UserInfoType.star:
				// BmobInt values are turned into ints by parsing their string form.
				this.star = int.Parse(user.star.ToString());
				break;
			case UserInfoType.physical:
				this.physical = Int32.Parse(user.physical.ToString());
				// Starting with physical at 30 or above, a save of 25 starts UpdateGetPhysic and a
				// later save of 20 skips it. A save of 35 resets the flag, so the next drop below
				// 30 starts it again.
				if (this.physical < 30)
				{
                    if (isTimerIng == false)
                    {
                        isTimerIng = true;
                        if (SignInManager.Instance)
                        {
                            SignInManager.Instance.UpdateGetPhysic(null);
                        }
                    }
				}
                else
                {
                    isTimerIng = false;
                }
				break;
			case UserInfoType.coin:
				this.coin = Int32.Parse(user.coin.ToString());
				break;
			case UserInfoType.diamond:
				this.diamond = Int32.Parse(user.diamond.ToString());
				break;
			case UserInfoType.prestige:
				this.prestige = Int32.Parse(user.prestige.ToString());
				break;
			case UserInfoType.task:
				this.curTaskId = user.curTaskId;
				break;
			case UserInfoType.roleType:
				this.roleType = int.Parse(user.roleType.ToString());
				// Fires the handler stored by OnChangeRole; ChangePet and ChangeInstrument reach
				// the matching handlers the same way.
				if (this.OnChangeRoleComplete != null)
				{
					this.OnChangeRoleComplete();
				}
				break;
			case UserInfoType.petId:
				this.petId = int.Parse(user.petId.ToString());
				if (this.OnChangePetComplete != null)
				{
					this.OnChangePetComplete();
				}
				break;
			case UserInfoType.instrumentId:
				this.instrumentId = int.Parse(user.instrumentId.ToString());
				if (this.OnChangeInstrumentComplete != null)
				{
					this.OnChangeInstrumentComplete();
				}
				break;
			// The model here is the refetched record, so the differences are taken against the
			// local values before they are overwritten. For example, local coin 100 and fetched
			// 150 give SetRegalData(1, 50). Local diamond 40 and fetched 30 give
			// MissionCheck(diamond, 10).
			case UserInfoType.MultiValues1:
			{
				int num = int.Parse(user.coin.ToString());
				int num2 = int.Parse(user.diamond.ToString());
				int count = num - this.coin;
				int count2 = num2 - this.diamond;
				if (count > 0)
				{
					ActivityInfoManager.Instance.SetRegalData(1, count);
				}
				if (count2 > 0)
				{
					ActivityInfoManager.Instance.SetRegalData(2, count2);
				}
				// Negative differences are reported as spends; physical losses count here too, but
				// physical gains are not reported as activity data.
				int num3 = int.Parse(user.coin.ToString()) - this.coin;
				int num4 = int.Parse(user.diamond.ToString()) - this.diamond;
				int num6 = int.Parse(user.physical.ToString()) - this.physical;
				if (num3 < 0)
				{
					this.MissionCheck(UserInfoType.coin, -num3);
				}
				if (num4 < 0)
				{
					this.MissionCheck(UserInfoType.diamond, -num4);
				}
				if (num6 < 0)
				{
					this.MissionCheck(UserInfoType.physical, -num6);
				}
				// Five fields are replaced from the record; isTimerIng is not updated on this
				// path.
				this.coin = int.Parse(user.coin.ToString());
				this.diamond = int.Parse(user.diamond.ToString());
				this.star = int.Parse(user.star.ToString());
				this.physical = int.Parse(user.physical.ToString());
				this.prestige = int.Parse(user.prestige.ToString());
				if (this.OnUpdateMultiValues != null)
				{
					this.OnUpdateMultiValues(UserInfoType.MultiValues1);
				}
				break;
			}
		}
		if (callback != null)
		{
			callback();
		}
		if (this.OnUserInfoChangeEvent != null)
		{
			this.OnUserInfoChangeEvent(type);
		}
	}

	/// <summary>
	/// Saves any set of fields at once. A successful save does not apply the model locally. It
	/// stores the callback in OnUpdateMultiValues and refetches the user, whose result comes back
	/// through OnUpdateComplete(string, UserModel). On a failed save, or with no LoginManager, the
	/// callback gets UserInfoType.other.
	/// </summary>
	public void UpdateUserInfo(UserModel model, UserInfo.UserInfoChangeDel callback = null)
	{
		LoginManager instance = LoginManager.Instance;
		if (instance != null)
		{
			instance.Bmob.Login(this.userName, instance.globalPassword, delegate(UserModel resp, cn.bmob.exception.BmobException ex)
			{
				instance.Bmob.UpdateUser(resp.objectId, model, resp.sessionToken, delegate(cn.bmob.response.UpdateCallbackData updateResp, cn.bmob.exception.BmobException updateException)
				{
					if (updateException != null)
					{
						Debug.LogError("UpdateUserInfo>>>同时更新多个属性，保存失败, 失败原因为： " + updateException.Message);
						if (callback != null)
						{
							callback(UserInfoType.other);
						}
					}
					else
					{
						Debug.Log("UpdateUserInfo >>>同时更新多个属性保，存成功, updateResp@" + updateResp);
						this.OnUpdateMultiValues = callback;
						LoginManager.Instance.FindUser(this.userName, new LoginManager.QueryFindUserCompleteDel(this.OnUpdateComplete));
					}
				});
			});
		}
		else
		{
			global::UnityEngine.Debug.Log("LoginManager is null!");
			if (callback != null)
			{
				callback(UserInfoType.other);
			}
		}
	}

	/// <summary>
	/// Fits LoginManager.QueryFindUserCompleteDel and ignores the username. It passes a null
	/// callback because the multi-field callback runs through OnUpdateMultiValues.
	/// </summary>
	private void OnUpdateComplete(string username, UserModel user)
	{
		this.OnUpdateComplete(user, UserInfoType.MultiValues1, null);
	}

    /// <summary>
    /// Saves only currentFightSongId and bypasses OnUpdateComplete, so no change event is raised.
    /// The local id changes only on success, and the callback runs on every path.
    /// </summary>
    private void UpdateCurrentFightSongByCloud(int id, UserInfo.UpdateUserInfoComplete callback = null)
	{
		LoginManager instance = LoginManager.Instance;
		if (instance != null)
		{
			instance.Bmob.Login(this.userName, instance.globalPassword, delegate(UserModel resp, cn.bmob.exception.BmobException ex)
			{
				UserModel userModel = new UserModel();
				userModel.currentFightSongId = new cn.bmob.io.BmobInt(id);
				instance.Bmob.UpdateUser(resp.objectId, userModel, resp.sessionToken, delegate(cn.bmob.response.UpdateCallbackData updateResp, cn.bmob.exception.BmobException updateException)
				{
					if (updateException != null)
					{
						Debug.Log("保存失败, 失败原因为： " + updateException.Message);
						if (callback != null)
						{
							callback();
						}
					}
					else
					{
						Debug.Log("保存成功, updateResp@" + updateResp);
						this.currentFightSongId = id;
						if (callback != null)
						{
							callback();
						}
					}
				});
			});
		}
		else
		{
			Debug.Log("LoginManager is null!");
			if (callback != null)
			{
				callback();
			}
		}
	}

	/// <summary>
	/// Maps a spend type to mission ids: physical reports to three ids, coin and diamond to one
	/// each, and other types to none.
	/// </summary>
	private void MissionCheck(UserInfoType type, int consumeCnt)
	{
		if (type != UserInfoType.physical)
		{
			if (type != UserInfoType.coin)
			{
				if (type == UserInfoType.diamond)
				{
					MissionManager.Instance.MissionCheck("2026", consumeCnt);
				}
			}
			else
			{
				MissionManager.Instance.MissionCheck("2025", consumeCnt);
			}
		}
		else
		{
			MissionManager.Instance.MissionCheck("2043", consumeCnt);
			MissionManager.Instance.MissionCheck("2004", consumeCnt);
			MissionManager.Instance.MissionCheck("2033", consumeCnt);
		}
	}

    public void OnChangeNickName(string nickname, UserInfo.UpdateUserInfoComplete callback = null)
	{
		Debug.Log("OnChangeNickName>>" + nickname);
		UserModel user = new UserModel();
		user.nickname = nickname;
		if (callback != null)
		{
			// The same callback is also passed to OnUpdateUser, which is how it gets invoked after
			// the save.
			this.updateUserInfoQueue.Enqueue(callback);
		}
		this.OnUpdateUser(user, UserInfoType.nick, callback);
	}

	/// <summary>
	/// The callback is stored in OnChangeRoleComplete instead of being passed along, so it runs
	/// only after a successful save. A failed save never calls it.
	/// </summary>
	public void OnChangeRole(int id, UserInfo.UpdateChangeComplete callback = null)
	{
		Debug.Log("OnChangeRole>>" + id);
		UserModel user = new UserModel();
		user.roleType = new cn.bmob.io.BmobInt(id);
		this.OnChangeRoleComplete = callback;
		this.OnUpdateUser(user, UserInfoType.roleType, null);
	}

	/// <summary>
	/// Works like OnChangeRole, but for petId and OnChangePetComplete.
	/// </summary>
	public void OnChangePet(int id, UserInfo.UpdateChangeComplete callback = null)
	{
		Debug.Log("OnChangeRole>>" + id);
		UserModel user = new UserModel();
		user.petId = new cn.bmob.io.BmobInt(id);
		this.OnChangePetComplete = callback;
		this.OnUpdateUser(user, UserInfoType.petId, null);
	}

	/// <summary>
	/// Works like OnChangeRole, but for instrumentId and OnChangeInstrumentComplete.
	/// </summary>
	public void OnChangeInstrument(int id, UserInfo.UpdateChangeComplete callback = null)
	{
		Debug.Log("OnChangeRole>>" + id);
		UserModel user = new UserModel();
		user.instrumentId = new cn.bmob.io.BmobInt(id);
		this.OnChangeInstrumentComplete = callback;
		this.OnUpdateUser(user, UserInfoType.instrumentId, null);
	}

	/// <summary>
	/// Has no callback; curTaskId updates only after the save succeeds.
	/// </summary>
	public void UpdateCurrentTask(string id)
	{
		Debug.Log("UpdateCurrentTask>>" + id);
		UserModel user = new UserModel();
		user.curTaskId = id;
		this.OnUpdateUser(user, UserInfoType.task, null);
	}

	/// <summary>
	/// Asking for the current pet invokes the callback at once without saving. A successful save
	/// also fires any OnChangePetComplete left from an earlier OnChangePet call.
	/// </summary>
	public void ChangePet(int id, UserInfo.UpdateUserInfoComplete callback = null)
	{
		Debug.Log("ChangePet>>" + id);
		if (this.petId == id)
		{
			if (callback != null)
			{
				callback();
			}
			return;
		}
		UserModel user = new UserModel();
		user.petId = new cn.bmob.io.BmobInt(id);
		if (callback != null)
		{
			this.updateUserInfoQueue.Enqueue(callback);
		}
		UnityEngine.Debug.Log("ChangePet>>model> " + user.petId);
		this.OnUpdateUser(user, UserInfoType.petId, callback);
	}

	/// <summary>
	/// Same flow as ChangePet, but for instrumentId, and nothing is enqueued.
	/// </summary>
	public void ChangeInstrument(int id, UserInfo.UpdateUserInfoComplete callback = null)
	{
		Debug.Log("ChangeInstrument>>" + id);
		if (this.instrumentId == id)
		{
			if (callback != null)
			{
				callback();
			}
			return;
		}
		UserModel user = new UserModel();
		user.instrumentId = new cn.bmob.io.BmobInt(id);
		UnityEngine.Debug.Log("ChangeInstrument>>model> " + user.instrumentId);
		this.OnUpdateUser(user, UserInfoType.instrumentId, callback);
	}

    public void UpdateCurrentFightSong(int id, UserInfo.UpdateUserInfoComplete callback = null)
	{
		this.UpdateCurrentFightSongByCloud(id, callback);
	}

	/// <summary>
	/// Builds a profile from a fetched record and returns null for a null model. Every numeric
	/// field is parsed from the string form of its Bmob value, so a non-numeric value throws. The
	/// password is not copied from the model, and callbacks and the physical flag start empty.
	/// </summary>
	public static UserInfo GetInfoByModel(UserModel model)
	{
		UserInfo result;
		if (model != null)
		{
			result = new UserInfo
			{
				userName = model.username,
				password = "PASSWORD_PLACEHOLDER",
				nickName = model.nickname,
				roleType = int.Parse(model.roleType.ToString()),
				star = int.Parse(model.star.ToString()),
				vipLevel = int.Parse(model.vipLevel.ToString()),
				hp = int.Parse(model.hp.ToString()),
				physical = int.Parse(model.physical.ToString()),
				coin = int.Parse(model.coin.ToString()),
				diamond = int.Parse(model.diamond.ToString()),
				prestige = int.Parse(model.prestige.ToString()),
				curTaskId = model.curTaskId,
				petId = int.Parse(model.petId.ToString()),
				instrumentId = int.Parse(model.instrumentId.ToString()),
				currentFightSongId = int.Parse(model.currentFightSongId.ToString())
			};
		}
		else
		{
			result = null;
		}
		return result;
	}

	/// <summary>
	/// Receives the type that changed; the multi-field path passes MultiValues1, or other on
	/// failure.
	/// </summary>
	public delegate void UserInfoChangeDel(UserInfoType type);

	public delegate void UpdateUserInfoComplete();

    public delegate void UpdateCompleteDel(UserModel user, UserInfoType type);

	public delegate void UpdateChangeComplete();
}
