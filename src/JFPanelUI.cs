/*
 * Holds the two offer screens and chooses which game-start callback runs after one closes. Callers
 * set type and assign the matching delegate, then call ShowJF; the shown screen calls StartGame
 * when it closes. Instance refers to the panel that ran Awake most recently.
 */
using UnityEngine;

public class JFPanelUI : MonoBehaviour
{

    public delegate void JFDelegate();

    // 普通游戏开始
    public JFDelegate jfGameDel;
    // 通关游戏奖励
    public JFDelegate jfPassDel;
    // 占领游戏奖励
    public JFDelegate jfSeizeDel;
    // 斗歌模式游戏开始
    public JFDelegate jfSongDel;

    public JFType type = JFType.Free;

    GameObject jfJiemian1;
    GameObject jfJiemian2;

    public static JFPanelUI Instance
    {
        get { return _instance; }
    }

    static JFPanelUI _instance;

    void Awake()
    {
        _instance = this;
        jfJiemian1 = transform.Find("JFJiemian1").gameObject;
        jfJiemian2 = transform.Find("JFJiemian2").gameObject;
    }

    public void HideJF()
    {
        jfJiemian1.SetActive(false);
        jfJiemian2.SetActive(false);
    }

    public void ShowJF()
    {
        // Show position 1 selects the first screen; every other value selects the second.
        if (ChannelManager.Instance.GetBlackApkShowPos() == 1)
        {
            jfJiemian1.SetActive(true);
            jfJiemian2.SetActive(false);
        }
        else
        {
            jfJiemian1.SetActive(false);
            jfJiemian2.SetActive(true);
        }
    }

    public void StartGame()
    {
        // Free runs nothing. The other cases call their delegate with no null check, so the
        // delegate for the chosen type must be assigned first.
        switch (type)
        {
            case JFType.Free:
                break;
            case JFType.ordinary:
                jfGameDel();
                break;
            case JFType.Pass:
                jfPassDel();
                break;
            case JFType.Seize:
                jfSeizeDel();
                break;
            case JFType.Song:
                jfSongDel();
                break;
            default:
                break;
        }
    }
}
