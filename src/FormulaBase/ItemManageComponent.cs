/*
 * Holds the bag's material and equipment hosts plus one item host. Init loads the item host and
 * copies the hosts grouped under the file names "material" and "Equip" into the two lists. If Init
 * has not run, GetItemHost creates an item host instead. AddItem only saves a host and is how
 * EquipManageComponent.CreateItem persists new equipment.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

namespace FormulaBase
{
    public class ItemManageComponent : CustomComponentBase
    {

        private const int HOST_IDX = 7;

        private static ItemManageComponent instance = null;

        /// <summary>
        /// 背包中物品列表
        /// </summary>
        private List<FormulaHost> m_material = new List<FormulaHost>();
        private List<FormulaHost> m_Equip = new List<FormulaHost>();
        private FormulaHost itemHost;

        public static int id;

        public ItemManageComponent()
        {
        }

        public static ItemManageComponent Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ItemManageComponent();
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
            // Before Init, this creates a new host from the template.
            if (itemHost == null)
            {
                itemHost = FomulaHostManager.Instance.CreateHost(HOST_IDX);
            }
            return itemHost;
        }

        /// <summary>
        /// 物品列表
        /// </summary>
        public List<FormulaHost> GetMaterialList
        {
            get { return m_material; }
            set { m_material = value; }
        }

        public List<FormulaHost> GetEquipList
        {
            get { return m_Equip; }
            set { m_Equip = value; }
        }


        public void Init()
        {
            // This host is loaded rather than created and is assigned unconditionally, so it
            // replaces any host that GetItemHost built earlier.
            itemHost = FomulaHostManager.Instance.LoadHost(HOST_IDX);
            Dictionary<String, FormulaHost> itemSet = FomulaHostManager.Instance.GetHostListByFileName("material");
            // If a set is null, its list is left unchanged. Found hosts are appended in the
            // dictionary's key order, and nothing is cleared first, so calling Init twice adds
            // each host again.
            if (itemSet == null)
            {
            }
            else
            {
                foreach (string itemId in itemSet.Keys)
                {
                    m_material.Add(itemSet[itemId]);
                }
            }

            Dictionary<String, FormulaHost> EquipSet = FomulaHostManager.Instance.GetHostListByFileName("Equip");
             if (EquipSet == null)
            {
            }
            else
            {
                foreach (string itemId in EquipSet.Keys)
                {
                    m_Equip.Add(EquipSet[itemId]);
                }
            }

        }
        
        /// <summary>
        /// 添加物品（装备用）
        /// </summary>
        /// <param name="_host"></param>
        public void AddItem(FormulaHost _host)
        {
            // Saving is the only effect here; the host is not added to m_material or m_Equip.
            _host.Save();
        }
        
        /// <summary>
        /// 物品升级
        /// </summary>
        public void ItemLevelUp()
        {
            
        }
    }
}
