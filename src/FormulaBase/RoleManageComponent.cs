/*
 * Caches role hosts by number. GetRole returns the stored host for a number when one exists and is
 * not null. Otherwise CreateRole builds a host from template HOST_IDX, tags it with the number
 * under "ID" and stores it.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using FormulaBase;

namespace FormulaBase
{
    /// <summary>
    /// 角色管理
    /// </summary>
    public class RoleManageComponent : CustomComponentBase
    {
        public RoleManageComponent()
        {
            // Each construction replaces the shared instance with one holding an empty cache, so
            // roles cached earlier are no longer reached through Instance.
            instance = this;
            roles = new Dictionary<int, FormulaHost>();
        }

        public static RoleManageComponent Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new RoleManageComponent();
                }
                return instance;
            }
        }

        private const int HOST_IDX = 0;

        private static RoleManageComponent instance = null;

        private Dictionary<int, FormulaHost> roles;

        public FormulaHost GetRole(int idx)
        {
            FormulaHost roleHost = null;
            if (roles.ContainsKey(idx))
            {
                roleHost = roles[idx];
                if (roleHost != null)
                {
                    return roleHost;
                }
            }
            // For example, the first GetRole(2) creates and caches a host, and a second GetRole(2)
            // returns that same host.
            roleHost = CreateRole(idx);
            return roleHost;
        }

        private FormulaHost CreateRole(int idx)
        {
            FormulaHost roleHost = FomulaHostManager.Instance.CreateHost(HOST_IDX);
            roleHost.SetDynamicData("ID", idx);
            if (roleHost != null)
            {
                roles[idx] = roleHost;
            }
            return roleHost;
        }

    
    }
}
