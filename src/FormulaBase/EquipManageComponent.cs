/*
 * Keeps a list of equipment hosts: CreateItem builds each from one fixed host template, tags it
 * with the caller's number under "ID", has ItemManageComponent save it and appends it to the list.
 * GetRareType reads that tag back. Instance shares one component, and any constructor call
 * replaces it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace FormulaBase
{
    public class EquipManageComponent : CustomComponentBase
    {
        
        public EquipManageComponent()
        {
            // Constructing directly makes the new object what Instance returns, along with its own
            // empty list.
            instance = this;
        }
        public static EquipManageComponent Instance
        {
            get 
            {
                if (instance == null)
                {
                    instance = new EquipManageComponent();
                }
                return instance;
            }
        }

        private const int HOST_IDX = 5;

        private static EquipManageComponent instance = null;

        /// <summary>
        /// 装备列表
        /// </summary>
        private List<FormulaHost> m_ListItem = new List<FormulaHost>();
        public List<FormulaHost> GetItemList
        {
            get { return m_ListItem; }
            set { m_ListItem = value; }
        }

        /// <summary>
        /// 根据ID创建实例化
        /// </summary>
        /// <param name="idx"></param>
        /// <returns></returns>
        public FormulaHost CreateItem(int idx)
        {
            // The template is always HOST_IDX, and idx is only stored as data, so CreateItem(3)
            // yields a host whose "ID" is 3.
            FormulaHost item = FomulaHostManager.Instance.CreateHost(HOST_IDX);
            if (item != null)
            {
                item.SetDynamicData("ID", idx);
                ItemManageComponent.Instance.AddItem(item);
                m_ListItem.Add(item);
            }
            return item;
        }


        /// <summary>
        /// 获取物品ID
        /// </summary>
        /// <param name="_host"></param>
        /// <returns></returns>
        public ushort GetRareType(FormulaHost _host)
        {
            return (ushort)_host.GetDynamicDataByKey("ID");
        }



        
    }
}
