/*
 * Caches the current user's pets from the Bmob cloud "PetInfo" table in a dictionary keyed by pet
 * id, and saves single pets back. GetAllPetInfoByCloud replaces the whole cache with the rows
 * whose userName is the logged-in user. UpdatePetInfoCloud finds that user's row for the pet id,
 * updates it or creates one, then mirrors the change into the cache. Both report through an
 * optional UpdateComplete callback that also fires on cloud failures, so the callback alone does
 * not tell success from failure.
 */
using System.Collections.Generic;
using UnityEngine;
using AlvadexTool;
using cn.bmob.io;
using cn.bmob.response;
using cn.bmob.http;
using cn.bmob.exception;
using LitJson;

public class PetInfoManager : MonoBehaviour {

    public delegate void UpdateComplete();
    private Dictionary<int, PetInfo> petInfoDict = new Dictionary<int, PetInfo>();

    public static PetInfoManager Instance
    {
        get;
        private set;
    }

    /// <summary>
    /// Returns the live dictionary, so callers see later reloads and can change it directly.
    /// </summary>
    public Dictionary<int, PetInfo> PetInfoDict
    {
        get { return petInfoDict; }
    }

    // Use this for initialization
    void Awake() {
        Instance = this;
    }

    void Start() {
    }

    // Update is called once per frame
    void Update() {

    }

    /// <summary>
    /// First entry for an id wins; adding an id already present is ignored.
    /// </summary>
    public void AddPetInfo(PetInfo info)
    {
        PetInfo petInfo = null;
        petInfoDict.TryGetValue(info.id, out petInfo);
        if (petInfo == null)
        {
            petInfoDict.Add(info.id, info);
        }

    }

    public PetInfo GetPetInfo(int id)
    {
        PetInfo info = null;
        petInfoDict.TryGetValue(id, out info);
        return info;
    }

    /// <summary>
    /// Does nothing when the id is absent.
    /// </summary>
    public void RemovePetInfo(int id)
    {
        PetInfo petInfo = null;
        petInfoDict.TryGetValue(id, out petInfo);
        if (petInfo != null)
        {
            petInfoDict.Remove(id);
        }
    }

    public void GetAllPetInfoByCloud(UpdateComplete callback = null)
    {
        // Returns before any callback when no LoginManager exists.
        if (!LoginManager.Instance) {
            Debug.LogError("LoginManager is null");
            return;
        }
        Debug.Log("-------------------------------------GetAllPetInfoByCloud>>>");
        string username = LoginManager.Instance.userInfo.userName;
        BmobQuery query = new BmobQuery();
        query.WhereEqualTo("userName", username);

        LoginManager.Instance.Bmob.Find<PetModel>("PetInfo", query, (QueryCallbackData<PetModel> resp, BmobException exception) => {
            if (exception != null)
            {
                print("查询失败, 失败原因为： " + exception.Message);
                if (callback != null)
                {
                    callback();
                }
                return;
            }
            List<PetModel> dataList = resp.results;

            // Cleared only after a successful query, so a failed load leaves the old cache in
            // place.
            petInfoDict.Clear();

            foreach (PetModel data in dataList)
            {
                print("GetAllPetInfoByCloud>>>获取的对象为： " + Util.JsonToString(data));
                PetInfo info = PetInfo.GetInfoByModel(data);
                // Models that GetInfoByModel turns into null are skipped.
                if (info != null)
                {
                    AddPetInfo(info);
                }
            }

            if (callback != null)
            {
                callback();
            }

        });
    }

    public void UpdatePetInfoCloud(PetInfo info, UpdateComplete callback = null)
    {
        BmobQuery query = new BmobQuery();
        string username = LoginManager.Instance.userInfo.userName;
        query.WhereEqualTo("userName", username);
        // The id goes into the query as a BmobInt, combined with the userName condition, so only
        // this user's row for this pet matches.
        BmobInt num = info.id;
        query.WhereEqualTo("id", num);

        PetModel model = null;
        PetModel updateMdel = PetInfo.TranToModel(info);
        LoginManager.Instance.Bmob.Find<PetModel>("PetInfo", query, (QueryCallbackData<PetModel> resp, BmobException exception) => {
            if (exception != null)
            {
                print("查询失败, 失败原因为： " + exception.Message);
                if (callback != null)
                {
                    callback();
                }
                return;
            }

            List<PetModel> dataList = resp.results;
            // If several rows match, the last one returned is the one updated.
            foreach (PetModel data in dataList)
            {
                print("GetGetAllPetInfoByCloud>> " + Util.JsonToString(data));
                model = data;
            }

            if (model != null)
            {
                LoginManager.Instance.Bmob.Update("PetInfo", model.objectId, updateMdel, (UpdateCallbackData resp2, BmobException exception2) => {
                    if (exception2 != null)
                    {
                        print("保存失败1, 失败原因为： " + exception2.Message);
                        if (callback != null)
                        {
                            callback();
                        }
                        return;
                    }
                    // Remove comes before Add because AddPetInfo ignores ids already present; the
                    // cache then holds the copy made by PetInfo.Copy rather than the caller's
                    // info.
                    PetInfo newInfo = PetInfo.Copy(info);
                    RemovePetInfo(info.id);
                    AddPetInfo(newInfo);
                    if (callback != null)
                    {
                        callback();
                    }
                    print("保存成功1, @");
                });
            }
            else
            {
                Debug.Log("添加一行数据!");
                LoginManager.Instance.Bmob.Create("PetInfo", updateMdel, (CreateCallbackData resp2, BmobException exception2) => {
                    if (exception2 != null)
                    {
                        print("保存失败2, 失败原因为： " + exception2.Message);
                        if (callback != null)
                        {
                            callback();
                        }
                        return;
                    }
                    // On create the caller's info itself is cached, and only if its id is not
                    // already in the dictionary.
                    AddPetInfo(info);
                    if (callback != null)
                    {
                        callback();
                    }
                    print("保存成功2, @" + resp2.createdAt);
                });
            }
        });
    }

    /// <summary>
    /// Saves two pets with ids 1001 and 1002 and otherwise default fields; each call runs its own
    /// find and then an update or create.
    /// </summary>
    public void TestAddPet() {
        PetInfo info = new PetInfo();
        info.id = 1001;

        UpdatePetInfoCloud(info);

        PetInfo info2 = new PetInfo();
        info2.id = 1002;
        UpdatePetInfoCloud(info2);
    }
}
