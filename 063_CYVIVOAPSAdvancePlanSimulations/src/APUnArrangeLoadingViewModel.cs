/*
 * Defines a serializable flat row that puts the fields of a demand order next to the fields of one
 * of its process orders. The demand order fields are its quantity, its planned and promised dates,
 * its states and its factory. The process order fields are its quantity, its planned dates, its
 * resource group and the link to the next process order. Each value is declared as a static
 * Property descriptor registered through P<APUnArrangeLoadingViewModel>.Register, and it is read
 * or written only through the base class's GetProperty and SetProperty, so the class declares no
 * backing fields of its own. No member reads another member, so callers can set the properties in
 * any order and read them back.
 */
using System;
using CYVIVO.APS.Common.AdvancePlans;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.Domain;

namespace CYVIVO.APS.AdvancePlan.Simulations
{
    /// <summary>
    /// The two attributes mark the class for the domain framework and for .NET runtime
    /// serialization. Static descriptor fields belong to the type and are not carried in a
    /// serialized instance, only the per-instance values are.
    /// </summary>
    [RootEntity]
    [Serializable]
    public class APUnArrangeLoadingViewModel : Entity<Double>
    {
        #region 属性

        /// <summary>
        /// Every descriptor follows the same pattern: it is a static readonly field created once,
        /// when the type initialises, and the lambda names the property it stands for. The type
        /// argument of Property must match the property's declared type exactly, here Double, or
        /// the getter and setter below would not compile.
        /// </summary>
        public static readonly Property<Double> ProductOrderIdProperty = P<APUnArrangeLoadingViewModel>.Register(e => e.ProductOrderId);
        /// <summary>
        /// 需求单Id
        /// </summary>
        public Double ProductOrderId
        {
            // The getter asks the base class for the value stored under the descriptor. Because of
            // this, a value written into a private field instead of through SetProperty would
            // never be seen by readers.
            get { return GetProperty(ProductOrderIdProperty); }
            // Any check or conversion added to a setter still has to end in SetProperty with the
            // same descriptor, so that the getter returns the new value.
            set { SetProperty(ProductOrderIdProperty, value); }
        }

        /// <summary>
        /// The type is a plain String and nothing here trims or validates it, so the value can be
        /// null or empty if the caller leaves it that way.
        /// </summary>
        public static readonly Property<String> ProductOrderCodeProperty = P<APUnArrangeLoadingViewModel>.Register(e => e.ProductOrderCode);
        /// <summary>
        /// 需求单编号
        /// </summary>
        public String ProductOrderCode
        {
            get { return GetProperty(ProductOrderCodeProperty); }
            set { SetProperty(ProductOrderCodeProperty, value); }
        }

        /// <summary>
        /// This is a string with no format check, held alongside the numeric ProductOrderId.
        /// Nothing in this class ties the two together.
        /// </summary>
        public static readonly Property<String> SaleNoProperty = P<APUnArrangeLoadingViewModel>.Register(e => e.SaleNo);
        /// <summary>
        /// 销售订单号
        /// </summary>
        public String SaleNo
        {
            get { return GetProperty(SaleNoProperty); }
            set { SetProperty(SaleNoProperty, value); }
        }

        /// <summary>
        /// The type is non-nullable Double, unlike ModelId and CustomerId below, so this property
        /// cannot express "no item" as null.
        /// </summary>
        public static readonly Property<Double> ItemIdProperty = P<APUnArrangeLoadingViewModel>.Register(e => e.ItemId);
        /// <summary>
        /// 物料Id
        /// </summary>
        public Double ItemId
        {
            get { return GetProperty(ItemIdProperty); }
            set { SetProperty(ItemIdProperty, value); }
        }

