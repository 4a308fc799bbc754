namespace DYUnityLib
{
    /// <summary>
    /// The battle's pausable clock: paused while the pause menu or the revive screen is up.
    /// </summary>
    public static class FixUpdateTimer
    {
        static bool pausing;

        public static bool IsPausing()
        {
            return pausing;
        }

        public static void PauseTimer()
        {
            pausing = true;
        }

        public static void ResumeTimer()
        {
            pausing = false;
        }
    }
}
