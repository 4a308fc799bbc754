/*
 * Runs the share reward for activity 1006, which can be claimed once per period as decided by
 * TimeUtil.GetTimeTest. The PlayerPrefs key "share" holds a two-step state. With 0, a click starts
 * ShareController.Share: its success callback ReceiveOk sets 1 and shows the button as claimable,
 * while the failure callback only shows a retry message. A click with 1 grants the rewards,
 * records the claim and resets the key. Start disables the button when the stored claim falls in
 * the current period.
 */
using UnityEngine;
using System;

public class ActivityShowShare :MonoBehaviour{

    private UIButton receiveBtn;
    private GameObject receiveIcon;
    private GameObject okLable;


    private void Awake()
    {
        receiveBtn = transform.Find("ReceiveBtn").GetComponent<UIButton>();
        receiveIcon = transform.Find("ReceiveBtn/ReceiveIcon").gameObject;
        okLable = transform.Find("ReceiveBtn/OkLable").gameObject;
        EventDelegate myBurstClick = new EventDelegate(this, "OnReceiveBtnClick");
        receiveBtn.onClick.Add(myBurstClick);
    }
    private void Start()
    {
        bool _isReceive = IsReceive();
        if (_isReceive)//如果已领取
        {
            receiveIcon.SetActive(false);
            okLable.SetActive(true);
            receiveBtn.isEnabled = false;
        }
        else
        {
            receiveIcon.SetActive(true);
            okLable.SetActive(false);
            receiveBtn.isEnabled = true;
        }

    }
    private void Update()
    {

    }


    /// <summary>
    /// Counts as claimed only when the stored last time and the current server time give equal
    /// results from TimeUtil.GetTimeTest. In every other case the pref goes back to 0, so a share
    /// from an earlier period must be repeated.
    /// </summary>
    private bool IsReceive()
    {
        ActivityUserInfo _info;
        ActivityInfoManager.Instance.activityUserInfoDict.TryGetValue(1006, out _info);

        if (_info == null)
        {

            PlayerPrefs.SetInt("share", 0);
            return false;
        }
        else
        {
            DateTime lastDatetime = _info.lastTime;
            DateTime lastTime = TimeUtil.GetTimeTest(lastDatetime);
            DateTime nowTime = TimeUtil.GetTimeTest(LoginManager.Instance.currentServerTime);
            if (nowTime == lastTime) //表示已领取
            {
                return true;
            }
            else
            {
                PlayerPrefs.SetInt("share", 0);
                return false;
            }

        }

    }

    private void OnReceiveBtnClick()
    {
        // Reads 0 when the key has never been set, which starts the share step.
        int _value = PlayerPrefs.GetInt("share");

        if (_value == 0)
        {
            ShareController.Instance.Share(ReceiveOk, ReceiveFail);
        }
        else if (_value == 1)
        {
            okLable.GetComponent<UILabel>().text = "已领取";
            receiveBtn.isEnabled = false;
            InventoryTransfer.Instance.AddIdWithCount(302003, 30, false);
            InventoryTransfer.Instance.AddIdWithCount(301002, 2, false);
            InventoryTransfer.Instance.Execute(false);
            // Stores local DateTime.Now, while IsReceive compares it with the server time after
            // both pass through TimeUtil.GetTimeTest.
            ActivityInfoManager.Instance.UpdateActiveUser(1006, System.DateTime.Now, "0", null);
            PopupText._instance.InstanceText("分享成功，奖励30体力、2把银钥匙");
            PlayerPrefs.SetInt("share", 0);

        }
        else
        {
            Debug.LogError("                         有错误！");
        }


    }
    private void ReceiveOk( )
    {
        PlayerPrefs.SetInt("share", 1);
        receiveIcon.SetActive(false);
        okLable.SetActive(true);
        okLable.GetComponent<UILabel>().text = "可领取";
        receiveBtn.isEnabled = true;

    }
    private void ReceiveFail( )
    {
        PopupText._instance.InstanceText("分享失败，可以再次尝试！");
    }

}
