/*
 * Holds one flat row of planning data for a process-tech order in a single entity with a double
 * id. The row combines fields from the order's production order, customer, item, process tech,
 * route and resource group. Every value lives in a property registered through
 * P<UnProcessTechOrderViewModel>. Each CLR property only forwards to GetProperty/SetProperty or to
 * the reference id and entity helpers, so the class declares no backing fields of its own. Six
 * links (production order, next process-tech order, next scheduling order, process tech, resource
 * group, route) each pair an id property with an entity property registered against that id. The
 * one computed member, CaculateItemID, chooses which of three item ids to use.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Resources.ProcessTechTypes;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.APS.ProductionOrders;
using CYVIVO.APS.ProcessTechRoutes;
using CYVIVO.Resources.ProcessTechs;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.Common.ResourceGroups;
using CYVIVO.APS.Common.AdvancePlans;
namespace CYVIVO.APS.Scheduling.PlanTasks
{
    /// <summary>
    /// Root entity whose id type is double, matching the double type used for every reference id
    /// and every plain id field in the class.
    /// </summary>
    [RootEntityAttribute]
    [Serializable]
    public class UnProcessTechOrderViewModel : Entity<double>
    {
       #region 属性声明

        /// <summary>
        /// 编号属性
        /// </summary>
        [Label("编号")]
        public static readonly Property<string> CodeProperty =
        P<UnProcessTechOrderViewModel>.Register<string>(e => e.Code);
        /// <summary>
        /// 编号属性
        /// </summary>
        public string Code
        {
          // Code is stored as given, and nothing in this class checks it for null, empty or
          // duplicate values, so any such rule must be applied by whatever fills the row.
          get { return GetProperty(CodeProperty); }
          set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 数量属性
        /// </summary>
        [Label("数量")]
        public static readonly Property<decimal> QtyProperty =
        P<UnProcessTechOrderViewModel>.Register<decimal>(e => e.Qty);
        /// <summary>
        /// 数量属性
        /// </summary>
        public decimal Qty
        {
          // Qty, OrderQty and UnArrageQty are three separate decimal slots. No member here derives
          // one from another, so each must be set on its own when the row is built.
          get { return GetProperty(QtyProperty); }
          set { SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// 顶层生产订单Id属性
        /// </summary>
        [Label("顶层生产订单Id")]
        public static readonly Property<double> TopOrderIdProperty =
        P<UnProcessTechOrderViewModel>.Register<double>(e => e.TopOrderId);
        /// <summary>
        /// 顶层生产订单Id属性
        /// </summary>
        public double TopOrderId
        {
          // TopOrderId is a bare double, not a registered reference, so no entity can be loaded
          // through it. It is not tied to ProductOrderId, so the two may hold different ids.
          get { return GetProperty(TopOrderIdProperty); }
          set { SetProperty(TopOrderIdProperty, value); }
        }

        /// <summary>
        /// 是否开始节点属性
        /// </summary>
        [Label("是否开始节点")]
        public static readonly Property<bool> IsStartNodeProperty =
        P<UnProcessTechOrderViewModel>.Register<bool>(e => e.IsStartNode);
        /// <summary>
        /// 是否开始节点属性
        /// </summary>
        public bool IsStartNode
        {
            // IsStartNode and IsEndNode are independent flags. Nothing here keeps them exclusive,
            // so a row may carry both, either or neither.
            get { return GetProperty(IsStartNodeProperty); }
            set { SetProperty(IsStartNodeProperty, value); }
        }

        /// <summary>
        /// 是否结束节点属性
        /// </summary>
        [Label("是否结束节点")]
        public static readonly Property<bool> IsEndNodeProperty =
        P<UnProcessTechOrderViewModel>.Register<bool>(e => e.IsEndNode);
        /// <summary>
        /// 是否结束节点属性
        /// </summary>
        public bool IsEndNode
        {
            get { return GetProperty(IsEndNodeProperty); }
            set { SetProperty(IsEndNodeProperty, value); }
        }

        /// <summary>
        /// 合单特性属性
        /// </summary>
        [Label("合单特性")]
        public static readonly Property<string> MergeOrderAttrProperty =
        P<UnProcessTechOrderViewModel>.Register<string>(e => e.MergeOrderAttr);
        /// <summary>
        /// 合单特性属性
        /// </summary>
        public string MergeOrderAttr
        {
          // MergeOrderAttr is an unvalidated string, and no format or allowed set of values is
          // imposed in this class.
          get { return GetProperty(MergeOrderAttrProperty); }
          set { SetProperty(MergeOrderAttrProperty, value); }
        }

        /// <summary>
        /// 转运批量属性
        /// </summary>
        [Label("转运批量")]
        public static readonly Property<int> TransferBatchProperty =
        P<UnProcessTechOrderViewModel>.Register<int>(e => e.TransferBatch);
        /// <summary>
        /// 转运批量属性
        /// </summary>
        public int TransferBatch
        {
          // TransferBatch and BatchRatio are ints with no range check here, so nothing stops a
          // zero or negative value. Code that divides by either has to handle zero itself.
          get { return GetProperty(TransferBatchProperty); }
          set { SetProperty(TransferBatchProperty, value); }
        }

        /// <summary>
        /// 批量系数属性
        /// </summary>
        [Label("批量系数")]
        public static readonly Property<int> BatchRatioProperty =
        P<UnProcessTechOrderViewModel>.Register<int>(e => e.BatchRatio);
        /// <summary>
        /// 批量系数属性
        /// </summary>
        public int BatchRatio
        {
          // BatchRatio is independent of TransferBatch in this class, so changing one does not
          // adjust the other.
          get { return GetProperty(BatchRatioProperty); }
          set { SetProperty(BatchRatioProperty, value); }
        }

        /// <summary>
        /// 运输时间属性
        /// </summary>
        [Label("运输时间(s/单位)")]
        public static readonly Property<int> TransportTimeProperty =
        P<UnProcessTechOrderViewModel>.Register<int>(e => e.TransportTime);
        /// <summary>
        /// 运输时间属性
        /// </summary>
        public int TransportTime
        {
          // Per its label the value is seconds per unit. Because it is an int, fractional seconds
          // per unit cannot be stored.
          get { return GetProperty(TransportTimeProperty); }
          set { SetProperty(TransportTimeProperty, value); }
        }

        /// <summary>
        /// 齐料日期属性
        /// </summary>
        [Label("齐料日期")]
        public static readonly Property<DateTime?> RawMaterialDateProperty =
        P<UnProcessTechOrderViewModel>.Register<DateTime?>(e => e.RawMaterialDate);
        /// <summary>
        /// 齐料日期属性
        /// </summary>
        public DateTime? RawMaterialDate
        {
          // RawMaterialDate and CruxCompleteDate are nullable, so readers must handle null before
          // comparing them with other dates.
          get { return GetProperty(RawMaterialDateProperty); }
          set { SetProperty(RawMaterialDateProperty, value); }
        }

        /// <summary>
        /// 关键事件完成期属性
        /// </summary>
        [Label("关键事件完成期")]
        public static readonly Property<DateTime?> CruxCompleteDateProperty =
        P<UnProcessTechOrderViewModel>.Register<DateTime?>(e => e.CruxCompleteDate);
        /// <summary>
        /// 关键事件完成期属性
        /// </summary>
        public DateTime? CruxCompleteDate
        {
          // Nothing here checks CruxCompleteDate against RawMaterialDate or the delivery dates
          // further down.
          get { return GetProperty(CruxCompleteDateProperty); }
          set { SetProperty(CruxCompleteDateProperty, value); }
        }

        /// <summary>
        /// 生产订单应用属性
        /// </summary>
        public static readonly IRefIdProperty ProductOrderIdProperty =
        P<UnProcessTechOrderViewModel>.RegisterRefId<double>(e => e.ProductOrderId, ReferenceType.Normal);
        /// <summary>
        /// 生产订单应用属性
        /// </summary>
        public double ProductOrderId
        {
          // The stored reference id is cast straight to a non-nullable double, as for
          // ProcessTechId and ProcessTechRouteId. NextProcessTechOrderId, NextSchedulingOrderId
          // and ResourceGroupId use the nullable helpers instead, so this link is handled as one
          // that holds a value.
          get { return (double)GetRefId(ProductOrderIdProperty); }
          // ProductOrderProperty is registered with this id property, so the id and the
          // ProductOrder entity are paired through that registration.
          set { SetRefId(ProductOrderIdProperty, value); }
        }
        /// <summary>
        /// 生产订单引用属性
        /// </summary>
        public static readonly RefEntityProperty<ProductOrder> ProductOrderProperty =
        P<UnProcessTechOrderViewModel>.RegisterRef<ProductOrder>(e => e.ProductOrder, ProductOrderIdProperty);
        /// <summary>
        /// 生产订单引用属性
        /// </summary>
        public ProductOrder ProductOrder
        {
          // ProductOrderProperty's static initializer reads ProductOrderIdProperty, and C# runs
          // static field initializers in textual order. The id property must stay declared above
          // it, or the registration would receive null. The same ordering holds for every
          // id/entity pair in the class.
          get { return GetRefEntity(ProductOrderProperty); }
          set { SetRefEntity(ProductOrderProperty, value); }
        }

        /// <summary>
        /// 生产关系属性
        /// </summary>
        [Label("生产关系")]
        public static readonly Property<ProductRelation?> ProductRelationProperty =
        P<UnProcessTechOrderViewModel>.Register<ProductRelation?>(e => e.ProductRelation);
        /// <summary>
        /// 生产关系属性
        /// </summary>
        public ProductRelation? ProductRelation
        {
          // ProductRelation is a nullable enum, so null is a state distinct from every enum member
          // and switches over it need a null branch.
          get { return GetProperty(ProductRelationProperty); }
          set { SetProperty(ProductRelationProperty, value); }
        }

        /// <summary>
        /// 下工序工艺单应用属性
        /// </summary>
        public static readonly IRefIdProperty NextProcessTechOrderIdProperty =
        P<UnProcessTechOrderViewModel>.RegisterRefId<double>(e => e.NextProcessTechOrderId, ReferenceType.Normal);
        /// <summary>
        /// 下工序工艺单应用属性
        /// </summary>
        public double? NextProcessTechOrderId
        {
          // The id is registered with RegisterRefId<double> but read and written through the
          // nullable helpers, so this link may be absent and null is both returned and accepted.
          get { return (double?)GetRefNullableId(NextProcessTechOrderIdProperty); }
          // Passing null clears the link to the next process-tech order while leaving every other
          // field of the row as it was.
          set { SetRefNullableId(NextProcessTechOrderIdProperty, value); }
        }
        /// <summary>
        /// 下工序工艺单引用属性
        /// </summary>
        public static readonly RefEntityProperty<ProcessTechOrder> NextProcessTechOrderProperty =
        P<UnProcessTechOrderViewModel>.RegisterRef<ProcessTechOrder>(e => e.NextProcessTechOrder, NextProcessTechOrderIdProperty);
        /// <summary>
        /// 下工序工艺单引用属性
        /// </summary>
        public ProcessTechOrder NextProcessTechOrder
        {
          // NextProcessTechOrder and NextSchedulingOrder both point at ProcessTechOrder but use
          // separate ids, and nothing in this class keeps the two in step.
          get { return GetRefEntity(NextProcessTechOrderProperty); }
          set { SetRefEntity(NextProcessTechOrderProperty, value); }
        }

        /// <summary>
        /// 下制程工序应用属性
        /// </summary>
        public static readonly IRefIdProperty NextSchedulingOrderIdProperty =
        P<UnProcessTechOrderViewModel>.RegisterRefId<double>(e => e.NextSchedulingOrderId, ReferenceType.Normal);
        /// <summary>
        /// 下制程工序应用属性
        /// </summary>
        public double? NextSchedulingOrderId
        {
          // Like NextProcessTechOrderId this id is nullable, so a row can carry either next link
          // without the other.
          get { return (double?)GetRefNullableId(NextSchedulingOrderIdProperty); }
          set { SetRefNullableId(NextSchedulingOrderIdProperty, value); }
        }
        /// <summary>
        /// 下制程工序引用属性
        /// </summary>
        public static readonly RefEntityProperty<ProcessTechOrder> NextSchedulingOrderProperty =
        P<UnProcessTechOrderViewModel>.RegisterRef<ProcessTechOrder>(e => e.NextSchedulingOrder, NextSchedulingOrderIdProperty);
        /// <summary>
        /// 下制程工序引用属性
        /// </summary>
        public ProcessTechOrder NextSchedulingOrder
        {
          get { return GetRefEntity(NextSchedulingOrderProperty); }
          set { SetRefEntity(NextSchedulingOrderProperty, value); }
        }

        /// <summary>
        /// 制程工序应用属性
        /// </summary>
        public static readonly IRefIdProperty ProcessTechIdProperty =
        P<UnProcessTechOrderViewModel>.RegisterRefId<double>(e => e.ProcessTechId, ReferenceType.Normal);
        /// <summary>
        /// 制程工序应用属性
        /// </summary>
        public double ProcessTechId
        {
          // ProcessTechId uses the non-nullable cast. ProcessTechCode, ProcessTechName and
          // ProcessTechTypeId further down are separate stored values and are not read from the
          // ProcessTech entity.
          get { return (double)GetRefId(ProcessTechIdProperty); }
          set { SetRefId(ProcessTechIdProperty, value); }
        }
        /// <summary>
        /// 制程工序引用属性
        /// </summary>
        public static readonly RefEntityProperty<ProcessTech> ProcessTechProperty =
        P<UnProcessTechOrderViewModel>.RegisterRef<ProcessTech>(e => e.ProcessTech, ProcessTechIdProperty);
        /// <summary>
        /// 制程工序引用属性
        /// </summary>
        public ProcessTech ProcessTech
        {
          // The entity is reached through ProcessTechIdProperty, so it and ProcessTechId describe
          // the same link.
          get { return GetRefEntity(ProcessTechProperty); }
          set { SetRefEntity(ProcessTechProperty, value); }
        }

        /// <summary>
        /// 分配资源组属性
        /// </summary>
        [Label("分配资源组")]
        public static readonly IRefIdProperty ResourceGroupIdProperty =
        P<UnProcessTechOrderViewModel>.RegisterRefId<double>(e => e.ResourceGroupId, ReferenceType.Normal);
        /// <summary>
        /// 分配资源组属性
        /// </summary>
        public double? ResourceGroupId
        {
          // ResourceGroupId is nullable, so a row can exist with no resource group assigned.
          // ResourceGroupCode and ResourceGroupName are stored separately, and nothing in this
          // class refreshes them when the id changes.
          get { return (double?)GetRefNullableId(ResourceGroupIdProperty); }
          set { SetRefNullableId(ResourceGroupIdProperty, value); }
        }
        /// <summary>
        /// 分配资源组引用属性
        /// </summary>
        public static readonly RefEntityProperty<ResourceGroup> ResourceGroupProperty =
        P<UnProcessTechOrderViewModel>.RegisterRef<ResourceGroup>(e => e.ResourceGroup, ResourceGroupIdProperty);
        /// <summary>
        /// 分配资源组引用属性
        /// </summary>
        public ResourceGroup ResourceGroup
        {
          // ResourceGroup is reached through ResourceGroupIdProperty, so clearing the nullable id
          // affects this link rather than the code and name strings.
          get { return GetRefEntity(ResourceGroupProperty); }
          set { SetRefEntity(ResourceGroupProperty, value); }
        }

        /// <summary>
        /// 工序工艺路线应用属性
        /// </summary>
        public static readonly IRefIdProperty ProcessTechRouteIdProperty =
        P<UnProcessTechOrderViewModel>.RegisterRefId<double>(e => e.ProcessTechRouteId, ReferenceType.Normal);
        /// <summary>
        /// 工序工艺路线应用属性
        /// </summary>
        public double ProcessTechRouteId
        {
          // This is the third link read with a non-nullable cast, alongside ProductOrderId and
          // ProcessTechId.
          get { return (double)GetRefId(ProcessTechRouteIdProperty); }
          set { SetRefId(ProcessTechRouteIdProperty, value); }
        }
        /// <summary>
        /// 工序工艺路线引用属性
        /// </summary>
        public static readonly RefEntityProperty<ProcessTechRoute> ProcessTechRouteProperty =
        P<UnProcessTechOrderViewModel>.RegisterRef<ProcessTechRoute>(e => e.ProcessTechRoute, ProcessTechRouteIdProperty);
        /// <summary>
        /// 工序工艺路线引用属性
        /// </summary>
        public ProcessTechRoute ProcessTechRoute
        {
          get { return GetRefEntity(ProcessTechRouteProperty); }
          set { SetRefEntity(ProcessTechRouteProperty, value); }
        }

        /// <summary>
        /// 制程工艺物料Id属性
        /// </summary>
        [Label("制程工艺物料Id")]
        public static readonly Property<double?> ProcessTechItemIdProperty =
        P<UnProcessTechOrderViewModel>.Register<double?>(e => e.ProcessTechItemId);
        /// <summary>
        /// 制程工艺物料Id属性
        /// </summary>
        public double? ProcessTechItemId
        {
          // ProcessTechItemId is the middle choice in CaculateItemID. It is used only when
          // CombinedItemId is null, and it in turn wins over ItemId.
          get { return GetProperty(ProcessTechItemIdProperty); }
          set { SetProperty(ProcessTechItemIdProperty, value); }
        }

        /// <summary>
        /// 制程工艺物料编号属性
        /// </summary>
        [Label("制程工艺物料编号")]
        public static readonly Property<string> ProcessTechItemCodeProperty =
        P<UnProcessTechOrderViewModel>.Register<string>(e => e.ProcessTechItemCode);
        /// <summary>
        /// 制程工艺物料编号属性
        /// </summary>
        public string ProcessTechItemCode
        {
          // ProcessTechItemCode, ProcessTechItemName and PtSpecificationModel are stored strings,
          // not looked up from ProcessTechItemId, so they can disagree with it if only the id is
          // changed.
          get { return GetProperty(ProcessTechItemCodeProperty); }
          set { SetProperty(ProcessTechItemCodeProperty, value); }
        }

        /// <summary>
        /// 制程工艺物料名称属性
        /// </summary>
        [Label("制程工艺物料名称")]
        public static readonly Property<string> ProcessTechItemNameProperty =
        P<UnProcessTechOrderViewModel>.Register<string>(e => e.ProcessTechItemName);
        /// <summary>
        /// 制程工艺物料名称属性
        /// </summary>
        public string ProcessTechItemName
        {
          get { return GetProperty(ProcessTechItemNameProperty); }
          set { SetProperty(ProcessTechItemNameProperty, value); }
        }

        /// <summary>
        /// 制程工艺物料规格型号属性
        /// </summary>
        [Label("制程工艺物料规格型号")]
        public static readonly Property<string> PtSpecificationModelProperty =
        P<UnProcessTechOrderViewModel>.Register<string>(e => e.PtSpecificationModel);
        /// <summary>
        /// 制程工艺物料规格型号属性
        /// </summary>
        public string PtSpecificationModel
        {
          get { return GetProperty(PtSpecificationModelProperty); }
          set { SetProperty(PtSpecificationModelProperty, value); }
        }

        /// <summary>
        /// 制程工艺单属性
        /// </summary>
        [Label("制程工艺单")]
        public static readonly Property<ProcessTechOrderState> OrderStateProperty =
        P<UnProcessTechOrderViewModel>.Register<ProcessTechOrderState>(e => e.OrderState);
        /// <summary>
        /// 制程工艺单属性
        /// </summary>
        public ProcessTechOrderState OrderState
        {
          // OrderState is a non-nullable enum, unlike OrderType and ReviewStatus below, so it has
          // no null state.
          get { return GetProperty(OrderStateProperty); }
          set { SetProperty(OrderStateProperty, value); }
        }

        /// <summary>
        /// 生产订单编号属性
        /// </summary>
        [Label("生产订单编号")]
        public static readonly Property<string> ProductOrderCodeProperty =
        P<UnProcessTechOrderViewModel>.Register<string>(e => e.ProductOrderCode);
        /// <summary>
        /// 生产订单编号属性
        /// </summary>
        public string ProductOrderCode
        {
          // ProductOrderCode is a stored string kept apart from the ProductOrder reference, so
          // changing ProductOrderId does not update it here.
          get { return GetProperty(ProductOrderCodeProperty); }
          set { SetProperty(ProductOrderCodeProperty, value); }
        }

        /// <summary>
        /// 订单数量属性
        /// </summary>
        [Label("订单数量")]
        public static readonly Property<decimal> OrderQtyProperty =
        P<UnProcessTechOrderViewModel>.Register<decimal>(e => e.OrderQty);
        /// <summary>
        /// 订单数量属性
        /// </summary>
        public decimal OrderQty
        {
          // OrderQty is kept apart from Qty and UnArrageQty. No relation between them, such as the
          // unarranged amount staying within the order amount, is enforced in this class.
          get { return GetProperty(OrderQtyProperty); }
          set { SetProperty(OrderQtyProperty, value); }
        }

        /// <summary>
        /// 销售订单属性
        /// </summary>
        [Label("销售订单")]
        public static readonly Property<string> SaleNoProperty =
        P<UnProcessTechOrderViewModel>.Register<string>(e => e.SaleNo);
        /// <summary>
        /// 销售订单属性
        /// </summary>
        public string SaleNo
        {
          // SaleNo is a stored string with no link to any entity in this class.
          get { return GetProperty(SaleNoProperty); }
          set { SetProperty(SaleNoProperty, value); }
        }

        /// <summary>
        /// 优先级属性
        /// </summary>
        [Label("优先级")]
        public static readonly Property<int> PriorityProperty =
        P<UnProcessTechOrderViewModel>.Register<int>(e => e.Priority);
        /// <summary>
        /// 优先级属性
        /// </summary>
        public int Priority
        {
          // Priority is a plain int with no range check here. How its values order rows is decided
          // by the code that sorts them.
          get { return GetProperty(PriorityProperty); }
          set { SetProperty(PriorityProperty, value); }
        }

        /// <summary>
        /// 客户交期属性
        /// </summary>
        [Label("客户交期")]
        public static readonly Property<DateTime?> RequireDeliveryProperty =
        P<UnProcessTechOrderViewModel>.Register<DateTime?>(e => e.RequireDelivery);
        /// <summary>
        /// 客户交期属性
        /// </summary>
        public DateTime? RequireDelivery
        {
          // RequireDelivery and PromiseDelivery are both nullable and independent, and nothing
          // here checks that one falls before or after the other.
          get { return GetProperty(RequireDeliveryProperty); }
          set { SetProperty(RequireDeliveryProperty, value); }
        }

        /// <summary>
        /// 工厂交期属性
        /// </summary>
        [Label("工厂交期")]
        public static readonly Property<DateTime?> PromiseDeliveryProperty =
        P<UnProcessTechOrderViewModel>.Register<DateTime?>(e => e.PromiseDelivery);
        /// <summary>
        /// 工厂交期属性
        /// </summary>
        public DateTime? PromiseDelivery
        {
          get { return GetProperty(PromiseDeliveryProperty); }
          set { SetProperty(PromiseDeliveryProperty, value); }
        }

        /// <summary>
        /// 分配工厂ID属性
        /// </summary>
        [Label("分配工厂ID")]
        public static readonly Property<double?> FactoryIdProperty =
        P<UnProcessTechOrderViewModel>.Register<double?>(e => e.FactoryId);
        /// <summary>
        /// 分配工厂ID属性
        /// </summary>
        public double? FactoryId
        {
          // FactoryId is a bare nullable double rather than a registered reference, so it has no
          // entity counterpart to load.
          get { return GetProperty(FactoryIdProperty); }
          set { SetProperty(FactoryIdProperty, value); }
        }

        /// <summary>
        /// 工单类型属性
        /// </summary>
        [Label("工单类型")]
        public static readonly Property<ProductOrderType?> OrderTypeProperty =
        P<UnProcessTechOrderViewModel>.Register<ProductOrderType?>(e => e.OrderType);
        /// <summary>
        /// 工单类型属性
        /// </summary>
        public ProductOrderType? OrderType
        {
          // OrderType and ReviewStatus are nullable enums, so null is a valid state separate from
          // every member.
          get { return GetProperty(OrderTypeProperty); }
          set { SetProperty(OrderTypeProperty, value); }
        }

        /// <summary>
        /// 评审状态属性
        /// </summary>
        [Label("评审状态")]
        public static readonly Property<ReviewStatus?> ReviewStatusProperty =
        P<UnProcessTechOrderViewModel>.Register<ReviewStatus?>(e => e.ReviewStatus);
        /// <summary>
        /// 评审状态属性
        /// </summary>
        public ReviewStatus? ReviewStatus
        {
          get { return GetProperty(ReviewStatusProperty); }
          set { SetProperty(ReviewStatusProperty, value); }
        }

        /// <summary>
        /// 组合物料ID属性
        /// </summary>
        [Label("组合物料ID")]
        public static readonly Property<double?> CombinedItemIdProperty =
        P<UnProcessTechOrderViewModel>.Register<double?>(e => e.CombinedItemId);
        /// <summary>
        /// 组合物料ID属性
        /// </summary>
        public double? CombinedItemId
        {
          // CombinedItemId has top precedence in CaculateItemID. Whenever it holds a value,
          // ProcessTechItemId and ItemId are ignored there.
          get { return GetProperty(CombinedItemIdProperty); }
          set { SetProperty(CombinedItemIdProperty, value); }
        }

        /// <summary>
        /// 组合物料的规格型号属性
        /// </summary>
        [Label("组合物料的规格型号")]
        public static readonly Property<string> ComSpecificationModelProperty =
        P<UnProcessTechOrderViewModel>.Register<string>(e => e.ComSpecificationModel);
        /// <summary>
        /// 组合物料的规格型号属性
        /// </summary>
        public string ComSpecificationModel
        {
          // ComSpecificationModel and CombinedOrderCode are stored strings for the combined item
          // and order and are not checked against CombinedItemId.
          get { return GetProperty(ComSpecificationModelProperty); }
          set { SetProperty(ComSpecificationModelProperty, value); }
        }

        /// <summary>
        /// 组合订单号属性
        /// </summary>
        [Label("组合订单号")]
        public static readonly Property<string> CombinedOrderCodeProperty =
        P<UnProcessTechOrderViewModel>.Register<string>(e => e.CombinedOrderCode);
        /// <summary>
        /// 组合订单号属性
        /// </summary>
        public string CombinedOrderCode
        {
          get { return GetProperty(CombinedOrderCodeProperty); }
          set { SetProperty(CombinedOrderCodeProperty, value); }
        }

        /// <summary>
        /// 客户Id属性
        /// </summary>
        [Label("客户Id")]
        public static readonly Property<double> CustomerIdProperty =
        P<UnProcessTechOrderViewModel>.Register<double>(e => e.CustomerId);
        /// <summary>
        /// 客户Id属性
        /// </summary>
        public double CustomerId
        {
          // CustomerId is a non-nullable plain double, not a reference. CustomerCode and
          // CustomerName are stored beside it rather than derived from it.
          get { return GetProperty(CustomerIdProperty); }
          set { SetProperty(CustomerIdProperty, value); }
        }

        /// <summary>
        /// 客户编号属性
        /// </summary>
        [Label("客户编号")]
        public static readonly Property<string> CustomerCodeProperty =
        P<UnProcessTechOrderViewModel>.Register<string>(e => e.CustomerCode);
        /// <summary>
        /// 客户编号属性
        /// </summary>
        public string CustomerCode
        {
          get { return GetProperty(CustomerCodeProperty); }
          set { SetProperty(CustomerCodeProperty, value); }
        }

        /// <summary>
        /// 客户名称属性
        /// </summary>
        [Label("客户名称")]
        public static readonly Property<string> CustomerNameProperty =
        P<UnProcessTechOrderViewModel>.Register<string>(e => e.CustomerName);
        /// <summary>
        /// 客户名称属性
        /// </summary>
        public string CustomerName
        {
          get { return GetProperty(CustomerNameProperty); }
          set { SetProperty(CustomerNameProperty, value); }
        }

        /// <summary>
        /// 物料Id属性
        /// </summary>
        [Label("物料Id")]
        public static readonly Property<double> ItemIdProperty =
        P<UnProcessTechOrderViewModel>.Register<double>(e => e.ItemId);
        /// <summary>
        /// 物料Id属性
        /// </summary>
        public double ItemId
        {
          // ItemId is non-nullable and is the fallback of CaculateItemID, returned only when both
          // CombinedItemId and ProcessTechItemId are null.
          get { return GetProperty(ItemIdProperty); }
          set { SetProperty(ItemIdProperty, value); }
        }

        /// <summary>
        /// 物料编号属性
        /// </summary>
        [Label("物料编号")]
        public static readonly Property<string> ItemCodeProperty =
        P<UnProcessTechOrderViewModel>.Register<string>((e) => e.ItemCode);
        /// <summary>
        /// 物料扩展属性名称属性
        /// </summary>
        public static readonly Property<string> ItemExtPropNameProperty =
        P<UnProcessTechOrderViewModel>.Register<string>((e) => e.ItemExtPropName);
        /// <summary>
        /// 工序工艺参数分类属性
        /// </summary>
        public static readonly Property<string> TechParamCategoryProperty =
        P<UnProcessTechOrderViewModel>.Register<string>((e) => e.TechParamCategory);
        /// <summary>
        /// 物料编号属性
        /// </summary>
        public string ItemCode
        {
          // ItemCodeProperty, ItemExtPropNameProperty and TechParamCategoryProperty are registered
          // together above their accessors. Unlike ItemCodeProperty, the other two carry no Label
          // attribute.
          get { return GetProperty(ItemCodeProperty); }
          set { SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// 物料扩展属性名称属性
        /// </summary>
        public string ItemExtPropName
        {
          // ItemExtPropName is a free string, and nothing here parses it or ties it to ItemId.
          get { return GetProperty(ItemExtPropNameProperty); }
          set { SetProperty(ItemExtPropNameProperty, value); }
        }

        /// <summary>
        /// 工序工艺参数分类属性
        /// </summary>
        public string TechParamCategory
        {
          // TechParamCategory is stored as a plain string and is not derived from the ProcessTech
          // or ProcessTechRoute links.
          get { return GetProperty(TechParamCategoryProperty); }
          set { SetProperty(TechParamCategoryProperty, value); }
        }

        /// <summary>
        /// 物料名称属性
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty =
        P<UnProcessTechOrderViewModel>.Register<string>(e => e.ItemName);
        /// <summary>
        /// 物料名称属性
        /// </summary>
        public string ItemName
        {
          get { return GetProperty(ItemNameProperty); }
          set { SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// 规格型号属性
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> SpecificationModelProperty =
        P<UnProcessTechOrderViewModel>.Register<string>(e => e.SpecificationModel);
        /// <summary>
        /// 规格型号属性
        /// </summary>
        public string SpecificationModel
        {
          // SpecificationModel goes with the plain item fields. PtSpecificationModel and
          // ComSpecificationModel hold the same kind of text for the process-tech item and the
          // combined item.
          get { return GetProperty(SpecificationModelProperty); }
          set { SetProperty(SpecificationModelProperty, value); }
        }

        /// <summary>
        /// 制程编号属性
        /// </summary>
        [Label("制程编号")]
        public static readonly Property<string> ProcessTechCodeProperty =
        P<UnProcessTechOrderViewModel>.Register<string>(e => e.ProcessTechCode);
        /// <summary>
        /// 制程编号属性
        /// </summary>
        public string ProcessTechCode
        {
          get { return GetProperty(ProcessTechCodeProperty); }
          set { SetProperty(ProcessTechCodeProperty, value); }
        }

        /// <summary>
        /// 制程名称属性
        /// </summary>
        [Label("制程名称")]
        public static readonly Property<string> ProcessTechNameProperty =
        P<UnProcessTechOrderViewModel>.Register<string>(e => e.ProcessTechName);
        /// <summary>
        /// 制程名称属性
        /// </summary>
        public string ProcessTechName
        {
          get { return GetProperty(ProcessTechNameProperty); }
          set { SetProperty(ProcessTechNameProperty, value); }
        }

        /// <summary>
        /// 制程类型ID属性
        /// </summary>
        [Label("制程类型ID")]
        public static readonly Property<double> ProcessTechTypeIdProperty =
        P<UnProcessTechOrderViewModel>.Register<double>(e => e.ProcessTechTypeId);
        /// <summary>
        /// 制程类型ID属性
        /// </summary>
        public double ProcessTechTypeId
        {
          // ProcessTechTypeId is a plain double and is not read from the ProcessTech reference.
          get { return GetProperty(ProcessTechTypeIdProperty); }
          set { SetProperty(ProcessTechTypeIdProperty, value); }
        }

        /// <summary>
        /// 算法类型属性
        /// </summary>
        [Label("算法类型")]
        public static readonly Property<AlgorithmMarking> AlgorithmMarkingProperty =
        P<UnProcessTechOrderViewModel>.Register<AlgorithmMarking>(e => e.AlgorithmMarking);
        /// <summary>
        /// 算法类型属性
        /// </summary>
        public AlgorithmMarking AlgorithmMarking
        {
          // AlgorithmMarking is a non-nullable enum stored per row, so each row carries its own
          // value.
          get { return GetProperty(AlgorithmMarkingProperty); }
          set { SetProperty(AlgorithmMarkingProperty, value); }
        }

        /// <summary>
        /// 分配资源组编号属性
        /// </summary>
        [Label("分配资源组编号")]
        public static readonly Property<string> ResourceGroupCodeProperty =
        P<UnProcessTechOrderViewModel>.Register<string>(e => e.ResourceGroupCode);
        /// <summary>
        /// 分配资源组编号属性
        /// </summary>
        public string ResourceGroupCode
        {
          // ResourceGroupCode and ResourceGroupName can be filled without a ResourceGroupId, since
          // nothing here requires the link to be set first.
          get { return GetProperty(ResourceGroupCodeProperty); }
          set { SetProperty(ResourceGroupCodeProperty, value); }
        }

        /// <summary>
        /// 分配资源组名称属性
        /// </summary>
        [Label("分配资源组名称")]
        public static readonly Property<string> ResourceGroupNameProperty =
        P<UnProcessTechOrderViewModel>.Register<string>(e => e.ResourceGroupName);
        /// <summary>
        /// 分配资源组名称属性
        /// </summary>
        public string ResourceGroupName
        {
          get { return GetProperty(ResourceGroupNameProperty); }
          set { SetProperty(ResourceGroupNameProperty, value); }
        }

        /// <summary>
        /// 未排数量属性
        /// </summary>
        [Label("未排数量")]
        public static readonly Property<decimal> UnArrageQtyProperty =
        P<UnProcessTechOrderViewModel>.Register<decimal>(e => e.UnArrageQty);
        /// <summary>
        /// 未排数量属性
        /// </summary>
        public decimal UnArrageQty
        {
          // UnArrageQty has no bound enforced here, so zero or negative values are accepted
          // exactly as set.
          get { return GetProperty(UnArrageQtyProperty); }
          set { SetProperty(UnArrageQtyProperty, value); }
        }

        /// <summary>
        /// 生成状态属性
        /// </summary>
        [Label("生成状态")]
        public static readonly Property<GenerateStatus> GenerateStatusProperty =
        P<UnProcessTechOrderViewModel>.Register<GenerateStatus>(e => e.GenerateStatus);
        /// <summary>
        /// 生成状态属性
        /// </summary>
        public GenerateStatus GenerateStatus
        {
          // GenerateStatus and GenerateMessage are independent slots. This class neither sets nor
          // clears the message when the status changes.
          get { return GetProperty(GenerateStatusProperty); }
          set { SetProperty(GenerateStatusProperty, value); }
        }

        /// <summary>
        /// 生成提示属性
        /// </summary>
        [Label("生成提示")]
        public static readonly Property<string> GenerateMessageProperty =
        P<UnProcessTechOrderViewModel>.Register<string>(e => e.GenerateMessage);
        /// <summary>
        /// 生成提示属性
        /// </summary>
        public string GenerateMessage
        {
          // GenerateMessage may be null or stale relative to GenerateStatus unless callers write
          // both together.
          get { return GetProperty(GenerateMessageProperty); }
          set { SetProperty(GenerateMessageProperty, value); }
        }
        /// <summary>
        /// 生成处理使用 取物料Id的计算方法 细化到制程优先
        /// </summary>
        public double CaculateItemID
        {
            // Computed on every read from the three item ids and not registered as a property, so
            // it has no setter and is not stored with the row's values. With CombinedItemId 7 and
            // ProcessTechItemId 42 the result is 7. With CombinedItemId null and ProcessTechItemId
            // 42 it is 42. With both null and ItemId 15 it is 15.
            get
            {
                // The checks run in order and stop at the first id that holds a value, so the
                // combined item outranks the process-tech item, which outranks the plain item.
                // ItemId needs no null check because it is a non-nullable double.
                if (CombinedItemId != null) return CombinedItemId.Value;
                else if (ProcessTechItemId != null) return ProcessTechItemId.Value;
                else return ItemId;
            }
        }
        #endregion
    }
}
