// Stand-in for NGUI's RealTime (UI library not rebuilt): time that runs while the game is paused.
using UnityEngine;

public static class RealTime
{
    public static float time
    {
        get { return Time.realtimeSinceStartup; }
    }
}