        /// <summary>
        /// The type is nullable, so callers must handle HasValue being false before they use the id
        /// as a key.
        /// </summary>
        public static readonly Property<Double?> ModelIdProperty = P<APUnArrangeLoadingViewModel>.Register(e => e.ModelId);
        /// <summary>
        /// 车型Id
        /// </summary>
        public Double? ModelId
        {
            get { return GetProperty(ModelIdProperty); }
            set { SetProperty(ModelIdProperty, value); }
        }

        public static readonly Property<Double?> CustomerIdProperty = P<APUnArrangeLoadingViewModel>.Register(e => e.CustomerId);
        /// <summary>
        /// 客户Id
        /// </summary>
        public Double? CustomerId
        {
            get { return GetProperty(CustomerIdProperty); }
            set { SetProperty(CustomerIdProperty, value); }
        }

        /// <summary>
        /// This is the quantity for the whole demand order. Amount, further down, holds the
        /// quantity for the single process order, and no rule here relates the two values.
        /// </summary>
        public static readonly Property<Decimal> QtyProperty = P<APUnArrangeLoadingViewModel>.Register(e => e.Qty);
        /// <summary>
        /// 总数量
        /// </summary>
        public Decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// The type is the ProductOrderState enum. ProcessOrderState, below, uses a separate
        /// ProcessTechOrderState enum, so the two states cannot be compared directly.
        /// </summary>
        public static readonly Property<ProductOrderState> OrderStateProperty = P<APUnArrangeLoadingViewModel>.Register(e => e.OrderState);
        /// <summary>
        /// 生产单状态
        /// </summary>
        public ProductOrderState OrderState
        {
            get { return GetProperty(OrderStateProperty); }
            set { SetProperty(OrderStateProperty, value); }
        }

        /// <summary>
        /// The order-level planned start and end are nullable, so an order that has not been
        /// planned yet can carry null. The process-level counterparts, ProcessSuggestStart and
        /// ProcessSuggestEnd, follow the same nullable pattern.
        /// </summary>
        public static readonly Property<DateTime?> SuggestStartProperty = P<APUnArrangeLoadingViewModel>.Register(e => e.SuggestStart);
        /// <summary>
        /// 计划开工时间
        /// </summary>
        public DateTime? SuggestStart
        {
            get { return GetProperty(SuggestStartProperty); }
            set { SetProperty(SuggestStartProperty, value); }
        }

        /// <summary>
        /// No invariant such as end after start is enforced between SuggestStart and SuggestEnd. A
        /// value of SuggestEnd earlier than SuggestStart is stored as given.
        /// </summary>
        public static readonly Property<DateTime?> SuggestEndProperty = P<APUnArrangeLoadingViewModel>.Register(e => e.SuggestEnd);
        /// <summary>
        /// 计划完工时间
        /// </summary>
        public DateTime? SuggestEnd
        {
            get { return GetProperty(SuggestEndProperty); }
            set { SetProperty(SuggestEndProperty, value); }
        }

        /// <summary>
        /// The type is nullable DateTime. The separate ProcessRawMaterialDate below keeps the same
        /// kind of date for the process order.
        /// </summary>
        public static readonly Property<DateTime?> RawMaterialDateProperty = P<APUnArrangeLoadingViewModel>.Register(e => e.RawMaterialDate);
        /// <summary>
        /// 原料齐套时间
        /// </summary>
        public DateTime? RawMaterialDate
        {
            get { return GetProperty(RawMaterialDateProperty); }
            set { SetProperty(RawMaterialDateProperty, value); }
        }

        /// <summary>
        /// Unlike the planned dates, the two delivery dates are non-nullable DateTime. Code that
        /// reads them always gets a DateTime value and never gets null.
        /// </summary>
        public static readonly Property<DateTime> RequireDeliveryProperty = P<APUnArrangeLoadingViewModel>.Register(e => e.RequireDelivery);
        /// <summary>
        /// 要求交期
        /// </summary>
        public DateTime RequireDelivery
        {
            get { return GetProperty(RequireDeliveryProperty); }
            set { SetProperty(RequireDeliveryProperty, value); }
        }

