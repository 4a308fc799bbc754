/*
 * Restores the right UI when a scene starts after leaving a song mode. Start reads two static
 * flags: SongManager.isGoto reopens the free-mode chapter song list, and FightSongManager.isFSGoto
 * reopens the fight-song popup and swaps the background. Each handled flag is cleared. The two
 * checks are independent, so both can run in one Start.
 */
using UnityEngine;

public class JumpScenes : MonoBehaviour
{

    private static UITexture bg;
    static GameObject maskBg;

    public static UITexture Bg
    {
        get
        {
            // Unity's overloaded == treats a destroyed object as null, so after a scene change the
            // object is found again by name; GameObject.Find only returns active objects.
            if (bg == null)
            {
                bg = GameObject.Find("Bg").GetComponent<UITexture>();
            }
            return bg;
        }
    }

    public static GameObject MaskBg
    {
        get
        {
            if (maskBg == null)
            {
                maskBg = GameObject.Find("MaskBg");
            }
            return maskBg;
        }
    }
    public void OnEnable()
    {
        // OnEnable runs before Start, so the mask is hidden before any UI is reopened.
        MaskBg.SetActive(false);
    }

    void Start()
    {
        if (SongManager.isGoto)
        {
            UIManagers.Instance.CloseUI(UIType.ManiInterfaceUI);
            if(SongManager.modeType == SoundModeType.Freemode_Base)                //自由模式
            {
                if (SongManager.difficultyType == DifficultyType.Easy) //简单
                {
                    UIManagers.Instance.OpenUI_ChapterSongSelectUI(SoundModeType.Freemode_Base, DifficultyType.Easy, SongManager.ModeChapterId);
                }
                else//困难
                {
                    UIManagers.Instance.OpenUI_ChapterSongSelectUI(SoundModeType.Freemode_Base, DifficultyType.Hard, SongManager.ModeChapterId);
                }
            }
            SongManager.isGoto = false;
            //将之前显示的任务动画隐藏
            MissionNoticePanel.Instance.UnActiveMissionNoticePanelObj();
        }
        else
        {
            Debug.Log("..........................没有进入自由模式.......................");
        }

        if (FightSongManager.isFSGoto)
        {
            UIManagers.Instance.CloseUI(UIType.ManiInterfaceUI);
            UIManagers.Instance.OpenUI(UIType.FightSongModePopup);
            Bg.mainTexture = Resources.Load("myNewAtlas/BackImage/RankDouGeBg") as Texture;
            //将之前显示的任务动画隐藏
            MissionNoticePanel.Instance.UnActiveMissionNoticePanelObj();
            FightSongManager.isFSGoto = false;
        }
        else
        {
            Debug.Log("..........................没有进入斗歌模式.......................");
        }
    }
}
