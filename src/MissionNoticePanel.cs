/*
 * Drives the small mission notice: while the current mission is incomplete it shows the config
 * ToolTip text with a description button, and once MissionManager reports completion it swaps to a
 * completion button and sprite. Both buttons open the mission info panel. Update runs two separate
 * timers that pulse these elements with scale tweens. Start and OnEnable refresh the display,
 * waiting half a second when no mission ID is loaded yet.
 */
using UnityEngine;
using System.Collections;

public class MissionNoticePanel : MonoBehaviour
{
    static MissionNoticePanel minstance = null;
    public static MissionNoticePanel Instance
    {
        get
        {
            return minstance;
        }
        set
        {
            minstance = value;
        }
    }

    /// <summary>
    /// Root of the notice; MissionManager checks its activeSelf before asking this panel to
    /// refresh.
    /// </summary>
    public GameObject MissionNoticePanelObj;

    private GameObject MissionDescBtn;
    private GameObject MissionCompleteBtn;
    private GameObject MissionCompleteSprite;
    private UILabel MissionDescLabel;
    private GameObject MissionDesc;

    private float timepoint;
    private float timepointOk;
    bool isMissionDescShow = true;
    bool isMissionDescShowOk = true;
    /// <summary>
    /// Each path must exist under this object, or Find returns null and the access after it throws;
    /// the click handlers are wired once here.
    /// </summary>
    void Awake()
    {
        MissionNoticePanel.Instance = this;
        MissionDescBtn = transform.Find("MissionNoticePanel/MissionDescBtn").gameObject;
        MissionCompleteBtn = transform.Find("MissionNoticePanel/MissionStateBtn").gameObject;
        MissionCompleteSprite = transform.Find("MissionNoticePanel/MissionCompleteSprite").gameObject;
        MissionDescLabel = transform.Find("MissionNoticePanel/MissionDesc/Label").GetComponent<UILabel>();
        MissionDesc = transform.Find("MissionNoticePanel/MissionDesc").gameObject;

        UIEventListener.Get(MissionDescBtn).onClick = OnMissionDescBtn;
        UIEventListener.Get(MissionCompleteBtn).onClick = OnMissionCompleteBtn;

    }

    // Use this for initialization
    void Start()
    {
        if (MissionManager.mCurMissionID != null)
        {
            CheckMissionState();
        }
        else
        {
            // MissionManager may not have loaded an ID yet, so the check is tried once more after
            // a delay.
            StartCoroutine(WaitToCallCheckMissionState());
        }
    }

    void OnEnable()
    {
        if (MissionManager.mCurMissionID != null)
        {
            CheckMissionState();
        }
        else
        {
            StartCoroutine(WaitToCallCheckMissionState());
        }
    }
    // Update is called once per frame
    void Update()
    {
        // The description stays shown for 15 seconds, then shrinks away and stays hidden for 5
        // seconds before growing back; timepoint restarts at 0 on each switch.
        if (isMissionDescShow)
        {
            timepoint += Time.deltaTime * 1;
            if (timepoint >= 15f)
            {
                timepoint = 0;
                SetTweenScale(false);
            }

        }
        else
        {
            timepoint += Time.deltaTime * 1;
            if (timepoint >= 5f)
            {
                timepoint = 0;
                SetTweenScale(true);
            }
        }

        // The completion badge cycles the same way, 3 seconds forward and then 1.5 seconds
        // reversed.
        if (isMissionDescShowOk)
        {
            timepointOk += Time.deltaTime * 1;
            if (timepointOk >= 3f)
            {
                timepointOk = 0;
                SetTweenScaleOk(false);

            }


        }
        else
        {
            timepointOk += Time.deltaTime * 1;
            if (timepointOk >= 1.5f)
            {
                timepointOk = 0;
                SetTweenScaleOk(true);
            }
        }
    }



    public void ActiveMissionNoticePanelObj()
    {
        MissionNoticePanelObj.SetActive(true);
    }
    public void UnActiveMissionNoticePanelObj()
    {
        MissionNoticePanelObj.SetActive(false);
    }
    void OnMissionDescBtn(GameObject go)
    {
        MissionPanelManager.Instance.MissionInfoPanel.SetActive(true);
    }

    void OnMissionCompleteBtn(GameObject go)
    {
        MissionPanelManager.Instance.MissionInfoPanel.SetActive(true);
    }
    /// <summary>
    /// Waits 0.5 seconds and checks only if an ID has appeared by then; otherwise nothing retries
    /// until the panel is enabled again or CheckMissionState is called from elsewhere.
    /// </summary>
    IEnumerator WaitToCallCheckMissionState()
    {

        yield return new WaitForSeconds(0.5f);
        if (MissionManager.mCurMissionID != null)
        {
            CheckMissionState();
        }

    }


    /// <summary>
    /// Reads MissionManager's static state; the incomplete branch needs mCurMissionID to be set for
    /// the ToolTip lookup.
    /// </summary>
    public void CheckMissionState()
    {

        if (MissionManager.mCurMissionState)//完成的任务状态
        {

            MissionDesc.SetActive(false);
            MissionDescBtn.SetActive(false);
            MissionCompleteBtn.SetActive(true);
            MissionCompleteSprite.SetActive(true);

        }
        else
        {
            MissionDesc.SetActive(true);
            MissionDescBtn.SetActive(true);

            MissionCompleteBtn.SetActive(false);
            MissionCompleteSprite.SetActive(false);
            MissionDescLabel.text = ConfigPool.Instance.GetConfigValue("Task_Base", MissionManager.mCurMissionID, "ToolTip").ToString();




        }
    }

    /// <summary>
    /// From and to are set for the chosen direction, then the tween is reset and replayed so it
    /// always starts from its beginning.
    /// </summary>
    void SetTweenScale(bool state)
    {
        if (state)
        {
            MissionDesc.GetComponent<TweenScale>().from = Vector3.zero;
            MissionDesc.GetComponent<TweenScale>().to = Vector3.one;
        }
        else
        {
            MissionDesc.GetComponent<TweenScale>().from = Vector3.one;
            MissionDesc.GetComponent<TweenScale>().to = Vector3.zero;
        }

        MissionDesc.GetComponent<TweenScale>().ResetToBeginning();
        MissionDesc.GetComponent<TweenScale>().Play();
        isMissionDescShow = state;

    }

    /// <summary>
    /// Plays the badge tweens forward or backward over their configured range instead of rewriting
    /// it.
    /// </summary>
    void SetTweenScaleOk(bool state)
    {
        if (state)
        {
            MissionCompleteBtn.GetComponent<TweenScale>().PlayForward();
            MissionCompleteSprite.GetComponent<TweenScale>().PlayForward();

        }
        else
        {
            MissionCompleteBtn.GetComponent<TweenScale>().PlayReverse();
            MissionCompleteSprite.GetComponent<TweenScale>().PlayReverse();
        }

        isMissionDescShowOk = state;

    }



}
