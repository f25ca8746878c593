/*
 * Entity over a database view listing process-technique orders that are still unarranged, each
 * joined with its production order, the process item, the process technique and the top-level
 * order. Each row stands for one process-technique order: Id and ProcessTechOrderId both come from
 * it. Order-level fields such as quantity, dates, priority and factory are repeated from the
 * production-order view on every process-order row of that order. Demand_UnarrangedConfig builds
 * the query and maps it as a view; each property has a snake-case alias in its select, e.g.
 * ProductOrderCode as Product_Order_Code.
 */
using System;
using CYVIVO.APS.Common.AdvancePlans;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.Domain;
using CYVIVO.MetaModel;

namespace CYVIVO.APS.AdvancePlan.Program.Entities
{
    /// <summary>
    /// 未排产需求：未排的制程工艺单及其生产订单（视图，见 Demand_UnarrangedConfig）
    /// </summary>
    [RootEntity]
    [Serializable]
    public class Demand_Unarranged : Entity<double>
    {
        /// <summary>
        /// Fields from here through OrderGroup come from the production-order view (r1) of the
        /// order that owns this process order, except TopOrderCode.
        /// </summary>
        public static readonly Property<Double> ProductOrderIdProperty = P<Demand_Unarranged>.Register(e => e.ProductOrderId);
        public Double ProductOrderId
        {
            get { return GetProperty(ProductOrderIdProperty); }
            set { SetProperty(ProductOrderIdProperty, value); }
        }

        public static readonly Property<String> ProductOrderCodeProperty = P<Demand_Unarranged>.Register(e => e.ProductOrderCode);
        public String ProductOrderCode
        {
            get { return GetProperty(ProductOrderCodeProperty); }
            set { SetProperty(ProductOrderCodeProperty, value); }
        }

        /// <summary>
        /// Sales number copied from the production order.
        /// </summary>
        public static readonly Property<String> SaleNoProperty = P<Demand_Unarranged>.Register(e => e.SaleNo);
        public String SaleNo
        {
            get { return GetProperty(SaleNoProperty); }
            set { SetProperty(SaleNoProperty, value); }
        }

        /// <summary>
        /// Item of the production order; the process order's own item is ProcessItemId.
        /// </summary>
        public static readonly Property<Double> ItemIdProperty = P<Demand_Unarranged>.Register(e => e.ItemId);
        public Double ItemId
        {
            get { return GetProperty(ItemIdProperty); }
            set { SetProperty(ItemIdProperty, value); }
        }

        /// <summary>
        /// Model of the production order, nullable; not the same as ProcessModelId, which comes
        /// from the process item.
        /// </summary>
        public static readonly Property<Double?> ModelIdProperty = P<Demand_Unarranged>.Register(e => e.ModelId);
        public Double? ModelId
        {
            get { return GetProperty(ModelIdProperty); }
            set { SetProperty(ModelIdProperty, value); }
        }

        /// <summary>
        /// Customer of the production order, nullable.
        /// </summary>
        public static readonly Property<Double?> CustomerIdProperty = P<Demand_Unarranged>.Register(e => e.CustomerId);
        public Double? CustomerId
        {
            get { return GetProperty(CustomerIdProperty); }
            set { SetProperty(CustomerIdProperty, value); }
        }

        /// <summary>
        /// Total quantity of the production order; the quantity of this process order still to be
        /// arranged is Amount.
        /// </summary>
        public static readonly Property<Decimal> QtyProperty = P<Demand_Unarranged>.Register(e => e.Qty);
        public Decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// State of the production order; the process order's own state is ProcessOrderState.
        /// </summary>
        public static readonly Property<ProductOrderState> OrderStateProperty = P<Demand_Unarranged>.Register(e => e.OrderState);
        public ProductOrderState OrderState
        {
            get { return GetProperty(OrderStateProperty); }
            set { SetProperty(OrderStateProperty, value); }
        }

        /// <summary>
        /// Suggested start and end of the whole production order; the process-level counterparts
        /// are ProcessSuggestStart and ProcessSuggestEnd.
        /// </summary>
        public static readonly Property<DateTime?> SuggestStartProperty = P<Demand_Unarranged>.Register(e => e.SuggestStart);
        public DateTime? SuggestStart
        {
            get { return GetProperty(SuggestStartProperty); }
            set { SetProperty(SuggestStartProperty, value); }
        }

        public static readonly Property<DateTime?> SuggestEndProperty = P<Demand_Unarranged>.Register(e => e.SuggestEnd);
        public DateTime? SuggestEnd
        {
            get { return GetProperty(SuggestEndProperty); }
            set { SetProperty(SuggestEndProperty, value); }
        }

