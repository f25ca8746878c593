/*
 * Query criteria for non-conforming disposal bills: string filters for bill, work order, ERP work
 * order and line numbers, resource and workshop, plus an optional item reference, an optional
 * disposal state and a creation date range. Fetch resolves FailProcessBillController and passes
 * the criteria itself to GetFailProcessBills, so how each field filters is decided there.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.FailProcess
{
    /// <summary>
    /// 不合格处置单查询条件
    /// </summary>
    [Serializable]
    [QueryEntity]
    public class FailProcessBillCriteria : Criteria
    {
        public FailProcessBillCriteria()
        {
            // A new criteria starts with the creation date set to the recent three months at date
            // precision, so a query run without edits sends that range to GetFailProcessBills.
            CreateDate = new DateRange()
            {
                DateTimePart = DateTimePart.Date,
                DateRangeType = DateRangeType.Recent3Month,
            };
        }

        [Label("单号")]
        public static readonly Property<string> NoProperty = P<FailProcessBillCriteria>.Register(e => e.No);
        public string No
        {
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }

        [Label("工单号")]
        public static readonly Property<string> WorkOrderNoProperty = P<FailProcessBillCriteria>.Register(e => e.WorkOrderNo);
        public string WorkOrderNo
        {
            get { return GetProperty(WorkOrderNoProperty); }
            set { SetProperty(WorkOrderNoProperty, value); }
        }

        [Label("ERP工单号")]
        public static readonly Property<string> ErpWorkOrderNoProperty = P<FailProcessBillCriteria>.Register(e => e.ErpWorkOrderNo);
        public string ErpWorkOrderNo
        {
            get { return GetProperty(ErpWorkOrderNoProperty); }
            set { SetProperty(ErpWorkOrderNoProperty, value); }
        }

        [Label("ERP工单行号")]
        public static readonly Property<string> ErpWorkOrderNumberProperty = P<FailProcessBillCriteria>.Register(e => e.ErpWorkOrderNumber);
        public string ErpWorkOrderNumber
        {
            get { return GetProperty(ErpWorkOrderNumberProperty); }
            set { SetProperty(ErpWorkOrderNumberProperty, value); }
        }

        /// <summary>
        /// 资源（名称或编码）
        /// </summary>
        [Label("资源")]
        public static readonly Property<string> ResourceProperty = P<FailProcessBillCriteria>.Register(e => e.Resource);
        public string Resource
        {
            get { return GetProperty(ResourceProperty); }
            set { SetProperty(ResourceProperty, value); }
        }

        /// <summary>
        /// 车间（编码或名称）
        /// </summary>
        [Label("车间")]
        public static readonly Property<string> WorkShopKeyProperty = P<FailProcessBillCriteria>.Register(e => e.WorkShopKey);
        public string WorkShopKey
        {
            get { return GetProperty(WorkShopKeyProperty); }
            set { SetProperty(WorkShopKeyProperty, value); }
        }

        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<FailProcessBillCriteria>.RegisterRefId(e => e.ItemId);
        /// <summary>
        /// Nullable, so the item can be left empty; the Item property below is built on this id and
        /// reads or writes the same key.
        /// </summary>
        public double? ItemId
        {
            get { return (double?)GetRefNullableId(ItemIdProperty); }
            set { SetRefNullableId(ItemIdProperty, value); }
        }
        public static readonly RefEntityProperty<Item> ItemProperty = P<FailProcessBillCriteria>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        [Label("处置状态")]
        public static readonly Property<ProcessBillState?> ProcessBillStateProperty = P<FailProcessBillCriteria>.Register(e => e.ProcessBillState);
        /// <summary>
        /// Nullable, so the criteria can carry no state at all.
        /// </summary>
        public ProcessBillState? ProcessBillState
        {
            get { return GetProperty(ProcessBillStateProperty); }
            set { SetProperty(ProcessBillStateProperty, value); }
        }

        [Label("创建日期")]
        public static readonly Property<DateRange> CreateDateProperty = P<FailProcessBillCriteria>.Register(e => e.CreateDate);
        /// <summary>
        /// CreateDate is replaced as a whole through the setter; setting it to null hands null to
        /// the controller.
        /// </summary>
        public DateRange CreateDate
        {
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }

        /// <summary>
        /// Each query goes to the controller resolved from the service container at that moment,
        /// not to one held by the criteria.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<FailProcessBillController>().GetFailProcessBills(this);
        }
    }
}
