/*
 * Defines a process-tech order entity. It ties one process tech, route, item and resource group to
 * a production order, and carries the quantities, dates, flags and state used in scheduling. Every
 * value lives in a static registered property, and each CLR property is a thin wrapper that reads
 * and writes through GetProperty/SetProperty or the reference helpers. The registered field, not a
 * backing variable, therefore holds the value. Each reference is an Id property paired with a
 * navigation property registered against it. Several values are registered as views along paths
 * into referenced entities, and two self-references link an order to a following order.
 */
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.CriticalEvents;
using CYVIVO.APS.ProcessTechRoutes;
using CYVIVO.APS.ProductionOrders;
using CYVIVO.APS.Common.ResourceGroups;
using CYVIVO.Items;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.ProcessTechs;
using System;
using CYVIVO.MetaModel;
using CYVIVO.Domain;
using CYVIVO.Resources.ProcessTechTypes;

namespace CYVIVO.APS.ProcessTechOrders
{

    /// <summary>
    /// The class-level attributes mark the type as serializable and a root entity, bind its
    /// condition queries to ProcessTechOrderCriteria, and name Code as the display member. Code is
    /// also the only property below declared Required and NotDuplicate.
    /// </summary>
    [Serializable]
    [RootEntity]
    [MetaModel.ConditionQueryType(typeof(ProcessTechOrderCriteria))]
    [DisplayMember("Code")]
    [Label("制程工艺单")]
    public class ProcessTechOrder : DataEntity
    {
        /// <summary>
        /// The only constructor takes no arguments and seeds a single default; every other property
        /// is left untouched here.
        /// </summary>
        public ProcessTechOrder()
        { 
          // IsProgressComplete is a bool, so without this assignment a new order would read false.
          // Setting it through the property store makes new orders start as progress-complete
          // until other code clears it.
          this.IsProgressComplete= true;
        }

