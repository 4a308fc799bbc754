namespace FormulaBase
{
    /// <summary>
    /// A formula bound to a host: param i is the host's value under the formula's i-th param key
    /// (FormulaStruct.paramKeys). A param that the formula does not name is 0.
    /// </summary>
    public class FormulaObject
    {
        private int formulaIdx;
        private FormulaHost host;

        public FormulaObject(int formulaIdx)
        {
            this.formulaIdx = formulaIdx;
        }

        public void SetHost(FormulaHost host)
        {
            this.host = host;
        }

        public float GetParamValue(int paramIdx)
        {
            if (host == null)
            {
                return 0;
            }
            FormulaStruct[] formulas = FormulaData.Instance.Formulas;
            if (formulas == null)
            {
                return 0;
            }
            for (int i = 0; i < formulas.Length; i++)
            {
                FormulaStruct fs = formulas[i];
                if (fs == null || fs.idx != formulaIdx)
                {
                    continue;
                }
                if (fs.paramKeys == null || paramIdx < 0 || paramIdx >= fs.paramKeys.Length)
                {
                    return 0;
                }
                return host.GetDynamicDataByKey(fs.paramKeys[paramIdx]);
            }
            return 0;
        }
    }
}
