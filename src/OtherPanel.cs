/*
 * Every public handler here makes the same ShowOkBox call on the assigned CommonPanel with
 * identical arguments, so all seven actions produce the same box.
 */
using UnityEngine;
using LitJson;

public class OtherPanel : MonoBehaviour {

	// Use this for initialization

	public CommonPanel m_CommonPanel;
	/// <summary>
	/// m_CommonPanel must be set in the Inspector before any handler runs.
	/// </summary>
	public void ClickNotice(){
		m_CommonPanel.ShowOkBox(string.Empty,null);
	}

	public void ClickTitle(){
		m_CommonPanel.ShowOkBox(string.Empty,null);
	}

	public void ClickCartoon(){
		m_CommonPanel.ShowOkBox(string.Empty,null);
	}

	public void ClickSpeak(){
		m_CommonPanel.ShowOkBox(string.Empty,null);
	}

	public void ClickSetting(){
		m_CommonPanel.ShowOkBox(string.Empty,null);
	}

	public void ClickFace(){
		m_CommonPanel.ShowOkBox(string.Empty,null);
	}

	public void Getdiamond(){
		m_CommonPanel.ShowOkBox(string.Empty,null);
	}

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
