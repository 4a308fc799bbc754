// Stand-in for NGUI's UIButton (UI library not rebuilt): runs its onClick list when clicked while enabled.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();
    // The object whose sprite shows the button's state; this object when not set.
    public GameObject tweenTarget;

    [SerializeField]
    bool mIsEnabled = true;
    [SerializeField]
    string mNormalSprite;

    // Whether the button takes clicks (NGUI turns its collider on and off); false too while the component is disabled.
    public bool isEnabled
    {
        get { return enabled && mIsEnabled; }
        set { mIsEnabled = value; }
    }

    // The sprite shown in the normal state; setting it shows it at once.
    public string normalSprite
    {
        get { return mNormalSprite; }
        set
        {
            mNormalSprite = value;
            GameObject go = tweenTarget != null ? tweenTarget : gameObject;
            UISprite sprite = go.GetComponent<UISprite>();
            if (sprite != null)
            {
                sprite.spriteName = value;
            }
        }
    }

    // The click message, as the UI camera sends it.
    void OnClick()
    {
        if (isEnabled)
        {
            EventDelegate.Execute(onClick);
        }
    }
}
