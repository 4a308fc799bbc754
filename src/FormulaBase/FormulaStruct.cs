namespace FormulaBase
{
    /// <summary>
    /// One named formula of FormulaData: its index in CustomFormula.Result and the keys of the
    /// host values that feed its params, in param order.
    /// </summary>
    public class FormulaStruct
    {
        public string name;
        public int idx;
        public string[] paramKeys;
    }
}
