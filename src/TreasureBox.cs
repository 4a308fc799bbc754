/*
 * Caches the scene's CommonPanel object on Awake and, when clicked, asks its CommonPanel component
 * to show text.
 */
using UnityEngine;

public class TreasureBox : MonoBehaviour {
    private GameObject CommonPanel;
    private void Awake()
    {
        CommonPanel = GameObject.Find("CommonPanel").gameObject;

    }

    void Start () {
	
	}
	
	void Update () {
	
	}

    public void ClickSelf()
    {
        CommonPanel.GetComponent<CommonPanel>().ShowText(string.Empty, null);
    }
}
