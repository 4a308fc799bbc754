// Stand-in for the Spine runtime's AnimationState (no skeleton is posed): tracks of timed animations and their Start, Complete and End callbacks.
using System;
using System.Collections.Generic;

namespace Spine
{
    public class AnimationState
    {
        public delegate void StartEndDelegate(AnimationState state, int trackIndex);

        public delegate void EventDelegate(AnimationState state, int trackIndex, Spine.Event e);

        public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);

        public event StartEndDelegate Start;

        public event StartEndDelegate End;

        // Keyed events come from skeleton data, which is not loaded, so this never fires.
        public event EventDelegate Event;

        public event CompleteDelegate Complete;

        // Guards against handlers that keep setting animations from inside their own callbacks.
        private const int MaxEventsPerDrain = 10000;

        private enum EventKind
        {
            Start,
            End,
            Complete
        }

        private struct QueuedEvent
        {
            public EventKind Kind;
            public int TrackIndex;
            public int LoopCount;
        }

        private readonly List<TrackEntry> tracks = new List<TrackEntry>();
        private readonly List<QueuedEvent> queue = new List<QueuedEvent>();
        private readonly Func<string, float> durationOf;
        private bool draining;

        internal AnimationState(Func<string, float> durationOf)
        {
            this.durationOf = durationOf;
        }

        /// <summary>
        /// Replaces whatever plays on the track (and its queue). End of the old entry and Start of
        /// the new one are delivered by the next Update, never inside this call.
        /// </summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            TrackEntry entry = NewEntry(trackIndex, animationName, loop);
            SetCurrent(trackIndex, entry);
            return entry;
        }

        public TrackEntry GetCurrent(int trackIndex)
        {
            if (trackIndex < 0 || trackIndex >= tracks.Count)
            {
                return null;
            }
            return tracks[trackIndex];
        }

        public void ClearTrack(int trackIndex)
        {
            TrackEntry current = GetCurrent(trackIndex);
            if (current == null)
            {
                return;
            }
            tracks[trackIndex] = null;
            Enqueue(EventKind.End, trackIndex, 0);
        }

        /// <summary>
        /// Advances every track by delta seconds, then delivers the callbacks that are due, in order:
        /// Start, Complete (each time an entry plays through), End (a non-looping entry that played
        /// through, or one that was replaced or cleared).
        /// </summary>
        public void Update(float delta)
        {
            for (int i = 0; i < tracks.Count; i++)
            {
                TrackEntry current = tracks[i];
                if (current == null)
                {
                    continue;
                }

                float lastTime = current.Time;
                current.Time += delta * current.TimeScale;
                float endTime = Math.Max(current.EndTime, 0.0001f);
                float time = current.Time;

                bool completed = current.Loop
                    ? (lastTime % endTime > time % endTime) || (time - lastTime >= endTime)
                    : (lastTime < endTime && time >= endTime);
                if (completed)
                {
                    Enqueue(EventKind.Complete, i, (int)(time / endTime));
                }

                if (!current.Loop && time >= endTime)
                {
                    tracks[i] = null;
                    Enqueue(EventKind.End, i, 0);
                }
            }

            Drain();
        }

        /// <summary>Used by SkeletonAnimation.Reset: drops every track and pending callback silently.</summary>
        internal void ClearSilently()
        {
            tracks.Clear();
            queue.Clear();
        }

        private TrackEntry NewEntry(int trackIndex, string animationName, bool loop)
        {
            float duration = durationOf != null ? durationOf(animationName) : 1f;
            return new TrackEntry(trackIndex, animationName, loop, duration);
        }

        private void SetCurrent(int trackIndex, TrackEntry entry)
        {
            while (tracks.Count <= trackIndex)
            {
                tracks.Add(null);
            }

            if (tracks[trackIndex] != null)
            {
                Enqueue(EventKind.End, trackIndex, 0);
            }
            tracks[trackIndex] = entry;
            Enqueue(EventKind.Start, trackIndex, 0);
        }

        private void Enqueue(EventKind kind, int trackIndex, int loopCount)
        {
            QueuedEvent queued = new QueuedEvent();
            queued.Kind = kind;
            queued.TrackIndex = trackIndex;
            queued.LoopCount = loopCount;
            queue.Add(queued);
        }

        private void Drain()
        {
            if (draining)
            {
                return;
            }
            draining = true;
            try
            {
                int delivered = 0;
                while (queue.Count > 0 && delivered < MaxEventsPerDrain)
                {
                    QueuedEvent queued = queue[0];
                    queue.RemoveAt(0);
                    delivered++;
                    Deliver(queued);
                }
            }
            finally
            {
                draining = false;
            }
        }

        private void Deliver(QueuedEvent queued)
        {
            switch (queued.Kind)
            {
                case EventKind.Start:
                    if (Start != null)
                    {
                        Start(this, queued.TrackIndex);
                    }
                    break;
                case EventKind.End:
                    if (End != null)
                    {
                        End(this, queued.TrackIndex);
                    }
                    break;
                case EventKind.Complete:
                    if (Complete != null)
                    {
                        Complete(this, queued.TrackIndex, queued.LoopCount);
                    }
                    break;
            }
        }
    }
}
