/*
 * Forwards press and drag events from this object to the scroll view, so dragging an item scrolls
 * the list.
 */
using UnityEngine;

public class FightSongOnDrag : MonoBehaviour
{
    public UIScrollView scrollView;

    float[] pageArray = new float[] { 0f, 0.333333f, 0.666666f, 1f };
    float targetHorizontalPosition;
    bool isDraging;

    void OnPress(bool pressed)
    {
        if (scrollView && enabled && NGUITools.GetActive(gameObject))
            scrollView.Press(pressed);
    }

    void OnDrag(Vector2 delta)
    {
        if (scrollView && NGUITools.GetActive(this))
            scrollView.Drag();
    }
}
