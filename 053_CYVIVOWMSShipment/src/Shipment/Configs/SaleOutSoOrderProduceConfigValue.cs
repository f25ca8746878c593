/*
 * Config value with one bool, IsAllowScanOrderProduce, which the constructor sets to true; Display
 * renders it as a label followed by 是 for true or 否 for false.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.WMS.Shipment.Shipment.Configs
{
    [Serializable, RootEntity, Label("销售出库按单生产条码卡控")]
    public class SaleOutSoOrderProduceConfigValue : ConfigValue
    {
        [Label("允许扫描按订单生产物料条码")]
        public static readonly Property<bool> IsAllowScanOrderProduceProperty = P<SaleOutSoOrderProduceConfigValue>.Register(e => e.IsAllowScanOrderProduce);
        /// <summary>
        /// 允许扫描按订单生产物料条码
        /// </summary>
        [Label("允许扫描按订单生产物料条码")]
        public bool IsAllowScanOrderProduce
        {
            get { return GetProperty(IsAllowScanOrderProduceProperty);}
            set { SetProperty(IsAllowScanOrderProduceProperty, value); }
        }

        public SaleOutSoOrderProduceConfigValue()
        {
            // Setting true here, instead of keeping the bool default of false, makes a new
            // instance agree with the default that SaleOutSoOrderProduceConfig returns.
            IsAllowScanOrderProduce = true;
        }

        /// <summary>
        /// 显示字段拼接
        /// </summary>
        /// <returns></returns>
        public override string Display()
        {
            // For example, a value of false yields the label, a colon, then 否.
            return $"允许扫描按订单生产物料条码:{(IsAllowScanOrderProduce ? "是" : "否")}";
        }
    }
}
