namespace GameLogic
{
    /// <summary>
    /// One note kind of config "nodedata": the view made for it, its hit windows (hundredths of a
    /// second around the note's time: perfect, then great, then cool), the action it asks for
    /// (2 = press and hold) and the boss's animations.
    /// </summary>
    public class NodeConfigData
    {
        public uint id;

        public string prefab_name;

        public decimal[] hitRange;

        public decimal hitRange1;

        public decimal hitRange2;

        public decimal hitRange3;

        public decimal hitRangeAll;

        public int actType;

        public bool isPressing;

        public string animation;

        public string bossHitAnimation;
    }
}
