/*
 * Fetches a code for activity 1007 and lets the player copy it. Start passes the activity content
 * as a URL to WWWManager, and its callback stores the code in strCopy and shows it. The copy
 * button does nothing until a code has been stored.
 */
using UnityEngine;

public class ActivityShowCopy :MonoBehaviour{

    private UILabel codeLabel;
    private UIButton copyBtn;
    private string strCopy;



    private void Awake()
    {
        codeLabel = transform.Find("CodeSprite/CodeLabel").GetComponent<UILabel>();
        copyBtn = transform.Find("CopyBtn").GetComponent<UIButton>();

        EventDelegate myBtnClick = new EventDelegate(this, "OnCopyClickBtn");
        copyBtn.onClick.Add(myBtnClick);
    }
    private void Start()
    {
        GetActivationCode();
    }


    private void GetActivationCode()
    {
        ActivityInfo _act = ActivityInfoManager.Instance.GetActivityInfo(1007);

        if (_act != null)
        {
            string strUrl = _act.content;
            WWWManager.Instance.GetThreeKingdomsKillCdKey(strUrl, GetActivationCodeOk);
        }

    }

    private void GetActivationCodeOk(bool _isOk, string _str)
    {
        if (_isOk)
        {
            strCopy = _str;
        }
        // On failure the label shows whatever strCopy already holds, which is null if no fetch has
        // succeeded.
        codeLabel.text = strCopy;

    }


    private void OnCopyClickBtn()
    {
        if (strCopy == null)
        {
            return;
        }
        ClipboardManager.CopyToClipboard(strCopy);
    }
}
