/*
 * Editor for one channel's settings, with every widget assigned as a public field instead of found
 * by path. Save reads the form into a ChannelInfo and sends it to
 * ChannelManager.UpdateChannelInfoCloud. Get fetches a channel by id, and OnGetComplete writes
 * each field back into the widgets. The two directions mirror each other: dates as text, seven
 * integer pay points, the text color as four comma-joined parts, and show days as the 1-based
 * positions of the seven day toggles.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ChannelPanel : MonoBehaviour {

    public UIInput beginDtInput;
    public UIInput endDtInput;
    public UIInput channelIdInput;

    public UIToggle blackToggle;
    public UIToggle toggle1;
    public UIToggle toggle2;
    public UIToggle toggle3;
    public UIToggle toggle4;
    public UIToggle toggle5;
    public UIToggle toggle6;
    public UIToggle toggle7;

    public UIInput rInput;
    public UIInput gInput;
    public UIInput bInput;
    public UIInput aInput;
    public UIInput rateInput1;
    public UIInput rateInput2;
    public UIInput rateInput3;
    public UIInput rateInput4;
    public UIInput rateInput5;
    public UIInput rateInput6;
    public UIInput rateInput7;

    public UIButton saveBtn;
    public UIButton getBtn;
    public UIButton clearLogBtn;

    public UITextList logTextList;

	// Use this for initialization
	void Start () {
        // Wiring happens in Start, so the public fields must already be set in the Inspector by
        // the first frame.
        EventDelegate.Add(saveBtn.onClick, OnSaveBtnClick);
        EventDelegate.Add(getBtn.onClick, OnGetBtnClick);
        EventDelegate.Add(clearLogBtn.onClick, OnClearLogBtnClick);
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    #region 点击事件

    void OnSaveBtnClick()
    {
        // Convert.ToDateTime parses with the current culture, and it reads back the yyyy-MM-dd
        // HH:mm:ss text written by OnGetComplete. Malformed text throws FormatException, and
        // nothing is saved.
        DateTime bt = Convert.ToDateTime(beginDtInput.value);
        DateTime et = Convert.ToDateTime(endDtInput.value);

        Debug.LogError("bt:" + bt);
        Debug.LogError("et:" + et);

        ChannelInfo info = new ChannelInfo();
        info.channelId = int.Parse(channelIdInput.value.Trim());
        info.beginTime = bt;
        info.endTime = et;
        info.isBlackApk = blackToggle.value;

        info.payPoint1 = int.Parse(rateInput1.value);
        info.payPoint2 = int.Parse(rateInput2.value);
        info.payPoint3 = int.Parse(rateInput3.value);
        info.payPoint4 = int.Parse(rateInput4.value);
        info.payPoint5 = int.Parse(rateInput5.value);
        info.payPoint6 = int.Parse(rateInput6.value);
        info.payPoint7 = int.Parse(rateInput7.value);

        // Stored as "r,g,b,a" exactly as typed, so 255, 200, 0, 255 becomes "255,200,0,255". No
        // numeric check is made.
        info.textColor = rInput.value + "," + gInput.value + "," + bInput.value + "," + aInput.value;

        List<string> days = new List<string>();
        UIToggle[] toggles = DayToggles();
        for (int i = 0; i < toggles.Length; i++)
        {
            if (toggles[i].value)
            {
                // Toggle position i maps to day i+1, so ticking the first, third and fifth toggles
                // gives showDays "1,3,5". With none ticked, showDays is an empty string.
                days.Add((i + 1).ToString());
            }
        }
        info.showDays = string.Join(",", days.ToArray());

        ChannelManager.Instance.UpdateChannelInfoCloud(info);
    }

    void OnGetBtnClick()
    {
        int id = int.Parse(channelIdInput.value.Trim());
        InitChannel(id);
    }

    void OnClearLogBtnClick()
    {
        logTextList.Clear();
    }

#endregion //点击事件

    /// <summary>
    /// The order of this array defines the day numbering used by both save and load.
    /// </summary>
    UIToggle[] DayToggles()
    {
        return new UIToggle[] { toggle1, toggle2, toggle3, toggle4, toggle5, toggle6, toggle7 };
    }

    public void InitChannel(int id)
    {
        ChannelManager.Instance.GetChannelInfoByIdCloud(id, OnGetComplete);
    }

    void OnGetComplete(ChannelInfo info)
    {
        beginDtInput.value = info.beginTime.ToString("yyyy-MM-dd HH:mm:ss");
        endDtInput.value = info.endTime.ToString("yyyy-MM-dd HH:mm:ss");
        blackToggle.value = info.isBlackApk;

        rateInput1.value = info.payPoint1.ToString();
        rateInput2.value = info.payPoint2.ToString();
        rateInput3.value = info.payPoint3.ToString();
        rateInput4.value = info.payPoint4.ToString();
        rateInput5.value = info.payPoint5.ToString();
        rateInput6.value = info.payPoint6.ToString();
        rateInput7.value = info.payPoint7.ToString();

        // Expects at least four comma-separated parts. With fewer, the indexing throws and the
        // remaining widgets keep their old values.
        string[] colors = info.textColor.Split(',');
        rInput.value = colors[0];
        gInput.value = colors[1];
        bInput.value = colors[2];
        aInput.value = colors[3];

        List<int> days = ChannelInfo.GetShowDaysList(info.showDays);
        UIToggle[] toggles = DayToggles();
        for (int i = 0; i < toggles.Length; i++)
        {
            // Every toggle is set, so days absent from the list become unticked instead of keeping
            // their previous state.
            toggles[i].value = days.Contains(i + 1);
        }

        logTextList.Add("渠道信息:" + info.channelId + ", " + info.channelName);
    }
}
