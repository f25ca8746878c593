/*
 * Holds the query conditions for the feeding-detail listing and produces its result. Fetch
 * resolves SkilFeedDetailController from the application's service container and hands this
 * criteria object to GetBackFeedings, returning the EntityList that call builds. The conditions
 * are machine number, order number and a creation DateRange.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Services;
using System;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.SkilFeedDetails
{
    [Serializable]
    [QueryEntity]
    [Label("上料机投料明细")]
    public class SkilFeedDetailViewModelCriteria : Criteria
    {
        [Label("机台号")]
        public static readonly Property<string> AssetCodeProperty = P<SkilFeedDetailViewModelCriteria>.Register(e => e.AssetCode);

        public string AssetCode
        {
            get { return GetProperty(AssetCodeProperty); }
            set { SetProperty(AssetCodeProperty, value); }
        }

        [Label("订单号")]
        public static readonly Property<string> WorkOrderProperty = P<SkilFeedDetailViewModelCriteria>.Register(e => e.WorkOrder);

        public string WorkOrder
        {
            get { return GetProperty(WorkOrderProperty); }
            set { SetProperty(WorkOrderProperty, value); }
        }
        /// <summary>
        /// 创建时间
        /// </summary>
        [Label("创建时间")]
        public static readonly Property<DateRange> CreateDateProperty = P<SkilFeedDetailViewModelCriteria>.Register(e => e.CreateDate);

        /// <summary>
        /// CreateDate is a DateRange rather than a single date. The view model exposes StartTime,
        /// not a field with this name.
        /// </summary>
        public DateRange CreateDate
        {
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }

        /// <summary>
        /// The empty constructor leaves all three conditions unset.
        /// </summary>
        public SkilFeedDetailViewModelCriteria()
        {

        }

        /// <summary>
        /// The controller is resolved on every call rather than cached. Because the whole criteria
        /// object is passed, a condition added to this class reaches the controller without
        /// changing this method.
        /// </summary>
        protected override EntityList Fetch()
        {
            var service = AppRuntime.Service.Resolve<SkilFeedDetailController>();
            return service.GetBackFeedings(this);
        }
    }
}
