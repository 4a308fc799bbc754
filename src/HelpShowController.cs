/*
 * Shows this object's help entry at its local position when clicked. On a re-enable it also shows
 * the entry once, if the PlayerPrefs flag is missing, and then stores the flag.
 */
using UnityEngine;

/// <summary>
/// 帮助展示物体，自动检测是否是第一次进入，是自动显示帮助信息
/// </summary>
public class HelpShowController : MonoBehaviour {
    public string Flag;
    public int HelpId;
    private bool _isFirst = true;

    private void OnEnable()
    {
        // The first OnEnable, at start-up, is skipped, so automatic help appears only from the
        // second enable onward.
        if (_isFirst)
        {
            _isFirst = false;
            return;
        }

        if (!PlayerPrefs.HasKey(Flag))
        {
            HelpPanel.Instance.ShowHelpInfo(HelpId, transform.localPosition.x,transform.localPosition.y);
            PlayerPrefs.SetInt(Flag, HelpId);
        }
    }

    private void OnClick()
    {
        HelpPanel.Instance.ShowHelpInfo(HelpId,transform.localPosition.x, transform.localPosition.y);
    }
}
