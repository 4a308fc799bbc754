// Stand-in for NGUI's UIToggledObjects (UI library not rebuilt): shows and hides objects as the toggle on its object changes.
using System.Collections.Generic;
using UnityEngine;

public class UIToggledObjects : MonoBehaviour
{
    // Shown while the toggle is checked, hidden while it is not.
    public List<GameObject> activate = new List<GameObject>();
    // Hidden while the toggle is checked, shown while it is not.
    public List<GameObject> deactivate = new List<GameObject>();

    void Awake()
    {
        UIToggle toggle = GetComponent<UIToggle>();
        if (toggle != null)
        {
            EventDelegate.Add(toggle.onChange, Toggle);
        }
    }

    public void Toggle()
    {
        if (!enabled || UIToggle.current == null)
        {
            return;
        }
        bool value = UIToggle.current.value;
        for (int i = 0; i < activate.Count; i++)
        {
            if (activate[i] != null)
            {
                activate[i].SetActive(value);
            }
        }
        for (int i = 0; i < deactivate.Count; i++)
        {
            if (deactivate[i] != null)
            {
                deactivate[i].SetActive(!value);
            }
        }
    }
}
