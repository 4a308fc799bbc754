using UnityEngine;

public class failPanel : MonoBehaviour {
	public UILabel m_MusicName;
	public BoxCollider m_FailContunueButton;
	private GameObject uimanage;
    public TweenAlpha m_AlphaShowBlack;
    public TweenAlpha m_AlphaShowwhite;
    private bool clickfinish;
    public UILabel m_Score;
    public UILabel m_Perfect;
    public UILabel m_AllCombo;
    public UILabel m_Stealth;
    public UILabel m_Clear;
	public GameObject Sound1;
	public GameObject Sound2;
	public void SetMusicName()
    {
		m_MusicName.text = FormulaBase.StageBattleComponent.Instance.GetStageName();
	}
	public void EndFinish()
    {
		if (uimanage == null) {
			uimanage = GameObject.Find("UIManage(Clone)");
		}
		if (uimanage != null) {
			uimanage.GetComponent<UIManage>().SetUIState(UIState.UISTATE_FBFAIL);
		}
		FormulaBase.StageBattleComponent.Instance.Exit ("MainUIScene");
	}
    // Use this for initialization
    private void OnEnable()
    {
        clickfinish = false;
        m_AlphaShowwhite.ResetToBeginning();
        m_AlphaShowwhite.Play();
        m_FailContunueButton.enabled = false;
    }
    public void ExitFailEnable()
    {
        m_FailContunueButton.enabled = true;
    }
    public void ClickContinueButton()
    {
        if (!clickfinish) {
            m_AlphaShowBlack.ResetToBeginning();
            m_AlphaShowBlack.Play();
            clickfinish = true;
        }
		GameObject uimanage = GameObject.Find("UIManage(Clone)");
        if (uimanage != null)
        {
            uimanage.GetComponent<UIManage>().SetUIState(UIState.UISTATE_CLEAR);
        }
    }
    public void FInishToBlack()
    {
        Animator am = transform.GetComponent<Animator>();
        am.SetBool("Stand", false);
    }
    public void ClickReLive()
    {
        Debug.Log("========================== isclick ClickContinueButton");
        ReviveUI.Instance.Revive();
        gameObject.SetActive(false);
    }
	// Use this for initialization
	void Start () {
		SetMusicName ();
	}
	
	// Update is called once per frame
	void Update () {
	}
	public void SetScore(int _vaule)
    {
        OperationTools.g_Instan.ClearList();
        OperationTools.g_Instan.AddNumber(_vaule.ToString(),null,ref m_Score,true,PlayFinishScoreSound);
        OperationTools.g_Instan.SetBeginTime();
        
    }
    public void PlayScoreSound()
    {
    }
    public void PlayFinishScoreSound()
    {
    }
	public void SetPerfect(int _vaule,float _Pro)
    {
		m_Perfect.text = _vaule.ToString ();
	}
	public void SetAllCombo(int _vaule,float _Pro)
    {
		m_AllCombo.text = _vaule.ToString ();
	}
	public void SetStealth(int _vaule,float _Pro)
    {
		m_Stealth.text = _vaule.ToString ();
	}
	public void SetClear(int _vaule,float _Pro)
    {
		m_Clear.text = _vaule.ToString ();
	}
}
