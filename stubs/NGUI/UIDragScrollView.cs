// Stand-in for NGUI's UIDragScrollView (UI library not rebuilt): passes the press and drag messages of an item on to its scroll view.
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
    // The scroll view to drag; the one above this object when not set.
    public UIScrollView scrollView;

    void Start()
    {
        if (scrollView == null)
        {
            scrollView = GetComponentInParent<UIScrollView>();
        }
    }

    void OnPress(bool pressed)
    {
        if (scrollView != null && enabled && NGUITools.GetActive(gameObject))
        {
            scrollView.Press(pressed);
        }
    }

    void OnDrag(Vector2 delta)
    {
        if (scrollView != null && NGUITools.GetActive(this))
        {
            scrollView.Drag();
        }
    }
}