        /// <summary>
        /// The class does not compare PromiseDelivery with RequireDelivery. Any lateness check has
        /// to be computed by the code that reads both values.
        /// </summary>
        public static readonly Property<DateTime> PromiseDeliveryProperty = P<APUnArrangeLoadingViewModel>.Register(e => e.PromiseDelivery);
        /// <summary>
        /// 承诺交期
        /// </summary>
        public DateTime PromiseDelivery
        {
            get { return GetProperty(PromiseDeliveryProperty); }
            set { SetProperty(PromiseDeliveryProperty, value); }
        }

        /// <summary>
        /// The type is Int32, with no range or ordering rule applied here. Both the meaning of
        /// larger versus smaller values and any sorting are up to the consumers.
        /// </summary>
        public static readonly Property<Int32> PriorityProperty = P<APUnArrangeLoadingViewModel>.Register(e => e.Priority);
        /// <summary>
        /// 优先级
        /// </summary>
        public Int32 Priority
        {
            get { return GetProperty(PriorityProperty); }
            set { SetProperty(PriorityProperty, value); }
        }
        
        /// <summary>
        /// The type is a free-form String rather than an enum, so its possible values are not
        /// restricted by this class.
        /// </summary>
        public static readonly Property<String> AssignBasisProperty = P<APUnArrangeLoadingViewModel>.Register(e => e.AssignBasis);
        /// <summary>
        /// 齐套性状态
        /// </summary>
        public String AssignBasis
        {
            get { return GetProperty(AssignBasisProperty); }
            set { SetProperty(AssignBasisProperty, value); }
        }

        /// <summary>
        /// TopOrderId and TopOrderCode are set independently of each other. Nothing keeps them
        /// consistent, and the id may be null while the code is not.
        /// </summary>
        public static readonly Property<Double?> TopOrderIdProperty = P<APUnArrangeLoadingViewModel>.Register(e => e.TopOrderId);
        /// <summary>
        /// 驱动主需求单Id
        /// </summary>
        public Double? TopOrderId
        {
            get { return GetProperty(TopOrderIdProperty); }
            set { SetProperty(TopOrderIdProperty, value); }
        }

        public static readonly Property<String> TopOrderCodeProperty = P<APUnArrangeLoadingViewModel>.Register(e => e.TopOrderCode);
        /// <summary>
        /// 驱动主需求单编号
        /// </summary>
        public String TopOrderCode
        {
            get { return GetProperty(TopOrderCodeProperty); }
            set { SetProperty(TopOrderCodeProperty, value); }
        }

        /// <summary>
        /// FactoryId and AppointFactoryId are both non-nullable Double and are stored separately.
        /// The class neither chooses between them nor requires them to be equal.
        /// </summary>
        public static readonly Property<Double> FactoryIdProperty = P<APUnArrangeLoadingViewModel>.Register(e => e.FactoryId);
        /// <summary>
        /// 工厂Id
        /// </summary>
        public Double FactoryId
        {
            get { return GetProperty(FactoryIdProperty); }
            set { SetProperty(FactoryIdProperty, value); }
        }

        public static readonly Property<Double> AppointFactoryIdProperty = P<APUnArrangeLoadingViewModel>.Register(e => e.AppointFactoryId);
        /// <summary>
        /// 指定工厂Id
        /// </summary>
        public Double AppointFactoryId
        {
            get { return GetProperty(AppointFactoryIdProperty); }
            set { SetProperty(AppointFactoryIdProperty, value); }
        }

        /// <summary>
        /// The value is held as the ReviewStatus enum, and the property shares the name of its
        /// type.
        /// </summary>
        public static readonly Property<ReviewStatus> ReviewStatusProperty = P<APUnArrangeLoadingViewModel>.Register(e => e.ReviewStatus);
        /// <summary>
        /// 审核状态
        /// </summary>
        public ReviewStatus ReviewStatus
        {
            get { return GetProperty(ReviewStatusProperty); }
            set { SetProperty(ReviewStatusProperty, value); }
        }

