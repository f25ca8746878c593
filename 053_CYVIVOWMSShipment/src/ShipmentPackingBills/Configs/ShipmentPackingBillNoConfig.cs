/*
 * Registers a module setting that picks which numbering rule produces international shipment
 * packing bill numbers.
 */
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Common.Configs;
using System.ComponentModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Shipment.ShipmentPackingBills.Configs
{
    /// <summary>
    /// 发货装箱单号生成规则
    /// </summary>
    [DisplayName("国际发货装箱单号生成规则配置")]
    [Description("用于选择国际发货装箱单号生成的具体规则,具体规则详细请在编码规则进行配置")]
    public class ShipmentPackingBillNoConfig : ModuleConfig<ShipmentPackingBillNoConfigValue>
    {
        /// <summary>
        /// By default no rule is chosen; every read returns this one instance, so changing it
        /// changes the default everywhere.
        /// </summary>
        private readonly ShipmentPackingBillNoConfigValue defaultValue = new ShipmentPackingBillNoConfigValue { PackingNoRule = null };
        public override ShipmentPackingBillNoConfigValue DefaultValue
        {
            get { return defaultValue; }
        }
    }
}
