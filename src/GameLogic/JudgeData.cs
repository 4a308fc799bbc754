namespace GameLogic
{
    /// <summary>
    /// One row of config "stagejudge": the judge settings of a stage at a level.
    /// </summary>
    public class JudgeData
    {
        public uint stage;

        public string level;
    }
}
