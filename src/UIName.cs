/*
 * String constants naming UI layout objects. Most values are "UIScene_" followed by the screen
 * name, while PopupManager has no prefix. Only the string value identifies the object, so renaming
 * a field does not change which object it refers to.
 */
using UnityEngine;

/// <summary>
/// 以下为UI布局对象名称
/// </summary>
public class UIName  {

		public const string RoleProperty = "UIScene_RoleProperty";
        public const string RoleSystem = "UIScene_RoleSystem";
        public const string Backpack = "UIScene_Backpack";
        public const string InVentoryProperty = "UIScene_InventoryProperty";
        public const string BoxOpening = "UIScene_BoxOpening";
        public const string Mail = "UIScene_Mail";
        public const string MailCotent = "UIScene_MailContent";
        public const string Market = "UIScene_Market";
        public const string MoreCommodity = "UIScene_MoreCommodity";
        public const string CommmodityProperty = "UIScene_CommodityProperty";
        public const string BoxOpeningResult = "UIScene_BoxOpeningResult";
        public const string PropertyBlend = "UIScene_PropertyBlend";
        public const string Pet = "UIScene_Pet";
        public const string Instrument = "UIScene_Instrument";
        public const string PopupManager = "PopupManager";
        public const string UIScene_OneKey = "UIScene_OneKey";

}
