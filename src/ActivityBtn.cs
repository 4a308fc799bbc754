/*
 * Shows one activity entry: Init stores the entry's list index and hides the whole entry unless
 * the activity is open, and a click asks the shared ActivityPopup to refresh every entry's button,
 * passing that index.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class ActivityBtn : MonoBehaviour {

    private GameObject activityUnlock;
    private GameObject activityBtn;

    private int listId;   //当前活动的Id
	
    public ActivityBtn()
    {
        
    }

    void Awake()
    {
        activityUnlock = transform.Find("ActivityUnlock").gameObject;
        activityBtn = transform.Find("ActivityBtn").gameObject;
 
        activityBtn.GetComponent<UIButton>().onClick.Add(new EventDelegate(this, "OnActivityBtnClick"));
    }

    public void ActivityBtnInit(int _listId,bool _isOpen,bool _isClose)
    {
        listId = _listId;
        // An entry stays visible only while it is open and not closed; in that case the unlock
        // overlay is hidden to reveal it.
        if (_isClose||!_isOpen)
        {
            this.gameObject.SetActive(false);
        }
        else
        {
            activityUnlock.SetActive(false);
        }
        
    }

    void OnActivityBtnClick()
    {

        if (ActivityPopup.Instance == null)
        {
            Debug.LogError("获取为空！！！！");
            return;
        }
        ActivityPopup.Instance.UpdateBtnShow(listId);
    }

    public void UpdateBtn(bool isShow)
    {
        if (isShow)
        {
            activityBtn.SetActive(true);
        }
        else
        {
            activityBtn.SetActive(false);
        }
    }

}
