/*
 * Collects the input for re-planning delivery dates: a set of shipping plan ids held as one
 * string, and one new date for them. It only holds values; splitting the ids and applying the date
 * are not done here.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.ShipPlan.ViewModels
{
    /// <summary>
    /// 发货计划重新计划交货日期
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("重新计划交货日期")]
    public class ShippingNoticePlanEditTimesViewModel : ViewModel
    {
        /// <summary>
        /// 发货计划Id（逗号分隔）
        /// </summary>
        [Label("发货计划")]
        public static readonly Property<string> IdsProperty = P<ShippingNoticePlanEditTimesViewModel>.Register(e => e.Ids);
        public string Ids
        {
            get { return GetProperty(IdsProperty); }
            set { SetProperty(IdsProperty, value); }
        }

        /// <summary>
        /// 交货日期
        /// </summary>
        [Label("交货日期")]
        public static readonly Property<DateTime?> TimeProperty = P<ShippingNoticePlanEditTimesViewModel>.Register(e => e.Time);
        /// <summary>
        /// Nullable, so an unset date reads as null rather than DateTime.MinValue.
        /// </summary>
        public DateTime? Time
        {
            get { return GetProperty(TimeProperty); }
            set { SetProperty(TimeProperty, value); }
        }
    }
}
