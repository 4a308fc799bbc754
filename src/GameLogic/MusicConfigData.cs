namespace GameLogic
{
    /// <summary>
    /// One row of a stage's note chart: when the note comes (Timming, in hundredths of a second of
    /// music), its beat (1-based), whether it is hidden, and its kind (CubeType, a nodedata id).
    /// </summary>
    public class MusicConfigData
    {
        public int Timming;

        public int Beat;

        public bool ishide;

        public int CubeType;
    }
}
