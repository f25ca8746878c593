/*
 * Query entity behind the MES work-order search: each property is one optional condition, and
 * Fetch turns the filled-in ones into a database query, ordered by Id descending and paged by
 * PagingInfo. Text criteria match as substrings, ids and enums match exactly, and the two date
 * ranges bound plan dates inclusively. State and PlanBeginDate come from the core criteria. State
 * also looks at the pause flag, so a given state value can select different rows than a plain
 * equality would.
 */
using System;
using System.Linq;
using CYVIVO;
using CYVIVO.Core.WorkOrders;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.WipResources;

namespace CYVIVO.MES.WorkOrders
{
    /// <summary>
    /// 生产工单查询条件（MES）
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("工单查询")]
    public class WorkOrderCriteria : CYVIVO.Core.WorkOrders.WorkOrderCriteria
    {
        /// <summary>
        /// 工单号
        /// </summary>
        [Label("工单号")]
        public static readonly Property<string> WorkOrderNoProperty = P<WorkOrderCriteria>.Register(e => e.WorkOrderNo);
        /// <summary>
        /// Matched as a substring of the work order's No; blank means no condition.
        /// </summary>
        public string WorkOrderNo
        {
            get { return this.GetProperty(WorkOrderNoProperty); }
            set { this.SetProperty(WorkOrderNoProperty, value); }
        }

        /// <summary>
        /// 通知单类型
        /// </summary>
        [Label("通知单类型")]
        public static readonly Property<WorkOrderNoteType?> NoteTypeProperty = P<WorkOrderCriteria>.Register(e => e.NoteType);
        /// <summary>
        /// Exact match when set; null leaves the note type open.
        /// </summary>
        public WorkOrderNoteType? NoteType
        {
            get { return this.GetProperty(NoteTypeProperty); }
            set { this.SetProperty(NoteTypeProperty, value); }
        }

        [Label("成套类型")]
        public static readonly Property<KitType?> KitTypeProperty = P<WorkOrderCriteria>.Register(e => e.KitType);
        public KitType? KitType
        {
            get { return this.GetProperty(KitTypeProperty); }
            set { this.SetProperty(KitTypeProperty, value); }
        }

        /// <summary>
        /// 客户订单号
        /// </summary>
        [Label("客户订单号")]
        public static readonly Property<string> CustomerOrderNoProperty = P<WorkOrderCriteria>.Register(e => e.CustomerOrderNo);
        /// <summary>
        /// Substring match on CustomerOrderNo; an empty string counts as not set, the same as null.
        /// </summary>
        public string CustomerOrderNo
        {
            get { return this.GetProperty(CustomerOrderNoProperty); }
            set { this.SetProperty(CustomerOrderNoProperty, value); }
        }

        /// <summary>
        /// 销售订单号
        /// </summary>
        [Label("销售订单号")]
        public static readonly Property<string> SaleOrderNoProperty = P<WorkOrderCriteria>.Register(e => e.SaleOrderNo);
        /// <summary>
        /// Substring match on SaleOrderNo.
        /// </summary>
        public string SaleOrderNo
        {
            get { return this.GetProperty(SaleOrderNoProperty); }
            set { this.SetProperty(SaleOrderNoProperty, value); }
        }

        /// <summary>
        /// 工艺单编号
        /// </summary>
        [Label("工艺单编号")]
        public static readonly Property<string> ProcessTechOrderCodeProperty = P<WorkOrderCriteria>.Register(e => e.ProcessTechOrderCode);
        /// <summary>
        /// Substring match on the order's ProcessTechOrderCode.
        /// </summary>
        public string ProcessTechOrderCode
        {
            get { return this.GetProperty(ProcessTechOrderCodeProperty); }
            set { this.SetProperty(ProcessTechOrderCodeProperty, value); }
        }

        /// <summary>
        /// 产品编码
        /// </summary>
        [Label("产品编码")]
        public static readonly Property<string> ItemCodeProperty = P<WorkOrderCriteria>.Register(e => e.ItemCode);
        /// <summary>
        /// Matched against the code of the order's Product, not a BOM item.
        /// </summary>
        public string ItemCode
        {
            get { return this.GetProperty(ItemCodeProperty); }
            set { this.SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// 产品名称
        /// </summary>
        [Label("产品名称")]
        public static readonly Property<string> ItemNameProperty = P<WorkOrderCriteria>.Register(e => e.ItemName);
        /// <summary>
        /// Substring of the Product's name.
        /// </summary>
        public string ItemName
        {
            get { return this.GetProperty(ItemNameProperty); }
            set { this.SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// 计划单号
        /// </summary>
        [Label("计划单号")]
        public static readonly Property<string> PlanNoProperty = P<WorkOrderCriteria>.Register(e => e.PlanNo);
        /// <summary>
        /// Substring match on PlanNo.
        /// </summary>
        public string PlanNo
        {
            get { return this.GetProperty(PlanNoProperty); }
            set { this.SetProperty(PlanNoProperty, value); }
        }

        /// <summary>
        /// SAP订单类型
        /// </summary>
        [Label("SAP订单类型")]
        public static readonly Property<string> SapOrderTypeProperty = P<WorkOrderCriteria>.Register(e => e.SapOrderType);
        /// <summary>
        /// Matched as a substring, so a partial SAP order type also finds orders.
        /// </summary>
        public string SapOrderType
        {
            get { return this.GetProperty(SapOrderTypeProperty); }
            set { this.SetProperty(SapOrderTypeProperty, value); }
        }

        /// <summary>
        /// 车间
        /// </summary>
        [Label("车间")]
        public static readonly IRefIdProperty WorkshopIdProperty = P<WorkOrderCriteria>.RegisterRefId(e => e.WorkshopId, ReferenceType.Normal);
        /// <summary>
        /// Compared exactly with the order's WorkShopId; Workshop is the Enterprise resolved from
        /// this id.
        /// </summary>
        public double? WorkshopId
        {
            get { return (double?)GetRefNullableId(WorkshopIdProperty); }
            set { SetRefNullableId(WorkshopIdProperty, value); }
        }
        public static readonly RefEntityProperty<Enterprise> WorkshopProperty = P<WorkOrderCriteria>.RegisterRef(e => e.Workshop, WorkshopIdProperty);
        public Enterprise Workshop
        {
            get { return GetRefEntity(WorkshopProperty); }
            set { SetRefEntity(WorkshopProperty, value); }
        }

        /// <summary>
        /// 资源
        /// </summary>
        [Label("资源")]
        public static readonly IRefIdProperty ResourceIdProperty = P<WorkOrderCriteria>.RegisterRefId(e => e.ResourceId, ReferenceType.Normal);
        /// <summary>
        /// Exact match on the order's ResourceId; Resource is the WipResource for the same id.
        /// </summary>
        public double? ResourceId
        {
            get { return (double?)GetRefNullableId(ResourceIdProperty); }
            set { SetRefNullableId(ResourceIdProperty, value); }
        }
        public static readonly RefEntityProperty<WipResource> ResourceProperty = P<WorkOrderCriteria>.RegisterRef(e => e.Resource, ResourceIdProperty);
        public WipResource Resource
        {
            get { return GetRefEntity(ResourceProperty); }
            set { SetRefEntity(ResourceProperty, value); }
        }

        /// <summary>
        /// 计划完成日期
        /// </summary>
        [Label("计划完成日期")]
        public static readonly Property<DateRange> PlanEndDateProperty = P<WorkOrderCriteria>.Register(e => e.PlanEndDate);
        /// <summary>
        /// Either bound may be missing. BeginValue alone gives PlanEndDate on or after it, EndValue
        /// alone gives on or before it, and both together give an inclusive range.
        /// </summary>
        public DateRange PlanEndDate
        {
            get { return this.GetProperty(PlanEndDateProperty); }
            set { this.SetProperty(PlanEndDateProperty, value); }
        }

        /// <summary>
        /// 拼版工单号
        /// </summary>
        [Label("拼版工单号")]
        public static readonly Property<string> PanelWorkOrderNoProperty = P<WorkOrderCriteria>.Register(e => e.PanelWorkOrderNo);
        /// <summary>
        /// Matched as a substring of the No of the order's PanelWorkOrder.
        /// </summary>
        public string PanelWorkOrderNo
        {
            get { return this.GetProperty(PanelWorkOrderNoProperty); }
            set { this.SetProperty(PanelWorkOrderNoProperty, value); }
        }

        /// <summary>
        /// 来源
        /// </summary>
        [Label("来源")]
        public static readonly Property<SourceType?> SourceProperty = P<WorkOrderCriteria>.Register(e => e.Source);
        /// <summary>
        /// Nullable so the search can include every source; a value filters by equality.
        /// </summary>
        public SourceType? Source
        {
            get { return this.GetProperty(SourceProperty); }
            set { this.SetProperty(SourceProperty, value); }
        }

        /// <summary>
        /// 按条件分页查询工单：编号类条件模糊匹配，车间、资源、状态相等，计划日期落在区间内；
        /// 新建、生产中只取未暂停的，暂停（Deleted）取已暂停的
        /// </summary>
        protected override EntityList Fetch()
        {
            // The query starts unfiltered over all work orders, and each block below calls Where
            // on it only when its criterion is filled in.
            var query = DB.Query<WorkOrder>();
            // Each value is copied into a local first so the lambda captures that value rather
            // than reading the criteria property.
            if (!string.IsNullOrEmpty(WorkOrderNo)) { var v = WorkOrderNo; query.Where(p => p.No.Contains(v)); }
            if (NoteType.HasValue) { var v = NoteType; query.Where(p => p.NoteType == v); }
            if (!string.IsNullOrEmpty(CustomerOrderNo)) { var v = CustomerOrderNo; query.Where(p => p.CustomerOrderNo.Contains(v)); }
            if (!string.IsNullOrEmpty(SaleOrderNo)) { var v = SaleOrderNo; query.Where(p => p.SaleOrderNo.Contains(v)); }
            if (!string.IsNullOrEmpty(ProcessTechOrderCode)) { var v = ProcessTechOrderCode; query.Where(p => p.ProcessTechOrderCode.Contains(v)); }
            if (!string.IsNullOrEmpty(ItemCode)) { var v = ItemCode; query.Where(p => p.Product.Code.Contains(v)); }
            if (!string.IsNullOrEmpty(ItemName)) { var v = ItemName; query.Where(p => p.Product.Name.Contains(v)); }
            if (!string.IsNullOrEmpty(PlanNo)) { var v = PlanNo; query.Where(p => p.PlanNo.Contains(v)); }
            if (!string.IsNullOrEmpty(SapOrderType)) { var v = SapOrderType; query.Where(p => p.SapOrderType.Contains(v)); }
            if (WorkshopId.HasValue) { var v = WorkshopId; query.Where(p => p.WorkShopId == v); }
            if (ResourceId.HasValue) { var v = ResourceId; query.Where(p => p.ResourceId == v); }
            // Source.Value is taken so that the comparison is against a non-nullable SourceType.
            if (Source.HasValue) { var v = Source.Value; query.Where(p => p.Source == v); }
            if (!string.IsNullOrEmpty(PanelWorkOrderNo)) { var v = PanelWorkOrderNo; query.Where(p => p.PanelWorkOrder.No.Contains(v)); }
            // State comes from the core criteria; null leaves the state unfiltered, paused orders
            // included.
            if (State.HasValue)
            {
                var state = State.Value;
                // New and Produce match only unpaused orders. Deleted instead selects paused
                // orders in Deleted or Produce state, so a paused Produce order shows up under
                // Deleted and not under Produce. Other states match exactly.
                if (state == WorkOrderState.New || state == WorkOrderState.Produce)
                    query.Where(p => p.State == state && p.IsPause == YesNo.No);
                else if (state == WorkOrderState.Deleted)
                    query.Where(p => (p.State == WorkOrderState.Deleted || p.State == WorkOrderState.Produce) && p.IsPause == YesNo.Yes);
                else
                    query.Where(p => p.State == state);
            }
            // PlanBeginDate is a DateRange from the core criteria, applied with the same inclusive
            // bounds as PlanEndDate.
            var begin = PlanBeginDate;
            // Each check guards against a null range, so an unset range or an unset bound adds no
            // condition.
            if (begin != null && begin.BeginValue.HasValue) { var v = begin.BeginValue.Value; query.Where(p => p.PlanBeginDate >= v); }
            if (begin != null && begin.EndValue.HasValue) { var v = begin.EndValue.Value; query.Where(p => p.PlanBeginDate <= v); }
            var end = PlanEndDate;
            if (end != null && end.BeginValue.HasValue) { var v = end.BeginValue.Value; query.Where(p => p.PlanEndDate >= v); }
            if (end != null && end.EndValue.HasValue) { var v = end.EndValue.Value; query.Where(p => p.PlanEndDate <= v); }
            // Sorted by Id descending before paging, so that pages are cut from one fixed order.
            query.OrderByDescending(p => p.Id);
            // PagingInfo limits the rows to the requested page, and view properties are loaded
            // with the entities.
            return query.ToList(PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
