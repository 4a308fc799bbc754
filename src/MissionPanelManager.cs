/*
 * Drives the mission info panel from the static fields of MissionManager. Awake caches child
 * widgets by path and wires the button handlers. Start fills the texts and shows the help once per
 * install. SetRewardBtnState sets the static IsMissionComplete flag and the button's enabled
 * state, and the reward handler checks that flag. Claiming grants one reward kind, shows a popup,
 * disables the button, and then asks MissionManager to move to the next mission after 0.3 seconds.
 * MissionOver shows the all-done text, hides the reward widgets and hides the panel after 0.5
 * seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MissionPanelManager : MonoBehaviour
{
    static MissionPanelManager minstance;
    /// <summary>
    /// This is set in Awake, so it is null until a panel has awoken, and the most recently awoken
    /// panel replaces any earlier one.
    /// </summary>
    public static MissionPanelManager Instance
    {
        get { return minstance; }
        set { minstance = value; }
    }

    public GameObject MissionInfoPanel;
    UILabel mMissionDesc;
    UILabel mMissionJuqing;
    UILabel mMissionProgress;

    UISprite mMissionRole;

    //output
    GameObject CloseBtn;
    GameObject GetRewardBtn;
    GameObject goodsObj;
    UISprite goodsIcon;
    UILabel goodsNum;
    //help
    UIButton helpBtn;

    /// <summary>
    /// Static, so the flag is shared by every panel and keeps its value after a panel is destroyed.
    /// </summary>
    static bool IsMissionComplete;

    /// <summary>
    /// Static component reference. SetRewardBtnState fetches it again when it compares null, which
    /// Unity's == also reports for a destroyed component.
    /// </summary>
    static UIButton GetRewardUIBtn;

    void Awake()
    {
        minstance = this;
        // transform.Find returns null for a missing path, and calling GetComponent on it then
        // throws, so every child path here must exist under the panel.
        mMissionDesc = transform.Find("MissionInfo/Label/MissionDesc").GetComponent<UILabel>();
        mMissionJuqing = transform.Find("MissionInfo/Label/MissionJuqing").GetComponent<UILabel>();
        mMissionProgress = transform.Find("MissionInfo/Label/MissionProgress").GetComponent<UILabel>();

        mMissionRole = transform.Find("Bg/Role").GetComponent<UISprite>();

        CloseBtn = transform.Find("CloseBtn").gameObject;
        GetRewardBtn = transform.Find("GetRewardBtn").gameObject;
        goodsObj = transform.Find("Goods").gameObject;
        goodsIcon = transform.Find("Goods/GoodsIcon").GetComponent<UISprite>();
        goodsNum = transform.Find("Goods/GoodsNum").GetComponent<UILabel>();
        helpBtn = transform.Find("HelpBtn").GetComponent<UIButton>();

        UIEventListener.Get(CloseBtn).onClick = OnCloseBtn;
        UIEventListener.Get(GetRewardBtn).onClick = OnGetRewardBtn;

        // The handler is bound by method name, so this string must match the method
        // OnHelpBtnClick.
        EventDelegate SumbitListener22 = new EventDelegate(this, "OnHelpBtnClick");
        helpBtn.onClick.Add(SumbitListener22);
    }

    // Use this for initialization
    void Start()
    {
        GetRewardUIBtn = GetRewardBtn.GetComponent<UIButton>();

        if (MissionInfoPanel.activeSelf)
        {
            MissionInfoPanel.transform.localPosition = Vector3.zero;
        }
        MissionPanelInfoRefresh();

        // GetInt returns 0 for a missing key, so the help shows on the first Start only; storing 1
        // suppresses it after that.
        int isfirst = PlayerPrefs.GetInt("OneMPM");
        if (isfirst == 0)
        {
            HelpPanel.Instance.ShowHelpInfo(13, 505, 275);
            PlayerPrefs.SetInt("OneMPM", 1);
        }
    }

    void OnHelpBtnClick()
    {
        HelpPanel.Instance.ShowHelpInfo(13, 505, 275);
    }
    #region [刷新信息]
    public void MissionPanelInfoRefresh()
    {
        mMissionDesc.text = MissionManager.mMissionDesc;
        mMissionJuqing.text = MissionManager.mMissionJuqing;
        // For mission type 3, progress -1 means not done and any other value means done. For other
        // types with desc type 0, the text reads like "3 / 5"; otherwise it shows done once the
        // rate reaches the need.
        if (MissionManager.mCurMissionType != 3)
        {
            if (MissionManager.mMissionDescType == 0)
            {
                mMissionProgress.text = MissionManager.mCurMissionProgressRate + " / " + MissionManager.mMissionCompleteNeed;
            }
            else
            {
                mMissionProgress.text = MissionManager.mCurMissionProgressRate >= MissionManager.mMissionCompleteNeed ? "已完成" : "未完成";
            }
        }
        else
        {
            mMissionProgress.text = MissionManager.mCurMissionProgressRate == -1 ? "未完成" : "已完成";
        }

        // When several reward kinds are nonzero, each later block overwrites the icon and number,
        // so the last nonzero kind is the one displayed.
        if (MissionManager.mMissionGetGold != 0)
        {
            goodsIcon.spriteName = "jinbi";
            goodsNum.text = MissionManager.mMissionGetGold.ToString();
        }

        if (MissionManager.mMissionGetDiamond != 0)
        {
            goodsIcon.spriteName = "zuanshi";
            goodsNum.text = MissionManager.mMissionGetDiamond.ToString();
        }
        if (MissionManager.mMissionGetPhysics != 0)
        {
            goodsIcon.spriteName = "xin";
            goodsNum.text = MissionManager.mMissionGetPhysics.ToString();
        }
        if (MissionManager.mMissionGetKeyNumber != 0)
        {
            // Key types 1 to 3 pick a sprite. Any other type keeps the previous icon while the
            // count is still updated.
            switch (MissionManager.mMissionGetKeyType)
            {
                case 1: goodsIcon.spriteName = "jinyaoshi";  break;
                case 2: goodsIcon.spriteName = "yinyaoshi";   break;
                case 3: goodsIcon.spriteName = "tongyaoshi";     break;
                default: break;
            }
            goodsNum.text = MissionManager.mMissionGetKeyNumber.ToString();
        }
        if (MissionManager.mMissionGetPetNumber != 0)
        {
            InventoryItem it = null;
            // If the pet id is missing from InventoryItems, the icon and number stay as they were.
            InventoryManager.InventoryItems.TryGetValue(MissionManager.mMissionGetPetId, out it);
            if (it != null)
            {
                
                goodsIcon.spriteName = it.IconImg;
                goodsNum.text = MissionManager.mMissionGetPetNumber.ToString();
            }
        }

        RefreshMissionState();
    }
    #endregion
    void OnCloseBtn(GameObject go)
    {
        MissionInfoPanel.SetActive(false);
    }

    /// <summary>
    /// Applies the same label rules as MissionPanelInfoRefresh, but uses the counts passed in and
    /// leaves the reward button state unchanged.
    /// </summary>
    public void UpdateShow(int nowCount, int needCount)
    {
        if (MissionManager.mCurMissionType != 3)
        {
            if (MissionManager.mMissionDescType == 0)
            {
                mMissionProgress.text = nowCount + " / " + needCount;
            }
            else
            {
                mMissionProgress.text = nowCount >= needCount ? "已完成" : "未完成";
            }
        }
        else
        {
            if (nowCount == -1)
            {
                mMissionProgress.text = "未完成";
            }
            else 
            {
                mMissionProgress.text = "已完成";
            }
        }
       
    }

    void OnGetRewardBtn(GameObject go)
    {//OK||NO
        // Nothing happens unless SetRewardBtnState last set the flag to true.
        if (IsMissionComplete)
        {
            string mtext = string.Empty;

            // Only the first nonzero reward is granted, in this order: gold, diamond, physical,
            // key, pet. A diamond grant is also reported to Engin_TalkingDataGA.
            if (MissionManager.mMissionGetGold != 0)
            {
                mtext = "任务完成，你获得" + MissionManager.mMissionGetGold + "金币";
                LoginManager.Instance.userInfo.UpdateUserInfo(UserInfoType.coin, MissionManager.mMissionGetGold);
            }
            else if (MissionManager.mMissionGetDiamond != 0)
            {
                mtext = "任务完成，你获得" + MissionManager.mMissionGetDiamond + "钻石";
                LoginManager.Instance.userInfo.UpdateUserInfo(UserInfoType.diamond, MissionManager.mMissionGetDiamond);
                Engin_TalkingDataGA.Instance.OnGetInventedBi(MissionManager.mMissionGetDiamond, GetInventedBi_Type.TaskGet);
            }
            else if (MissionManager.mMissionGetPhysics != 0)
            {
                mtext = "任务完成，你获得" + MissionManager.mMissionGetPhysics + "体力";
                LoginManager.Instance.userInfo.UpdateUserInfo(UserInfoType.physical, MissionManager.mMissionGetPhysics);
            }
            else if (MissionManager.mMissionGetKeyNumber != 0)
            {
                // Key types 1, 2 and 3 add to backpack items 301003, 301002 and 301001. Any other
                // type grants nothing and leaves mtext empty.
                switch (MissionManager.mMissionGetKeyType)
                {
                    case 1:
                        mtext = "任务完成，你获得" + MissionManager.mMissionGetKeyNumber + "把金钥匙";
                        BackpackInfoMangager.Instance.UpdateBackpack(301003, MissionManager.mMissionGetKeyNumber);
                        break;
                    case 2:
                        mtext = "任务完成，你获得" + MissionManager.mMissionGetKeyNumber + "把银钥匙";
                        BackpackInfoMangager.Instance.UpdateBackpack(301002, MissionManager.mMissionGetKeyNumber);
                        break;
                    case 3:
                        mtext = "任务完成，你获得" + MissionManager.mMissionGetKeyNumber + "把铜钥匙";
                        BackpackInfoMangager.Instance.UpdateBackpack(301001, MissionManager.mMissionGetKeyNumber);
                        break;
                    default: break;
                }
            }
            else if (MissionManager.mMissionGetPetNumber != 0)
            {
                mtext = "任务完成，你获得" + MissionManager.mMissionGetPetNumber + "个宠物";
                InventoryTransfer.Instance.AddIdWithCount(MissionManager.mMissionGetPetId, MissionManager.mMissionGetPetNumber);
                // The pet count is queued first, and Execute then applies the queued transfer.
                InventoryTransfer.Instance.Execute();
            }

            PopupText._instance.InstanceText(mtext);
            // The flag and button are cleared before the wait starts, so a second click during the
            // 0.3 seconds grants nothing.
            SetRewardBtnState(false);

            
            StartCoroutine(PlayEffect());
        }
    }
    IEnumerator PlayEffect()
    {
        // WaitForSeconds counts scaled time, so with timeScale at 0 the wait would never finish.
        Time.timeScale = 1;
        yield return new WaitForSeconds(0.3f);
        MissionManager.Instance.MissionMoveNext();
    }

    public void RefreshMissionState()
    {
        if (MissionManager.mCurMissionType != 3)
        {
            SetRewardBtnState(MissionManager.mCurMissionProgressRate >= MissionManager.mMissionCompleteNeed);
        }
        else
        {
            // For type 3 the button is enabled only when the rate is not -1 and is below the need.
            // With a need of 5, rate 2 enables it, while rate -1 or 5 disables it.
            SetRewardBtnState(MissionManager.mCurMissionProgressRate != -1 && MissionManager.mCurMissionProgressRate < MissionManager.mMissionCompleteNeed);
        }
    }
    /// <summary>
    /// True shows the completion role art at 250×346 and x -390; false restores 161×350 at x -345.
    /// Both also set IsMissionComplete, which gates claiming.
    /// </summary>
    public void SetRewardBtnState(bool state)
    {
        if (mMissionRole != null)
        {
            if (state)
            {
                mMissionRole.spriteName = "npc_complete1";
                mMissionRole.SetDimensions(250, 346);
                mMissionRole.transform.localPosition = new Vector3(-390, -15, 0);
            }
            else
            {
                mMissionRole.spriteName = "juese";
                mMissionRole.SetDimensions(161, 350);
                mMissionRole.transform.localPosition = new Vector3(-345, -15, 0);
            }
        }


        if (GetRewardUIBtn == null && GetRewardBtn != null)
        {
            GetRewardUIBtn = GetRewardBtn.GetComponent<UIButton>();
        }
        if (GetRewardUIBtn != null)
        {
            GetRewardUIBtn.isEnabled = state;
        }
        IsMissionComplete = state;
    }

    public void MissionOver()
    {
        
        MissionManager.mCurMissionState = true;
        MissionManager.mCurMissionStateAll = true;
        mMissionJuqing.text = "恭喜您，任务已全部完成";
        mMissionDesc.text = "恭喜您，任务已全部完成";
        mMissionProgress.text = "已全部完成";
        goodsObj.SetActive(false);
        GetRewardBtn.SetActive(false);
        // The panel is hidden only after the 0.5 second wait, so the completion text stays visible
        // until then.
        StartCoroutine(WaitHide());
    }

    IEnumerator WaitHide()
    {
        // Time is unpaused here for the same reason as in PlayEffect: the wait uses scaled time.
        Time.timeScale = 1;

        yield return new WaitForSeconds(0.5f);

        PopupText._instance.InstanceText("  恭喜您，任务已全部完成  ");

        MissionManager.Instance.PanelHide();
    }
}
