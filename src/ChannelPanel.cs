using System;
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
        DateTime bt = Convert.ToDateTime(beginDtInput.value);
        DateTime et = Convert.ToDateTime(endDtInput.value);

        Debug.LogError("bt:" + bt);
        Debug.LogError("et:" + et);
        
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

        string[] colors = info.textColor.Split(',');
        rInput.value = colors[0];
        gInput.value = colors[1];
        bInput.value = colors[2];
        aInput.value = colors[3];

        logTextList.Add("渠道信息:" + info.channelId + ", " + info.channelName);
    }
}
