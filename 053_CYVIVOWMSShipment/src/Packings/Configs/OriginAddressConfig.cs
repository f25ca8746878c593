/*
 * Declares the module setting for the origin address of domestic packing; its default is a new
 * OriginAddressConfigValue built on every read.
 */
using CYVIVO.ObjectModel;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using System.ComponentModel;
using CYVIVO.Domain.Validation;

namespace CYVIVO.WMS.Shipment.Packings.Configs
{
    [DisplayName("国内装箱始发地址配置")]
    [Description("用于出库单据传输TMS始发地址的配置")]
    public class OriginAddressConfig : ModuleConfig<OriginAddressConfigValue>
    {
        public override OriginAddressConfigValue DefaultValue => new OriginAddressConfigValue();
    }
}
