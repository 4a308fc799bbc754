/*
 * Shows the cumulative login rewards for activity 1001 on the SignItem children of this object.
 * Awake collects the SignItem components in child order. Start then sets each one's state from the
 * player's login day count and the days already claimed in the user record. Item n (1-based)
 * becomes reachable once loginDays is at least n.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ActivityShowSign :MonoBehaviour{

    private int signDay;
    private List<SignItem> mySignItemList=new List<SignItem>();

    private void Awake()
    {


        foreach (Transform sign in transform)
        {
            if (sign.GetComponent<SignItem>() != null)
            {
               mySignItemList.Add(sign.GetComponent<SignItem>());

            }
        }

       

    }
    // Use this for initialization
    void Start()
    {
        ShowItemInfo();
    }


    /// <summary>
    /// 奖励UI显示初始化
    /// </summary>
    private void ShowItemInfo()
    {
        signDay = LoginLogManager.Instance.userLoginLog.loginDays;
        ActivityUserInfo _info;
        ActivityInfoManager.Instance.activityUserInfoDict.TryGetValue(1001, out _info);
        // With no login days, the items keep their prefab state and the activity time is not
        // shown.
        if (signDay < 1)
            return;
        if (_info == null)//表示没有数据
        {
            for (int i = 1; i <= mySignItemList.Count; i++)
            {
                if (i <= signDay)
                {
                    mySignItemList[i - 1].Init(i, true,false);
                }
                else
                {
                    mySignItemList[i - 1].Init(i, false,false);

                }

            }
        }
        else
        {
            if (_info.itemsGot == null)
            {
                Debug.LogError("领取登录活动奖励数据不对，貌似事情服务器数据引起的！！！！");
            }

            // itemsGot is a comma list of claimed day numbers; a value without a comma is a single
            // day.
            string[] itemsGotStrs = null;
            if (_info.itemsGot.Contains(","))
            {
                itemsGotStrs = _info.itemsGot.Split(',');
            }
            else
            {
                 itemsGotStrs = new string[] { _info.itemsGot };
            }
            // Reset on each pass of the inner loop, so a reachable day counts as claimed only if
            // some entry equals it. For example, loginDays 3 with itemsGot "1,2" shows days 1 and
            // 2 as claimed, day 3 as claimable and later days as locked.
            bool isReceive = true;
            
            for (int i = 1; i <= mySignItemList.Count; i++)
            {
                if (i <= signDay)//这是已经有的登录
                {
                    foreach (string k in itemsGotStrs)
                    {
                        if (i == int.Parse(k))//如果己经领取过
                        {
                            mySignItemList[i - 1].Init(i, true, true);
                            isReceive = false;
                            break;
                        }
                        else
                            isReceive = true;
                    }

                    if (isReceive)//如果还没领取
                    {
                        mySignItemList[i - 1].Init(i, true, false);
                    }
                }
                else
                {
                    mySignItemList[i - 1].Init(i, false, false);
                }


            }
        }

        ActivityPopup.Instance.ActivityTimeShow(1001);

    }
}
