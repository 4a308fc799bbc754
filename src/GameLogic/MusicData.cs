namespace GameLogic
{
    /// <summary>
    /// One note of the stage being played: its chart row, its kind and its time (tick, hundredths of
    /// a second of music). A struct: readers copy it out of the list and write it back.
    /// </summary>
    public struct MusicData
    {
        public int objId;

        public bool isHide;

        public decimal tick;

        public MusicConfigData configData;

        public NodeConfigData nodeData;

        public string maskAnimation;

        public int attackRangeRate;

        public decimal shotPause;

        public void SetAttackrangeRate(int rate)
        {
            attackRangeRate = rate;
        }

        public void SetShotPause(decimal pause)
        {
            shotPause = pause;
        }
    }
}
