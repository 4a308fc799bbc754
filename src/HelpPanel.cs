/*
 * Pops up a help box whose text comes from the "Explain_Base" config table, tweening it in from a
 * point the caller gives and back out on close. Start hides the panel, so a ShowHelpInfo call made
 * before Start has run is hidden again.
 */
using UnityEngine;

public class HelpPanel : MonoBehaviour
{

    private UIButton closeBtn;
    private UILabel helpLabel;
    private TweenPosition thisTween;
    private TweenScale thiScale;
    private EventDelegate onFinished;
    public static HelpPanel Instance { get; private set; }

    void Awake()
    {
        Instance = this;
        closeBtn = transform.Find("Info/CloseBtn").GetComponent<UIButton>();
        helpLabel = transform.Find("Info/HelpLabel").GetComponent<UILabel>();
        thisTween = transform.Find("Info").GetComponent<TweenPosition>();
        thiScale = transform.Find("Info").GetComponent<TweenScale>();

        EventDelegate _eventDelegate = new EventDelegate(this, "OnCloseBtnClick");
        closeBtn.onClick.Add(_eventDelegate);
    }

    void Start()
    {

        onFinished = new EventDelegate(this, "OnFinished");
        gameObject.SetActive(false);
    }

    void OnCloseBtnClick()
    {
        thisTween.PlayReverse();
        thiScale.PlayReverse();
        // The finish callback is added only on close and removed in OnFinished, so the forward
        // tweens in ShowHelpInfo do not hide the panel.
        thisTween.AddOnFinished(onFinished);
    }

    void OnFinished()
    {
        gameObject.SetActive(false);
        thisTween.RemoveOnFinished(onFinished);
    }

    public void ShowHelpInfo(int pos,float xPos,float yPos)
    {
        gameObject.SetActive(true);
        // Start point of the position tween, so the box moves in from (xPos, yPos) each time it
        // opens.
        thisTween.from = new Vector3(xPos, yPos, 0);
        string str = ConfigPool.Instance.GetConfigValue("Explain_Base",pos.ToString(),"Text").ToString();
        thisTween.PlayForward();
        thiScale.PlayForward();
        helpLabel.text = str;
    }
}
