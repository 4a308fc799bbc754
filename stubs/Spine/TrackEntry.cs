// Stand-in for the Spine runtime's TrackEntry: one animation playing on a track.
namespace Spine
{
    public class TrackEntry
    {
        internal TrackEntry(int trackIndex, string animationName, bool loop, float endTime)
        {
            TrackIndex = trackIndex;
            AnimationName = animationName;
            Loop = loop;
            EndTime = endTime;
            TimeScale = 1f;
        }

        public int TrackIndex { get; private set; }

        public string AnimationName { get; private set; }

        public bool Loop { get; set; }

        /// <summary>Seconds played so far (keeps counting across loops).</summary>
        public float Time { get; set; }

        /// <summary>The animation's duration in seconds (SkeletonAnimation's duration table).</summary>
        public float EndTime { get; set; }

        public float TimeScale { get; set; }
    }
}
