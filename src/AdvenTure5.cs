/*
 * Drives the adventure-mode screen, switching between a main view and a level-prepare panel. Awake
 * finds the shared CommonPanel and the child prepare panel and wires the battle and quest buttons.
 * When a UIManage(Clone) object reports a fail, exit or clear state, Awake sets the state to
 * prepare and then calls RefreshPanel, which shows or hides the panel to match. The battle button
 * sets the same state directly and tells the MainMenuPanel to show its exit button. Start sets the
 * time scale back to 1.
 */
using UnityEngine;

public class AdvenTure5 : MonoBehaviour
{
	private CommonPanel m_commonPanel = null;
	
	private GameObject m_LevelPreparePanel = null;
	/// <summary>
	/// Public, so its inspector value is the starting state; Awake may change it to prepare.
	/// </summary>
	public AdventureState m_AdventureState; //冒险模式状态
	
	
	
	public AdventureState GetAdventureState {
		get { return m_AdventureState; }
		set { m_AdventureState = value; }
	}
	
	void Awake ()
	{
	
		
		m_commonPanel = GameObject.Find ("CommonPanel").GetComponent<CommonPanel> ();
		if (m_commonPanel == null) {
			Debug.Log ("fail load Commonpanel");
		}
		
		
		//战斗准备面板gameObject
		m_LevelPreparePanel = transform.FindChild ("LevelPreparePanel").gameObject;
		
		//战斗按钮BattleButton组件
		transform.FindChild ("anim_button/BattleButton").GetComponent<UIButton> ().onClick.Add (new EventDelegate (CLickBattleButton));
		
		//挑战按钮QuestButton组件
		transform.FindChild ("QuestButton").GetComponent<UIButton> ().onClick.Add (new EventDelegate (ClickQuestButton));
		
		// This check only runs when a UIManage clone exists; without one, the inspector state
		// stands.
		GameObject uiManage = GameObject.Find ("UIManage(Clone)");
		if (uiManage != null) {
			if (
                    uiManage.GetComponent<UIManage> ().GetUIState == UIState.UISTATE_FBFAIL
			        || uiManage.GetComponent<UIManage> ().GetUIState == UIState.UISTATE_FBEXIT
			    ) {
				m_AdventureState = AdventureState.ADVENTURE_PREPARE;
			}	
			// A clear result also opens the prepare panel, and logs a warning first.
			if (uiManage.GetComponent<UIManage> ().GetUIState == UIState.UISTATE_CLEAR) {
				Debug.LogWarning ("UIState.UISTATE_CLEAR");
				m_AdventureState = AdventureState.ADVENTURE_PREPARE;
			}
			
		}
		// Runs after the state checks above so the panel matches the final state.
		RefreshPanel ();
	}
	//点击播放语音
	public void ClickPlayAudio ()
	{
	}
	
	// Use this for initialization
	void OnEnable ()
	{
		
	}
	
	public void RefreshPanel ()
	{
		
		// Any other state leaves the panel as it is.
		switch (m_AdventureState) {
		case AdventureState.ADVENTURE_MAINMENU:
			ShowAdventureMain ();
			break;
		case AdventureState.ADVENTURE_PREPARE:
			ShowAdventurePrepare ();
			break;
		}
	}
	
	//显示冒险模式的主页面
	private void ShowAdventureMain ()
	{
		m_LevelPreparePanel.SetActive (false);
	}
    
    
    //显示冒险模式的挑战面板
	private void ShowAdventurePrepare ()
	{
		m_LevelPreparePanel.SetActive (true);
	}
    
    
    /// <summary>
    /// Stores the state as well as showing the panel, so a later RefreshPanel keeps the panel open.
    /// </summary>
    public void CLickBattleButton () {
        m_LevelPreparePanel.SetActive (true);
        m_AdventureState = AdventureState.ADVENTURE_PREPARE;
        GameObject.Find ("MainMenuPanel").GetComponent<MainMenuPanel> ().SetExitButtonShow (true);
    }
    
    
    //挑战按钮
    public void ClickQuestButton () {
        m_commonPanel.ShowText (string.Empty, null);
    }
    
    //背包
    public void ClickActivity () {
        GameObject obj = GameObject.Find ("CommonPanel").gameObject;
        obj.GetComponent<CommonPanel> ().ShowText ("Money=Time", null);
    }
	void Start () {
		// Sets the time scale back to 1 whenever this screen starts, whatever value it had before
		// (for example 0).
		Time.timeScale = 1f;
	}

	
	// Update is called once per frame
	void Update () {
		
	}
}
