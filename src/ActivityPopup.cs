/*
 * Runs the activity popup: Awake publishes this as the static Instance, caches its children and
 * collects the ActivityBtn entries of the scroll view in hierarchy order, and Start lays those
 * entries out from server time through ActivityInit. The entry at index i stands for activity 1001
 * + i and receives i as its list index, so clicking it calls back into UpdateBtnShow with that
 * index. Opening and closing are tween-driven: OnEnable plays the tweens forward, and
 * ActivityPopupClose plays them backward, handing the close to UIManagers once the position tween
 * finishes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ActivityPopup : UIBaseMono
{
    public static ActivityPopup Instance { get; set; }

    private UIButton closeBtn;      //关闭
    private Transform btnSV;        //按钮
    private UILabel activityTime;
    private UIButton helpBtn;

    private TweenPosition activityTweenPosition;
    private TweenScale activityTweenScale;
    private EventDelegate whenFinished;
    private EventDelegate whenOpen;

    private List<GameObject> btnList = new List<GameObject>();

    //我的活动列表Dic
    private Dictionary<int, ActivityInfo> myInfoDic = new Dictionary<int, ActivityInfo>();

    protected override UIType GetUIType()
    {
        return UIType.ActivityPopup;
    }
    void Awake()
    {
        Instance = this;
        closeBtn = transform.Find("ActivityInfo/ActivityCloseBtn").GetComponent<UIButton>();
        btnSV = transform.Find("ActivityInfo/ActivityBtnScrollView");
        activityTime = transform.Find("ActivityInfo/ActivityTime").GetComponent<UILabel>();
        helpBtn = transform.Find("ActivityInfo/HelpBtn").GetComponent<UIButton>();
        activityTweenPosition = transform.Find("ActivityInfo").GetComponent<TweenPosition>();
        activityTweenScale = transform.Find("ActivityInfo").GetComponent<TweenScale>();


        EventDelegate eventDelegate = new EventDelegate(this, "ActivityPopupClose");
        closeBtn.onClick.Add(eventDelegate);

        EventDelegate helpEventDelegate = new EventDelegate(this, "OnHelpBtnClick");
        helpBtn.onClick.Add(helpEventDelegate);
        // Made here, as OnEnable adds it before Start runs on the first opening.
        whenOpen = new EventDelegate(this, "WhenOpen");


        foreach (Transform child in btnSV)
        {
            if (child.GetComponent<ActivityBtn>() != null)
            {
                btnList.Add(child.gameObject);
            }
        }
    }

    void Start()
    {
        whenFinished = new EventDelegate(this, "WhenFinished");

        ActivityInit();
        // GetInt yields 0 when the key was never set, so the help panel pops up only on the first
        // start, and the flag then stays 1.
        int td = PlayerPrefs.GetInt("OneAP");
        if (td == 0)
        {
            HelpPanel.Instance.ShowHelpInfo(5, 505, 275);
            PlayerPrefs.SetInt("OneAP", 1);
        }
    }




    public void OnEnable()
    {
        // Restores the timing that ActivityPopupClose changes, so the scale tween opens over 0.2 s
        // after a 0.2 s wait.
        activityTweenScale.duration = 0.2f;
        activityTweenScale.delay = 0.2f;
        activityTweenPosition.PlayForward();
        activityTweenScale.PlayForward();

        activityTweenScale.onFinished.Add(whenOpen);
    }

    private void WhenOpen()
    {
        helpBtn.gameObject.SetActive(true);
        // Removing itself keeps later scale tweens, such as the reverse play on close, from
        // showing the help button again.
        activityTweenScale.RemoveOnFinished(whenOpen);
    }

    void OnHelpBtnClick()
    {
        HelpPanel.Instance.ShowHelpInfo(5, 505, 275);
    }

    void ActivityInit()
    {
        // num counts only the open entries already placed, so they stack without gaps: the first
        // at y 95, the second at 15, the third at -65, whatever their indices.
        int num = 0;
        for (int i = 0; i < btnList.Count; i++)
        {
            int activityId = 1001 + i;
            int y = 95 - 80 * num;
            ActivityInfo nowActivityInfo;
            ActivityInfoManager.Instance.activityInfoDict.TryGetValue(activityId, out nowActivityInfo);
            // Every activity that is found is recorded, even at index 4 and above; Dictionary.Add
            // throws on a repeated id, so this loop may run only once per instance, which Start
            // ensures.
            if (nowActivityInfo != null)
            {
                DateTime beginTime = nowActivityInfo.beginTime;
                DateTime endTime = nowActivityInfo.endTime;
                DateTime nowTime = LoginManager.Instance.currentServerTime;
                //小于开启时间.活动关闭；//开启时间结束时间中间，活动开启  活动开启.目前能点击，后期会增添活动结束，不可点击
                myInfoDic.Add(activityId, nowActivityInfo);
                if (i < 4)  //目前只做了四个活动
                {
                    // A time exactly equal to beginTime or endTime matches none of the three
                    // branches, leaving the entry as authored and its list index at 0.
                    if (nowTime < beginTime)
                    {
                        btnList[i].GetComponent<ActivityBtn>().ActivityBtnInit(i, false, false);
                    }
                    else if (beginTime < nowTime && nowTime < endTime)
                    {
                        btnList[i].GetComponent<ActivityBtn>().ActivityBtnInit(i, true, false);
                        btnList[i].transform.localPosition = new Vector3(12, y, 0);
                        num++;
                    }
                    else if (nowTime > endTime)
                    {
                        btnList[i].GetComponent<ActivityBtn>().ActivityBtnInit(i, true, true);
                    }
                }
                else
                {
                    btnList[i].GetComponent<ActivityBtn>().ActivityBtnInit(i, false, false);
                }
            }
            else
            {
                Debug.LogError("什么情况这是！！！！！！");
            }
        }
        // Hides the button of entry 0 and shows every other entry's button.
        UpdateBtnShow(0);
    }
    public void ActivityTimeShow(int _id)
    {
        ActivityInfo actInfo;
        ActivityInfoManager.Instance.activityInfoDict.TryGetValue(_id,out actInfo);
        if (actInfo != null)
        {
            DateTime beginTime = actInfo.beginTime;
            DateTime endTime = actInfo.endTime;

            // ToShortDateString follows the current culture, so the date format depends on the
            // device.
            activityTime.text = "活动时间：" + beginTime.ToShortDateString() + "--" + endTime.ToShortDateString();
        }
        else
        {
            Debug.LogError("没有获取到对应活动时间范围，大概是传如的活动id有问题！！！！");
        }

    }

    void ActivityPopupClose()
    {

        helpBtn.gameObject.SetActive(false);
        activityTweenScale.duration = 0.3f;
        activityTweenScale.delay = 0f;

        activityTweenPosition.PlayReverse();
        activityTweenScale.PlayReverse();

        // WhenFinished is attached to the position tween, so the UI closes only after the panel
        // has slid back.
        activityTweenPosition.onFinished.Add(whenFinished);
    }

    private void WhenFinished()
    {
        UIManagers.Instance.CloseUI(UIType.ActivityPopup);
        // Detaching here stops the next opening's forward tween from closing the popup again.
        activityTweenPosition.RemoveOnFinished(whenFinished);
    }

    //至根据需求显示对应活动的对应按钮
    public void UpdateBtnShow(int _listId)
    {
        for (int i = 0; i < btnList.Count; i++)
        {
            // The entry matching _listId is the selected one and loses its button; every other
            // entry shows its button.
            if (i == _listId)
            {
                btnList[i].GetComponent<ActivityBtn>().UpdateBtn(false);
            }
            else
            {
                btnList[i].GetComponent<ActivityBtn>().UpdateBtn(true);
            }
        }
    }
}
