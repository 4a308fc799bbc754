using UnityEngine;

/// <summary>
/// The old menu's shared message boxes, found by name ("CommonPanel"): an OK box that stays
/// until its OK button is clicked, and a text tip that hides itself after TEXT_TIME seconds.
/// The callback, when given, runs as the box or tip closes.
/// </summary>
public class CommonPanel : MonoBehaviour
{
    private const float TEXT_TIME = 2f;

    public GameObject m_OkBox;
    public UILabel m_OkLabel;
    public GameObject m_TextBox;
    public UILabel m_TextLabel;

    private Callback okCallback;
    private Callback textCallback;

    public void ShowOkBox(string text, Callback callback)
    {
        okCallback = callback;
        m_OkLabel.text = text;
        m_OkBox.SetActive(true);
    }

    public void ClickOk()
    {
        m_OkBox.SetActive(false);
        Callback callback = okCallback;
        okCallback = null;
        if (callback != null)
        {
            callback();
        }
    }

    public void ShowText(string text, Callback callback)
    {
        textCallback = callback;
        m_TextLabel.text = text;
        m_TextBox.SetActive(true);
        CancelInvoke("HideText");
        Invoke("HideText", TEXT_TIME);
    }

    private void HideText()
    {
        m_TextBox.SetActive(false);
        Callback callback = textCallback;
        textCallback = null;
        if (callback != null)
        {
            callback();
        }
    }
}
