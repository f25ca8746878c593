/*
 * Registers a module setting that turns the sale-out delivery upload step of international
 * shipment packing on or off; it starts enabled.
 */
using System;
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Common.Configs;

namespace CYVIVO.WMS.Shipment.ShipmentPackingBills.Configs
{
    /// <summary>
    /// 国际发货装箱-调用销售出库发货上传配置
    /// </summary>
    [DisplayName("国际发货装箱-调用销售出库发货上传配置")]
    [Description("国际发货装箱-调用销售出库发货上传配置")]
    public class EnableSaleOutDeliveryConfig : ModuleConfig<EnableSaleOutDeliveryConfigValue>
    {
        /// <summary>
        /// Every read returns this one instance, so changing it changes the default for all
        /// callers.
        /// </summary>
        private readonly EnableSaleOutDeliveryConfigValue defaultValue = new EnableSaleOutDeliveryConfigValue { IsEnable = true };
        public override EnableSaleOutDeliveryConfigValue DefaultValue
        {
            get { return defaultValue; }
        }
    }
}
