/*
 * Waits a short unscaled time after start, then finds or creates a UIManager, initializes its UIs
 * and shows the role. The isDone flag makes this happen only once.
 */
using UnityEngine;
using System;

public class UIInfo : MonoBehaviour {

    private UIManager uiManager;
    bool isDone = false;
    float timer = 0.005f;
    void Awake()
    {
    }

    void Update()
    {
        if(isDone)
        {
            return;
        }
        // Unscaled time is used so the delay still passes when Time.timeScale is 0.
        timer -= Time.unscaledDeltaTime;

        if(timer < 0)
        {
            UnityEngine.Object o = FindObjectOfType(typeof(UIManager));
            if (o != null)
            {
                uiManager = o as UIManager;
            }
            if (uiManager == null)
            {
                GameObject uiManagerLink = new GameObject("_UIManager");
                uiManager = uiManagerLink.AddComponent<UIManager>();
            }
            uiManager.InitializeUIs();
            uiManager.SetRoleVisible(true);
            isDone = true;
        }
    }


}
