/*
 * Shows and grants a two-item reward for activity 1002 that can be claimed once per period, as
 * decided by TimeUtil.GetTimeTest. Awake caches the widgets and hooks the button. Start parses the
 * activity content into the two item slots and myList, then sets the claim button from the saved
 * user record. A click grants every parsed entry through InventoryTransfer with a single Execute
 * and records the claim with the current server time, which IsReceive compares against on the next
 * open.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActivityShowBeta :MonoBehaviour {

    private UISprite icon1;
    private UISprite icon2;
    private UILabel labelNum1;
    private UILabel labelNum2;
    private GameObject betaBtn;   
    private GameObject betaOk;

    /// <summary>
    /// Parsed entries in slot order. Each array holds comma-separated fields: index 1 is the item
    /// id, 2 the sprite name and 3 the count.
    /// </summary>
    private List<string[]> myList=new List<string[]>();
    private void Awake()
    {
        icon1 = transform.Find("GoodsItem1/GoodsIcon").GetComponent<UISprite>();
        icon2 = transform.Find("GoodsItem2/GoodsIcon").GetComponent<UISprite>();
        labelNum1 = transform.Find("GoodsItem1/GoodsCount").GetComponent<UILabel>();
        labelNum2 = transform.Find("GoodsItem2/GoodsCount").GetComponent<UILabel>();
        betaBtn=transform.Find("BetaReceiveBtn").gameObject;
        betaOk=transform.Find("BetaReceiveOk").gameObject;

        EventDelegate myBtnClick = new EventDelegate(this, "OnThisBetaBtnClick");
        betaBtn.GetComponent<UIButton>().onClick.Add(myBtnClick);
    }
    void Start()
    {
        ActivityBetaInit();
    }


    /// <summary>
    /// Content is split into entries on '|' and into fields on ','. Only the first two entries are
    /// shown and kept. For example, "a,b,c,d|e,f,g,h" sets icon1 to sprite "c" with label "d", and
    /// icon2 to "g" with "h".
    /// </summary>
    private void ActivityBetaInit()
    {
        ActivityInfo _act = ActivityInfoManager.Instance.GetActivityInfo(1002);
        if (_act != null)
        {
            string str = _act.content;
            string[] strs = str.Split('|');
            for (int i = 0; i < strs.Length; i++)
            {
                if (i == 0)
                {
                    string[] itemArray = strs[i].Split(',');
                    icon1.spriteName = itemArray[2];
                    labelNum1.text = itemArray[3];
                    myList.Add(itemArray);
                }
                if (i == 1)
                {
                    string[] itemArray = strs[i].Split(',');
                    icon2.spriteName = itemArray[2];
                    labelNum2.text = itemArray[3];
                    myList.Add(itemArray);
                }

            }
        }
        else
        {
            Debug.LogError("信息有错！！！！");
        }

        // Runs even when the activity info is missing, so the button state and time display still
        // update.
        ReceiveBtnShow();
        ActivityPopup.Instance.ActivityTimeShow(1002);
    }


    /// <summary>
    /// A claim counts only when the stored last time and the current server time give the same
    /// value from TimeUtil.GetTimeTest. No record means not claimed.
    /// </summary>
    private bool IsReceive()
    {
        ActivityUserInfo _info;
        ActivityInfoManager.Instance.activityUserInfoDict.TryGetValue(1002, out _info);

        if (_info == null)
        {
            return false;
        }
        else
        {
            System.DateTime lastDatetime = _info.lastTime;
            System.DateTime lastTime = TimeUtil.GetTimeTest(lastDatetime);
            System.DateTime nowTime = TimeUtil.GetTimeTest(LoginManager.Instance.currentServerTime);
            if (nowTime == lastTime) //表示已领取
            {
                return true;
            }
            else
            {

                return false;
            }

        }
    }

    private void ReceiveBtnShow()
    {
        bool _isReceive = IsReceive();
        if (_isReceive)
        {
            betaBtn.SetActive(false);
            betaOk.SetActive(true);
        }
        else
        {
            betaBtn.SetActive(true);
            betaOk.SetActive(false);
        }
    }
    private void OnThisBetaBtnClick()
    {
        for (int i = 0;i<myList.Count;i++)
        {
            string[] itemInfo = myList[i];
            int _id = int.Parse(itemInfo[0]);
            int _itemId = int.Parse(itemInfo[1]);
            int _count = int.Parse(itemInfo[3]);
            string _des = "领取活动奖励：" + itemInfo[2];
            // Items are only queued here; the single Execute call below sends them together.
            InventoryTransfer.Instance.AddIdWithCount(_itemId, _count, false);
        }
        InventoryTransfer.Instance.Execute(false);
        
        // The server time written here is what IsReceive compares on the next open. "0" is passed
        // as the items-got value.
        ActivityInfoManager.Instance.UpdateActiveUser(1002, LoginManager.Instance.currentServerTime,"0", null);
        betaBtn.SetActive(false);
        betaOk.SetActive(true);
    }
}