        /// <summary>
        /// Order-level raw material date, with ProcessRawMaterialDate as its process-level
        /// counterpart.
        /// </summary>
        public static readonly Property<DateTime?> RawMaterialDateProperty = P<Demand_Unarranged>.Register(e => e.RawMaterialDate);
        public DateTime? RawMaterialDate
        {
            get { return GetProperty(RawMaterialDateProperty); }
            set { SetProperty(RawMaterialDateProperty, value); }
        }

        /// <summary>
        /// The required and promised delivery dates are non-nullable, unlike the suggested dates
        /// above.
        /// </summary>
        public static readonly Property<DateTime> RequireDeliveryProperty = P<Demand_Unarranged>.Register(e => e.RequireDelivery);
        public DateTime RequireDelivery
        {
            get { return GetProperty(RequireDeliveryProperty); }
            set { SetProperty(RequireDeliveryProperty, value); }
        }

        public static readonly Property<DateTime> PromiseDeliveryProperty = P<Demand_Unarranged>.Register(e => e.PromiseDelivery);
        public DateTime PromiseDelivery
        {
            get { return GetProperty(PromiseDeliveryProperty); }
            set { SetProperty(PromiseDeliveryProperty, value); }
        }

        /// <summary>
        /// Priority of the production order, shared by all of its process orders in this view.
        /// </summary>
        public static readonly Property<Int32> PriorityProperty = P<Demand_Unarranged>.Register(e => e.Priority);
        public Int32 Priority
        {
            get { return GetProperty(PriorityProperty); }
            set { SetProperty(PriorityProperty, value); }
        }

        /// <summary>
        /// Assignment basis text of the production order.
        /// </summary>
        public static readonly Property<String> AssignBasisProperty = P<Demand_Unarranged>.Register(e => e.AssignBasis);
        public String AssignBasis
        {
            get { return GetProperty(AssignBasisProperty); }
            set { SetProperty(AssignBasisProperty, value); }
        }

        /// <summary>
        /// TopOrderId comes from the order itself, and TopOrderCode from a left join on that id, so
        /// TopOrderCode is null when there is no top order or no match.
        /// </summary>
        public static readonly Property<Double?> TopOrderIdProperty = P<Demand_Unarranged>.Register(e => e.TopOrderId);
        public Double? TopOrderId
        {
            get { return GetProperty(TopOrderIdProperty); }
            set { SetProperty(TopOrderIdProperty, value); }
        }

        public static readonly Property<String> TopOrderCodeProperty = P<Demand_Unarranged>.Register(e => e.TopOrderCode);
        public String TopOrderCode
        {
            get { return GetProperty(TopOrderCodeProperty); }
            set { SetProperty(TopOrderCodeProperty, value); }
        }

        /// <summary>
        /// FactoryId and AppointFactoryId are both copied from the production order as non-nullable
        /// doubles.
        /// </summary>
        public static readonly Property<Double> FactoryIdProperty = P<Demand_Unarranged>.Register(e => e.FactoryId);
        public Double FactoryId
        {
            get { return GetProperty(FactoryIdProperty); }
            set { SetProperty(FactoryIdProperty, value); }
        }

        public static readonly Property<Double> AppointFactoryIdProperty = P<Demand_Unarranged>.Register(e => e.AppointFactoryId);
        public Double AppointFactoryId
        {
            get { return GetProperty(AppointFactoryIdProperty); }
            set { SetProperty(AppointFactoryIdProperty, value); }
        }

        /// <summary>
        /// ReviewStatus, OrderType and RealStatus are production-order enums copied as they stand.
        /// </summary>
        public static readonly Property<ReviewStatus> ReviewStatusProperty = P<Demand_Unarranged>.Register(e => e.ReviewStatus);
        public ReviewStatus ReviewStatus
        {
            get { return GetProperty(ReviewStatusProperty); }
            set { SetProperty(ReviewStatusProperty, value); }
        }

        public static readonly Property<ProductOrderType> OrderTypeProperty = P<Demand_Unarranged>.Register(e => e.OrderType);
        public ProductOrderType OrderType
        {
            get { return GetProperty(OrderTypeProperty); }
            set { SetProperty(OrderTypeProperty, value); }
        }

        public static readonly Property<RealStatus> RealStatusProperty = P<Demand_Unarranged>.Register(e => e.RealStatus);
        public RealStatus RealStatus
        {
            get { return GetProperty(RealStatusProperty); }
            set { SetProperty(RealStatusProperty, value); }
        }

