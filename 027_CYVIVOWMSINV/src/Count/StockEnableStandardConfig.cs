/*
 * Module setting for standard-item count granularity. Its DefaultValue returns one shared instance
 * whose IsEnable is false.
 */
using System.ComponentModel;
using CYVIVO.Common.Configs;

namespace CYVIVO.WMS.INV.Count
{
    [DisplayName("是否启用标品盘点细度")]
    [Description("是否启用标品盘点细度")]
    class StockEnableStandardConfig : ModuleConfig<StockEnableStandardConfigValue>
    {
        private readonly StockEnableStandardConfigValue defaultValue = new StockEnableStandardConfigValue { IsEnable = false };

        public override StockEnableStandardConfigValue DefaultValue { get { return defaultValue; } }
    }
}
