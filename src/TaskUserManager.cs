/*
 * Tracks one cloud row per user in the table UserTask that records the user's current task id and
 * its progress, and mirrors it locally in currentTask. Admin mode skips all setup; otherwise a
 * first login seeds task 2001 and Start loads the user's row. SetCurrrentTask and
 * SetCurrentProgress both go through UpdateTaskUserInfoCloud, which updates the user's row if one
 * exists or creates it. Only on success does it change currentTask, optionally pass a position to
 * the login user's UpdateCurrentTask, and run the callback.
 */
using System.Collections.Generic;
using cn.bmob.response;
using UnityEngine;
using AlvadexTool;
using System;
using cn.bmob.io;
using cn.bmob.exception;
using cn.bmob.http;

public class TaskUserManager : MonoBehaviour
{
    public delegate void QueryGetTaskComplete(string id);
    public static TaskUserManager Instance { get; set; }
    /// <summary>
    /// Null until GetTaskUserByCloud finds a row or a write succeeds; after that it is only updated
    /// in place.
    /// </summary>
    private TaskUserInfo currentTask;
    void Awake()
    {
        Instance = this;
        // Admin mode returns before the first-login seed, and Start skips the load too, so
        // currentTask stays null there until a write succeeds.
        if (LoginManager.Instance.isAdminMode)
        {
            return;
        }
        if (LoginManager.Instance.isFirstLogin)
        {
            InitDefaultTaskUser();
        }
    }
    void Start()
    {
        if (LoginManager.Instance.isAdminMode)
        {
            return;
        }
        GetTaskUserByCloud();
    }
    void Update()
    {
    }
    /// <summary>
    /// Ignores the id; its signature matches QueryGetTaskComplete, so it can serve as a callback
    /// that sets progress to 5 once a task is set.
    /// </summary>
    private void temp(string id)
    {
        SetCurrentProgress(5);
    }
    public void SetCurrrentTask(string id,string position,QueryGetTaskComplete callback = null)
    {
        // Only the task id is set, so the written progress is TaskUserInfo's starting status
        // rather than the old progress; position reaches UpdateCurrentTask only when not empty.
        TaskUserInfo info = new TaskUserInfo();
        info.curTaskId = id;
        UpdateTaskUserInfoCloud(info, position,callback);
    }
    public TaskUserInfo GetCurrentTask()
    {
        if (currentTask != null)
        {
            Debug.Log("Current task:" + currentTask.curTaskId + ",progress:" + currentTask.status);
        }
        else
        {
            Debug.Log("Current task is null");
        }
        return currentTask;
    }
    public int GetCurrentProgress()
    {
        if (currentTask != null)
        {
            // Returns 0 both when nothing is loaded and at progress 0, so callers cannot tell the
            // two apart.
            return currentTask.status;
        }
        else
        {
            Debug.Log("没有找到当前任务！");
        }
        return 0;
    }
    public void SetCurrentProgress(int progress)
    {
        if (currentTask != null)
        {
            // currentTask itself is sent with an empty position, so the login user's current task
            // is left alone; the local value stays changed even if the cloud write fails.
            currentTask.status = progress;
            UpdateTaskUserInfoCloud(currentTask);
        }
    }
    private void GetTaskUserByCloud(QueryGetTaskComplete callback = null)
    {
        Debug.Log("GetTaskUserByCloud");
        BmobQuery bquery = new BmobQuery();
        string name = LoginManager.Instance.userInfo.userName;
        bquery.WhereEqualTo("userName", name);
        bquery.Count();
        LoginManager.Instance.Bmob.Find<TaskUserModel>("UserTask", bquery, (resp, exception) =>
        {
            if (exception != null)
            {
                print("查询失败, 失败原因为： " + exception.Message);
            }
            else
            {
                TaskUserModel t = null;
                List<TaskUserModel> lsModel = resp.results;
                // Only the last returned row is used; with no rows nothing changes and the
                // callback is skipped.
                foreach (TaskUserModel model in lsModel)
                {
                    t = model;
                }
                if (t != null)
                {
                    TaskUserInfo info = new TaskUserInfo();
                    info.curTaskId = t.curTaskId;
                    // int.Parse throws if the stored status does not print as an integer, and then
                    // currentTask is not updated.
                    info.status = int.Parse(t.status.ToString());
                    if (currentTask == null)
                    {
                        currentTask = info;
                    }
                    else
                    {
                        // Updating the existing object in place keeps references handed out by
                        // GetCurrentTask current.
                        currentTask.curTaskId = info.curTaskId;
                        currentTask.status = info.status;
                    }
                    if (callback!=null)
                    {
                        callback(t.curTaskId);
                    }
                }
            }
        }
     );
    }
    private void UpdateTaskUserInfoCloud(TaskUserInfo info,string postion ="", QueryGetTaskComplete callback = null)
    {
        if (!LoginManager.Instance)
        {
            return;
        }
        string uname = LoginManager.Instance.userInfo.userName;
        if (!string.IsNullOrEmpty(uname))
        {
            TaskUserModel model = null;
            BmobQuery bquery = new BmobQuery();
            // Only the user name filters this query, so the user has a single row whatever task is
            // current; if several exist, the last one returned is updated.
            bquery.WhereEqualTo("userName", uname);
            LoginManager.Instance.Bmob.Find<TaskUserModel>("UserTask", bquery, (resp, exception) =>
            {
                if (exception != null)
                {
                    print("查询失败, 失败原因为： " + exception.Message);
                }
                else
                {
                    List<TaskUserModel> lsModel = resp.results;
                    Debug.Log("pdateTaskUserInfoCloud>>任务个数" + lsModel.Count);
                    foreach (TaskUserModel tmp in lsModel)
                    {
                        print(" UpdateTaskUserInfoCloud>>返回任务： " + Util.JsonToString(tmp));
                        model = tmp;
                    }
                    if (model != null)
                    {
                        TaskUserModel updateMdel = new TaskUserModel();
                        // The update rewrites status, nick, user name and current task id
                        // together, taking the nick from the login user when the lookup returns.
                        updateMdel.status = new BmobInt(info.status);
                        updateMdel.nick = LoginManager.Instance.userInfo.nickName;
                        updateMdel.userName = uname;
                        updateMdel.curTaskId = info.curTaskId;
                        LoginManager.Instance.Bmob.Update("UserTask", model.objectId, updateMdel, (resp2, exception2) =>
                        {
                            if (exception2 != null)
                            {
                                print("保存失败1, 失败原因为： " + exception2.Message);
                            }
                            else
                            {
                                if (this.currentTask == null)
                                {
                                    // When currentTask was null it becomes info itself, so the
                                    // object built by the caller is now shared.
                                    this.currentTask = info;
                                }
                                else
                                {
                                    currentTask.curTaskId = info.curTaskId;
                                    currentTask.status = info.status;                                   
                                }
                                // A non-empty position is forwarded to the login user's
                                // UpdateCurrentTask; the default empty string skips it, as
                                // SetCurrentProgress relies on.
                                if (postion != string.Empty)
                                {
                                    LoginManager.Instance.userInfo.UpdateCurrentTask(postion);
                                }
                                if (callback!=null)
                                {
                                    // currentTask.curTaskId equals info.curTaskId here after the
                                    // copy above.
                                    callback(currentTask.curTaskId);
                                }
                                print(" UpdateTaskUserInfoCloud>>任务保存成功1, @");
                            }
                        });
                    }
                    else
                    {
                        TaskUserModel updateMdel = new TaskUserModel();
                        updateMdel.userName = uname;
                        updateMdel.nick = LoginManager.Instance.userInfo.nickName;
                        updateMdel.curTaskId = info.curTaskId;
                        // Unlike TaskManager's create path, the new row takes info.status rather
                        // than 0.
                        updateMdel.status = new BmobInt(info.status);
                        LoginManager.Instance.Bmob.Create("UserTask", updateMdel, (resp2, exception2) =>
                        {
                            if (exception2 != null)
                            {
                                print("保存失败2, 失败原因为： " + exception2.Message);
                            }
                            else
                            {
                                if (this.currentTask == null)
                                {
                                    this.currentTask = info;
                                }
                                else
                                {
                                    currentTask.curTaskId = info.curTaskId;
                                    currentTask.status = info.status;
                                }
                                if(postion!= string.Empty)
                                {
                                    LoginManager.Instance.userInfo.UpdateCurrentTask(postion);
                                }
                                print("OnUpdateTaskUserInfoCloud>>任务保存成功：" + updateMdel.curTaskId + ",status" + info.status);
                                if (callback != null)
                                {
                                    callback(info.curTaskId);
                                }
                            }
                        });
                    }
                }
            }
         );
        }
        else
        {
            Debug.Log("username is null or empty!");
        }
    }
    public void InitDefaultTaskUser()
    {
        Debug.Log("InitDefaultTaskUser");
        List<TaskUserInfo> ls = new List<TaskUserInfo>();

        //用户的默认任务
        TaskUserInfo t1 = new TaskUserInfo();
        // Seeds task 2001 at progress 0 with position "0", so the login user's UpdateCurrentTask
        // receives "0" once the write succeeds.
        t1.curTaskId = "2001";
        t1.status = 0;
        ls.Add(t1);

        foreach (TaskUserInfo info in ls)
        {
            UpdateTaskUserInfoCloud(info,"0");
        }
    }

}