        /// <summary>
        /// Lock flag of the production order.
        /// </summary>
        public static readonly Property<bool> IsLockedProperty = P<Demand_Unarranged>.Register(e => e.IsLocked);
        public bool IsLocked
        {
            get { return GetProperty(IsLockedProperty); }
            set { SetProperty(IsLockedProperty, value); }
        }

        public static readonly Property<DateTime?> ArrivalDateProperty = P<Demand_Unarranged>.Register(e => e.ArrivalDate);
        public DateTime? ArrivalDate
        {
            get { return GetProperty(ArrivalDateProperty); }
            set { SetProperty(ArrivalDateProperty, value); }
        }

        /// <summary>
        /// OrderGroup is the last order-level column; the fields after it describe the
        /// process-technique order.
        /// </summary>
        public static readonly Property<String> OrderGroupProperty = P<Demand_Unarranged>.Register(e => e.OrderGroup);
        public String OrderGroup
        {
            get { return GetProperty(OrderGroupProperty); }
            set { SetProperty(OrderGroupProperty, value); }
        }

        /// <summary>
        /// Comes from the process-technique order (r2), not from the production order, and may be
        /// null.
        /// </summary>
        public static readonly Property<Decimal?> IntervalDaysProperty = P<Demand_Unarranged>.Register(e => e.IntervalDays);
        public Decimal? IntervalDays
        {
            get { return GetProperty(IntervalDaysProperty); }
            set { SetProperty(IntervalDaysProperty, value); }
        }

        /// <summary>
        /// Same value as Id, because the select maps both from the process-technique order's Id.
        /// </summary>
        public static readonly Property<Double> ProcessTechOrderIdProperty = P<Demand_Unarranged>.Register(e => e.ProcessTechOrderId);
        public Double ProcessTechOrderId
        {
            get { return GetProperty(ProcessTechOrderIdProperty); }
            set { SetProperty(ProcessTechOrderIdProperty, value); }
        }

        /// <summary>
        /// Item of the process order, nullable; it is the key of the left join to the item table.
        /// </summary>
        public static readonly Property<Double?> ProcessItemIdProperty = P<Demand_Unarranged>.Register(e => e.ProcessItemId);
        public Double? ProcessItemId
        {
            get { return GetProperty(ProcessItemIdProperty); }
            set { SetProperty(ProcessItemIdProperty, value); }
        }

        /// <summary>
        /// Read from the item left-joined on ProcessItemId, so it is null when ProcessItemId is
        /// null or matches no item.
        /// </summary>
        public static readonly Property<Double?> ProcessModelIdProperty = P<Demand_Unarranged>.Register(e => e.ProcessModelId);
        public Double? ProcessModelId
        {
            get { return GetProperty(ProcessModelIdProperty); }
            set { SetProperty(ProcessModelIdProperty, value); }
        }

        /// <summary>
        /// Read from the process technique joined by ProcessTechId with an inner join, so a process
        /// order whose technique is missing does not appear in the view.
        /// </summary>
        public static readonly Property<Double> ProcessTechTypeIdProperty = P<Demand_Unarranged>.Register(e => e.ProcessTechTypeId);
        public Double ProcessTechTypeId
        {
            get { return GetProperty(ProcessTechTypeIdProperty); }
            set { SetProperty(ProcessTechTypeIdProperty, value); }
        }

        /// <summary>
        /// Technique of the process order, also the join key for ProcessTechTypeId and
        /// IsBottleneck.
        /// </summary>
        public static readonly Property<Double> ProcessTechIdProperty = P<Demand_Unarranged>.Register(e => e.ProcessTechId);
        public Double ProcessTechId
        {
            get { return GetProperty(ProcessTechIdProperty); }
            set { SetProperty(ProcessTechIdProperty, value); }
        }

        public static readonly Property<String> ProcessTechOrderCodeProperty = P<Demand_Unarranged>.Register(e => e.ProcessTechOrderCode);
        public String ProcessTechOrderCode
        {
            get { return GetProperty(ProcessTechOrderCodeProperty); }
            set { SetProperty(ProcessTechOrderCodeProperty, value); }
        }

        /// <summary>
        /// Unarranged quantity of the process order (UnArrageQty), not the production order's Qty;
        /// e.g. an order of 100 with 40 already arranged on this process gives Qty 100 and Amount
        /// 60.
        /// </summary>
        public static readonly Property<Decimal> AmountProperty = P<Demand_Unarranged>.Register(e => e.Amount);
        public Decimal Amount
        {
            get { return GetProperty(AmountProperty); }
            set { SetProperty(AmountProperty, value); }
        }

