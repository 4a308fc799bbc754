/*
 * Init refills materialManageComponent's item list in place with every host saved in the file
 * "material", going through FomulaHostManager, which reads the saved files on its first use.
 */
using System.Collections.Generic;

namespace FormulaBase
{
    /// <summary>
    /// The bag: Init lists the saved materials in materialManageComponent.
    /// </summary>
    public class BagManageComponent : CustomComponentBase
    {
        private static BagManageComponent instance = null;

        public static BagManageComponent Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new BagManageComponent();
                }
                return instance;
            }
        }

        public void Init()
        {
            List<FormulaHost> items = materialManageComponent.Instance.GetItemList;
            // Cleared before the lookup, so when no materials are saved the list ends empty rather
            // than keeping earlier items.
            items.Clear();
            Dictionary<string, FormulaHost> saved = FomulaHostManager.Instance.GetHostListByFileName("material");
            if (saved == null)
            {
                return;
            }
            foreach (FormulaHost host in saved.Values)
            {
                items.Add(host);
            }
        }
    }
}
