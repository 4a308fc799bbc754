/*
 * Shows the result screen after a failed occupy or pass attempt. It displays the song id, its area
 * label, a target score picked by stage mode, and the whole score counted up through
 * OperationTools. Awake registers the singleton and hides the object, so it stays hidden until
 * ShowOccupyPanel, reached through UIShow, activates it. One button re-enters the stage after a
 * physical charge and the other leaves for the main scene; both re-initialise GameKernel.
 */
using UnityEngine;

/// <summary>
/// 占领失败界面
/// </summary>
public class OccupyFailPanel : UIBaseMono 
{
    public static OccupyFailPanel Instance { get; private set; }

    public UILabel scoreLabel;
    /// <summary>
    /// 目标分数
    /// </summary>
    public UILabel targetScoreLabel;

    public UILabel danceId1;
    public UILabel danceId2;

    public UIButton backBtn;
    public UIButton continueBtn;

    void Awake()
    {
        Instance = this;
        gameObject.SetActive(false);
    }

    // Use this for initialization
    void Start()
    {
        // Start runs only on the first activation, so the button handlers are added when the panel
        // is first shown.
        EventDelegate.Add(backBtn.onClick, OnBackBtnClick);
        EventDelegate.Add(continueBtn.onClick, OnContinueBtnClick);
    }
    void OnContinueBtnClick()
    {
        // The negated physical cost is passed; only a true result re-enters the stage, otherwise
        // the popup is shown instead.
        if (LoginManager.Instance.OnUpdateUserInfo(UserInfoType.physical, -GameLogic.GameGlobal.GamePhysicalCount, null))
        {
            FormulaBase.StageBattleComponent.Instance.ReEnter();
        }
        else
        {
            PopupInfo.Instance.PopupInfoShow(1, "1", string.Empty, string.Empty);
        }
        GameKernel.Instance.InitGameKernel();
    }
    void OnBackBtnClick()
    {
        GameKernel.Instance.InitGameKernel();
        FormulaBase.StageBattleComponent.Instance.Exit("MainUIScene");
    }

    // Update is called once per frame
    public void Update() 
	{
		// Ticks the shared OperationTools every frame while this panel is active, which is when
		// the score queued in SetScore is on screen.
		OperationTools.g_Instan.UpdateTools();
	}
    public void OnDestroy()
    {
        Instance = null;
    }

    public override void UIShow()
    {
        base.UIShow();
        ShowOccupyPanel();
    }
    public void ShowOccupyPanel()
    {
        gameObject.SetActive(true);
        ///显示歌曲id
        int id = FormulaBase.StageBattleComponent.Instance.currentFightId;
        ///显示占领目标分数
        int score = 0;
        // Occupy mode prefers the server fight-song score and falls back to the local passScore;
        // Pass mode uses passScore only; any other mode or a missing record leaves 0. Example:
        // Occupy with no server record and a passScore of 5000 shows 5000.
        if (FormulaBase.StageBattleComponent.Instance.stageMode == FormulaBase.StageMode.Occupy)
        {
            FightSongInfo info = FightSongManager.Instance.GetFightSong(id);

            if(info != null)
                score = info.score;
            else
            {
                Debug.Log("当前没有挑战歌曲信息，尚未被占领>>id:" + id);
                var infoLocal = FightSongManager.Instance.GetFightSongLocal(id);

                if (infoLocal != null)
                    score = infoLocal.passScore;
            }
        }
        else if (FormulaBase.StageBattleComponent.Instance.stageMode == FormulaBase.StageMode.Pass)
        {
            FightSongInfoLocal infoLocal = FightSongManager.Instance.GetFightSongLocal(id);

            if (infoLocal != null)
                score = infoLocal.passScore;
            else
                Debug.Log("当前没有通过歌曲本地配置信息>>id:" + id);
        }

        targetScoreLabel.text = score.ToString();
        int rit = GameKernel.Instance.GetWholeScore();
        SetScore(rit);
        danceId1.text = id.ToString();
        danceId2.text = id.ToString()+"号区域";
    }
    private void SetScore(int value)
    {
        OperationTools.g_Instan.ClearList();
        OperationTools.g_Instan.AddNumber(value.ToString(), null, ref scoreLabel, true, null);
        OperationTools.g_Instan.SetBeginTime();
    }
    protected override UIType GetUIType()
    {
        return UIType.OccupyFailPanel;
    }
  
}