        /// <summary>
        /// Resource group of the process order, nullable.
        /// </summary>
        public static readonly Property<Double?> ResourceGroupIdProperty = P<Demand_Unarranged>.Register(e => e.ResourceGroupId);
        public Double? ResourceGroupId
        {
            get { return GetProperty(ResourceGroupIdProperty); }
            set { SetProperty(ResourceGroupIdProperty, value); }
        }

        /// <summary>
        /// Always UNARRANGE in this view, since the query keeps only process orders in that state.
        /// </summary>
        public static readonly Property<ProcessTechOrderState> ProcessOrderStateProperty = P<Demand_Unarranged>.Register(e => e.ProcessOrderState);
        public ProcessTechOrderState ProcessOrderState
        {
            get { return GetProperty(ProcessOrderStateProperty); }
            set { SetProperty(ProcessOrderStateProperty, value); }
        }

        /// <summary>
        /// Suggested start and end of this process order, both nullable.
        /// </summary>
        public static readonly Property<DateTime?> ProcessSuggestStartProperty = P<Demand_Unarranged>.Register(e => e.ProcessSuggestStart);
        public DateTime? ProcessSuggestStart
        {
            get { return GetProperty(ProcessSuggestStartProperty); }
            set { SetProperty(ProcessSuggestStartProperty, value); }
        }

        public static readonly Property<DateTime?> ProcessSuggestEndProperty = P<Demand_Unarranged>.Register(e => e.ProcessSuggestEnd);
        public DateTime? ProcessSuggestEnd
        {
            get { return GetProperty(ProcessSuggestEndProperty); }
            set { SetProperty(ProcessSuggestEndProperty, value); }
        }

        /// <summary>
        /// Raw material date at process level, nullable.
        /// </summary>
        public static readonly Property<DateTime?> ProcessRawMaterialDateProperty = P<Demand_Unarranged>.Register(e => e.ProcessRawMaterialDate);
        public DateTime? ProcessRawMaterialDate
        {
            get { return GetProperty(ProcessRawMaterialDateProperty); }
            set { SetProperty(ProcessRawMaterialDateProperty, value); }
        }

        /// <summary>
        /// Key completion date of the process order, nullable.
        /// </summary>
        public static readonly Property<DateTime?> CruxCompleteDateProperty = P<Demand_Unarranged>.Register(e => e.CruxCompleteDate);
        public DateTime? CruxCompleteDate
        {
            get { return GetProperty(CruxCompleteDateProperty); }
            set { SetProperty(CruxCompleteDateProperty, value); }
        }

        /// <summary>
        /// Link to another process-technique order, null when none is set.
        /// </summary>
        public static readonly Property<Double?> NextProcessTechOrderIdProperty = P<Demand_Unarranged>.Register(e => e.NextProcessTechOrderId);
        public Double? NextProcessTechOrderId
        {
            get { return GetProperty(NextProcessTechOrderIdProperty); }
            set { SetProperty(NextProcessTechOrderIdProperty, value); }
        }

        /// <summary>
        /// Nullable ProductRelation copied from the process order.
        /// </summary>
        public static readonly Property<ProductRelation?> ProductRelationProperty = P<Demand_Unarranged>.Register(e => e.ProductRelation);
        public ProductRelation? ProductRelation
        {
            get { return GetProperty(ProductRelationProperty); }
            set { SetProperty(ProductRelationProperty, value); }
        }

        /// <summary>
        /// Node number of the process order.
        /// </summary>
        public static readonly Property<Int32> NodeNumberProperty = P<Demand_Unarranged>.Register(e => e.NodeNumber);
        public Int32 NodeNumber
        {
            get { return GetProperty(NodeNumberProperty); }
            set { SetProperty(NodeNumberProperty, value); }
        }

        /// <summary>
        /// Taken from the process technique (r4), so every process order of the same technique
        /// carries the same flag.
        /// </summary>
        public static readonly Property<bool> IsBottleneckProperty = P<Demand_Unarranged>.Register(e => e.IsBottleneck);
        public bool IsBottleneck
        {
            get { return GetProperty(IsBottleneckProperty); }
            set { SetProperty(IsBottleneckProperty, value); }
        }

    }

