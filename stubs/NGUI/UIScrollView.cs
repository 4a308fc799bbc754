// Stand-in for NGUI's UIScrollView (UI library not rebuilt): nothing moves; press, drag and release raise the drag events.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    public delegate void OnDragNotification();

    public UIProgressBar horizontalScrollBar;
    public UIProgressBar verticalScrollBar;

    public OnDragNotification onDragFinished;
    public OnDragNotification onStoppedMoving;

    bool mPressed;
    bool mDragged;
    bool mStopPending;

    // A press (true) or release (false) on the view or one of its items. A release after a drag
    // raises onDragFinished at once and onStoppedMoving in the next frame.
    public void Press(bool pressed)
    {
        if (pressed)
        {
            mPressed = true;
            mDragged = false;
            return;
        }
        if (!mPressed)
        {
            return;
        }
        mPressed = false;
        if (mDragged)
        {
            mDragged = false;
            mStopPending = true;
            if (onDragFinished != null)
            {
                onDragFinished();
            }
        }
    }

    // A drag step while pressed; the content does not move.
    public void Drag()
    {
        if (mPressed)
        {
            mDragged = true;
        }
    }

    void Update()
    {
        if (mStopPending)
        {
            mStopPending = false;
            if (onStoppedMoving != null)
            {
                onStoppedMoving();
            }
        }
    }
}
