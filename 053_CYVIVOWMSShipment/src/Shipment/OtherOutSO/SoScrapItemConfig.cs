/*
 * Declares the scrap settings module config for other outbound orders, whose DefaultValue getter
 * builds a new SoScrapItemConfigValue on each read, so no default instance is shared between
 * callers.
 */
using System.ComponentModel;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.Warehouses;

namespace CYVIVO.WMS.Shipment.Shipment.OtherOutSO
{
    /// <summary>
    /// 其他出库单报废配置
    /// </summary>
    [DisplayName("其他出库单报废配置")]
    [Description("其他出库单报废配置")]
    public class SoScrapItemConfig : ModuleConfig<SoScrapItemConfigValue>
    {
        public override SoScrapItemConfigValue DefaultValue
        {
            get { return new SoScrapItemConfigValue(); }
        }
    }
}
