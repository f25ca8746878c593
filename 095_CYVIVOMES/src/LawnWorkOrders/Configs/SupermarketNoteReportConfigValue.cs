/*
 * Stores whether supermarket note work reporting is controlled, as one nullable YesNo property on
 * a ConfigValue root entity.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using System;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.LawnWorkOrders.Configs
{
    /// <summary>
    /// 超市草 通知单-报工卡控配置值
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("超市草通知单报工卡控")]
    public class SupermarketNoteReportConfigValue : ConfigValue
    { 
        /// <summary>
        /// 报工卡控
        /// </summary>
        [Label("报工卡控")]
        public static readonly Property<YesNo?> DealReportProperty = P<SupermarketNoteReportConfigValue>.Register(e => e.DealReport);
        /// <summary>
        /// Nullable, so besides the YesNo members it can also hold null when no choice has been
        /// stored.
        /// </summary>
        public YesNo? DealReport
        {
            get { return GetProperty(DealReportProperty); }
            set { SetProperty(DealReportProperty, value); }
        }
    }
}
