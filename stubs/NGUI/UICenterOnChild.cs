// Stand-in for NGUI's UICenterOnChild (UI library not rebuilt): centring on a child is immediate; it records the child and calls back.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
    public delegate void OnCenterCallback(GameObject centeredObject);

    public OnCenterCallback onCenter;
    public SpringPanel.OnFinished onFinished;

    GameObject mCenteredObject;

    public GameObject centeredObject
    {
        get { return mCenteredObject; }
    }

    // Makes the target the centred child, then calls onCenter with it and onFinished (the move itself takes no time here).
    public void CenterOn(Transform target)
    {
        if (target == null)
        {
            return;
        }
        mCenteredObject = target.gameObject;
        if (onCenter != null)
        {
            onCenter(mCenteredObject);
        }
        if (onFinished != null)
        {
            onFinished();
        }
    }
}
