namespace FormulaBase
{
    /// <summary>
    /// One named formula definition: its name and the index that CustomFormula.Result computes.
    /// </summary>
    public class FormulaStruct
    {
        public string name;

        public int idx;
    }
}
