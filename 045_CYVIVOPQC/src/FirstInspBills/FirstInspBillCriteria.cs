/*
 * Holds the search fields for first-inspection bills. It runs the search by passing itself and its
 * paging info to FirstInspBillController.GetFirstInspBills, which filters only on fields that have
 * a value.
 */
using System;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ObjectModel;
using CYVIVO.QMS.WorkOrders;

namespace CYVIVO.PQC.FirstInspBills
{
    /// <summary>
    /// 首检查询实体
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("首检查询实体")]
    public class FirstInspBillCriteria : Criteria
    {
        /// <summary>
        /// 默认查询最近一周创建的首检单
        /// </summary>
        public FirstInspBillCriteria()
            : base()
        {
            // A new criteria starts with a last-week creation range on date and time, so an
            // untouched search returns only recent bills instead of every bill.
            CreateDate = new DateRange() { DateTimePart = ObjectModel.DateTimePart.DateTime, DateRangeType = ObjectModel.DateRangeType.LastWeek };
        }

        /// <summary>
        /// Matched as a substring of the bill number, not exactly.
        /// </summary>
        [Label("首检单号")]
        public static readonly Property<string> NoProperty = P<FirstInspBillCriteria>.Register(e => e.No);
        public string No
        {
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }

        [Label("报检单号")]
        public static readonly Property<string> ReceiveRecordNoProperty = P<FirstInspBillCriteria>.Register(e => e.ReceiveRecordNo);
        public string ReceiveRecordNo
        {
            get { return GetProperty(ReceiveRecordNoProperty); }
            set { SetProperty(ReceiveRecordNoProperty, value); }
        }

        /// <summary>
        /// Only this nullable id filters the query, and null means no work-order filter.
        /// </summary>
        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<FirstInspBillCriteria>.RegisterRefId(e => e.WorkOrderId);
        public double? WorkOrderId
        {
            get { return GetRefNullableId(WorkOrderIdProperty); }
            set { SetRefNullableId(WorkOrderIdProperty, value); }
        }

        /// <summary>
        /// Registered against WorkOrderIdProperty, so this reference and the id above describe the
        /// same work order.
        /// </summary>
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<FirstInspBillCriteria>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);
        public WorkOrder WorkOrder
        {
            get { return GetRefEntity(WorkOrderProperty); }
            set { SetRefEntity(WorkOrderProperty, value); }
        }

        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<FirstInspBillCriteria>.RegisterRefId(e => e.ItemId);
        public double? ItemId
        {
            get { return GetRefNullableId(ItemIdProperty); }
            set { SetRefNullableId(ItemIdProperty, value); }
        }

        public static readonly RefEntityProperty<Item> ItemProperty = P<FirstInspBillCriteria>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// Null leaves results unfiltered; otherwise the result must match exactly.
        /// </summary>
        [Label("检验结果")]
        public static readonly Property<InspectionResult?> InspectionResultProperty = P<FirstInspBillCriteria>.Register(e => e.InspectionResult);
        public InspectionResult? InspectionResult
        {
            get { return GetProperty(InspectionResultProperty); }
            set { SetProperty(InspectionResultProperty, value); }
        }

        /// <summary>
        /// Only the bounds that have values are applied, and both are inclusive. Clearing the
        /// default range removes the date filter.
        /// </summary>
        [Label("创建日期")]
        public static readonly Property<DateRange> CreateDateProperty = P<FirstInspBillCriteria>.Register(e => e.CreateDate);
        public DateRange CreateDate
        {
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }

        /// <summary>
        /// Delegates to the controller, so filter rules changed there change this search.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<FirstInspBillController>().GetFirstInspBills(this, PagingInfo);
        }
    }
}
