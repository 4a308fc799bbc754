/*
 * Shows the detail popup for one fight-song slot and starts the actions it offers. UpdateInit
 * loads three records for the slot id from FightSongManager. It then chooses between a locked
 * view, a download prompt and a pass/seize view, and fills the occupant and output labels. The
 * pass, seize and download buttons either run their action at once or open JFPanelUI first. Which
 * path they take depends on a random roll. OnEnable hands the same three actions to JFPanelUI as
 * delegates, so the panel can trigger them later. Closing the popup clears the static
 * FightSongManager flags that FightSongModePopup reads to reopen it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FightSongItemPopup : MonoBehaviour
{
    private UIButton helpBtn;
    private UIButton fsItemCloseBtn;
    private UILabel fsItemNum;
    private UILabel unlockTipLabel;
    private GameObject lockFightSong;
    private GameObject scoreAndPrestigeInit;
    private UILabel targetScore;
    private UILabel getPrestige;
    private UIButton passThroughBtn;
    private UILabel passLabel;
    private GameObject gotoDownSong;
    private UILabel songNmae;
    private UIButton gotoDownBtn;
    private UILabel seizeName;
    private UILabel seizeScore;
    private UILabel seizeOut;
    private UISprite seizeOutGoods;
    private UILabel seizeOutTime;
    private UIButton seizeBtn;
    private UILabel seizeLabel;
    private UILabel seizeNum;
    private UserSeizeInfoBg usInfo;
    /// <summary>
    /// Slot id from the last UpdateInit call. The StartGame calls and the one-time effect key use
    /// it.
    /// </summary>
    private int myId;
    /// <summary>
    /// Set by FightSongUpdate from the song record and read by SDKGotoD. It keeps its previous
    /// value when the song lookup fails.
    /// </summary>
    private int songId;

    /// <summary>
    /// Spawned copy of seizeBtnEffect. Both the coroutine and the close handler may destroy it, so
    /// each checks it for null first.
    /// </summary>
    private GameObject eff;
    public GameObject seizeBtnEffect;
    private Transform btnEffectPos;
    private AudioSource source;

    private FightSongInfo fsInfo;
    private FightSongInfoLocal fsInfoLocal;
    private FightSongUserInfo fsUserInfo;

    private void Awake()
    {
        // These child paths must match the prefab hierarchy. If a path is missing, Find returns
        // null and the chained GetComponent throws.
        helpBtn = transform.Find("HelpBtn").GetComponent<UIButton>();
        fsItemCloseBtn = transform.Find("FightSongItemCloseBtn").GetComponent<UIButton>();
        fsItemNum = transform.Find("ItemNum").GetComponent<UILabel>();
        unlockTipLabel = transform.Find("LockFightSong/Tgqy").GetComponent<UILabel>();
        lockFightSong = transform.Find("LockFightSong").gameObject;
        scoreAndPrestigeInit = transform.Find("ScoreAndPrestigeInit").gameObject;
        targetScore = transform.Find("ScoreAndPrestigeInit/TargetScore").GetComponent<UILabel>();
        getPrestige = transform.Find("ScoreAndPrestigeInit/GetPrestige").GetComponent<UILabel>();
        passThroughBtn = transform.Find("ScoreAndPrestigeInit/PassThroughBtn").GetComponent<UIButton>();
        gotoDownSong = transform.Find("GotoDownSong").gameObject;
        songNmae = transform.Find("GotoDownSong/SongNmae").GetComponent<UILabel>();
        gotoDownBtn = transform.Find("GotoDownSong/GotoDownBtn").GetComponent<UIButton>();
        seizeName = transform.Find("UserSeizeInit/SeizeName").GetComponent<UILabel>();
        seizeScore = transform.Find("UserSeizeInit/SeizeScore").GetComponent<UILabel>();
        seizeOut = transform.Find("UserSeizeInit/SeizeOut").GetComponent<UILabel>();
        seizeOutGoods = transform.Find("UserSeizeInit/SeizeOutGoods").GetComponent<UISprite>();
        seizeOutTime = transform.Find("UserSeizeInit/SeizeOutTime").GetComponent<UILabel>();
        seizeBtn = transform.Find("UserSeizeInit/SeizeBtn").GetComponent<UIButton>();
        seizeLabel = transform.Find("UserSeizeInit/SeizeBtn/Label").GetComponent<UILabel>();
        seizeNum = transform.Find("UserSeizeInit/SeizeBtn/SeizeNum").GetComponent<UILabel>();
        usInfo = transform.Find("UserSeizeInit/UserSeizeInfoBg").GetComponent<UserSeizeInfoBg>();

        btnEffectPos = transform.Find("UserSeizeInit/SeizeBtnEffect");
        source = GetComponent<AudioSource>();

        // NGUI EventDelegate binds a handler by its method name, so renaming a handler method
        // silently breaks the button.
        EventDelegate d = new EventDelegate(this, "OnHelpBtnClick");
        helpBtn.onClick.Add(d);
        EventDelegate d1 = new EventDelegate(this, "OnFSItemCloseBtnClick");
        fsItemCloseBtn.onClick.Add(d1);
        EventDelegate d2 = new EventDelegate(this, "OnPassThroughBtnClick");
        passThroughBtn.onClick.Add(d2);
        EventDelegate d3 = new EventDelegate(this, "OnSeizeBtnClick");
        seizeBtn.onClick.Add(d3);
        EventDelegate d4 = new EventDelegate(this, "OnGotoDownBtnClick");
        gotoDownBtn.onClick.Add(d4);
    }

    public void OnEnable()
    {
        // Re-registered on every activation, so JFPanelUI's callbacks always point at this popup's
        // current slot data.
        JFPanelUI.Instance.jfPassDel = SDKPassG;
        JFPanelUI.Instance.jfSeizeDel = SDKSeize;
        JFPanelUI.Instance.jfSongDel = SDKGotoD;
    }

    void Start()
    {
        ThisHide();
        // GetInt returns 0 for a missing key, so the help panel appears only the first time this
        // popup starts.
        int num = PlayerPrefs.GetInt("OneFS");
        if (num == 0)
        {
            HelpPanel.Instance.ShowHelpInfo(12, 505f, 275f);
            PlayerPrefs.SetInt("OneFS", 1);
        }
    }

    private void OnHelpBtnClick()
    {
        HelpPanel.Instance.ShowHelpInfo(12, 505f, 275f);
    }

    public void ThisHide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Must run before any button handler, because the handlers read fsInfoLocal, myId and songId,
    /// which are set here. It activates the popup itself.
    /// </summary>
    public void UpdateInit(int _id)
    {
        myId = _id;
        gameObject.SetActive(true);
        fsInfo = FightSongManager.Instance.GetFightSong(_id);
        fsInfoLocal = FightSongManager.Instance.GetFightSongLocal(_id);
        fsUserInfo = FightSongManager.Instance.GetFightSongUser(_id);

        fsItemNum.text = _id.ToString();
        // No user record means the slot is still locked: the score and download sections are
        // hidden and seizing is disabled.
        if (fsUserInfo == null)
        {
            scoreAndPrestigeInit.SetActive(false);
            gotoDownSong.SetActive(false);
            lockFightSong.SetActive(true);
            // The tip names the next slot id, e.g. _id 5 asks the player to clear area 6.
            unlockTipLabel.text = "通关" + (_id + 1) + "号区域解锁";
            seizeBtn.isEnabled = false;
        }
        else
        {
            lockFightSong.SetActive(false);
            // The local record's vocalId finds the user's song record. That record's soundId then
            // keys the song catalogue inside FightSongUpdate.
            int sondId = fsInfoLocal.vocalId;
            SongUserInfo songUserInfo = SongManager.Instance.GetSongUserInfo(sondId);
            seizeBtn.gameObject.SetActive(true);
            if (songUserInfo != null)
            {
                FightSongUpdate(songUserInfo.soundId);
            }
            else
            {
                Debug.LogError("斗歌加载歌曲有误!!");
            }
        }
        // Runs after the lock/song branch. That branch set isEnabled; this block sets visibility
        // and caption, and the two combine. An occupied slot the player already holds hides the
        // button.
        if (fsInfo != null)
        {
            if (fsUserInfo != null)
            {
                if (fsUserInfo.isOccupy)
                {
                    seizeBtn.gameObject.SetActive(false);
                }
                else
                {
                    seizeBtn.gameObject.SetActive(true);
                    seizeLabel.text = "抢占";
                }
            }
            else
            {
                seizeBtn.gameObject.SetActive(true);
                seizeLabel.text = "抢占";
            }
            seizeName.text = fsInfo.userNick;
            seizeScore.text = fsInfo.score.ToString();
        }
        else
        {
            // An unoccupied slot shows the local default seize score instead of an occupant's
            // score.
            seizeName.text = "无";
            seizeScore.text = fsInfoLocal.seizeScore.ToString();
            seizeLabel.text = "占领";
        }
        seizeOut.text = fsInfoLocal.goodsCountByTime.ToString();
        seizeOutGoods.spriteName = fsInfoLocal.goodsIcon;
        // Output period shown in minutes, e.g. a goodsNeedTime of 3600 displays as "/60分钟".
        seizeOutTime.text = "/" + fsInfoLocal.goodsNeedTime / 60 + "分钟";
        usInfo.ItemInit(_id);
    }

    /// <summary>
    /// Chooses between the pass/score view and the download prompt, depending on whether the song
    /// is downloaded. Seizing is enabled only when the song is present and the user has passed this
    /// slot.
    /// </summary>
    private void FightSongUpdate(int _id)
    {
        SongInfo songInfo = SongManager.Instance.GetSongInfo(_id);
        if (songInfo != null)
        {
            songId = songInfo.soundId;
            if (songInfo.isDownLoad)
            {
                scoreAndPrestigeInit.SetActive(true);
                gotoDownSong.SetActive(false);

                targetScore.text = fsInfoLocal.passScore.ToString();
                getPrestige.text = fsInfoLocal.getPrestige.ToString();

                // fsUserInfo is non-null here, because UpdateInit calls this only in its unlocked
                // branch.
                if (fsUserInfo.isPass)
                {
                    SeizeBtnEffects(myId);
                    seizeBtn.isEnabled = true;
                }
                else
                {
                    seizeBtn.isEnabled = false;
                }
            }
            else
            {
                scoreAndPrestigeInit.SetActive(false);
                gotoDownSong.SetActive(true);
                songNmae.text = songInfo.songName;
                seizeBtn.isEnabled = false;
            }
        }
        else
        {
            seizeBtn.isEnabled = false;
            Debug.LogError("没找到对应歌曲信息！！！！");
            return;
        }
    }

    /// <summary>
    /// Plays the unlock effect at most once per slot. It fires only when the stored flag for this
    /// slot is exactly 1. It then writes 2, so later opens skip it.
    /// </summary>
    private void SeizeBtnEffects(int _fsId)
    {
        string nameFileString = "FightPassEffect_" + _fsId;
        int numKey = PlayerPrefs.GetInt(nameFileString);
        if (numKey == 1)
        {
            eff = Instantiate(seizeBtnEffect);
            eff.transform.parent = btnEffectPos;
            eff.transform.localScale = seizeBtnEffect.transform.localScale;
            eff.transform.localPosition = Vector3.zero;
            StartCoroutine(SeizeBtnChange());
            PlayerPrefs.SetInt(nameFileString, 2);
            source.Play();
        }
    }

    /// <summary>
    /// Enables the seize button again after 1 s and removes the effect after 2 s in total. If the
    /// close button has already destroyed eff, the null check skips the Destroy.
    /// </summary>
    private IEnumerator SeizeBtnChange()
    {
        yield return new WaitForSeconds(1f);
        seizeBtn.isEnabled = true;
        yield return new WaitForSeconds(1f);
        if (eff != null)
        {
            Destroy(eff);
        }
    }

    /// <summary>
    /// Returns true with a chance set by payPoint2 against a roll in 0..99. For example, payPoint2
    /// 30 passes for 31 of the 100 values; 99 or more always passes.
    /// </summary>
    private bool IsShowJF()
    {
        int jfNum = ChannelManager.Instance.currentChannelInfo.payPoint2;
        int num = UnityEngine.Random.Range(0, 100);
        if (jfNum >= num)
        {
            return true;
        }
        return false;
    }
    #region ***********点击事件

    /// <summary>
    /// Resetting isFsPass and nowFSItemID stops FightSongModePopup.HideItemPopup from reopening
    /// this slot on the next load.
    /// </summary>
    private void OnFSItemCloseBtnClick()
    {
        gameObject.SetActive(false);
        FightSongManager.isFsPass = false;
        FightSongManager.nowFSItemID = -1;
        if (eff != null)
        {
            Destroy(eff);
            source.Stop();
        }
    }

    private void OnPassThroughBtnClick()
    {
        // On this path the action does not run now. The type is stored so JFPanelUI can later call
        // the matching delegate registered in OnEnable.
        if (ChannelManager.Instance.IsEnableBlackApk() && IsShowJF())
        {
            JFPanelUI.Instance.ShowJF();
            JFPanelUI.Instance.type = JFType.Pass;
        }
        else
        {
            SDKPassG();
            JFPanelUI.Instance.HideJF();
        }
    }

    private void OnSeizeBtnClick()
    {
        if (ChannelManager.Instance.IsEnableBlackApk() && IsShowJF())
        {
            JFPanelUI.Instance.ShowJF();
            JFPanelUI.Instance.type = JFType.Seize;
        }
        else
        {
            SDKSeize();
            JFPanelUI.Instance.HideJF();
        }
    }

    private void OnGotoDownBtnClick()
    {
        if (ChannelManager.Instance.IsEnableBlackApk() && IsShowJF())
        {
            JFPanelUI.Instance.ShowJF();
            JFPanelUI.Instance.type = JFType.Song;
        }
        else
        {
            SDKGotoD();
            JFPanelUI.Instance.HideJF();
        }
    }

    /// <summary>
    /// Starts the pass stage for this slot's song. isFSGoto is set only when StartGame reports
    /// success, so a failed start leaves the flag unchanged.
    /// </summary>
    private void SDKPassG()
    {
        SongManager.levelId = fsInfoLocal.vocalId;
        if (SongManager.Instance.StartGame(myId, fsInfoLocal.vocalId, myId, FormulaBase.StageMode.Pass))
        {
            FightSongManager.isFSGoto = true;
        }
    }
    /// <summary>
    /// Same as SDKPassG but starts the stage in Occupy mode, which is the seize attempt.
    /// </summary>
    private void SDKSeize()
    {
        SongManager.levelId = fsInfoLocal.vocalId;
        if (SongManager.Instance.StartGame(myId, fsInfoLocal.vocalId, myId, FormulaBase.StageMode.Occupy))
        {
            FightSongManager.isFSGoto = true;
        }
    }

    /// <summary>
    /// Songs are grouped in eights by integer division, e.g. songId 17 gives 17 / 8 + 1 = group 3.
    /// The popup closes so the download popup is in front.
    /// </summary>
    private void SDKGotoD()
    {
        int playGroupId = songId / 8 + 1;
        UIManagers.Instance.OpenUI_DownloadSoundPopup(playGroupId);
        gameObject.SetActive(false);
    }

    #endregion
}
