/*
 * Shows a uGUI alert from anywhere: the static show fills in the title and message of the first
 * panel to wake and makes it visible, and Close hides it again.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The uGUI alert: a title and a message, shown until its close button is clicked.
/// </summary>
public class PanelAlertBehaviours : MonoBehaviour
{
    private static PanelAlertBehaviours _instance;

    public Text title;
    public Text message;

    void Awake()
    {
        // Only the first panel to wake is kept, so later panels are never shown by show.
        if (_instance == null)
        {
            _instance = this;
        }
    }

    void OnDestroy()
    {
        // Cleared only when this is the kept panel, so destroying another panel doesn't lose it.
        if (_instance == this)
        {
            _instance = null;
        }
    }

    public static void show(string title, string msg)
    {
        if (_instance == null)
        {
            Debug.LogWarning("PanelAlertBehaviours>> no alert panel: " + title + " " + msg);
            return;
        }
        _instance.title.text = title;
        _instance.message.text = msg;
        _instance.gameObject.SetActive(true);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}
