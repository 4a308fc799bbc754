/*
 * Hides m_panel while this component is enabled and shows it again once disabled.
 */
using UnityEngine;

public class MusciGoalsPanel : MonoBehaviour {

    public GameObject m_panel;
	void Start () {
	
	}
	
	void OnEnable () {
        m_panel.SetActive(false);
	
	}
    void OnDisable()
    {
        m_panel.SetActive(true);
    }
	void Update () {
	
	}
}
