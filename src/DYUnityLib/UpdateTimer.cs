/*
 * Fires event ids at fixed steps of elapsed time. Init sets the range and resets the tick count
 * and the clock, AddTickEvent maps ticks to ids, and Run lets Update fire through
 * EventTriggerManager every tick whose time, start plus tick times step, has been reached. Update
 * then advances the clock by the frame's delta.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DYUnityLib
{
    /// <summary>
    /// A timer that runs from start to end in steps of the given length once Run is called, and fires
    /// the events registered for each tick (tick n is reached after n steps).
    /// </summary>
    public class UpdateTimer : MonoBehaviour
    {
        private readonly Dictionary<int, List<uint>> tickEvents = new Dictionary<int, List<uint>>();

        private float startTime;
        private float endTime;
        private float stepLength = 1f;
        private float time;
        private int nextTick;
        private bool running;

        public void Init(float start, float end, int step)
        {
            startTime = start;
            endTime = end;
            // A zero or negative step becomes 1, so tick times keep growing and the loop in Update
            // ends.
            stepLength = step <= 0 ? 1f : step;
            time = start;
            nextTick = 0;
            running = false;
        }

        public void AddTickEvent(int tick, uint eventId)
        {
            List<uint> ids;
            if (!tickEvents.TryGetValue(tick, out ids))
            {
                ids = new List<uint>();
                tickEvents.Add(tick, ids);
            }
            ids.Add(eventId);
        }

        public void ClearTickEvent()
        {
            tickEvents.Clear();
        }

        public void Run()
        {
            running = true;
        }

        public void Cancle()
        {
            running = false;
        }

        void Update()
        {
            if (!running)
            {
                return;
            }
            // Ticks are checked before time advances, and all overdue ticks fire in one frame.
            // With start 0, step 2 and time 4.5, ticks 0, 1 and 2 (times 0, 2 and 4) all fire.
            while (running && startTime + nextTick * stepLength <= time)
            {
                List<uint> ids;
                if (tickEvents.TryGetValue(nextTick, out ids))
                {
                    // The snapshot keeps a handler that adds an id to this tick from breaking the
                    // enumeration.
                    foreach (uint id in ids.ToArray())
                    {
                        EventTriggerManager.TriggerEvent(id, this);
                    }
                }
                nextTick++;
            }
            time += Time.deltaTime;
            if (time > endTime)
            {
                running = false;
            }
        }
    }
}
