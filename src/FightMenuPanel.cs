using System.Collections.Generic;
using DYUnityLib;
using FormulaBase;
using GameLogic;
using UnityEngine;

/// <summary>
/// The battle's menu bar: the score, combo, last result and hit points while playing, the ready-go
/// start (StartUI's start layer), pausing, restarting, the permanent buff icons and the fever gauge.
/// </summary>
public class FightMenuPanel : UIBaseMono
{
    public static FightMenuPanel Instance { get; private set; }

    /// <summary>
    /// True from the panel's start until the game starts.
    /// </summary>
    public static bool IsInReadyGoIng;

    /// <summary>
    /// True when the panel comes back after a revive.
    /// </summary>
    public static bool IsComeFornRevival;

    private static readonly string[] RESULT_NAMES = { "", "Miss", "Cool", "Great", "Perfect" };

    public AudioSource ReadyAudioSource;

    public GameObject m_ReGoAni;

    /// <summary>
    /// The count under m_ReGoAni after a revive; the game goes on when it ends.
    /// </summary>
    public DownCounterController reviveCounter;

    public GameObject readyGoAnm;

    public List<GameObject> ForeverBuffObjList = new List<GameObject>();

    public ParticleSystem ferverEffect;

    public GameObject m_UI_FerverPlayerLife;

    public UILabel scoreLabel;

    public UILabel comboLabel;

    public UILabel resultLabel;

    public UILabel additionLabel;

    public UILabel stageNameLabel;

    public UISlider hpBar;

    /// <summary>
    /// The start layer: its "StartLayer2" state shows the stage, and leaving it starts the game
    /// (StartLayerController).
    /// </summary>
    public GameObject startLayer;

    /// <summary>
    /// The stage-clear banner, shown when the music ends (the result panel hides it).
    /// </summary>
    public GameObject endPanel;

    void Awake()
    {
        Instance = this;
    }

    void OnEnable()
    {
        if (IsComeFornRevival && reviveCounter != null)
        {
            m_ReGoAni.SetActive(true);
            reviveCounter.ActiveDownCounter(null, OnReviveCountEnd);
        }
    }

    /// <summary>
    /// The count after a revive is over (or the scene goes): the music and the girl go on.
    /// </summary>
    void OnReviveCountEnd()
    {
        RegoFinish();
        if (m_ReGoAni != null)
        {
            m_ReGoAni.SetActive(false);
        }
        if (ReviveUI.Instance != null)
        {
            ReviveUI.Instance.Revive();
        }
    }

    void Start()
    {
        StageBattleComponent.Instance.endPanelObj = endPanel;
        refleashHP();
        UpdateAddition();
        IsInReadyGoIng = true;
        if (stageNameLabel != null)
        {
            stageNameLabel.text = StageBattleComponent.Instance.GetStageName();
        }
        if (startLayer != null)
        {
            startLayer.SetActive(true);
            Animator animator = startLayer.GetComponent<Animator>();
            animator.Rebind();
            animator.Play("StartLayer2");
        }
        if (OffersBuffShop())
        {
            // The buff shop pauses the start until its Ready (or Close) button.
            UIManagers.Instance.OpenUI(UIType.payPanel);
        }
    }

    /// <summary>
    /// The buff shop opens before the start for a player who holds a permanent buff (101001 score,
    /// 101002 hit points, 101003 gold) or has diamonds to buy one.
    /// </summary>
    static bool OffersBuffShop()
    {
        if (LoginManager.Instance == null || LoginManager.Instance.userInfo == null)
        {
            return false;
        }
        if (LoginManager.Instance.userInfo.diamond > 0)
        {
            return true;
        }
        if (BackpackInfoMangager.Instance == null)
        {
            return false;
        }
        for (int id = 101001; id <= 101003; id++)
        {
            BackpackInfo info = BackpackInfoMangager.Instance.GetBackpackInfo(id);
            if (info != null && info.count > 0)
            {
                return true;
            }
        }
        return false;
    }

    void Update()
    {
        if (IsInReadyGoIng && GameGlobal.gGameMusic.IsRunning())
        {
            IsInReadyGoIng = false;
        }
        if (scoreLabel != null)
        {
            scoreLabel.text = GameKernel.Instance.GetWholeScore().ToString();
        }
        if (comboLabel != null)
        {
            comboLabel.text = GameGlobal.gGameTouchPlay.GetCombo().ToString();
        }
    }

    public override void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    protected override UIType GetUIType()
    {
        return UIType.FightMenuPanel;
    }

    public void ShowPlayResult(uint result)
    {
        if (resultLabel != null && result < RESULT_NAMES.Length)
        {
            resultLabel.text = RESULT_NAMES[result];
        }
    }

    public void ClickPauseButton()
    {
        Time.timeScale = 0f;
        AudioManager.Instance.PauseBackGroundMusic();
        FixUpdateTimer.PauseTimer();
        UIManagers.Instance.OpenUI(UIType.PausePanel);
    }

    /// <summary>
    /// Plays the stage again from the start, for the stamina it costs.
    /// </summary>
    public void ReStart()
    {
        if (!LoginManager.Instance.OnUpdateUserInfo(UserInfoType.physical, -GameGlobal.GamePhysicalCount))
        {
            PopupInfo.Instance.PopupInfoShow(1, "1", string.Empty, string.Empty);
            return;
        }
        StageBattleComponent.Instance.ReEnter();
    }

    public void ShowFightUI()
    {
        gameObject.SetActive(true);
    }

    public void RegoFinish()
    {
        IsInReadyGoIng = false;
        IsComeFornRevival = false;
    }

    public void SetHp(float rate)
    {
        if (hpBar != null)
        {
            hpBar.value = rate;
        }
    }

    public void refleashHP()
    {
        BattleRoleAttributeComponent role = BattleRoleAttributeComponent.Instance;
        SetHp(role.GetMaxHp() <= 0f ? 0f : role.GetHp() / role.GetMaxHp());
    }

    public void UpdateAddition()
    {
        if (additionLabel != null)
        {
            float addition = StageBattleComponent.Instance.coinAddition + StageBattleComponent.Instance.propAddition;
            additionLabel.text = "+" + Mathf.RoundToInt(addition * 100f) + "%";
        }
    }

    /// <summary>
    /// Takes the presses away (a teaching step waits for its button).
    /// </summary>
    public void ForceCannotPress()
    {
        TouchControlCenter.Instance.UnFocusOnTouch();
    }
}
