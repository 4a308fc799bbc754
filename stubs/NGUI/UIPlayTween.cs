// Stand-in for NGUI's UIPlayTween (UI library not rebuilt): plays the tweens of one group on a target object.
using UnityEngine;

public class UIPlayTween : MonoBehaviour
{
    // The object whose tweens play; this object when not set.
    public GameObject tweenTarget;
    // Only tweens with this tweenGroup play.
    public int tweenGroup;
    // Also the tweens of the target's children (inactive ones included).
    public bool includeChildren;

    // Plays the group's tweens forward or in reverse, activating the target if it is inactive.
    public void Play(bool forward)
    {
        GameObject go = tweenTarget != null ? tweenTarget : gameObject;
        if (!go.activeSelf)
        {
            go.SetActive(true);
        }
        UITweener[] tweens = includeChildren ? go.GetComponentsInChildren<UITweener>(true) : go.GetComponents<UITweener>();
        for (int i = 0; i < tweens.Length; i++)
        {
            if (tweens[i].tweenGroup == tweenGroup)
            {
                tweens[i].Play(forward);
            }
        }
    }
}
