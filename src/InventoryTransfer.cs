/*
 * Batches item count changes, checks them against current holdings, and then writes them to
 * per-kind cloud stores while a loading mask is shown. Callers take Instance, queue changes with
 * AddIdWithCount or SubCoinDiaPhy, add callbacks, and then call Execute. Each asynchronous store
 * reply ends in ExeCallback, which counts down and, at zero, hides the mask, runs the callbacks
 * and resets the batch. Instances live in a static pool, so a new batch can start while an earlier
 * one is still waiting on the cloud. The store used for an item is picked by its Type and Subtype:
 * box items, the four currency ids, or the backpack.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text;

public class InventoryTransfer
{
    /// <summary>
    /// Ids of the currency items. Execute and GetCountWithId test these same values written as
    /// literals, so changing a field here does not change those branches.
    /// </summary>
    public static int CoinId = 302001;
    public static string CoinSpriteName;
    public static int RepId = 302004;
    public static string RepSpriteName;
    public static int DiaId = 302002;
    public static string DiaSpriteName;
    public static int PhyId = 302003;

    private static InventoryTransfer _instance;
    private static readonly List<InventoryTransfer> Pool = new List<InventoryTransfer>();

    private readonly Dictionary<int, int> _inventoriesToAdd;
    private readonly List<Callback> _callbacks;
    private int _callbackCount;
    private bool _isDone;

    private static int _showCount;

    /// <summary>
    /// Reads icon names from InventoryManager.InventoryItems, so that table must already hold these
    /// ids when the class is first used. It also seeds the pool with one idle instance.
    /// </summary>
    static InventoryTransfer()
    {
        CoinSpriteName = InventoryManager.InventoryItems[CoinId].IconImg;
        RepSpriteName = InventoryManager.InventoryItems[RepId].IconImg;
        DiaSpriteName = InventoryManager.InventoryItems[DiaId].IconImg;
        
        _instance = new InventoryTransfer();
        Pool.Add(_instance);
    }

    private InventoryTransfer()
    {
        _inventoriesToAdd = new Dictionary<int, int>();
        _callbacks = new List<Callback>();
        _callbackCount = 0;
        // A new instance starts as done, which means it is free to take a new batch.
        _isDone = true;
    }

    public static InventoryTransfer Instance
    {
        get
        {
            // While the current instance is busy inside Execute, this hands out the first idle
            // pooled instance or adds a new one. Example: while batch A waits on the cloud,
            // Instance returns B, and once A resets it can be handed out again.
            if (!_instance._isDone)
            {
                foreach (var iT in Pool)
                {
                    if (iT._isDone)
                    {
                        _instance = iT;
                        return _instance;
                    }
                }
                _instance = new InventoryTransfer();
                Pool.Add(_instance);
                return _instance;
            }
            return _instance;
        }
    }

    public Dictionary<int, int> GetInventories()
    {
        return _inventoriesToAdd;
    }

    /// <summary>
    /// Returns false and resets the whole batch when the change is refused, so changes and
    /// callbacks queued earlier are dropped as well.
    /// </summary>
    public bool AddIdWithCount(int id, int count, bool isStore = false)
    {
        // 购买需要特殊检查是否已经拥有
        if (isStore)
        {
            InventoryItem inventoryItem = InventoryManager.InventoryItems[id];
            // For an item with a holding limit, a store purchase is refused if any are already
            // held or if count alone exceeds the limit. For example, Maxhave 1, held 0, count 1
            // passes.
            if(inventoryItem.Maxhave > 0)
            {
                int backCount = GetCountWithId(id);
                if(backCount != 0 ||inventoryItem.Maxhave < count)
                {
                    PopupText._instance.InstanceText("该物品已达拥有上限，不能购买");
                    this.Reset();
                    return false;
                }
            }
        }

        // Counts are signed, and a negative count removes items. The check uses only the stored
        // holding plus this count, not amounts already queued for the same id. Example: held 10
        // and count -4 passes and queues -4.
        int cBefore = GetCountWithId(id);
        cBefore += count;

        if (cBefore >= 0)
        {
            AddWithoutVerification(id, count);
            return true;
        }

        this.Reset();
        return false;
    }

    /// <summary>
    /// Applies the same signed check as AddIdWithCount, without the store limit check.
    /// </summary>
    public bool SubCoinDiaPhy(int id, int count)
    {
        int c = 0;
        c = GetCountWithId(id);
        c += count;

        if (c >= 0)
        {
            AddWithoutVerification(id, count);
            return true;
        }

        this.Reset();

        return false;
    }

    private void AddWithoutVerification(int id, int count)
    {
        // Repeated ids are summed into one entry, so each id gets a single store update in
        // Execute.
        if (_inventoriesToAdd.ContainsKey(id))
        {
            _inventoriesToAdd[id] += count;
        }
        else
        {
            _inventoriesToAdd.Add(id, count);
        }
    }

    public void AddCallback(Callback callback)
    {
        // Delegate equality compares target and method, so the same method on the same object is
        // added only once.
        if(_callbacks.Contains(callback))
        {
            return;
        }
        _callbacks.Add(callback);
    }

    public void Reset()
    {
        _inventoriesToAdd.Clear();
        _callbacks.Clear();
        _callbackCount = 0;
        _isDone = true;
    }

    /// <summary>
    /// Records one more pending asynchronous reply, which must be matched by one ExeCallback call.
    /// </summary>
    public void AdditionCallBack()
    {
        _callbackCount ++;
    }

    public void ExeCallback()
    {
        // The <= 0 test lets a call made with nothing pending still finish the batch, which is how
        // Execute ends an empty batch.
        if(--_callbackCount <= 0)
        {
            HideMask();
            if(_callbacks.Count != 0)
            {
                foreach(Callback item in _callbacks)
                {
                    if(item != null)
                    {
                        item();
                    }
                }
            }
            // Reset marks the instance as done, which returns it to the pool for the next Instance
            // request.
            this.Reset();
        }
    }

    /// <summary>
    /// Runs before Execute counts the entries. A sale can add currency ids to the batch, and pet or
    /// instrument writes add their own pending replies.
    /// </summary>
    private void HandleSpecial()
    {
        SaleInventories();
        UpdatePet();
        UpdateInstrument();
    }

    public void SaleInventories()
    {
        // The keys are copied first because the loop changes values and may add currency entries.
        List<int> tmp = new List<int>(_inventoriesToAdd.Keys);
        StringBuilder popText = new StringBuilder("已帮你自动出售 ");
        bool isSale = false;

        foreach (int k in tmp)
        {
            InventoryItem i = InventoryManager.InventoryItems[k];
            if (i.Maxhave > 0)
            {
                int curCount = GetCountWithId(k);
                // Any amount above Maxhave minus the current holding is trimmed and sold. Example:
                // Maxhave 3, held 2 and queued 4 keeps 1 and sells 3. That adds 3 × SaleCost to
                // coins for SaleType 1 or to diamonds for SaleType 2.
                if (_inventoriesToAdd[k] > i.Maxhave - curCount)
                {
                    isSale = true;
                    popText.Append(i.Name + "，");
                    int saleCount = _inventoriesToAdd[k] - (i.Maxhave - curCount);
                    _inventoriesToAdd[k] = i.Maxhave - curCount;
                    if (i.SaleType == 1)
                    {
                        if (_inventoriesToAdd.ContainsKey(CoinId))
                        {
                            _inventoriesToAdd[CoinId] += i.SaleCost * saleCount;
                        }
                        else
                        {
                            _inventoriesToAdd.Add(CoinId, i.SaleCost * saleCount);
                        }
                    }
                    if (i.SaleType == 2)
                    {
                        if (_inventoriesToAdd.ContainsKey(DiaId))
                        {
                            _inventoriesToAdd[DiaId] += i.SaleCost * saleCount;
                        }
                        else
                        {
                            _inventoriesToAdd.Add(DiaId, i.SaleCost * saleCount);
                        }
                    }
                }
            }
        }

        if (isSale)
        {
            // The notice is added as a batch callback, so it shows only after all store updates
            // have replied.
            _callbacks.Add(delegate()
            {
                PopupText._instance.InstanceText(popText.ToString());
            }
            );
        }

    }

    private void UpdatePet()
    {
        foreach (KeyValuePair<int, int> k in _inventoriesToAdd)
        {
            int itemId = k.Key;
            InventoryItem item = InventoryManager.InventoryItems[itemId];
            // A queued item of Type 4, Subtype 1 that is not yet in the pet table is written as a
            // one-star pet. Its pending reply is counted before the cloud call starts.
            if (item.Type == 4 && item.Subtype == 1 && !PetInfoManager.Instance.PetInfoDict.ContainsKey(itemId))
            {
                this.AddCallback(PetManager.Instance.PetCountReachTask);
                this.AddCallback(CharUpdateManager.Instance.ScoreAdditionReachTask);
                PetInfo petInfo = new PetInfo();
                petInfo.id = itemId;
                petInfo.Starts = 1;
                AdditionCallBack();
                PetInfoManager.Instance.UpdatePetInfoCloud(petInfo, ExeCallback);
            }
        }
    }

    private void UpdateInstrument()
    {
        foreach (KeyValuePair<int, int> k in _inventoriesToAdd)
        {
            int itemId = k.Key;
            InventoryItem item = InventoryManager.InventoryItems[itemId];
            // A queued item of Type 5, Subtype 1 that is not yet in the server instrument table is
            // written at level 1, with one pending reply counted first.
            if (item.Type == 5 && item.Subtype == 1 && !InstrumentInfoManager.Instance.InstrumentInfoServerDict.ContainsKey(itemId))
            {
                this.AddCallback(InstrumentManager.Instance.InsCountReachTask);
                this.AddCallback(CharUpdateManager.Instance.ScoreAdditionReachTask);
                InstrumentServerInfo instrumentInfo = new InstrumentServerInfo();
                instrumentInfo.Id = itemId;
                instrumentInfo.Level = 1;
                AdditionCallBack();
                InstrumentInfoManager.Instance.UpdateInstrumentServerInfoCloud(instrumentInfo, ExeCallback);
            }
        }
    }

    /// <summary>
    /// 执行包裹更新
    /// </summary>
    public void Execute(bool isRefresh = false)
    {
        // Marks the instance as busy, so Instance hands later callers a different pooled object
        // until this batch resets.
        _isDone = false;
        if (isRefresh)
        {
            // 刷新事件
            this.AddCallback(ZenleRex.Singleton<RefreshController>.Instance.ExeEvent);
        }
        ShowMask();
        HandleSpecial();
        // Adds one pending reply per batch entry on top of those added by HandleSpecial. All
        // currency entries share a single reply, which is corrected after the loop.
        _callbackCount += _inventoriesToAdd.Count;
        if(_callbackCount == 0)
        {
            ExeCallback();
            return;
        }
        UserModel userModel = new UserModel();
        int c = 0;
        foreach (var i in _inventoriesToAdd)
        {
            int id = i.Key;
            int count = i.Value;
            InventoryItem ii = InventoryManager.InventoryItems[id];

            // Box items are written with their absolute new count, current plus queued, and each
            // gets its own reply.
            if (ii.Type == 3 && ii.Subtype == 3)
            {
                BoxInfo bi = BoxInfoManager.Instance.GetBoxInfo(id);
                int tmpCount = 0;
                if (bi == null)
                {
                    tmpCount = count;
                }
                else
                {
                    tmpCount = bi.count + count;
                }
                BoxInfoManager.Instance.UpdateBoxInfo(id, tmpCount, ExeCallback);
            }
            else if(ii.Type == 3 && ii.Subtype == 2)
            {
                // Currency changes are gathered into one UserModel and sent in a single update.
                c++;
                if (id == 302001)
                {
                    userModel.coin = new cn.bmob.io.BmobInt(LoginManager.Instance.userInfo.coin + count);
                }
                else if (id == 302002)
                {
                    userModel.diamond = new cn.bmob.io.BmobInt(LoginManager.Instance.userInfo.diamond + count);
                }
                else if (id == 302003)
                {
                    userModel.physical = new cn.bmob.io.BmobInt(LoginManager.Instance.userInfo.physical + count);
                }
                else if (id == 302004)
                {
                    userModel.prestige = new cn.bmob.io.BmobInt(LoginManager.Instance.userInfo.prestige + count);
                }
                else
                {
                    Debug.Log("ERROR");
                } 
            }
            else
            {
                BackpackInfo bi = BackpackInfoMangager.Instance.GetBackpackInfo(id);
                if (bi == null)
                {
                    bi = new BackpackInfo();
                    bi.username = LoginManager.Instance.userInfo.userName;
                    bi.id = id;
                    bi.count = count;
                }
                else
                {
                    bi.count += count;
                }
                // Backpack entries are written as the full record with the new count. A missing
                // record is created for the current user.
                BackpackInfoMangager.Instance.UpdateBackpackCloud(bi, delegate(BackpackInfo x) { ExeCallback(); });
            }


        }
        // Currencies were counted once each but produce only one reply, so the extra c - 1 is
        // removed. Example: coin and diamond take their share of the count from 2 to 1. The
        // expression also sets c to c - 1, which stays above zero.
        if(c > 1)
        {
            _callbackCount -= c = c - 1;
        }
        if(c > 0)
        {
            LoginManager.Instance.userInfo.UpdateUserInfo(userModel, delegate(UserInfoType x) {  ExeCallback();});
        }
    }

    /// <summary>
    /// Reads the current holding from the store that matches the item kind. An unknown id logs an
    /// error and counts as 0. A missing box or backpack record also counts as 0, as does any other
    /// currency-kind id.
    /// </summary>
    public static int GetCountWithId(int id)
    {
        if (!InventoryManager.InventoryItems.ContainsKey(id))
        {
            Debug.LogError("没有相应道具 Id:" + id);
            return 0;
        }

        InventoryItem ii = InventoryManager.InventoryItems[id];

        if (ii.Type == 3 && ii.Subtype == 3)
        {
            BoxInfo bi = BoxInfoManager.Instance.GetBoxInfo(id);

            if (bi == null)
            {
                return 0;
            }
            return bi.count;
        }
        else if (ii.Type == 3 && ii.Subtype == 2)
        {
            if (id == 302001)
            {
                return LoginManager.Instance.userInfo.coin;
            }
            else if (id == 302002)
            {
                return LoginManager.Instance.userInfo.diamond;
            }
            else if (id == 302003)
            {
                return LoginManager.Instance.userInfo.physical;
            }
            else if (id == 302004)
            {
                return LoginManager.Instance.userInfo.prestige;
            }
        }
        else
        {
            BackpackInfo bi = BackpackInfoMangager.Instance.GetBackpackInfo(id);
            
            if (bi == null)
            {
                return 0;
            }
            return bi.count;
        }
        return 0;
    }

    /// <summary>
    /// True when adding the signed count leaves a non-negative holding. For example, held 5 with
    /// count -6 gives false.
    /// </summary>
    public static bool IsEnoughWithId(int id, int count)
    {
        int c = GetCountWithId(id);
        bool res = false;
        if (c + count >= 0)
        {
            res = true;
        }
        else
        {
            res = false;
        }
        return res;
    }

    /// <summary>
    /// _showCount is shared by every instance, so the first running batch shows the mask and only
    /// the last one to finish hides it.
    /// </summary>
    private static void ShowMask()
    {
        if(_showCount == 0)
        {
            LoginManager.Instance.ShowMask(true);
        }
        _showCount++;
    }

    private static void HideMask()
    {
        if(--_showCount == 0)
        {
            LoginManager.Instance.HideMask();
        }
    }


}
