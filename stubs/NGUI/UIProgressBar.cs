// Stand-in for NGUI's UIProgressBar (UI library not rebuilt): keeps a value between 0 and 1.
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
    [SerializeField]
    protected float mValue = 1f;

    public float value
    {
        get { return mValue; }
        set { mValue = Mathf.Clamp01(value); }
    }
}
