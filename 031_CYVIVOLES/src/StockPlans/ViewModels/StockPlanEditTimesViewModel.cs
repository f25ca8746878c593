/*
 * Carries the input of a bulk delivery-time edit: a comma-separated string of plan ids and one
 * nullable time, both kept through registered properties.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.LES.StockPlans.ViewModels
{
    /// <summary>
    /// 批量修改备料计划交货时间
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("修改交货时间")]
    public class StockPlanEditTimesViewModel : ViewModel
    {
        /// <summary>
        /// 计划Id（逗号分隔）
        /// </summary>
        [Label("计划Id")]
        public static readonly Property<string> IdsProperty = P<StockPlanEditTimesViewModel>.Register(e => e.Ids);
        /// <summary>
        /// A single string rather than a list, so whoever applies the edit must split it and parse
        /// the ids.
        /// </summary>
        public string Ids
        {
            get { return GetProperty(IdsProperty); }
            set { SetProperty(IdsProperty, value); }
        }

        /// <summary>
        /// 交货时间
        /// </summary>
        [Label("交货时间")]
        public static readonly Property<DateTime?> TimeProperty = P<StockPlanEditTimesViewModel>.Register(e => e.Time);
        /// <summary>
        /// Nullable; a null time has to be handled by whoever applies the edit.
        /// </summary>
        public DateTime? Time
        {
            get { return GetProperty(TimeProperty); }
            set { SetProperty(TimeProperty, value); }
        }
    }
}
