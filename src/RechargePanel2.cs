/*
 * An end-of-stage settlement screen that shows the song name, animates score and statistic values
 * into labels through the shared OperationTools, and leads back to the main scene. OnEnable resets
 * the continue guard, plays the white fade and sets the Animator's Stand flag. Start hides the
 * stage's end panel, counts up the whole score and re-initialises GameKernel. A continue click
 * plays the black fade once. FinishToBlack or FinishAni then closes the screen, exits to
 * MainUIScene and sets the UI manager to the clear state.
 */
using UnityEngine;
//账单统计层
public class RechargePanel2 : MonoBehaviour
{
    
    
    private struct NumberAni
    {
        public string NowVaule;
        public string DesVaule;
        public UILabel Label;
        public int Desbits;
    }
    OperationTools.NumberAni[] m_numberArr = new OperationTools.NumberAni[7];
    /// <summary>
    /// Advances the digit at index by one, wrapping '9' (58 after the increment) back to '0' (48).
    /// With _Random it instead picks a random digit, since Random.Range excludes 58. Example: "129"
    /// with index 2 gives "120".
    /// </summary>
    static string ReplaceChar(string str, int index, bool _Random = false)
    {
        char[] cs = str.ToCharArray();
        int c = str[index];
        c++;
        if (_Random)
        {
            c = UnityEngine.Random.Range(48, 48 + 10);
        }
        else if (c >= 58)
        {
            c = 48;
        }

        cs[index] = (char)c;
        return new string(cs);
    }
    void test52()
    {
        
    }
    /// <summary>
    /// When test is set, every setter writes its value straight into the label, and the setters
    /// that take progress also set their sprite fill, instead of animating.
    /// </summary>
    private bool test = false;
    public UILabel m_Score;
    public UILabel m_Perfect;
    public UILabel m_AllCombo;
    public UILabel m_Stealth;
    public UILabel m_Clear;
    public UILabel m_Exp;
    public UILabel m_Money;
    public UISprite m_Rank;
    NumberAni ScoreAni;
    NumberAni PerfectAni;
    UISprite PerfectProgress;
    NumberAni AllComboAni;
    UISprite AllComboAniProgress;
    NumberAni StealthAni;
    UISprite StealthAniAniProgress;
    NumberAni ClearAni;
    UISprite ClearAniProgress;
    NumberAni ExpAni;
    NumberAni MoneyAni;
    NumberAni RankAni;

    public UILabel m_SongName;

    public BoxCollider m_ContinueBox;
    public TweenAlpha m_AlphaShowBlack;
    public TweenAlpha m_AlphaShowwhite;

    bool PlayNumberAnimation = false;
    float m_AniBeginTime;
    float m_AniEndTime;

    public GameObject Sound1;
    public GameObject Sound2;
    bool once = false;
    bool clickFinish = false;
    private void OnEnable()
    {


        // Resetting the flag here lets OnClickContinue respond once for each showing of the
        // screen.
        clickFinish = false;

        m_AlphaShowwhite.ResetToBeginning();
        m_AlphaShowwhite.Play();

        m_SongName.text = FormulaBase.StageBattleComponent.Instance.GetStageName();
        GetComponent<Animator>().SetBool("Stand", true);
    }
    void RandomNumber()
    {
    }
    void Start()
    {

        FormulaBase.StageBattleComponent.Instance.OnStartGainEndPanel();

        FormulaBase.StageBattleComponent.Instance.endPanelObj.SetActive(false);

        // Setting once lets the following SetScore count the final score up.
        once = true;
        // The whole score is read before InitGameKernel runs, so the value shown is the finished
        // game's score.
        SetScore(GameKernel.Instance.GetWholeScore());
        GameKernel.Instance.InitGameKernel();
    }
   