        public static readonly Property<ProductOrderType> OrderTypeProperty = P<APUnArrangeLoadingViewModel>.Register(e => e.OrderType);
        /// <summary>
        /// 需求单类型
        /// </summary>
        public ProductOrderType OrderType
        {
            get { return GetProperty(OrderTypeProperty); }
            set { SetProperty(OrderTypeProperty, value); }
        }

        /// <summary>
        /// The property name matches its enum type, RealStatus, in the same way as ReviewStatus
        /// above.
        /// </summary>
        public static readonly Property<RealStatus> RealStatusProperty = P<APUnArrangeLoadingViewModel>.Register(e => e.RealStatus);
        /// <summary>
        /// 实绩状态
        /// </summary>
        public RealStatus RealStatus
        {
            get { return GetProperty(RealStatusProperty); }
            set { SetProperty(RealStatusProperty, value); }
        }

        /// <summary>
        /// The type is a plain bool, with no effect inside this class. Setting it does not block
        /// changes to the other properties.
        /// </summary>
        public static readonly Property<bool> IsLockedProperty = P<APUnArrangeLoadingViewModel>.Register(e => e.IsLocked);
        /// <summary>
        /// 是否锁定
        /// </summary>
        public bool IsLocked
        {
            get { return GetProperty(IsLockedProperty); }
            set { SetProperty(IsLockedProperty, value); }
        }

        /// <summary>
        /// The type is nullable DateTime, so null can stand for a date that is not known.
        /// </summary>
        public static readonly Property<DateTime?> ArrivalDateProperty = P<APUnArrangeLoadingViewModel>.Register(e => e.ArrivalDate);
        /// <summary>
        /// 到货时间
        /// </summary>
        public DateTime? ArrivalDate
        {
            get { return GetProperty(ArrivalDateProperty); }
            set { SetProperty(ArrivalDateProperty, value); }
        }

        /// <summary>
        /// The type is a String with no structure enforced by this class.
        /// </summary>
        public static readonly Property<String> OrderGroupProperty = P<APUnArrangeLoadingViewModel>.Register(e => e.OrderGroup);
        /// <summary>
        /// 需求单组信息
        /// </summary>
        public String OrderGroup
        {
            get { return GetProperty(OrderGroupProperty); }
            set { SetProperty(OrderGroupProperty, value); }
        }

        /// <summary>
        /// The type is nullable Decimal, so a missing value is null rather than zero. Code that
        /// divides or multiplies by it must check HasValue first.
        /// </summary>
        public static readonly Property<Decimal?> IntervalDaysProperty = P<APUnArrangeLoadingViewModel>.Register(e => e.IntervalDays);
        /// <summary>
        /// 历史日均产量
        /// </summary>
        public Decimal? IntervalDays
        {
            get { return GetProperty(IntervalDaysProperty); }
            set { SetProperty(IntervalDaysProperty, value); }
        }

        /// <summary>
        /// This starts the process-order block. ProcessTechOrderId is non-nullable Double, so each
        /// row carries one process order id, while the related item and model ids below are
        /// nullable.
        /// </summary>
        public static readonly Property<Double> ProcessTechOrderIdProperty = P<APUnArrangeLoadingViewModel>.Register(e => e.ProcessTechOrderId);
        /// <summary>
        /// 工艺单Id
        /// </summary>
        public Double ProcessTechOrderId
        {
            get { return GetProperty(ProcessTechOrderIdProperty); }
            set { SetProperty(ProcessTechOrderIdProperty, value); }
        }

        public static readonly Property<Double?> ProcessItemIdProperty = P<APUnArrangeLoadingViewModel>.Register(e => e.ProcessItemId);
        /// <summary>
        /// 工序物料Id
        /// </summary>
        public Double? ProcessItemId
        {
            get { return GetProperty(ProcessItemIdProperty); }
            set { SetProperty(ProcessItemIdProperty, value); }
        }

