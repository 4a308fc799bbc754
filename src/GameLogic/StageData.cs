namespace GameLogic
{
    /// <summary>
    /// One row of config "stage".
    /// </summary>
    public class StageData
    {
        public uint id;
    }
}