    /// <summary>
    /// Maps the entity onto a query passed as a delegate through MapView, not onto a table.
    /// </summary>
    internal class Demand_UnarrangedConfig : EntityConfig<Demand_Unarranged>
    {
        /// <summary>
        /// Inner joins keep only process orders that match a row of the production-order view and a
        /// process technique; the item and top order come from left joins, so their columns may be
        /// null. The filter keeps process orders in state UNARRANGE only.
        /// </summary>
        protected override void ConfigMeta()
        {
            // 未排的制程工艺单连同生产订单、物料、制程与顶层订单
            Func<CYVIVO.Domain.Query.IQuery> q = () => DB.Query<CYVIVO.APS.ProductionOrders.ProductOrderItemViewModel>("r1")
                .Join<CYVIVO.APS.ProcessTechOrders.ProcessTechOrder>("r2", (a, b) => a.Id == b.ProductOrderId)
                .LeftJoin<CYVIVO.APS.ProcessTechOrders.ProcessTechOrder, CYVIVO.Items.Item>("r3", (c, d) => c.ProcessTechItemId == d.Id)
                .Join<CYVIVO.APS.ProcessTechOrders.ProcessTechOrder, CYVIVO.Resources.ProcessTechs.ProcessTech>("r4", (e, f) => e.ProcessTechId == f.Id)
                .LeftJoin<CYVIVO.APS.ProductionOrders.ProductOrderItemViewModel, CYVIVO.APS.ProductionOrders.ProductOrder>("r6", (m, n) => m.TopOrderId == n.Id)
                .Where<CYVIVO.APS.ProcessTechOrders.ProcessTechOrder>((a, b) => b.OrderState == ProcessTechOrderState.UNARRANGE)
                .Select<CYVIVO.APS.ProcessTechOrders.ProcessTechOrder, CYVIVO.Items.Item, CYVIVO.Resources.ProcessTechs.ProcessTech, CYVIVO.APS.ProductionOrders.ProductOrder>((r1, r2, r3, r4, r6) => new
                {
                    Id = r2.Id,
                    Product_Order_Id = r1.Id,
                    Product_Order_Code = r1.Code,
                    Sale_No = r1.SaleNo,
                    Item_Id = r1.ItemId,
                    Model_Id = r1.ModelId,
                    Customer_Id = r1.CustomerId,
                    Qty = r1.Qty,
                    Order_State = r1.OrderState,
                    Suggest_Start = r1.SuggestStart,
                    Suggest_End = r1.SuggestEnd,
                    Raw_Material_Date = r1.RawMaterialDate,
                    Require_Delivery = r1.RequireDelivery,
                    Promise_Delivery = r1.PromiseDelivery,
                    Priority = r1.Priority,
                    Assign_Basis = r1.AssignBasis,
                    Top_Order_Id = r1.TopOrderId,
                    Top_Order_Code = r6.Code,
                    Factory_Id = r1.FactoryId,
                    Appoint_Factory_Id = r1.AppointFactoryId,
                    Review_Status = r1.ReviewStatus,
                    Order_Type = r1.OrderType,
                    Real_Status = r1.RealStatus,
                    Is_Locked = r1.IsLocked,
                    Arrival_Date = r1.ArrivalDate,
                    Order_Group = r1.OrderGroup,
                    Interval_Days = r2.IntervalDays,
                    Process_Tech_Order_Id = r2.Id,
                    Process_Item_Id = r2.ProcessTechItemId,
                    Process_Model_Id = r3.ModelId,
                    Process_Tech_Type_Id = r4.ProcessTechTypeId,
                    Process_Tech_Id = r2.ProcessTechId,
                    Process_Tech_Order_Code = r2.Code,
                    Amount = r2.UnArrageQty,
                    Resource_Group_Id = r2.ResourceGroupId,
                    Process_Order_State = r2.OrderState,
                    Process_Suggest_Start = r2.SuggestStart,
                    Process_Suggest_End = r2.SuggestEnd,
                    Process_Raw_Material_Date = r2.RawMaterialDate,
                    Crux_Complete_Date = r2.CruxCompleteDate,
                    Next_Process_Tech_Order_Id = r2.NextProcessTechOrderId,
                    Product_Relation = r2.ProductRelation,
                    Node_Number = r2.NodeNumber,
                    Is_Bottleneck = r4.IsBottleneck
                })
                .ToQuery();
            // The select's aliases follow the property names in snake case, e.g.
            // ProcessTechOrderCode as Process_Tech_Order_Code, and MapAllProperties maps the whole
            // set.
            Meta.MapView(q).MapAllProperties();
            // Rows are handled as a flat list, not as a tree.
            Meta.IsTreeEntity = false;
        }
    }
}
