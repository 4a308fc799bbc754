/*
 * Displays and claims one day of the cumulative login reward for activity 1001. Awake hooks the
 * button and loads every entry of the activity content into myObjList, so that Init, called later
 * from ActivityShowSign.Start, can pick entry _id - 1 for its icon and count. Init shows one of
 * three states. The click handler switches to the claimed view, grants the entry's item and
 * records its entry id with the current server time.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class SignItem : MonoBehaviour {

    private UISprite receiveIcon;
    private UILabel receiveCount;
    private GameObject dayCount;
    private GameObject receiveBtn;
    private GameObject receiveOk;

    private int myId;

    private List<string> myObjList = new List<string>();

    // Use this for initialization

    private void Awake()
    {
        receiveIcon = transform.Find("RewardIcon").GetComponent<UISprite>();
        receiveCount = transform.Find("RewardCount").GetComponent<UILabel>();
        dayCount = transform.Find("DayNum").gameObject;
        receiveBtn = transform.Find("ReceiveBtn").gameObject;
        receiveOk = transform.Find("ReceiveOk").gameObject;

        EventDelegate myBurstClick = new EventDelegate(this, "OnReceiveBtnClick");

        receiveBtn.GetComponent<UIButton>().onClick.Add(myBurstClick);


        AnalysisContent();

    }






    /// <summary>
    /// _id is 1-based and indexes myObjList at _id - 1. When isSatisfy is false, only the day label
    /// shows. When it is true, isReceive selects between the claimed mark with the day label and
    /// the claim button.
    /// </summary>
    public void Init(int _id,bool isSatisfy,bool isReceive)
    {
        myId = _id;
        string[] strs = myObjList[myId-1].Split(',');
        receiveIcon.spriteName = strs[2];

        int t = int.Parse(strs[3]);
        string st = t.ToString();
        // Counts of 10000 or more use integer division and 万, so 30000 becomes "X3万".
        if (t >= 10000)
        {
            st = t / 10000 + "万";
        }

        receiveCount.text = "X" + st;

        if (isSatisfy)
        {
            dayCount.SetActive(false);
            if (isReceive)//已领取
            {
                receiveBtn.SetActive(false);
                receiveOk.SetActive(true);
                dayCount.SetActive(true);
                dayCount.GetComponent<UILabel>().text = (_id+"天");
              

            }
            else//显示按钮
            {
                receiveBtn.SetActive(true);
                receiveOk.SetActive(false);
                dayCount.SetActive(false);
            }
        }
        else
        {
            dayCount.SetActive(true);
             dayCount.GetComponent<UILabel>().text = (_id + "天");
            receiveBtn.SetActive(false);
            receiveOk.SetActive(false);

        }


        

    }
    private void OnReceiveBtnClick()
    {
        string[] strs = myObjList[myId -1].Split(',');
        int _id = int.Parse(strs[0]);
        int _itemId =int.Parse( strs[1]);
        int _count =int.Parse( strs[3]);
        // The view changes to claimed before the grant and the server record are sent.
        Init(myId, true, true);
        InventoryTransfer.Instance.AddIdWithCount(_itemId, _count, false);
        InventoryTransfer.Instance.Execute(false);
        ActivityInfoManager.Instance.UpdateActiveUser(1001, LoginManager.Instance.currentServerTime,  _id.ToString(), null);
        // Analytics are reported only for day 3.
        if(myId ==3)
            Engin_TalkingDataGA.Instance.OnGetInventedBi(_count, GetInventedBi_Type.ActivityGet);


    }

    private void AnalysisContent()
    {
        ActivityInfo _info;

        // Reads activityInfoDict directly. Without an entry, myObjList stays empty and only an
        // error is logged.
        ActivityInfoManager.Instance.activityInfoDict.TryGetValue(1001, out _info);

        if (_info != null)
        {
            string _str = _info.content;
            string[] str = _str.Split('|');
            foreach (string s in str)
            {
                myObjList.Add(s);
            }
        }
        else
        {
            Debug.LogError("擦，擦，活动累计登录怎么报错为空呀！！！！！！");
        }
    }
}
