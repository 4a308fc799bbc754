// Stand-in for NGUI's UITextList (UI library not rebuilt): a scrolling log of paragraphs, shown on its label.
using System.Collections.Generic;
using UnityEngine;

public class UITextList : MonoBehaviour
{
    public UILabel textLabel;
    public UIProgressBar scrollBar;
    // The oldest paragraphs are dropped past this count.
    public int paragraphHistory = 100;

    readonly List<string> mParagraphs = new List<string>();
    float mScroll;

    // 0 shows the top, 1 the bottom.
    public float scrollValue
    {
        get { return mScroll; }
        set
        {
            mScroll = Mathf.Clamp01(value);
            if (scrollBar != null)
            {
                scrollBar.value = mScroll;
            }
        }
    }

    public void Add(string text)
    {
        mParagraphs.Add(text ?? "");
        while (paragraphHistory > 0 && mParagraphs.Count > paragraphHistory)
        {
            mParagraphs.RemoveAt(0);
        }
        UpdateLabel();
    }

    public void Clear()
    {
        mParagraphs.Clear();
        UpdateLabel();
    }

    void UpdateLabel()
    {
        if (textLabel == null)
        {
            textLabel = GetComponent<UILabel>();
        }
        if (textLabel != null)
        {
            textLabel.text = string.Join("\n", mParagraphs.ToArray());
        }
    }
}
