// Stand-in for NGUI's UIToggle (UI library not rebuilt): a checkbox or, with a group, a radio button; runs onChange when its value changes.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
    // The enabled toggles, searched for the other members of a group.
    static readonly List<UIToggle> s_active = new List<UIToggle>();

    // Toggles sharing a non-zero group are exclusive: checking one unchecks the others, and a click does not uncheck the checked one.
    public int group;
    // The value before anything sets it.
    public bool startsActive;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    // The toggle whose onChange is running.
    public static UIToggle current;

    bool mIsActive;
    bool mValueSet;

    public bool value
    {
        get { return mValueSet ? mIsActive : startsActive; }
        set
        {
            bool current = this.value;
            mIsActive = current;
            mValueSet = true;
            if (current == value)
            {
                return;
            }
            mIsActive = value;
            if (value && group != 0)
            {
                UIToggle[] others = s_active.ToArray();
                for (int i = 0; i < others.Length; i++)
                {
                    UIToggle t = others[i];
                    if (t != this && t != null && t.group == group && t.value)
                    {
                        t.value = false;
                    }
                }
            }
            UIToggle previous = UIToggle.current;
            UIToggle.current = this;
            EventDelegate.Execute(onChange);
            UIToggle.current = previous;
        }
    }

    void OnEnable()
    {
        if (!s_active.Contains(this))
        {
            s_active.Add(this);
        }
    }

    void OnDisable()
    {
        s_active.Remove(this);
    }

    void OnClick()
    {
        if (!enabled)
        {
            return;
        }
        if (group != 0 && value)
        {
            return;
        }
        value = !value;
    }
}
