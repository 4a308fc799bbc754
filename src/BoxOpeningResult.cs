/*
 * Drives a box-opening panel. After InitWithBoxId picks a box, the player opens it once or ten
 * times. Each open spends boxes plus keys, or buys the missing keys through a purchase popup, and
 * rolls rewards from config-driven weighted tables. OpenBoxWithOpenMode checks stock and routes
 * either straight to OnPurchaseResult or through the popup's BuyObjectIsOkDe event.
 * OnPurchaseResult plays effects, rolls items with Lottery, queues every inventory change on
 * InventoryTransfer and calls Execute with a refresh callback. While AddTail runs, isEnable is
 * false, so every button handler ignores clicks; Init runs lazily on the first InitWithBoxId call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class BoxOpeningResult : MonoBehaviour
{

    /// <summary>
    /// Selected box item id. It picks the odds column (copper for 303001, silver for 303002, golden
    /// for 303003) and keys every per-box table.
    /// </summary>
    private int _boxId;
    private int _keyId;
    /// <summary>
    /// Which button layout is showing; FreshBoxKeyCountOpenStatus enables only the buttons
    /// belonging to the current mode.
    /// </summary>
    private ViewMode _viewMode;

    private UISprite _portraitSprite;
    private UISprite _littlePortraitSprite;
    private UILabel _littlePortraitLabel;
    private UISprite _keySprite;
    private UILabel _keyLabel;
    private UISprite _lightSprite;

    private UIButton _backButton;
    private UIButton _onceButton;
    private UIButton _tenTimesButton;
    private UIButton _continueButton;
    private UIButton _continueTenTimesButton;

    /// <summary>
    /// Reward table: each category with the items filed under it. LotteryCategory has no shown
    /// equality override, so lookups must use the same instance stored here.
    /// </summary>
    private Dictionary<LotteryCategory, List<LotteryItem>> _lotteryCategories;

    private GameObject _itemGameObject;
    private UIGrid _grid;

    /// <summary>
    /// Config table names read by InitLotteryItems; the category constant also names the column in
    /// the item table that holds an item's category id.
    /// </summary>
    private const string Lotteryconfigname = "Item_Base";
    private const string LotteryCategoryConfigname = "ItemCategory";

    /// <summary>
    /// Guards the one-time Init, so its dictionary Add calls never see duplicate keys.
    /// </summary>
    private bool _isInit;

    private const string TailParticleName = "effect_tuowei_baoxiang";

    private GameObject _tailGameObject;

    /// <summary>
    /// Box id to the commodity id of the key purchase for a single open (One) or a ten-box open
    /// (Ten); filled by InitCommodity.
    /// </summary>
    private Dictionary<int, int> One = new Dictionary<int, int>();
    private Dictionary<int, int> Ten = new Dictionary<int, int>();

    /// <summary>
    /// Must hold at least three sources, because Init maps indices 0, 1 and 2 to the three box ids.
    /// </summary>
    public List<AudioSource> AudioSources;

    public Dictionary<int, AudioSource> _boxAudios;

    /// <summary>
    /// Per-box opened-icon sprite names, effect prefab names and loaded effect prefabs, filled in
    /// Init for the same three box ids.
    /// </summary>
    private Dictionary<int, string> _openBoxIcons=new Dictionary<int, string>();
    private Dictionary<int, string> _particleName=new Dictionary<int, string>();
    private Dictionary<int, GameObject> _particleGameObjects=new Dictionary<int, GameObject>();

    /// <summary>
    /// Cleared by AddTail while the reward animation runs; every click handler returns early while
    /// it is false.
    /// </summary>
    private bool isEnable = true;

    /// <summary>
    /// Currency item id and amount recorded when a key purchase popup is shown, charged later by
    /// OnPurchaseResult for a paid open.
    /// </summary>
    private int _costPropId;
    private int _costCount;

    /// <summary>
    /// Loads prefabs, finds child widgets by fixed paths under PanelContainer, clears the grid,
    /// then wires the buttons and builds the reward and commodity tables. The Find paths must match
    /// the prefab hierarchy, or GetComponent is called on null.
    /// </summary>
    void Init()
    {
        _boxAudios=new Dictionary<int, AudioSource>();
        _boxAudios.Add(303001,AudioSources[0]);
        _boxAudios.Add(303002,AudioSources[1]);
        _boxAudios.Add(303003,AudioSources[2]);

        //物品Icon
        _openBoxIcons.Add(303001,"tongbaoxiangdakai");
        _openBoxIcons.Add(303002,"yinbaoxiangdakai");
        _openBoxIcons.Add(303003,"jinbaoxiangdakai");
        _particleName.Add(303001,"effect_kaibaoxiang_tong");
        _particleName.Add(303002,"effect_kaibaoxiang_yin");
        _particleName.Add(303003,"effect_kaibaoxiang_jin");
        foreach (var pair in _particleName)
        {
            GameObject particle = Resources.Load<GameObject>("Prefabs/Effect/"+pair.Value);
            _particleGameObjects.Add(pair.Key,particle);
        }

        _tailGameObject = Resources.Load<GameObject>("Prefabs/Effect/"+TailParticleName);

        _isInit = true;

		_itemGameObject=Resources.Load("Prefabs/InventoryRole/InventoryItem") as GameObject;
        _keySprite = transform.Find("PanelContainer/Key").GetComponent<UISprite>();
        _portraitSprite = transform.Find("PanelContainer/OpenPortrait").GetComponent<UISprite>();
        _littlePortraitSprite = transform.Find("PanelContainer/LittlePortrait").GetComponent<UISprite>();
        _littlePortraitLabel = transform.Find("PanelContainer/LittlePortrait_Number").GetComponent<UILabel>();
        _keyLabel = transform.Find("PanelContainer/Key_Number").GetComponent<UILabel>();
        _lightSprite = transform.Find("PanelContainer/Light_Sprite").GetComponent<UISprite>();

        _backButton = transform.Find("PanelContainer/Back_Button").GetComponent<UIButton>();
        _continueButton = transform.Find("PanelContainer/Continue_Button").GetComponent<UIButton>();
        _continueTenTimesButton = transform.Find("PanelContainer/ContinueTenTimes_Button").GetComponent<UIButton>();
        _onceButton = transform.Find("PanelContainer/BeforeOpening/OpenOnce").GetComponent<UIButton>();
        _tenTimesButton = transform.Find("PanelContainer/BeforeOpening/OpenTenTimes").GetComponent<UIButton>();

        _grid = transform.Find("PanelContainer/ItemContainer/ScrollRoot/Grid").GetComponent<UIGrid>();
        // Empties the grid so it holds only rolled reward cells.
        NGUITools.DestroyChildren(_grid.transform);

        RegisterEvent();
        InitLotteryItems();
        InitCommodity();
    }

    /// <summary>
    /// OpenBoxWithOpenMode looks these ids up in CommodityManager.CommodityDict; a box id missing
    /// here throws KeyNotFoundException there.
    /// </summary>
    void InitCommodity() //根据道具iD 找到对应 商品
    {
        One.Add(303001,10036);
        One.Add(303002,10037);
        One.Add(303003,10038);

        Ten.Add(303001,10040);
        Ten.Add(303002,10044);
        Ten.Add(303003,10048);
    }

    void RegisterEvent()
    {
        _backButton.onClick.Add(new EventDelegate(OnBack));
        _onceButton.onClick.Add(new EventDelegate(OnOnce));
        _tenTimesButton.onClick.Add(new EventDelegate(OnTenTimes));
        _continueButton.onClick.Add(new EventDelegate(OnContinue));
        _continueTenTimesButton.onClick.Add(new EventDelegate(OnContineTenTimes));
    }

    void OnBack()
    {
        if (!isEnable)
            return;

        UIManager.Instance.SetVisible("UIScene_BoxOpeningResult", false);
    }

    void OnOnce()
    {
        if (!isEnable)
            return;

        OpenBoxWithOpenMode(OpenMode.Once, AfterOnOnce);
    }

    /// <summary>
    /// Passed as the callback of the first single open and queued on InventoryTransfer. It swaps
    /// the two opening buttons for Back and Continue and switches to Once mode, so later refreshes
    /// manage the Continue button.
    /// </summary>
    void AfterOnOnce()
    {
        _onceButton.gameObject.SetActive(false);
        _tenTimesButton.gameObject.SetActive(false);
        _backButton.gameObject.SetActive(true);
        _continueButton.gameObject.SetActive(true);
        _viewMode = ViewMode.Once;
    }

    void OnTenTimes()
    {
        if (!isEnable)
            return;

        OpenBoxWithOpenMode(OpenMode.TenTimes, AfterOnTenTimes);
    }

    void AfterOnTenTimes()
    {
        _onceButton.gameObject.SetActive(false);
        _tenTimesButton.gameObject.SetActive(false);
        _backButton.gameObject.SetActive(true);
        _continueTenTimesButton.gameObject.SetActive(true);
        _viewMode = ViewMode.TenTimes;
    }

    /// <summary>
    /// Continue opens run in a layout that is already set up, so no callback is passed.
    /// </summary>
    void OnContinue()
    {
        if (!isEnable)
            return;

        OpenBoxWithOpenMode(OpenMode.Once);
    }

    void OnContineTenTimes()
    {
        if (!isEnable)
            return;

        OpenBoxWithOpenMode(OpenMode.TenTimes);
    }

    /// <summary>
    /// Destroys the reward cells when the panel is hidden, so the next opening starts with an empty
    /// grid; the check covers a disable before Init has run.
    /// </summary>
    void OnDisable()
    {
        if (_grid)
            NGUITools.DestroyChildren(_grid.transform);
    }

    /// <summary>
    /// Shows the panel for a box. It looks up the matching key id (throws if BoxManager.KeyId lacks
    /// the box), runs Init the first time, refreshes icons and counts, and resets to the
    /// pre-opening layout. _viewMode is set to Opening before InitChanged, so the button checks use
    /// the opening rules.
    /// </summary>
    public void InitWithBoxId(int id)
    {
        _viewMode = ViewMode.Opening;

        _boxId = id;
        _keyId = BoxManager.Instance.KeyId[_boxId];
        if (!_isInit)
        {
            _isInit = true;
            Init();
        }

        InitUnchanged();
        InitChanged();

        _onceButton.gameObject.SetActive(true);
        _tenTimesButton.gameObject.SetActive(true);
        _backButton.gameObject.SetActive(false);
        _continueButton.gameObject.SetActive(false);
        _continueTenTimesButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Icons that depend only on the box and key ids; ChangePortrait swaps the large portrait
    /// later.
    /// </summary>
    void InitUnchanged()
    {
        _keySprite.spriteName = InventoryManager.InventoryItems[_keyId].IconImg;
        _portraitSprite.spriteName = InventoryManager.InventoryItems[_boxId].IconImg;
        _littlePortraitSprite.spriteName = InventoryManager.InventoryItems[_boxId].IconImg;
    }

    /// <summary>
    /// Queued on InventoryTransfer after each open so the labels and button states reflect the new
    /// counts.
    /// </summary>
    void RefreshAfterLottery()
    {
        InventoryManager.Instance.Refresh();
        InitChanged();
    }

    void InitChanged()
    {
        FreshBoxKeyCountOpenStatus();
    }

    /// <summary>
    /// Shows the key and box counts and enables buttons by mode: a ten-box open needs both counts
    /// at 10 or more, a single open needs both at 1 or more. For example, 12 boxes and 3 keys in
    /// Opening mode enable the single open and disable the ten-box one.
    /// </summary>
    void FreshBoxKeyCountOpenStatus()
    {
        int keyCount = InventoryTransfer.GetCountWithId(_keyId);
        int boxCount = InventoryTransfer.GetCountWithId(_boxId);

        _keyLabel.text = "X " + keyCount;
        _littlePortraitLabel.text = "X " + boxCount;
        switch (_viewMode)
        {
            case ViewMode.Opening:
                if (boxCount >= 10 && keyCount >= 10)
                {
                    ConstUtilities.SetButtonEnable(_tenTimesButton);
                    ConstUtilities.SetButtonEnable(_onceButton);
                }
                else if (boxCount >= 1 && keyCount >= 1)
                {
                    ConstUtilities.SetButtonEnable(_onceButton);
                    ConstUtilities.SetButtonDisable(_tenTimesButton);
                }
                else
                {
                    ConstUtilities.SetButtonDisable(_onceButton);
                    ConstUtilities.SetButtonDisable(_tenTimesButton);
                }
                break;
            case ViewMode.Once:
                if (boxCount >= 1 && keyCount >= 1)
                    ConstUtilities.SetButtonEnable(_continueButton);
                else
                    ConstUtilities.SetButtonDisable(_continueButton);
                break;
            case ViewMode.TenTimes:
                if (boxCount >= 10 && keyCount >= 10)
                    ConstUtilities.SetButtonEnable(_continueTenTimesButton);
                else
                    ConstUtilities.SetButtonDisable(_continueTenTimesButton);
                break;
        }
    }

    /// <summary>
    /// Builds _lotteryCategories from two configs, categories first, so each item can then be filed
    /// under its category by id. Every value is parsed with int.Parse from its string form, so a
    /// missing or non-numeric field throws. An item whose category id is not in the category table
    /// throws KeyNotFoundException at the lookup.
    /// </summary>
    void InitLotteryItems()
    {
        _lotteryCategories=new Dictionary<LotteryCategory, List<LotteryItem>>();
        // Temporary index from id to instance, so items reach the exact LotteryCategory objects
        // used as keys.
        Dictionary<int,LotteryCategory> lotteryCagories=new Dictionary<int, LotteryCategory>();

        JsonData itemCategory = ConfigPool.Instance.GetConfigByName(LotteryCategoryConfigname);
        foreach (string key in itemCategory.Keys)
        {
            var id = int.Parse(key);
            var item = new LotteryCategory();
            item.Id = id;
            item.CopperOdds = int.Parse(ConfigPool.Instance.GetConfigValue(LotteryCategoryConfigname, id.ToString(), "Category_CopperOdds").ToString());
            item.SilverOdds= int.Parse(ConfigPool.Instance.GetConfigValue(LotteryCategoryConfigname, id.ToString(), "Category_SilverOdds").ToString());
            item.GoldenOdds = int.Parse(ConfigPool.Instance.GetConfigValue(LotteryCategoryConfigname, id.ToString(), "Category_GoldenOdds").ToString());

            _lotteryCategories.Add(item, new List<LotteryItem>());
            lotteryCagories.Add(id,item);

        }


        JsonData itemBase = ConfigPool.Instance.GetConfigByName(Lotteryconfigname);
        foreach (string key in itemBase.Keys)
        {
            var id = int.Parse(key);
            var item = new LotteryItem();
            item.Id = id;
            item.CopperOdds= int.Parse(ConfigPool.Instance.GetConfigValue(Lotteryconfigname, id.ToString(), "CopperOdds").ToString());
            item.CopperLimit = int.Parse(ConfigPool.Instance.GetConfigValue(Lotteryconfigname, id.ToString(), "CopperLimit").ToString());
            item.SilverOdds= int.Parse(ConfigPool.Instance.GetConfigValue(Lotteryconfigname, id.ToString(), "SilverOdds").ToString());
            item.SilverLimit= int.Parse(ConfigPool.Instance.GetConfigValue(Lotteryconfigname, id.ToString(), "SilverLimit").ToString());
            item.GoldenOdds = int.Parse(ConfigPool.Instance.GetConfigValue(Lotteryconfigname, id.ToString(), "GoldenOdds").ToString());
            item.GoldenLimit= int.Parse(ConfigPool.Instance.GetConfigValue(Lotteryconfigname, id.ToString(), "GoldenLimit").ToString());
            item.ItemCategory = int.Parse(ConfigPool.Instance.GetConfigValue(Lotteryconfigname, id.ToString(), LotteryCategoryConfigname).ToString());
 
            _lotteryCategories[lotteryCagories[item.ItemCategory]].Add(item);
        }


    }

    /// <summary>
    /// One generator serves every roll in both stages.
    /// </summary>
    readonly System.Random _random=new System.Random();

    /// <summary>
    /// Two-stage weighted roll. It first picks a category through GetLotteryCaterogy, then an item
    /// inside it using the same box-specific odds column, then a quantity from 1 to the item's
    /// limit. For items with odds 5, 3 and 2 (sum 10) and a roll of 6, the running total reaches 5
    /// then 8, and 8 &gt; 6 picks the second item. If nothing is picked, outId stays 0 and the
    /// zeroed LotteryItem gives limit 0, so outNumber is 1.
    /// </summary>
    void Lottery(out int outId, out int outNumber)
    {
        var category = _lotteryCategories[GetLotteryCaterogy()];
        LotteryItem lotteryItem=new LotteryItem();
        int sum = 0;
        foreach (var item in category)
        {
            switch (_boxId)
            {
                case 303001:
                    sum += item.CopperOdds;
                    break;
                case 303002:
                    sum += item.SilverOdds;
                    break;
                case 303003:
                    sum += item.GoldenOdds;
                    break;
                default:
                    break;
            }
        }

        outId = 0;
        outNumber = 0;

        // Next(sum) returns 0 to sum - 1, or 0 when sum is 0. An item wins when the running total
        // first exceeds the roll, so each item's chance is its odds over sum.
        int random = _random.Next(sum);
        int count = 0;

        foreach (var item in category)
        {
            switch (_boxId)
            {
                case 303001:
                    count += item.CopperOdds;
                    break;
                case 303002:
                    count += item.SilverOdds;
                    break;
                case 303003:
                    count += item.GoldenOdds;
                    break;
                default:
                    break;
            }
            if (count > random)
            {
                lotteryItem = item;
                outId = lotteryItem.Id;
                break;
            }
        }
        
        int limit = 0;
        switch (_boxId)
        {
            case 303001:
                limit =lotteryItem.CopperLimit ;
                break;
            case 303002:
                limit =lotteryItem.SilverLimit;
                break;
            case 303003:
                limit =lotteryItem.GoldenLimit;
                break;
            default:
                break;
        }
        // Next(limit) gives 0 to limit - 1, so adding 1 gives 1 to limit; a limit of 0 or 1 always
        // yields 1.
        outNumber = _random.Next(limit);
        outNumber += 1;
    }

    /// <summary>
    /// Same cumulative-weight pick as in Lottery, over the category odds for the current box. A
    /// category with 0 odds for the box is never picked, because the running total does not grow
    /// past the roll at it.
    /// </summary>
    LotteryCategory GetLotteryCaterogy()
    {
        int sum = 0;
        foreach (LotteryCategory category in _lotteryCategories.Keys)
        {
            switch (_boxId)
            {
                case 303001:
                    sum += category.CopperOdds;
                    break;
                case 303002:
                    sum += category.SilverOdds;
                    break;
                case 303003:
                    sum += category.GoldenOdds;
                    break;
                default:
                    break;
            }
        }
        int random = _random.Next(sum);

        int count = 0;
        foreach (LotteryCategory pair in _lotteryCategories.Keys)
        {
            switch (_boxId)
            {
                case 303001:
                    count += pair.CopperOdds;
                    break;
                case 303002:
                    count += pair.SilverOdds;
                    break;
                case 303003:
                    count += pair.GoldenOdds;
                    break;
                default:
                    break;
            }
            if (count > random)
            {
                return pair;
            }
        }
        return new LotteryCategory();
    }

    /// <summary>
    /// Creates a reward cell in the grid. The ItemManager fills the prefab's visuals for the id and
    /// count and is then removed, leaving a static display. The cell is scaled to 0.6 and left
    /// inactive; AddTail later hands it to a trail controller as the trail's target.
    /// </summary>
    private GameObject Add(int id, int count)
    {
        GameObject tempGameObject = Instantiate(_itemGameObject, Vector3.zero, Quaternion.identity);
        ItemManager itemManager = tempGameObject.GetComponent<ItemManager>();
        itemManager.RefreshWithIdCount(id, count);
        Destroy(itemManager);

        _grid.AddChild(tempGameObject.transform);
        tempGameObject.transform.localScale = Vector3.one * 0.6f;
        tempGameObject.SetActive(false);

        return tempGameObject;
    }

    /// <summary>
    /// Checks stock before an open: single opens need 1 box and 1 key, ten-box opens need 10 of
    /// each. Too few boxes ends with a popup text. Too few keys opens the purchase popup with the
    /// One or Ten commodity price in coin (currency 1) or diamond, and records that cost in
    /// _costPropId and _costCount. With enough keys the open runs at once as unpaid.
    /// </summary>
    void OpenBoxWithOpenMode(OpenMode openMode,Callback callback = null)
    {
        int keyCount = InventoryTransfer.GetCountWithId(_keyId);
        int boxCount = InventoryTransfer.GetCountWithId(_boxId);

        if (openMode == OpenMode.Once)
        {
            if (boxCount==0)
            {
                PopupText._instance.InstanceText("宝箱不足");
                return;
            }
            if (keyCount < 1)
            {
                // The handler captures openMode and callback, so the paid open proceeds only when
                // the popup raises BuyObjectIsOkDe.
                BuyGoodsPopup.BuyObjectIsOkDe += delegate { OnPurchaseResult(openMode, PayMode.Pay, callback); };
                int commodityId = One[_boxId];
                CommodityInfo info = CommodityManager.Instance.CommodityDict[commodityId];
                int typeId = info.currency;
                int cost = info.cost;

                if (typeId == 1)
                {
                    BuyGoodsPopup.Instance.BuyGoodsInit("goumaiyaoshi", UserInfoType.key, cost, "jinbi", "此钥匙", false);
                    _costPropId = InventoryTransfer.CoinId;
                    _costCount = cost;
                }
                else
                {
                    BuyGoodsPopup.Instance.BuyGoodsInit("goumaiyaoshi", UserInfoType.key, cost, "zuanshi", "此钥匙", false);
                    _costPropId = InventoryTransfer.DiaId;
                    _costCount = cost;
                }
            }
            else
            {
                OnPurchaseResult(openMode, PayMode.NoPay, callback);
            }
        }
        else
        {
            if (boxCount < 10)
            {
                PopupText._instance.InstanceText("宝箱不足");
                return;
            }
            if (keyCount < 10)
            {
                BuyGoodsPopup.BuyObjectIsOkDe += delegate { OnPurchaseResult(openMode, PayMode.Pay, callback); };
                int commodityId = Ten[_boxId];
                CommodityInfo info = CommodityManager.Instance.CommodityDict[commodityId];
                int typeId = info.currency;
                int cost = info.cost;

                if (typeId == 1)
                {
                    BuyGoodsPopup.Instance.BuyGoodsInit("goumaiyaoshi", UserInfoType.key, cost, "jinbi", "此钥匙", false);
                    _costPropId = InventoryTransfer.CoinId;
                    _costCount = cost;
                }
                else
                {
                    BuyGoodsPopup.Instance.BuyGoodsInit("goumaiyaoshi", UserInfoType.key, cost, "zuanshi", "此钥匙", false);
                    _costPropId = InventoryTransfer.DiaId;
                    _costCount = cost;
                }
            }
            else
            {
                OnPurchaseResult(openMode, PayMode.NoPay, callback);
            }
        }
    }

    /// <summary>
    /// Performs an open: starts the box effect and sound, clears old rewards, then rolls and
    /// displays new ones. All inventory changes are queued on InventoryTransfer with false as the
    /// last argument, followed by one Execute call. The caller's callback is queued before
    /// RefreshAfterLottery, and mission progress is reported with the number of boxes opened.
    /// </summary>
    private void OnPurchaseResult(OpenMode openMode,PayMode payMode,Callback callback = null)
    {
        PlayOpenBoxAnimation();
        PlayAudio();

        NGUITools.DestroyChildren(_grid.transform);
        if (openMode == OpenMode.Once)
        {
            InventoryTransfer.Instance.AddIdWithCount(_boxId,-1,false);
            int id, count;
            Lottery(out id, out count);

            GameObject go = Add(id, count);

            List<GameObject> gameObjects=new List<GameObject>();
            gameObjects.Add(go);
            StartCoroutine(AddTail(gameObjects));

            // A paid single open charges the recorded currency amount in place of a key.
            if (payMode == PayMode.NoPay)
            {
                InventoryTransfer.Instance.AddIdWithCount(_keyId, -1, false);
            }
            else
            {
                InventoryTransfer.Instance.AddIdWithCount(_costPropId, -_costCount, false);
            }
            if(count!=0)
                InventoryTransfer.Instance.AddIdWithCount(id, count, false);
        }
        else
        {
            // The ten rolls are summed per item id in temp, so each reward id gets one inventory
            // change; rolls of item 7 for 2 and then 3 leave temp holding 7 → 5.
            InventoryTransfer.Instance.AddIdWithCount(_boxId,-10,false);
            Dictionary<int,int> temp=new Dictionary<int, int>();
            List<GameObject> gameObjects=new List<GameObject>();
            for (int i = 0; i < 10; ++i)
            {
                int id, count;
                Lottery(out id, out count);

                var tempGo = Add(id, count);
                gameObjects.Add(tempGo);
                if (temp.ContainsKey(id))
                {
                    temp[id] += count;
                }
                else
                {
                    temp[id] = count;
                }
            }
            StartCoroutine(AddTail(gameObjects));
            // An unpaid ten-box open removes 9 keys; a paid one charges the recorded currency
            // amount and adds 1 key.
            if (payMode == PayMode.NoPay)
            {
                InventoryTransfer.Instance.AddIdWithCount(_keyId, -9, false);
            }
            else
            {
                InventoryTransfer.Instance.AddIdWithCount(_costPropId, -_costCount, false);
                InventoryTransfer.Instance.AddIdWithCount(_keyId, 1, false);
            }
            foreach (var pair in temp)
            {
                InventoryTransfer.Instance.AddIdWithCount(pair.Key, pair.Value, false);
            }

        }
        if (callback != null)
            InventoryTransfer.Instance.AddCallback(callback);
        InventoryTransfer.Instance.AddCallback(RefreshAfterLottery);
        InventoryTransfer.Instance.Execute(false);

        if (openMode == OpenMode.Once)
        {
            OpenBoxTask(1);
        }
        else
        {
            OpenBoxTask(10);
        }


    }

    /// <summary>
    /// Starts or stops the spinning light by toggling its TweenRotation.
    /// </summary>
    void ChangeLight(bool isShow)
    {
        _lightSprite.GetComponent<TweenRotation>().enabled = isShow;
    }

    /// <summary>
    /// Countdown fields for AddTail, counted down in place and restored afterwards, so the next run
    /// again starts from 1 s, 0.2 s and 0.7 s.
    /// </summary>
    float _openBoxDelay = 1f;
    float _delay = 0.2f;
    float _life = 0.7f;

    /// <summary>
    /// Plays the reward reveal while blocking input. It waits 1 s, then sends a trail from the box
    /// portrait to each reward cell 0.2 s apart, waits 0.7 s more, then re-enables clicks and stops
    /// the light. Ten rewards take about 1 + 10 × 0.2 + 0.7 = 3.7 s. Unscaled delta time keeps the
    /// timing independent of Time.timeScale.
    /// </summary>
    IEnumerator AddTail(List<GameObject> gos)
    {
        ChangeLight(true);
        isEnable = false;

        while (_openBoxDelay>0f)
        {
            _openBoxDelay -= Time.unscaledDeltaTime;
            yield return null;
        }

        foreach (var go in gos)
        {
            GameObject tail =
                Instantiate(_tailGameObject, _portraitSprite.transform.position, Quaternion.identity);
            ParticleTailController tailController = tail.AddComponent<ParticleTailController>();
            tailController.InitWithGameObject(_portraitSprite.gameObject,go.gameObject);
            while (_delay > 0f)
            {
                _delay -= Time.unscaledDeltaTime;
                yield return null;
            }
            _delay = 0.2f;
        }
        _openBoxDelay = 1f;

        while (_life > 0f)
        {
            _life -= Time.unscaledDeltaTime;
            yield return null;
        }
        _life = 0.7f;

        isEnable = true;
        ChangeLight(false);
    }

    /// <summary>
    /// Swaps the large portrait between the box's opened icon and its normal inventory icon.
    /// </summary>
    void ChangePortrait(bool isOpen)
    {
        if (isOpen)
        {
            _portraitSprite.spriteName = _openBoxIcons[_boxId];
        }
        else
        {
            _portraitSprite.spriteName = InventoryManager.InventoryItems[_boxId].IconImg;
        }
    }

    /// <summary>
    /// Shows the closed box, spawns the box-specific opening effect at the portrait, and switches
    /// to the opened icon after ChangeOpenPortrait's 1 s wait.
    /// </summary>
    void PlayOpenBoxAnimation()
    {
        ChangePortrait(false);
        GameObject particle = Instantiate(_particleGameObjects[_boxId], _portraitSprite.transform.position, Quaternion.identity);
        ParticleSystemController particleController = particle.AddComponent<ParticleSystemController>();
        particleController.Play(true);
        StartCoroutine(ChangeOpenPortrait());
    }

    /// <summary>
    /// Countdown used by ChangeOpenPortrait; reset to 1 s when the wait ends.
    /// </summary>
    float timer=1f;
    IEnumerator ChangeOpenPortrait()
    {
        while(timer>0f)
        {
            timer -= Time.unscaledDeltaTime;
            yield return null;
        }
        timer = 1f;
        ChangePortrait(true);
    }

    /// <summary>
    /// Plays the sound mapped to the box in Init; an unmapped box id throws KeyNotFoundException.
    /// </summary>
    void PlayAudio()
    {
        AudioSource source = _boxAudios[_boxId];
        source.Play();
    }

    /// <summary>
    /// Reports opening progress to each mission linked to the current box, passing the number of
    /// boxes opened; a box with no entry reports nothing.
    /// </summary>
    void OpenBoxTask(int number = 1)
    {
        Dictionary<int, List<int>> boxTaskDict = new Dictionary<int, List<int>>
        {
            {303001, new List<int> {2005, 2030}},
            {303002, new List<int> {2014}},
            {303003, new List<int> {2019}},
        };

        foreach (KeyValuePair<int, List<int>> kvp in boxTaskDict)
        {
            if (kvp.Key == _boxId)
            {
                foreach (int missionId in kvp.Value)
                {
                    MissionManager.Instance.MissionCheck(missionId.ToString(), number);
                }

                break;
            }
        }
    }


}

/// <summary>
/// Config row of one reward: a selection weight (Odds) and a maximum quantity (Limit) for each box
/// kind, plus the id of its category.
/// </summary>
public class LotteryItem
{
    public int Id { get; set; }
    public int CopperOdds { get; set; }
    public int CopperLimit { get; set; }
    public int SilverOdds { get; set; }
    public int SilverLimit { get; set; }
    public int GoldenOdds { get; set; }
    public int GoldenLimit { get; set; }
    public int ItemCategory { get; set; }
}

/// <summary>
/// Reward category with one selection weight per box kind; used by reference as a dictionary key.
/// </summary>
public class LotteryCategory
{
    public int Id { get; set; }
    public int CopperOdds { get; set; }
    public int SilverOdds { get; set; }
    public int GoldenOdds { get; set; }
}
/// <summary>
/// Destroys its own GameObject destroyDelay seconds after Start, measured in scaled time by
/// WaitForSeconds.
/// </summary>
public class DelayedDestroyController : MonoBehaviour
{
    public float destroyDelay = 2.5f;


    void Start()
    {
        StartCoroutine(DelayedDestroy());
    }

    protected IEnumerator DelayedDestroy()
    {
        yield return new WaitForSeconds(destroyDelay);
        Destroy(gameObject);
    }
}