        /// <summary>
        /// 编号
        /// </summary>
        [Required]
        [NotDuplicate]
        [MaxLength(80)]
        [Label("编号")]
        public static readonly Property<string> CodeProperty = P<ProcessTechOrder>.Register(e => e.Code);
        /// <summary>
        /// 编号
        /// </summary>
        public string Code
        {

            // Reads from the store keyed by CodeProperty. The Required, NotDuplicate and
            // MaxLength(80) attributes sit on that static field, so any check they drive belongs
            // to the registered property rather than to this accessor.
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 数量
        /// </summary>
        [Label("数量")]
        public static readonly Property<decimal> QtyProperty = P<ProcessTechOrder>.Register(e => e.Qty);
        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty
        {
            // Qty is a decimal, so fractional quantities are kept exactly. BatchRatio and
            // UnArrageQty use the same type, so they can be combined with Qty without conversion.
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// 合单特性
        /// </summary>
        [MaxLength(2000)]
        [Label("合单特性")]
        public static readonly Property<string> MergeOrderAttrProperty = P<ProcessTechOrder>.Register(e => e.MergeOrderAttr);
        /// <summary>
        ///  合单特性
        /// </summary>
        public string MergeOrderAttr
        {
            // MergeOrderAttr is a free-form string capped at 2000 characters by the attribute on
            // its registered field; this class neither parses nor builds it.
            get { return GetProperty(MergeOrderAttrProperty); }
            set { SetProperty(MergeOrderAttrProperty, value); }
        }

        /// <summary>
        /// 节点序号
        /// </summary>
        [Label("节点序号")]
        public static readonly Property<int> NodeNumberProperty = P<ProcessTechOrder>.Register(e => e.NodeNumber);
        /// <summary>
        /// 节点序号
        /// </summary>
        public int NodeNumber
        {
            // NodeNumber is a plain int with no range check here. Together with IsStartNode and
            // IsEndNode it describes, per their labels, this order's place in a node sequence, but
            // nothing in this class keeps the three consistent.
            get { return GetProperty(NodeNumberProperty); }
            set { SetProperty(NodeNumberProperty, value); }
        }

        /// <summary>
        /// 齐料日期
        /// </summary>
        [Label("齐料日期")]
        public static readonly Property<DateTime?> RawMaterialDateProperty = P<ProcessTechOrder>.Register(e => e.RawMaterialDate);
        /// <summary>
        /// 齐料日期
        /// </summary>
        public DateTime? RawMaterialDate
        {
            // RawMaterialDate, CruxCompleteDate, SuggestStart and SuggestEnd are all nullable, so
            // null is a valid stored value and callers must check HasValue before using them.
            get { return GetProperty(RawMaterialDateProperty); }
            set { SetProperty(RawMaterialDateProperty, value); }
        }

        /// <summary>
        /// 关键事件完成期
        /// </summary>
        [Label("关键事件完成期")]
        public static readonly Property<DateTime?> CruxCompleteDateProperty = P<ProcessTechOrder>.Register(e => e.CruxCompleteDate);
        /// <summary>
        /// 关键事件完成期
        /// </summary>
        public DateTime? CruxCompleteDate
        {
            // Nullable like the other stored dates; this class enforces no ordering between this
            // date and SuggestStart or SuggestEnd.
            get { return GetProperty(CruxCompleteDateProperty); }
            set { SetProperty(CruxCompleteDateProperty, value); }
        }

        /// <summary>
        /// 是否进度完成
        /// </summary>
        [Label("是否进度完成")]
        public static readonly Property<bool> IsProgressCompleteProperty = P<ProcessTechOrder>.Register(e => e.IsProgressComplete);
        /// <summary>
        /// 是否进度完成
        /// </summary>
        public bool IsProgressComplete
        {
            // Starts true because of the constructor. Reading it returns the stored flag; it is
            // not computed from OrderState or any other field.
            get { return GetProperty(IsProgressCompleteProperty); }
            set { SetProperty(IsProgressCompleteProperty, value); }
        }

        /// <summary>
        /// 转运批量
        /// </summary>
        [Label("转运批量")]
        public static readonly Property<int> TransferBatchProperty = P<ProcessTechOrder>.Register(e => e.TransferBatch);
        /// <summary>
        /// 转运批量
        /// </summary>
        public int TransferBatch
        {
            // TransferBatch is an int with no lower bound checked here, so zero or negative values
            // are stored as given. Any code that divides by it must guard against zero itself.
            get { return GetProperty(TransferBatchProperty); }
            set { SetProperty(TransferBatchProperty, value); }
        }

        /// <summary>
        /// 运输时间
        /// </summary>
        [Label("运输时间(秒)")]
        public static readonly Property<int> TransportTimeProperty = P<ProcessTechOrder>.Register(e => e.TransportTime);
        /// <summary>
        /// 运输时间
        /// </summary>
        public int TransportTime
        {
            // Per the label the unit is seconds. An int holds about 2.1 billion seconds, roughly
            // 68 years, so overflow is not a practical concern for transport times.
            get { return GetProperty(TransportTimeProperty); }
            set { SetProperty(TransportTimeProperty, value); }
        }

        /// <summary>
        /// 是否开始节点
        /// </summary>
        [Label("是否开始节点")]
        public static readonly Property<bool> IsStartNodeProperty = P<ProcessTechOrder>.Register(e => e.IsStartNode);
        /// <summary>
        /// 是否开始节点
        /// </summary>
        public bool IsStartNode
        {
            // IsStartNode and IsEndNode are independent flags. A single-step sequence can have
            // both true, since nothing here makes them exclusive.
            get { return GetProperty(IsStartNodeProperty); }
            set { SetProperty(IsStartNodeProperty, value); }
        }

        /// <summary>
        /// 是否结束节点
        /// </summary>
        [Label("是否结束节点")]
        public static readonly Property<bool> IsEndNodeProperty = P<ProcessTechOrder>.Register(e => e.IsEndNode);
        /// <summary>
        /// 是否结束节点
        /// </summary>
        public bool IsEndNode
        {
            get { return GetProperty(IsEndNodeProperty); }
            set { SetProperty(IsEndNodeProperty, value); }
        }

        /// <summary>
        /// 生产订单Id
        /// </summary>
        [Label("生产订单")]
        public static readonly IRefIdProperty ProductOrderIdProperty = P<ProcessTechOrder>.RegisterRefId(e => e.ProductOrderId, ReferenceType.Strong);

        /// <summary>
        /// 生产订单
        /// </summary>
        public static readonly RefEntityProperty<ProductOrder> ProductOrderProperty = P<ProcessTechOrder>.RegisterRef(e => e.ProductOrder, ProductOrderIdProperty);
        /// <summary>
        /// 生产订单Id
        /// </summary>
        public double ProductOrderId
        {
            // ProductOrderId is a non-nullable double read through GetRefId, unlike the optional
            // references below that use GetRefNullableId with double?. A production order is
            // therefore expected on every order.
            get { return (double)GetRefId(ProductOrderIdProperty); }
            // The RegisterRef call ties both this Id and the ProductOrder navigation property to
            // ProductOrderIdProperty, so both write to one stored reference.
            set { SetRefId(ProductOrderIdProperty, value); }
        }
        /// <summary>
        /// 生产订单
        /// </summary>
        public ProductOrder ProductOrder
        {
            // Returns the production order for the stored Id. PromiseDelivery further down is a
            // view that reads ProductOrder.PromiseDelivery along this reference.
            get { return GetRefEntity(ProductOrderProperty); }
            set { SetRefEntity(ProductOrderProperty, value); }
        }

        /// <summary>
        /// 生产关系
        /// </summary>
        [Label("生产关系")]
        public static readonly Property<ProductRelation?> ProductRelationProperty = P<ProcessTechOrder>.Register(e => e.ProductRelation);
        /// <summary>
        /// 生产关系
        /// </summary>
        public ProductRelation? ProductRelation
        {
            // ProductRelation is a nullable enum, so null is stored distinctly from
            // default(ProductRelation).
            get { return GetProperty(ProductRelationProperty); }
            set { SetProperty(ProductRelationProperty, value); }
        }

        /// <summary>
        /// 顶层工艺单Id
        /// </summary>
        [Label("顶层工艺单")]
        public static readonly Property<double?> TopProcessTechOrderIdProperty = P<ProcessTechOrder>.Register(e => e.TopProcessTechOrderId);
        /// <summary>
        /// TopProcessTechOrderId is registered with plain Register, not RegisterRefId, so it has no
        /// paired navigation property. Reaching the top order means loading it by this Id in
        /// separate code.
        /// </summary>
        public double? TopProcessTechOrderId
        {
            get { return GetProperty(TopProcessTechOrderIdProperty); }
            set { SetProperty(TopProcessTechOrderIdProperty, value); }
        }

        /// <summary>
        /// 下一个工艺单Id
        /// </summary>
        [Label("下一个工艺单")]
        public static readonly IRefIdProperty NextProcessTechOrderIdProperty = P<ProcessTechOrder>.RegisterRefId(e => e.NextProcessTechOrderId, ReferenceType.Strong);

        /// <summary>
        /// 下一个工艺单
        /// </summary>
        public static readonly RefEntityProperty<ProcessTechOrder> NextProcessTechOrderProperty = P<ProcessTechOrder>.RegisterRef(e => e.NextProcessTechOrder, NextProcessTechOrderIdProperty);
        /// <summary>
        /// 下一个工艺单Id
        /// </summary>
        public double? NextProcessTechOrderId
        {
            // Nullable Id read through GetRefNullableId. A null value means this order has no next
            // order, which is how the last order of a NextProcessTechOrder chain appears.
            get { return (double?)GetRefNullableId(NextProcessTechOrderIdProperty); }
            set { SetRefNullableId(NextProcessTechOrderIdProperty, value); }
        }
        /// <summary>
        /// 下一个工艺单
        /// </summary>
        public ProcessTechOrder NextProcessTechOrder
        {
            // NextProcessTechOrder points at another ProcessTechOrder, so following it repeatedly
            // walks the chain one order at a time. Nothing here rules out a cycle, so any loop
            // over it needs its own stop condition.
            get { return GetRefEntity(NextProcessTechOrderProperty); }
            set { SetRefEntity(NextProcessTechOrderProperty, value); }
        }

        /// <summary>
        /// 下一个排产的工艺单Id
        /// </summary>
        [Label("下一个排产的工艺单")]
        public static readonly IRefIdProperty NextSchedulingOrderIdProperty = P<ProcessTechOrder>.RegisterRefId(e => e.NextSchedulingOrderId, ReferenceType.Strong);

        /// <summary>
        /// 下一个排产的工艺单
        /// </summary>
        public static readonly RefEntityProperty<ProcessTechOrder> NextSchedulingOrderProperty = P<ProcessTechOrder>.RegisterRef(e => e.NextSchedulingOrder, NextSchedulingOrderIdProperty);
        /// <summary>
        /// 下一个排产的工艺单Id
        /// </summary>
        public double? NextSchedulingOrderId
        {
            // NextSchedulingOrderId is a second, separate self-reference with its own Id property.
            // It can differ from NextProcessTechOrderId, so the scheduling sequence is stored
            // independently of the process link.
            get { return (double?)GetRefNullableId(NextSchedulingOrderIdProperty); }
            set { SetRefNullableId(NextSchedulingOrderIdProperty, value); }
        }
        /// <summary>
        /// 下一个排产的工艺单
        /// </summary>
        public ProcessTechOrder NextSchedulingOrder
        {
            // NextSchedulingOrderCode is a view over this reference's Code, so it carries a value
            // only while this reference is set.
            get { return GetRefEntity(NextSchedulingOrderProperty); }
            set { SetRefEntity(NextSchedulingOrderProperty, value); }
        }


        /// <summary>
        /// 制程工艺Id
        /// </summary>
        [Label("制程工艺")]
        public static readonly IRefIdProperty ProcessTechIdProperty = P<ProcessTechOrder>.RegisterRefId(e => e.ProcessTechId, ReferenceType.Strong);

        /// <summary>
        /// 制程工艺
        /// </summary>
        public static readonly RefEntityProperty<ProcessTech> ProcessTechProperty = P<ProcessTechOrder>.RegisterRef(e => e.ProcessTech, ProcessTechIdProperty);
        /// <summary>
        /// 制程工艺Id
        /// </summary>
        public double ProcessTechId
        {
            // ProcessTechId, like ProductOrderId and ProcessTechRouteId, is non-nullable and read
            // with GetRefId. ProcessTechName and AlgorithmMarking are views along this reference.
            get { return (double)GetRefId(ProcessTechIdProperty); }
            set { SetRefId(ProcessTechIdProperty, value); }
        }
        /// <summary>
        /// 制程工艺
        /// </summary>
        public ProcessTech ProcessTech
        {
            get { return GetRefEntity(ProcessTechProperty); }
            set { SetRefEntity(ProcessTechProperty, value); }
        }

        /// <summary>
        /// 分配资源组Id
        /// </summary>
        [Label("分配资源组")]
        public static readonly IRefIdProperty ResourceGroupIdProperty = P<ProcessTechOrder>.RegisterRefId(e => e.ResourceGroupId, ReferenceType.Strong);

        /// <summary>
        /// 分配资源组
        /// </summary>
        public static readonly RefEntityProperty<ResourceGroup> ResourceGroupProperty = P<ProcessTechOrder>.RegisterRef(e => e.ResourceGroup, ResourceGroupIdProperty);
        /// <summary>
        /// 分配资源组Id
        /// </summary>
        public double? ResourceGroupId
        {
            // ResourceGroupId is nullable, so an order can exist before a resource group is
            // assigned to it.
            get { return (double?)GetRefNullableId(ResourceGroupIdProperty); }
            set { SetRefNullableId(ResourceGroupIdProperty, value); }
        }
        /// <summary>
        /// 分配资源组
        /// </summary>
        public ResourceGroup ResourceGroup
        {
            get { return GetRefEntity(ResourceGroupProperty); }
            set { SetRefEntity(ResourceGroupProperty, value); }
        }


        /// <summary>
        /// 制程工艺路线Id
        /// </summary>
        [Label("制程工艺路线")]
        public static readonly IRefIdProperty ProcessTechRouteIdProperty = P<ProcessTechOrder>.RegisterRefId(e => e.ProcessTechRouteId, ReferenceType.Strong);

        /// <summary>
        /// 制程工艺路线
        /// </summary>
        public static readonly RefEntityProperty<ProcessTechRoute> ProcessTechRouteProperty = P<ProcessTechOrder>.RegisterRef(e => e.ProcessTechRoute, ProcessTechRouteIdProperty);
        /// <summary>
        /// 制程工艺路线Id
        /// </summary>
        public double ProcessTechRouteId
        {
            // Non-nullable route Id. This entity links to the route but does not check that the
            // ProcessTech above belongs to it.
            get { return (double)GetRefId(ProcessTechRouteIdProperty); }
            set { SetRefId(ProcessTechRouteIdProperty, value); }
        }
        /// <summary>
        /// 制程工艺路线
        /// </summary>
        public ProcessTechRoute ProcessTechRoute
        {
            get { return GetRefEntity(ProcessTechRouteProperty); }
            set { SetRefEntity(ProcessTechRouteProperty, value); }
        }


        /// <summary>
        /// 制程工艺物料Id
        /// </summary>
        [Label("制程工艺物料")]
        public static readonly IRefIdProperty ProcessTechItemIdProperty = P<ProcessTechOrder>.RegisterRefId(e => e.ProcessTechItemId, ReferenceType.Strong);

        /// <summary>
        /// 制程工艺物料
        /// </summary>
        public static readonly RefEntityProperty<Item> ProcessTechItemProperty = P<ProcessTechOrder>.RegisterRef(e => e.ProcessTechItem, ProcessTechItemIdProperty);
        /// <summary>
        /// 制程工艺物料Id
        /// </summary>
        public double? ProcessTechItemId
        {
            // ProcessTechItemId is nullable, while the ItemId view below is typed as a
            // non-nullable double over ProcessTechItem.Id. Read this property when the absence of
            // an item matters.
            get { return (double?)GetRefNullableId(ProcessTechItemIdProperty); }
            set { SetRefNullableId(ProcessTechItemIdProperty, value); }
        }
        /// <summary>
        /// 制程工艺物料
        /// </summary>
        public Item ProcessTechItem
        {
            // ProcessTechItemName is a view along this reference; ProTechItemName further down is
            // a separate stored string.
            get { return GetRefEntity(ProcessTechItemProperty); }
            set { SetRefEntity(ProcessTechItemProperty, value); }
        }

        /// <summary>
        /// 物料Id视图属性
        /// </summary>
        [Label("物料ID视图属性")]
        public static readonly Property<double> ItemIdProperty = P<ProcessTechOrder>.RegisterView(e => e.ItemId, p => p.ProcessTechItem.Id);
        /// <summary>
        /// 物料Id视图属性
        /// </summary>
        public double ItemId
        {
            // ItemId has only a getter, so it cannot be written through this class. Its registered
            // field is a view over ProcessTechItem.Id, not a value registered with Register.
            get { return GetProperty(ItemIdProperty); }
        }


        /// <summary>
        /// 扩展属性
        /// </summary>
        [Label("扩展属性")]
        public static readonly Property<string> ItemExtPropProperty = P<ProcessTechOrder>.Register(e => e.ItemExtProp);
        /// <summary>
        /// 扩展属性
        /// </summary>
        public string ItemExtProp
        {
            // ItemExtProp and ItemExtPropName are plain strings with no MaxLength attribute, and
            // this class does not enforce any link between them.
            get { return GetProperty(ItemExtPropProperty); }
            set { SetProperty(ItemExtPropProperty, value); }
        }

        /// <summary>
        /// 扩展属性值
        /// </summary>
        [Label("扩展属性值")]
        public static readonly Property<string> ItemExtPropNameProperty = P<ProcessTechOrder>.Register(e => e.ItemExtPropName);
        /// <summary>
        /// 扩展属性值
        /// </summary>
        public string ItemExtPropName
        {
            get { return GetProperty(ItemExtPropNameProperty); }
            set { SetProperty(ItemExtPropNameProperty, value); }
        }

        /// <summary>
        /// 工艺定额
        /// </summary>
        [Label("工艺定额")]
        public static readonly ListProperty<EntityList<ProcessTechOrderSam>> ProcessTechOrderSamListProperty = P<ProcessTechOrder>.RegisterList(e => e.ProcessTechOrderSamList);
        /// <summary>
        /// 工艺定额
        /// </summary>
        public EntityList<ProcessTechOrderSam> ProcessTechOrderSamList
        {
            // The list has only a getter and comes from GetLazyList on its ListProperty. Callers
            // therefore add or remove ProcessTechOrderSam entries on the returned list rather than
            // assigning a new one.
            get { return GetLazyList(ProcessTechOrderSamListProperty); }
        }

        /// <summary>
        /// 工艺订单当前所处的状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<ProcessTechOrderState> OrderStateProperty = P<ProcessTechOrder>.Register(e => e.OrderState);
        /// <summary>
        /// 工艺订单当前所处的状态
        /// </summary>
        public ProcessTechOrderState OrderState
        {
            // OrderState holds a ProcessTechOrderState value. This class has no transition rules,
            // so any value can be set directly, and IsProgressComplete is not updated when the
            // state changes.
            get { return GetProperty(OrderStateProperty); }
            set { SetProperty(OrderStateProperty, value); }
        }
        /// <summary>
        /// 批量系数
        /// </summary>
        [Label("批量系数")]
        public static readonly Property<decimal> BatchRatioProperty = P<ProcessTechOrder>.Register(e => e.BatchRatio);
        /// <summary>
        /// 批量系数
        /// </summary>
        public decimal BatchRatio
        {
            // BatchRatio is a decimal stored as given; the constructor does not set it, and no
            // range is checked here.
            get { return GetProperty(BatchRatioProperty); }
            set { SetProperty(BatchRatioProperty, value); }
        }

        /// <summary>
        /// 建议开工日期
        /// </summary>
        [Label("建议开工日期")]
        public static readonly Property<DateTime?> SuggestStartProperty = P<ProcessTechOrder>.Register(e => e.SuggestStart);
        /// <summary>
        /// 建议开工日期
        /// </summary>
        public DateTime? SuggestStart
        {
            // SuggestStart and SuggestEnd are both nullable and are not compared here, so an end
            // earlier than the start is stored as given.
            get { return GetProperty(SuggestStartProperty); }
            set { SetProperty(SuggestStartProperty, value); }
        }

        /// <summary>
        /// SuggestEnd建议结束日期
        /// </summary>
        [Label("建议结束日期")]
        public static readonly Property<DateTime?> SuggestEndProperty = P<ProcessTechOrder>.Register(e => e.SuggestEnd);
        /// <summary>
        /// 建议结束日期
        /// </summary>
        public DateTime? SuggestEnd
        {
            get { return GetProperty(SuggestEndProperty); }
            set { SetProperty(SuggestEndProperty, value); }
        }
        /// <summary>
        /// 是否锁定
        /// </summary>
        [Label("是否锁定")]
        public static readonly Property<bool> IsLockedProperty = P<ProcessTechOrder>.Register(e => e.IsLocked);
        /// <summary>
        /// 是否锁定
        /// </summary>
        public bool IsLocked
        {
            // IsLocked is only stored here. No other setter in this class consults it, so locking
            // takes effect only where other code checks the flag.
            get { return GetProperty(IsLockedProperty); }
            set { SetProperty(IsLockedProperty, value); }
        }

        /// <summary>
        /// 关键事件流程Id
        /// </summary>
        [Label("关键事件流程")]
        public static readonly IRefIdProperty CriticalEventFlowIdProperty = P<ProcessTechOrder>.RegisterRefId(e => e.CriticalEventFlowId, ReferenceType.Strong);
        /// <summary>
        /// 关键事件流程
        /// </summary>
        public static readonly RefEntityProperty<CriticalEventFlow> CriticalEventFlowProperty = P<ProcessTechOrder>.RegisterRef(e => e.CriticalEventFlow, CriticalEventFlowIdProperty);
        /// <summary>
        /// 关键事件流程Id
        /// </summary>
        public double? CriticalEventFlowId
        {
            // Nullable reference to a CriticalEventFlow; CriticalEventFlowName is a view along it.
            get { return (double?)GetRefNullableId(CriticalEventFlowIdProperty); }
            set { SetRefNullableId(CriticalEventFlowIdProperty, value); }
        }
        /// <summary>
        /// 关键事件流程
        /// </summary>
        public CriticalEventFlow CriticalEventFlow
        {
            get { return GetRefEntity(CriticalEventFlowProperty); }
            set { SetRefEntity(CriticalEventFlowProperty, value); }
        }
        /// <summary>
        /// 制程名称
        /// </summary>
        [Label("制程名称")]
        public static readonly Property<string> ProcessTechNameProperty = P<ProcessTechOrder>.RegisterView(e => e.ProcessTechName, p => p.ProcessTech.Name);
        /// <summary>
        /// 制程名称
        /// </summary>
        public string ProcessTechName
        {
            // Read along ProcessTech.Name by its view registration. ProTechName further down is a
            // distinct stored field capped at 160 characters, so the two can hold different text.
            get { return GetProperty(ProcessTechNameProperty); }
            set { SetProperty(ProcessTechNameProperty, value); }
        }
        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ProcessTechItemNameProperty = P<ProcessTechOrder>.RegisterView(e => e.ProcessTechItemName, p => p.ProcessTechItem.Name);
        /// <summary>
        /// 物料名称
        /// </summary>
        public string ProcessTechItemName
        {
            // Same pattern for the item: this view follows ProcessTechItem.Name, while
            // ProTechItemName is stored separately with a 240-character cap.
            get { return GetProperty(ProcessTechItemNameProperty); }
            set { SetProperty(ProcessTechItemNameProperty, value); }
        }
        /// <summary>
        /// 下一个排产工艺单编号
        /// </summary>
        [Label("下一个排产工艺单编号")]
        public static readonly Property<string> NextSchedulingOrderCodeProperty = P<ProcessTechOrder>.RegisterView(e => e.NextSchedulingOrderCode, p => p.NextSchedulingOrder.Code);
        /// <summary>
        /// 下一个排产工艺单编号
        /// </summary>
        public string NextSchedulingOrderCode
        {
            // Follows NextSchedulingOrder.Code rather than NextProcessTechOrder, so it names the
            // next order in the scheduling sequence.
            get { return GetProperty(NextSchedulingOrderCodeProperty); }
            set { SetProperty(NextSchedulingOrderCodeProperty, value); }
        }
        /// <summary>
        /// 工厂交期（生产订单的承诺交期）
        /// </summary>
        [Label("工厂交期")]
        public static readonly Property<DateTime> PromiseDeliveryProperty = P<ProcessTechOrder>.RegisterView(e => e.PromiseDelivery, p => p.ProductOrder.PromiseDelivery);
        /// <summary>
        /// 工厂交期
        /// </summary>
        public DateTime PromiseDelivery
        {
            // PromiseDelivery is read-only and typed as a non-nullable DateTime, taken from
            // ProductOrder.PromiseDelivery through the view registration. Its value depends on the
            // production order reference.
            get { return GetProperty(PromiseDeliveryProperty); }
        }
        /// <summary>
        /// 关键事件流程名称
        /// </summary>
        [Label("关键事件流程名称")]
        public static readonly Property<string> CriticalEventFlowNameProperty = P<ProcessTechOrder>.RegisterView(e => e.CriticalEventFlowName, p => p.CriticalEventFlow.Name);
        /// <summary>
        /// 关键事件流程名称
        /// </summary>
        public string CriticalEventFlowName
        {
            // View along CriticalEventFlow.Name. CriticalEventFlowId is nullable, so check the Id
            // first when an order may have no flow.
            get { return GetProperty(CriticalEventFlowNameProperty); }
            set { SetProperty(CriticalEventFlowNameProperty, value); }
        }

        /// <summary>
        /// 算法类型
        /// </summary>
        [Label("算法类型")]
        public static readonly Property<AlgorithmMarking> AlgorithmMarkingProperty = P<ProcessTechOrder>.RegisterView(p => p.AlgorithmMarking, p => p.ProcessTech.AlgorithmMarking);
        /// <summary>
        /// 算法类型
        /// </summary>
        public AlgorithmMarking AlgorithmMarking
        {
            // AlgorithmMarking comes from ProcessTech.AlgorithmMarking through the view, so it
            // reflects the process tech rather than a per-order choice.
            get { return GetProperty(AlgorithmMarkingProperty); }
            set { SetProperty(AlgorithmMarkingProperty, value); }
        }
        /// <summary>
        /// 间隔天数
        /// </summary>
        [Label("间隔天数")]
        public static readonly Property<decimal?> IntervalDaysProperty = P<ProcessTechOrder>.Register(e => e.IntervalDays);
        /// <summary>
        /// 间隔天数
        /// </summary>
        public decimal? IntervalDays
        {
            // IntervalDays is a nullable decimal, so it can hold fractional day counts as well as
            // no value at all; no unit conversion is done here.
            get { return GetProperty(IntervalDaysProperty); }
            set { SetProperty(IntervalDaysProperty, value); }
        }
        /// <summary>
        /// 制程名称
        /// </summary>
        [MaxLength(160)]
        [Label("制程名称")]
        public static readonly Property<string> ProTechNameProperty = P<ProcessTechOrder>.Register(e => e.ProTechName);
        /// <summary>
        /// 制程名称
        /// </summary>
        public string ProTechName
        {
            // ProTechName is stored on the order itself with a 160-character cap, independent of
            // the ProcessTech reference.
            get { return GetProperty(ProTechNameProperty); }
            set { SetProperty(ProTechNameProperty, value); }
        }
        /// <summary>
        /// 制程工艺物料名称
        /// </summary>
        [MaxLength(240)]
        [Label("制程工艺物料名称")]
        public static readonly Property<string> ProTechItemNameProperty = P<ProcessTechOrder>.Register(e => e.ProTechItemName);
        /// <summary>
        /// 制程工艺物料名称
        /// </summary>
        public string ProTechItemName
        {
            // Stored item name capped at 240 characters; this class does not copy
            // ProcessTechItem.Name into it.
            get { return GetProperty(ProTechItemNameProperty); }
            set { SetProperty(ProTechItemNameProperty, value); }
        }

        /// <summary>
        /// 未排数量
        /// </summary>
        [Label("未排数量")]
        public static readonly Property<decimal> UnArrageQtyProperty = P<ProcessTechOrder>.Register(e => e.UnArrageQty);
        /// <summary>
        /// 未排数量
        /// </summary>
        public decimal UnArrageQty
        {
            // UnArrageQty is stored independently of Qty. This class neither initialises it from
            // Qty nor checks that it stays between 0 and Qty.
            get { return GetProperty(UnArrageQtyProperty); }
            set { SetProperty(UnArrageQtyProperty, value); }
        }
        /// <summary>
        /// 组合订单号
        /// </summary>
        [MaxLength(80)]
        [Label("组合订单号")]
        public static readonly Property<string> CombinedOrderCodeProperty = P<ProcessTechOrder>.Register(e => e.CombinedOrderCode);
        /// <summary>
        /// 组合订单号
        /// </summary>
        public string CombinedOrderCode
        {
            // CombinedOrderCode has the same 80-character cap as Code, but unlike Code it is
            // neither Required nor NotDuplicate. Many orders may share one combined code, or have
            // none.
            get { return GetProperty(CombinedOrderCodeProperty); }
            set { SetProperty(CombinedOrderCodeProperty, value); }
        }
    }
}
