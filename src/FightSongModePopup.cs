/*
 * Screen listing the four fight-song regions in a centered horizontal scroll. Start builds one
 * region object per id 1 to 4 and centers the grid on FightSongManager.nowRegion. Centering
 * reports back through OnCenter, which updates the arrow buttons and the grade badge. The two
 * arrow handlers move the centering to a neighbouring region. After a stage ends, HideItemPopup
 * reopens the slot popup that was in use, based on static flags in FightSongManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FightSongModePopup : UIBaseMono
{
    private UIButton helpBtn;
    public GameObject itemPerfab;
    private Transform itemParent;

    private UIButton fsLBtn;
    private UIButton fsRBtn;
    private UIButton fsReturnBtn;

    private UISprite listShowBg;
    private UILabel listNum;
    private FightSongItemPopup fsItemPopup;

    private GameObject taskIcon;

    private GameObject nowChoseed;

    /// <summary>
    /// Set in Awake, so other code can reach the screen only after it has been created.
    /// </summary>
    public static FightSongModePopup Instance { get; set; }

    /// <summary>
    /// Filled in creation order, so index = region id − 1.
    /// </summary>
    private List<GameObject> myRegionList = new List<GameObject>();

    /// <summary>
    /// Pair of sprite names returned by SetLoadUISpr for a slot's tier.
    /// </summary>
    public struct LoadUISprite
    {
        public string userInfoBg;
        public string userBg;
    }
    public LoadUISprite loadUiSprite;

    protected override UIType GetUIType()
    {
        return UIType.FightSongModePopup;
    }

    private void Awake()
    {
        Instance = this;
        helpBtn = transform.Find("HelpBtns").GetComponent<UIButton>();
        itemParent = transform.Find("FightSongScrollView/FightSongGrid");
        fsLBtn = transform.Find("FightSongOther/FightSongLBtn").GetComponent<UIButton>();
        fsRBtn = transform.Find("FightSongOther/FightSongRBtn").GetComponent<UIButton>();
        fsReturnBtn = transform.Find("FightSongOther/FightSongReturnBtn").GetComponent<UIButton>();
        listShowBg = transform.Find("FightSongOther/listShowBg").GetComponent<UISprite>();
        listNum = transform.Find("FightSongOther/listShowBg/ListNum").GetComponent<UILabel>();
        fsItemPopup = transform.Find("FightSongItemPopup").GetComponent<FightSongItemPopup>();
        taskIcon = transform.Find("FightSongOther/TaskIcon").gameObject;

        // fsLBtn calls ClickRightButton and fsRBtn calls ClickLeftButton. OnCenter's enable rules
        // follow this pairing.
        EventDelegate d = new EventDelegate(this, "ClickRightButton");
        fsLBtn.onClick.Add(d);
        EventDelegate d1 = new EventDelegate(this, "ClickLeftButton");
        fsRBtn.onClick.Add(d1);
        EventDelegate d2 = new EventDelegate(this, "ClickFightSongReturnBtn");
        fsReturnBtn.onClick.Add(d2);
        EventDelegate d3 = new EventDelegate(this, "OnHelpBtnClick");
        helpBtn.onClick.Add(d3);
    }

    public void OnEnable()
    {
        // Hooked in OnEnable, so every time the screen is shown, centering on a region calls
        // OnCenter.
        itemParent.GetComponent<UICenterOnChild>().onCenter = OnCenter;
    }

    void Start ()
    {
	    // Creates regions 1 to 4. An instance without FightSongRegion is not added to
	    // myRegionList, which would shift the id-to-index mapping.
	    for (int i = 1; i < 5; i++)
	    {
	        GameObject itemObj = Instantiate(itemPerfab);
	        itemParent.GetComponent<UIGrid>().AddChild(itemObj.transform);
	        itemObj.transform.parent = itemParent;
            itemObj.transform.localScale = itemPerfab.transform.localScale;

	        if (itemObj.GetComponent<FightSongRegion>() != null)
	        {
	            itemObj.GetComponent<FightSongRegion>().RegionInit(i);
                myRegionList.Add(itemObj);
	        }
	    }

        // nowRegion is used as a zero-based index into myRegionList, so 0 centers region 1.
        StartCoroutine(CenterOn(FightSongManager.nowRegion));
        StartCoroutine(HideItemPopup());
        int num = PlayerPrefs.GetInt("OneFSMP");
        if (num == 0)
        {
            HelpPanel.Instance.ShowHelpInfo(12, 503f, 186f);
            PlayerPrefs.SetInt("OneFSMP", 1);
        }
    }

    private void OnHelpBtnClick()
    {
        HelpPanel.Instance.ShowHelpInfo(12, 503f, 186f);
    }

    /// <summary>
    /// The task icon shows only when mCurMissionState is set and mCurMissionStateAll is not.
    /// </summary>
    public void Update()
    {
        if (MissionManager.mCurMissionStateAll)
        {
            taskIcon.SetActive(false);
        }
        else
        {
            if (MissionManager.mCurMissionState)
            {
                taskIcon.SetActive(true);
            }
            else
            {
                taskIcon.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Repeat callbacks for the already centered object are ignored. Region 1 disables fsRBtn and
    /// region 4 disables fsLBtn, matching the early returns in the arrow handlers.
    /// </summary>
    private void OnCenter(GameObject obj)
    {
        if (nowChoseed == obj)
        {
            return;
        }
        nowChoseed = obj;

        int id = nowChoseed.GetComponent<FightSongRegion>().myID;
        switch (id)
        {
            case 1:
                fsRBtn.isEnabled = false;
                fsLBtn.isEnabled = true;
                break;
            case 2:
            case 3:
                fsRBtn.isEnabled = true;
                fsLBtn.isEnabled = true;
                break;
            case 4:
                fsRBtn.isEnabled = true;
                fsLBtn.isEnabled = false;
                break;
            default:
                break;
        }
        RegionShow(id);
    }

    /// <summary>
    /// Waits one frame end so the grid has its children placed before centering. Falls back to a
    /// fresh Find if itemParent is not set.
    /// </summary>
    public IEnumerator CenterOn(int _pos)
    {
        yield return new WaitForEndOfFrame();
        UICenterOnChild tempCenter;
        if (itemParent != null)
        {
            tempCenter = itemParent.GetComponent<UICenterOnChild>();
        }
        else
        {
            tempCenter = transform.Find("FightSongScrollView/FightSongGrid").GetComponent<UICenterOnChild>();
        }
        tempCenter.CenterOn(myRegionList[_pos].transform);
    }

    /// <summary>
    /// Maps region 1–4 to grade letters S, A, B, C and a matching background sprite. Other ids
    /// leave the badge unchanged.
    /// </summary>
    private void RegionShow(int _id)
    {
        Debug.Log("                                           斗歌→当前所处区域id：" + _id);
        switch (_id)
        {
            case 1:
                listNum.text = "S";
                listShowBg.spriteName = "zi2";
                break;
            case 2:
                listNum.text = "A";
                listShowBg.spriteName = "lan2";
                break;
            case 3:
                listNum.text = "B";
                listShowBg.spriteName = "lv2";
                break;
            case 4:
                listNum.text = "C";
                listShowBg.spriteName = "bai2";
                break;
        }
    }

    /// <summary>
    /// Waits two frame ends so the regions and the popup finish their own Start before the popup is
    /// filled.
    /// </summary>
    private IEnumerator HideItemPopup()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        if (FightSongManager.isFsPass && FightSongManager.nowFSItemID != -1)
        {
            // Deactivating first means the SetActive(true) in UpdateInit triggers the popup's
            // OnEnable again, which re-registers the JFPanelUI delegates.
            fsItemPopup.ThisHide();
            fsItemPopup.UpdateInit(FightSongManager.nowFSItemID);
            FightSongManager.isFsPass = false;
            FightSongManager.nowFSItemID = -1;
        }
    }

    #region **********点击切换

    /// <summary>
    /// Moves to region id − 1, whose index is id − 2. For example, region 3 centers
    /// myRegionList[1], region 2. Region 1 returns early.
    /// </summary>
    public void ClickLeftButton()
    {
        uint id = (uint)nowChoseed.GetComponent<FightSongRegion>().myID;
        if (id == 1)
        {
            return;
        }
        itemParent.GetComponent<UICenterOnChild>().CenterOn(myRegionList[(int)id - 2].transform);
    }

    /// <summary>
    /// Moves to region id + 1, whose index equals id. For example, region 2 centers
    /// myRegionList[2], region 3. Region 4 returns early.
    /// </summary>
    public void ClickRightButton()
    {
        uint id = (uint)nowChoseed.GetComponent<FightSongRegion>().myID;
        if (id == 4)
        {
            return;
        }
        itemParent.GetComponent<UICenterOnChild>().CenterOn(myRegionList[(int)id].transform);
    }

    private void ClickFightSongReturnBtn()
    {
        UIManagers.Instance.OpenUI(UIType.ManiInterfaceUI);
        UIManagers.Instance.CloseUI(UIType.FightSongModePopup);
        PlayerManager.isShow = true;
        FightSongManager.isFSGoto = false;
        // Restores the main background from Resources when leaving this screen.
        JumpScenes.Bg.mainTexture = Resources.Load<Texture>("myNewAtlas/BackImage/NewBackGround");
        MissionNoticePanel.Instance.ActiveMissionNoticePanelObj();
    }

    #endregion

    /// <summary>
    /// Tiers follow the slot ranges FightSongRegion builds: 1–3, 4–12, 13–27, 28–42 and 43–57. For
    /// example, _id 20 gives "wutai_3" and "lan".
    /// </summary>
    public LoadUISprite SetLoadUISpr(int _id)
    {
        loadUiSprite = new LoadUISprite();
        if (_id < 4 && _id > 0)
        {
            loadUiSprite.userInfoBg = "wutai_5";
            loadUiSprite.userBg = "huangse";
        }
        else if (_id > 3 && _id < 13)
        {
            loadUiSprite.userInfoBg = "wutai_4";
            loadUiSprite.userBg = "zi";
        }
        else if (_id > 12 && _id < 28)
        {
            loadUiSprite.userInfoBg = "wutai_3";
            loadUiSprite.userBg = "lan";
        }
        else if (_id > 27 && _id < 43)
        {
            loadUiSprite.userInfoBg = "wutai_2";
            loadUiSprite.userBg = "lv";
        }
        else if (_id > 42 && _id < 58)
        {
            loadUiSprite.userInfoBg = "wutai_1";
            loadUiSprite.userBg = "bai";
        }
        else
        {
            // Ids outside 1–57 return the struct with both names left null.
            Debug.LogError("错误！！！");
        }
        return loadUiSprite;
    }
}
