/*
 * Defines a module configuration whose value is a single boolean flag, labelled as the check on
 * moves between sub-inventories of the same ERP. The config class supplies a default value with
 * the flag off. The value class stores the flag through a registered managed property and displays
 * it as "是" when set and "否" otherwise.
 */
using System;
using System.ComponentModel;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.INV.Move.Configs
{
    /// <summary>
    /// 同ERP子库移动卡控
    /// </summary>
    [DisplayName("同ERP子库移动卡控")]
    [Description("同ERP子库移动卡控")]
    public class InventoryMoveSameErpConfig : ModuleConfig<InventoryMoveSameErpConfigValue>
    {
        public override InventoryMoveSameErpConfigValue DefaultValue => defaultValue;

        /// <summary>
        /// The flag is off by default, so Display gives "否" until it is switched on.
        /// </summary>
        private readonly InventoryMoveSameErpConfigValue defaultValue = new InventoryMoveSameErpConfigValue
        {
            IsSameErp = false,
        };
    }

    /// <summary>
    /// 同ERP子库移动卡控功能配置值
    /// </summary>
    [Serializable]
    [RootEntity]
    [DisplayMember("IsSameErp")]
    [Label("同ERP子库移动卡控")]
    
    public class InventoryMoveSameErpConfigValue : ConfigValue
    {
        [Label("同ERP子库移动卡控")]
        public static readonly Property<bool> IsSameErpProperty =
            P<InventoryMoveSameErpConfigValue>.Register(e => e.IsSameErp);
        public bool IsSameErp
        {
            get => GetProperty(IsSameErpProperty);
            set => SetProperty(IsSameErpProperty, value);
        }

        public override string Display()
        {
            return IsSameErp == true ? "是" : "否";
        }
    }
}
