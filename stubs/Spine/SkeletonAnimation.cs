// Stand-in for the Spine runtime's SkeletonAnimation (no skeleton is drawn): an AnimationState driven by the frame loop, with animation lengths from a table.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class SkeletonAnimation : Spine.Unity.SkeletonRenderer
{
    /// <summary>Speed of every track of this skeleton; 1 is normal speed.</summary>
    public float timeScale = 1f;

    /// <summary>Whether the starting animation (AnimationName) loops.</summary>
    public bool loop;

    /// <summary>Length in seconds of an animation that animationDurations does not list.</summary>
    public float defaultDuration = 1f;

    /// <summary>Animation lengths, one "name=seconds" entry each (e.g. "comein=0.5"); a view sets them.</summary>
    public string[] animationDurations = new string[0];

    [SerializeField]
    private string _animationName;

    private readonly Dictionary<string, float> setDurations = new Dictionary<string, float>();

    private readonly Spine.AnimationState animationState;

    public SkeletonAnimation()
    {
        animationState = new Spine.AnimationState(GetDuration);
    }

    /// <summary>Never null; the same object for the life of the component.</summary>
    public Spine.AnimationState state
    {
        get { return animationState; }
    }

    /// <summary>The animation on track 0; setting it plays that animation there with the loop flag.</summary>
    public string AnimationName
    {
        get
        {
            Spine.TrackEntry entry = animationState.GetCurrent(0);
            return entry == null ? null : entry.AnimationName;
        }
        set
        {
            _animationName = value;
            if (string.IsNullOrEmpty(value))
            {
                animationState.ClearTrack(0);
                return;
            }
            animationState.SetAnimation(0, value, loop);
        }
    }

    public float GetDuration(string animationName)
    {
        float seconds;
        if (animationName != null && setDurations.TryGetValue(animationName, out seconds))
        {
            return seconds;
        }

        if (animationDurations != null && animationName != null)
        {
            for (int i = 0; i < animationDurations.Length; i++)
            {
                string item = animationDurations[i];
                if (item == null)
                {
                    continue;
                }
                int split = item.LastIndexOf('=');
                if (split <= 0 || item.Substring(0, split) != animationName)
                {
                    continue;
                }
                if (float.TryParse(item.Substring(split + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                {
                    return seconds;
                }
            }
        }

        return defaultDuration;
    }

    /// <summary>
    /// Back to the starting pose: every track is dropped without callbacks, then the starting
    /// animation (if any) plays again. Handlers added to state stay attached.
    /// </summary>
    public void Reset()
    {
        animationState.ClearSilently();
        PlayStartingAnimation();
    }

    private void Start()
    {
        if (animationState.GetCurrent(0) == null)
        {
            PlayStartingAnimation();
        }
    }

    private void Update()
    {
        animationState.Update(Time.deltaTime * timeScale);
    }

    private void PlayStartingAnimation()
    {
        if (!string.IsNullOrEmpty(_animationName))
        {
            animationState.SetAnimation(0, _animationName, loop);
        }
    }
}
