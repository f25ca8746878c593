/*
 * Module configuration whose value type is SupermarketNoteReportConfigValue, with one default
 * instance held per config object.
 */
using CYVIVO.Common.Configs;
using System.ComponentModel;

namespace CYVIVO.MES.LawnWorkOrders.Configs
{
    /// <summary>
    /// 超市草 通知单-报工卡控配置
    /// </summary>
    [DisplayName("超市草通知单报工卡控")]
    [Description("用于选择超市草通知单报工是否卡控配置")]
    public class SupermarketNoteReportConfig : ModuleConfig<SupermarketNoteReportConfigValue>
    {
        private readonly SupermarketNoteReportConfigValue defaultValue = new SupermarketNoteReportConfigValue();
        /// <summary>
        /// Returns the same instance on every read, so changes made to it by a caller are seen by
        /// later reads.
        /// </summary>
        public override SupermarketNoteReportConfigValue DefaultValue
        {
            get { return defaultValue; }
        }
    }
}