        public static readonly Property<Double?> ProcessModelIdProperty = P<APUnArrangeLoadingViewModel>.Register(e => e.ProcessModelId);
        /// <summary>
        /// 工序车型Id
        /// </summary>
        public Double? ProcessModelId
        {
            get { return GetProperty(ProcessModelIdProperty); }
            set { SetProperty(ProcessModelIdProperty, value); }
        }

        /// <summary>
        /// ProcessTechTypeId and ProcessTechId are both non-nullable Double, each with its own
        /// descriptor.
        /// </summary>
        public static readonly Property<Double> ProcessTechTypeIdProperty = P<APUnArrangeLoadingViewModel>.Register(e => e.ProcessTechTypeId);
        /// <summary>
        /// 工序工艺路线类型工位Id
        /// </summary>
        public Double ProcessTechTypeId
        {
            get { return GetProperty(ProcessTechTypeIdProperty); }
            set { SetProperty(ProcessTechTypeIdProperty, value); }
        }

        public static readonly Property<Double> ProcessTechIdProperty = P<APUnArrangeLoadingViewModel>.Register(e => e.ProcessTechId);
        /// <summary>
        /// 工序路线Id
        /// </summary>
        public Double ProcessTechId
        {
            get { return GetProperty(ProcessTechIdProperty); }
            set { SetProperty(ProcessTechIdProperty, value); }
        }

        public static readonly Property<String> ProcessTechOrderCodeProperty = P<APUnArrangeLoadingViewModel>.Register(e => e.ProcessTechOrderCode);
        /// <summary>
        /// 工艺单号
        /// </summary>
        public String ProcessTechOrderCode
        {
            get { return GetProperty(ProcessTechOrderCodeProperty); }
            set { SetProperty(ProcessTechOrderCodeProperty, value); }
        }

        /// <summary>
        /// This is a Decimal quantity at the process-order level, kept apart from the order total
        /// in Qty.
        /// </summary>
        public static readonly Property<Decimal> AmountProperty = P<APUnArrangeLoadingViewModel>.Register(e => e.Amount);
        /// <summary>
        /// 工序数量
        /// </summary>
        public Decimal Amount
        {
            get { return GetProperty(AmountProperty); }
            set { SetProperty(AmountProperty, value); }
        }

        /// <summary>
        /// The type is nullable, so a process order with no resource group can be represented as
        /// null.
        /// </summary>
        public static readonly Property<Double?> ResourceGroupIdProperty = P<APUnArrangeLoadingViewModel>.Register(e => e.ResourceGroupId);
        /// <summary>
        /// 资源组Id
        /// </summary>
        public Double? ResourceGroupId
        {
            get { return GetProperty(ResourceGroupIdProperty); }
            set { SetProperty(ResourceGroupIdProperty, value); }
        }

        /// <summary>
        /// This property uses ProcessTechOrderState, which is distinct from the ProductOrderState
        /// used by OrderState above.
        /// </summary>
        public static readonly Property<ProcessTechOrderState> ProcessOrderStateProperty = P<APUnArrangeLoadingViewModel>.Register(e => e.ProcessOrderState);
        /// <summary>
        /// 工艺单状态
        /// </summary>
        public ProcessTechOrderState ProcessOrderState
        {
            get { return GetProperty(ProcessOrderStateProperty); }
            set { SetProperty(ProcessOrderStateProperty, value); }
        }

        /// <summary>
        /// The process-level planned start is nullable. As with the order-level dates, no ordering
        /// between start and end is enforced.
        /// </summary>
        public static readonly Property<DateTime?> ProcessSuggestStartProperty = P<APUnArrangeLoadingViewModel>.Register(e => e.ProcessSuggestStart);
        /// <summary>
        /// 工序计划开工时间
        /// </summary>
        public DateTime? ProcessSuggestStart
        {
            get { return GetProperty(ProcessSuggestStartProperty); }
            set { SetProperty(ProcessSuggestStartProperty, value); }
        }

