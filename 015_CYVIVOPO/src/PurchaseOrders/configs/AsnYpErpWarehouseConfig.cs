/*
 * Declares a module setting whose value is one string for choosing ERP subinventories. The config
 * class supplies the default value, and the value class keeps the string in a registered managed
 * property rather than a backing field.
 */
using System;
using CYVIVO.Common.Configs;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using CYVIVO.ManagedProperty;
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.Inventory;
using System.Linq.Expressions;

namespace CYVIVO.PO.PurchaseOrders.configs
{
    /// <summary>
    /// 采购订单样品仓Erp子库库
    /// </summary>
    [DisplayName("采购订单样品仓Erp子库库选择")]
    [Description("采购订单样品仓Erp子库库选择")]
    public class AsnYpErpWarehouseConfig : ModuleConfig<AsnYpErpWarehouseConfigValue>
    {
        /// <summary>
        /// Each read builds a new value object, so callers never share one default instance.
        /// </summary>
        public override AsnYpErpWarehouseConfigValue DefaultValue => new AsnYpErpWarehouseConfigValue();
    }

    [Serializable]
    [RootEntity()]
    public class AsnYpErpWarehouseConfigValue : ConfigValue
    {
        [Label("Erp子库选择")]
        public static readonly Domain.Property<string> ErpWarehousesProperty = P<AsnYpErpWarehouseConfigValue>.Register(e => e.ErpWarehouses);
        public string ErpWarehouses
        {
            get { return GetProperty(ErpWarehousesProperty); }
            set { SetProperty(ErpWarehousesProperty, value); }
        }
    }
}
