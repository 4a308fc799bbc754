/*
 * Keeps the signed-in user's per-task progress in sync with the cloud table TaskInfo and tracks
 * which task is current. Start downloads every TaskInfo row for the user name and rebuilds
 * taskInfoDict from them, and a first login also seeds a default task. SetCurrrentTask and
 * SetCurrentProgress both go through UpdateTaskInfoCloud, which finds the user's row for the task
 * id and either updates its status or creates it. Only after the cloud write succeeds are
 * taskInfoDict, currentTask and the login user's current task changed and the callback run.
 */
using System.Collections.Generic;
using cn.bmob.response;
using UnityEngine;
using AlvadexTool;
using System;
using cn.bmob.io;
using cn.bmob.exception;
using cn.bmob.http;

public class TaskManager : MonoBehaviour {
    public delegate void QueryUpdateTaskComplete(TaskInfo info);
    public delegate void QueryGetTaskComplete(List<TaskModel> list);
    public delegate void QueryUpdateComplete(string curTaskId);
    /// <summary>
    /// Task progress by task id, filled from the cloud and after successful writes; AddTaskInfo
    /// never overwrites an existing entry.
    /// </summary>
    public Dictionary<string, TaskInfo> taskInfoDict = new Dictionary<string, TaskInfo>();
    public static TaskManager Instance { get; set; }
    /// <summary>
    /// Starts as an empty TaskInfo rather than null; successful cloud writes copy the task id and
    /// status into this same object.
    /// </summary>
    public TaskInfo currentTask = new TaskInfo();
    void Awake()
    {
        Instance = this;
        // LoginManager.Instance is read during Awake, so it must already be assigned or this
        // throws a NullReferenceException.
        if (LoginManager.Instance.isFirstLogin)
        {
            InitDefaultTask();
        }
    }
    void Start()
    {
        GetAllTaskByCloud(OnGetTaskComplete);
    }
    void Update()
    {
    }
    public void SetCurrrentTask(string id, QueryUpdateComplete callback = null)
    {
        Debug.Log("SetCurrrentTask>>" + id);
        // The new TaskInfo keeps the cached status for a known id, so switching back to a task
        // resumes its progress; an unknown id starts at 0.
        TaskInfo info = GetTaskInfo(id);
        TaskInfo task = new TaskInfo();
        task.id = id;
        if (info == null)
        {
            Debug.Log("SetCurrrentTask>>>未找到该任务，新添加....");
            task.status = 0;
        }
        else
        {
            Debug.Log("SetCurrrentTask>>>当前任务存在,更新设置,当前进度..." + info.status);
            task.status = info.status;
        }
        // currentTask is not touched here; it changes only when the cloud write reports success,
        // and the callback then gets the id.
        UpdateTaskInfoCloud(task, callback);
    }
    public TaskInfo GetCurrentTask()
    {
        if(currentTask!=null)
        {
            Debug.Log("Current task:" + currentTask.id + ",progress:" + currentTask.status);
        }
        return currentTask;
    }
    public int GetCurrentProgress()
    {
        if (currentTask != null)
        {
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
        if(currentTask!=null)
        {
            // The local status changes before the cloud write and stays changed if that write
            // fails. currentTask itself is passed on, so if its id is not cached yet, AddTaskInfo
            // stores this same object and later progress changes show in the cache too.
            currentTask.status = progress;
            Debug.Log("TaskManager>>>>>设置当前进度: "+ currentTask);
            UpdateTaskInfoCloud(currentTask);
        }
    }
    public void AddTaskInfo(TaskInfo info)
    {
        TaskInfo tmp = null;
        // TryGetValue throws ArgumentNullException for a null id, and an existing entry for the id
        // wins, so a duplicate is dropped.
        taskInfoDict.TryGetValue(info.id, out tmp);
        if (tmp == null)
        {
            taskInfoDict.Add(info.id, info);
        }
    }
    public TaskInfo GetTaskInfo(string id)
    {
        TaskInfo tmp = null;
        taskInfoDict.TryGetValue(id, out tmp);
        return tmp;
    }
    public void RemoveTaskInfo(string id)
    {
        TaskInfo tmp = null;
        taskInfoDict.TryGetValue(id, out tmp);
        if (tmp!=null)
        {
            taskInfoDict.Remove(id);
        }
    }
    public void GetAllTaskByCloud(QueryGetTaskComplete callback = null)
    {
        Debug.Log("GetNoticeByCloud");
        BmobQuery bquery = new BmobQuery();
        string uname = LoginManager.Instance.userInfo.userName;
        bquery.WhereEqualTo("userName", uname);
        bquery.Count();
        LoginManager.Instance.Bmob.Find<TaskModel>("TaskInfo", bquery, (resp, exception) =>
        {
            if (exception != null)
            {
                print("查询失败, 失败原因为： " + exception.Message);
            }
            else
            {
                // Rows for this user name are logged and handed to the callback; nothing is cached
                // here, and on failure the callback is not called.
                List<TaskModel> lsModel = resp.results;
                print("GetTaskByCloud>>任务数："+ lsModel.Count);
                foreach (TaskModel model in lsModel)
                {
                    print("GetTaskByCloud>>>获取对象： " + Util.JsonToString(model));
                }
                if (callback != null)
                {
                    callback(lsModel);
                }
            }
        }
     );
    }
    private void OnGetTaskComplete(List<TaskModel> list)
    {
        // Clearing first means that after Start the cache holds exactly the fetched rows, first
        // row kept per id; int.Parse throws if a status does not print as an integer.
        taskInfoDict.Clear();
        foreach (TaskModel model in list)
        {
            TaskInfo info = new TaskInfo();
            info.id = model.id;
            info.status = int.Parse(model.status.ToString());
            AddTaskInfo(info);
        }       
    }
    private void UpdateTaskInfoCloud(TaskInfo info,QueryUpdateComplete callback = null)
    {
        if (!LoginManager.Instance)
        {
            return;
        }
        Debug.Log("UpdateTaskInfoCloud>>更新任务:"+ info.id);
        string uname = LoginManager.Instance.userInfo.userName;
        if (!string.IsNullOrEmpty(uname))
        {
            TaskModel model = null;
            BmobQuery bquery = new BmobQuery();
            bquery.WhereEqualTo("userName", uname);
            // Both user name and task id filter the query, so each call touches one task row of
            // one user.
            bquery.WhereEqualTo("id", info.id);
            // The status is captured before the lookup's callback runs, so the value written is
            // the one info held when this method was called.
            BmobInt status = new BmobInt(info.status);
            LoginManager.Instance.Bmob.Find<TaskModel>("TaskInfo", bquery, (resp, exception) =>
            {
                if (exception != null)
                {
                    print("查询失败, 失败原因为： " + exception.Message);
                }
                else
                {
                    List<TaskModel> lsModel = resp.results;
                    Debug.Log("OnUpdateTaskInfoCloud>>返回个数" + lsModel.Count);
                    foreach (TaskModel tmp in lsModel)
                    {
                        print("OnUpdateTaskInfoCloud>>返回对象： " + Util.JsonToString(tmp));
                        // If several rows match, the last one returned is the one updated.
                        model = tmp;
                    }
                    if(model!=null)
                    {
                        TaskModel updateMdel = new TaskModel();
                        updateMdel.status = status;
                        LoginManager.Instance.Bmob.Update("TaskInfo", model.objectId, updateMdel, (resp2, exception2) =>
                        {
                            if (exception2 != null)
                            {
                                print("保存失败1, 失败原因为： " + exception2.Message);
                            }
                            else
                            {
                                // An id not yet in taskInfoDict is added; a cached one has its
                                // status updated.
                                TaskInfo tmp = GetTaskInfo(info.id);
                                if (tmp != null)
                                {
                                    tmp.status = info.status;
                                }
                                else
                                {
                                    AddTaskInfo(info);
                                }
                                // The id and status are copied rather than the reference swapped,
                                // so code holding currentTask sees the change.
                                this.currentTask.id = info.id;
                                this.currentTask.status = info.status;                               
                                LoginManager.Instance.userInfo.UpdateCurrentTask(info.id);
                                if (callback != null)
                                {
                                    callback(info.id);
                                }
                                print("UpdateTaskInfoCloud>>保存成功1, @");
                            }
                        });
                    }
                    else
                    {
                        TaskModel updateMdel = new TaskModel();
                        updateMdel.userName = uname;
                        updateMdel.id = info.id;
                        // A new row is created with status 0 in the cloud, while the local cache
                        // and currentTask take info.status.
                        updateMdel.status = new BmobInt(0);
                        print("OnUpdateTaskInfoCloud>>" +updateMdel.id);
                        LoginManager.Instance.Bmob.Create("TaskInfo", updateMdel, (resp2, exception2) =>
                        {
                            if (exception2 != null)
                            {
                                print("保存失败2, 失败原因为： " + exception2.Message);
                            }
                            else
                            {
                                AddTaskInfo(info);
                                this.currentTask.id = info.id;
                                this.currentTask.status = info.status;

                                print("OnUpdateTaskInfoCloud>>保存成功2, @");
                                LoginManager.Instance.userInfo.UpdateCurrentTask(info.id);
                                if(callback!=null)
                                {
                                    callback(info.id);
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
    public void InitDefaultTask()
    {
        List<TaskInfo> ls = new List<TaskInfo>();

        //用户的默认任务
        TaskInfo t1 = new TaskInfo();
        t1.id = "2001";
        t1.status =0;
        ls.Add(t1);

        foreach(TaskInfo info in ls)
        {
            UpdateTaskInfoCloud(info);
        }
    }
}
