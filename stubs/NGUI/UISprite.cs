// Stand-in for NGUI's UISprite (UI library not rebuilt): keeps the name of the atlas sprite it shows and its fill.
using UnityEngine;

public class UISprite : UIWidget
{
    public string spriteName;

    [SerializeField]
    float mFillAmount = 1f;

    public float fillAmount
    {
        get { return mFillAmount; }
        set { mFillAmount = Mathf.Clamp01(value); }
    }
}
