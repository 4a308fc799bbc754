/*
 * Gives lazy access to one shared item host: Instance creates the component on first use, and
 * GetItemHost creates the host from template HOST_IDX on its first call.
 */
using UnityEngine;
using LitJson;

namespace FormulaBase
{
    public class ItemComponent : CustomComponentBase
    {

        private const int HOST_IDX = 7;

        private static ItemComponent instance = null;

        private FormulaHost itemHost;

        public ItemComponent()
        {
        }

        public static ItemComponent Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ItemComponent();
                }
                return instance;
            }
        }

        /// <summary>
        /// 获取物品实例
        /// </summary>
        /// <returns>物品实例</returns>
        public FormulaHost GetItemHost()
        {
            if (itemHost == null)
            {
                // Cached, so every later call returns this same host.
                itemHost = FomulaHostManager.Instance.CreateHost(HOST_IDX);
            }
            return itemHost;
        }

    }
}
