/*
 * Declares the module config for the multi-chart monitor's row and column counts, with a 3-by-3
 * grid as its default value.
 */
using System.ComponentModel;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.ObjectModel;

namespace CYVIVO.SPC.SpcChartsMulti.Configs
{
    /// <summary>
    /// 控制图列数配置
    /// </summary>
    [DisplayName("多图监控显示行列数配置")]
    [Description("多图监控显示行数、列数配置")]
    public class SpcChartsMultiQtyConfig : ModuleConfig<SpcChartsMultiQtyConfigValue>
    {
        /// <summary>
        /// Created once per config object and returned by DefaultValue on every read, so every
        /// caller sees the same instance.
        /// </summary>
        private readonly SpcChartsMultiQtyConfigValue defaultValue = new SpcChartsMultiQtyConfigValue()
        {
            RowQty = 3,
            ColumnQty = 3
        };

        public override SpcChartsMultiQtyConfigValue DefaultValue => this.defaultValue;

    }
}
