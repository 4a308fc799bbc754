// Stand-in for NGUI's UIScrollBar (UI library not rebuilt): a slider whose thumb size shows the visible share of a scroll view.
using UnityEngine;

public class UIScrollBar : UISlider
{
    [SerializeField]
    float mSize = 1f;

    public float barSize
    {
        get { return mSize; }
        set { mSize = Mathf.Clamp01(value); }
    }
}
