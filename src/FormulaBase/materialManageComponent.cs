using System.Collections.Generic;

namespace FormulaBase
{
    /// <summary>
    /// The materials in the bag, made and read like EquipManageComponent's equipment: each is a
    /// host of its own template, kept in the file "material", whose "ID" is the material id.
    /// </summary>
    public class materialManageComponent : CustomComponentBase
    {
        private const int HOST_IDX = 6;

        private static materialManageComponent instance = null;

        private List<FormulaHost> m_ListItem = new List<FormulaHost>();

        public static materialManageComponent Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new materialManageComponent();
                }
                return instance;
            }
        }

        public List<FormulaHost> GetItemList
        {
            get { return m_ListItem; }
            set { m_ListItem = value; }
        }

        /// <summary>
        /// A new material with this id, saved and listed.
        /// </summary>
        public FormulaHost CreateItem(int idx)
        {
            FormulaHost item = FomulaHostManager.Instance.CreateHost(HOST_IDX);
            if (item != null)
            {
                item.SetDynamicData("ID", idx);
                ItemManageComponent.Instance.AddItem(item);
                m_ListItem.Add(item);
            }
            return item;
        }

        public ushort GetRareType(FormulaHost _host)
        {
            return (ushort)_host.GetDynamicDataByKey("ID");
        }
    }
}
