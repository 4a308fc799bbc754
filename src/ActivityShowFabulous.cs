/*
 * Runs a one-time reward for activity 1005 that is gated on a review step, using the PlayerPrefs
 * key "fabulous" as a two-step state. With value 0, a click starts ReviewController.Review, and
 * its success callback ReceiveOk sets 1 and shows the button as claimable. A click with value 1
 * grants the rewards, records the claim and resets the key to 0. Start disables the button once
 * any user record exists for the activity.
 */
using UnityEngine;

public class ActivityShowFabulous : MonoBehaviour {

    private UIButton receiveBtn;
    private GameObject receiveIcon;
    private GameObject okLable;
    // Use this for initialization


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
 
    /// <summary>
    /// Any stored record for 1005 counts as claimed, with no time check, so the reward is one-time.
    /// Without a record the pref is reset to 0, so an unfinished review step does not carry over.
    /// </summary>
    private bool IsReceive()
    {
        ActivityUserInfo _info;
        ActivityInfoManager.Instance.activityUserInfoDict.TryGetValue(1005, out _info);
        if (_info == null)
        {
            PlayerPrefs.SetInt("fabulous", 0);
            return false;
        }
        else//已领取
        {
            return true;
        }

    }
    private void OnReceiveBtnClick()
    {
        // Reads 0 when the key has never been set, which starts the review step.
        int _value =PlayerPrefs.GetInt("fabulous");
        if (_value == 0)
        {
            ReviewController.Instance.Review(ReceiveOk, null);
        }
        else if (_value == 1)
        {
            okLable.GetComponent<UILabel>().text = "已领取";
            receiveBtn.isEnabled = false;
            InventoryTransfer.Instance.AddIdWithCount(302002, 88, false);
            InventoryTransfer.Instance.AddIdWithCount(301003, 2, false);
            InventoryTransfer.Instance.Execute(false);
            // Records local DateTime.Now. IsReceive only checks that the record exists, not its
            // time.
            ActivityInfoManager.Instance.UpdateActiveUser(1005, System.DateTime.Now, "0", null);
            PopupText._instance.InstanceText("点赞成功，奖励88钻石、2把金钥匙");
            PlayerPrefs.SetInt("fabulous", 0);
            Engin_TalkingDataGA.Instance.OnGetInventedBi(88,GetInventedBi_Type.ActivityGet);

        }
        else
        {
            Debug.LogError("                         有错误！");
        }



    }
    private void ReceiveOk( )
    {
        PlayerPrefs.SetInt("fabulous", 1);
        receiveIcon.SetActive(false);
        okLable.SetActive(true);
        okLable.GetComponent<UILabel>().text = "可领取";
        receiveBtn.isEnabled = true;

    }



}