        public static readonly Property<DateTime?> ProcessSuggestEndProperty = P<APUnArrangeLoadingViewModel>.Register(e => e.ProcessSuggestEnd);
        /// <summary>
        /// 工序计划完工时间
        /// </summary>
        public DateTime? ProcessSuggestEnd
        {
            get { return GetProperty(ProcessSuggestEndProperty); }
            set { SetProperty(ProcessSuggestEndProperty, value); }
        }

        public static readonly Property<DateTime?> ProcessRawMaterialDateProperty = P<APUnArrangeLoadingViewModel>.Register(e => e.ProcessRawMaterialDate);
        /// <summary>
        /// 工序原料齐套时间
        /// </summary>
        public DateTime? ProcessRawMaterialDate
        {
            get { return GetProperty(ProcessRawMaterialDateProperty); }
            set { SetProperty(ProcessRawMaterialDateProperty, value); }
        }

        /// <summary>
        /// The type is nullable DateTime, stored as given with no comparison against the other
        /// dates.
        /// </summary>
        public static readonly Property<DateTime?> CruxCompleteDateProperty = P<APUnArrangeLoadingViewModel>.Register(e => e.CruxCompleteDate);
        /// <summary>
        /// 关键件完成时间
        /// </summary>
        public DateTime? CruxCompleteDate
        {
            get { return GetProperty(CruxCompleteDateProperty); }
            set { SetProperty(CruxCompleteDateProperty, value); }
        }

        /// <summary>
        /// The type is nullable Double, the same id type as ProcessTechOrderId. Null can mark a
        /// process order with no next one. Nothing here stops the value from equalling the row's
        /// own ProcessTechOrderId, so code that follows the chain must guard against that case.
        /// </summary>
        public static readonly Property<Double?> NextProcessTechOrderIdProperty = P<APUnArrangeLoadingViewModel>.Register(e => e.NextProcessTechOrderId);
        /// <summary>
        /// 下一工序Id
        /// </summary>
        public Double? NextProcessTechOrderId
        {
            get { return GetProperty(NextProcessTechOrderIdProperty); }
            set { SetProperty(NextProcessTechOrderIdProperty, value); }
        }

        /// <summary>
        /// The descriptor's type argument is the nullable ProductRelation?. It must stay nullable
        /// to match the property, and null is a possible value distinct from every enum member.
        /// </summary>
        public static readonly Property<ProductRelation?> ProductRelationProperty = P<APUnArrangeLoadingViewModel>.Register(e => e.ProductRelation);
        /// <summary>
        /// 需求单与工艺单关联状态
        /// </summary>
        public ProductRelation? ProductRelation
        {
            get { return GetProperty(ProductRelationProperty); }
            set { SetProperty(ProductRelationProperty, value); }
        }

        /// <summary>
        /// The type is an Int32 count with no lower bound applied here, so zero or negative values
        /// are stored as given.
        /// </summary>
        public static readonly Property<Int32> NodeNumberProperty = P<APUnArrangeLoadingViewModel>.Register(e => e.NodeNumber);
        /// <summary>
        /// 节点数
        /// </summary>
        public Int32 NodeNumber
        {
            get { return GetProperty(NodeNumberProperty); }
            set { SetProperty(NodeNumberProperty, value); }
        }

        /// <summary>
        /// The type is a plain bool that this class does not compute. Its value comes from whoever
        /// fills the row.
        /// </summary>
        public static readonly Property<bool> IsBottleneckProperty = P<APUnArrangeLoadingViewModel>.Register(e => e.IsBottleneck);
        /// <summary>
        /// 需求单中的平衡资源是否为生产瓶颈
        /// </summary>
        public bool IsBottleneck
        {
            get { return GetProperty(IsBottleneckProperty); }
            set { SetProperty(IsBottleneckProperty, value); }
        }
        #endregion
    }
}
