/*
 * Switches the scene into and out of a role display mode as this object is enabled and disabled.
 * On enable it hands scene references to CharUpdateManager, hides the main interface and the
 * mission notice, and shows the role background; on disable it reverses these steps.
 */
using UnityEngine;

public class BGController : MonoBehaviour {

    public GameObject _roleBG;

    /// <summary>
    /// Makes the first OnEnable and the first OnDisable do nothing; only OnDisable clears the flag.
    /// </summary>
    private bool _isFirst = true;

	void OnEnable () {
        if (_isFirst)
        {
            return;
        }
        CharUpdateManager.Instance.BodiPanel = FindObjectOfType<BodiPanel>();
        CharUpdateManager.Instance.PlayerManager = FindObjectOfType<PlayerManager>();
        if (UIManagers.Instance != null)
        {
            UIManagers.Instance.CloseUI(UIType.ManiInterfaceUI);
        }
        if (_roleBG)
        {
            _roleBG.SetActive(true);
        }
        PlayerManager.isShow = false;     //开启不可视野
        MissionNoticePanel.Instance.UnActiveMissionNoticePanelObj();
    }

    void OnDisable ()
    {
        if (_isFirst)
        {
            _isFirst = false;
            return;
        }
        if (UIManagers.Instance != null)
        {
            UIManagers.Instance.OpenUI(UIType.ManiInterfaceUI);
        }
        if (_roleBG)
        {
            _roleBG.SetActive(false);
        }
        PlayerManager.isShow = true;    //关闭不可视野
        MissionNoticePanel.Instance.ActiveMissionNoticePanelObj();
    }

}