    public void PlayScoreSound()
    {
    }
    public void PlayFinishScoreSound()
    {
    }
    public void SetScore(int _vaule)
    {
        if (test)
        {
            m_Score.text = _vaule.ToString();
            return;
        }
        // While once is false, the first call only sets the flag and drops its value; Start sets
        // once beforehand so that its own call animates.
        if (!once)
        {
            once = true;
            return;
        }

        // Clearing the shared list and restarting its begin time makes the score the first queued
        // number; the other setters append to the list without clearing it.
        OperationTools.g_Instan.ClearList();
        OperationTools.g_Instan.AddNumber(_vaule.ToString(), null, ref m_Score,true,PlayFinishScoreSound);
        OperationTools.g_Instan.SetBeginTime();

    }
    public void SetPerfect(int _vaule, float _Pro)
    {
        if (test)
        {
            m_Perfect.text = _vaule.ToString();
            PerfectProgress.fillAmount = _Pro;
            return;
        }

        OperationTools.g_Instan.AddNumber(_vaule.ToString(), null, ref m_Perfect, true, null);
    }
    public void SetAllCombo(int _vaule, float _Pro)
    {
        if (test)
        {
            m_AllCombo.text = _vaule.ToString();
            AllComboAniProgress.fillAmount = _Pro;
            return;
        }

        OperationTools.g_Instan.AddNumber(_vaule.ToString(), null, ref m_AllCombo, true, null);
    }
    public void SetStealth(int _vaule, float _Pro)
    {
        if (test)
        {
            m_Stealth.text = _vaule.ToString();
            StealthAniAniProgress.fillAmount = _Pro;
            return;
        }

        OperationTools.g_Instan.AddNumber(_vaule.ToString(), null, ref m_Stealth, true, null);

        
    }
    public void SetClear(int _vaule, float _Pro)
    {
        if (test)
        {
            m_Clear.text = _vaule.ToString();
            ClearAniProgress.fillAmount = _Pro;
            return;
        }

        OperationTools.g_Instan.AddNumber(_vaule.ToString(), null, ref m_Clear, true, null);


    }
    public void SetExp(int _vaule)
    {
        if (test)
        {
            m_Exp.text = _vaule.ToString();
            return;
        }

        OperationTools.g_Instan.AddNumber(_vaule.ToString(), null, ref m_Exp, true, null);


    }
    public void SetMoney(int _vaule)
    {
        if (test)
        {
            m_Money.text = _vaule.ToString();
            return;
        }

        OperationTools.g_Instan.AddNumber(_vaule.ToString(), null, ref m_Money, true, null);


    }
    public void SetRank(string _rank)
    {
        // The rank string is used directly as the sprite name.
        m_Rank.spriteName = _rank;
    }
    public void ClickContinueEnable()
    {
        m_ContinueBox.enabled = true;
    }
    public void OnClickContinue()
    {
        // clickFinish stops repeated clicks from restarting the fade and the Animator transition.
        if(!clickFinish)
        {
            GetComponent<Animator>().SetBool("Stand", false);
            m_AlphaShowBlack.ResetToBeginning();
            m_AlphaShowBlack.Play();

            clickFinish = true;
        }
    }
    public void FinishToBlack()
    {
        // Sets the clear UI state here, and FinishAni sets it again after exiting the stage.
        GameObject uiManage = GameObject.Find("UIManage(Clone)");
        if (uiManage != null)
        {
            UIManage manage = uiManage.GetComponent<UIManage>();
            manage.SetUIState(UIState.UISTATE_CLEAR);
        }

        FinishAni();
    }
    public void FinishAni()
    {
        // Hides this screen and the stage's end panel before exiting to MainUIScene; the UI state
        // change is skipped if no UIManage clone exists.
        gameObject.SetActive(false);
        FormulaBase.StageBattleComponent.Instance.endPanelObj.SetActive(false);
        FormulaBase.StageBattleComponent.Instance.Exit("MainUIScene");
        GameObject uiManage = GameObject.Find("UIManage(Clone)");
        if (uiManage != null)
        {

            UIManage manage = uiManage.GetComponent<UIManage>();
            manage.SetUIState(UIState.UISTATE_CLEAR);
        }

    }
    void PlayAnimation()
    {

    }
    void Update()
    {
    }
}
