namespace FormulaBase
{
    /// <summary>
    /// How a stage is played: free play, or a fight-song pass or occupy.
    /// </summary>
    public enum StageMode
    {
        None,
        Free,
        Pass,
        Occupy,
    }
}
