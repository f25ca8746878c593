/*
 * Holds one wire-drawing order output confirmation row as a root entity built on the framework's
 * managed property system. No value sits in a C# field: each property pairs a static descriptor
 * with an accessor that goes through GetProperty/SetProperty. References come in pairs. An id
 * property is registered with RegisterRefId, and an entity property is registered with RegisterRef
 * against that id property, so both name one link. View properties take their value from a path
 * through such a link and have only getters, and the feeding-detail child list also has no setter.
 */
using System;
using System.Linq.Expressions;
using CSRedis;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Utils;
using CYVIVO.Configuration;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.MES.GrassSilkSummarys.Configs;
using CYVIVO.Common.Configs;

namespace CYVIVO.MES.GrassSilkSummarys
{
    /// <summary>
    /// These attributes mark the class as an aggregate root and name GrassSilkSummaryCriteria as
    /// its condition query type and GrassSilkSummaryNoConfig as its attached config type; the table
    /// mapping itself is done in GrassSilkSummaryConfig.
    /// </summary>
    [Serializable]
    [RootEntity]
	[ConditionQueryType(typeof(GrassSilkSummaryCriteria))]
    [EntityWithConfig(typeof(GrassSilkSummaryNoConfig))]
    [Label("拉丝订单产出确认表")]
    public class GrassSilkSummary : DataEntity
    {
    	#region 构造函数及初始化

    	/// <summary>
        /// 构造函数
        /// </summary>
        public GrassSilkSummary() : base() { }
    	#endregion

    	#region 属性、关系属性设置

    	#region 系统属性


		#endregion

		#region 业务属性

		/// <summary>
		///单号
		/// </summary>
		[Label("单号")]
        public static readonly Property<string> NoProperty = P<GrassSilkSummary>.Register(e => e.No);
        /// <summary>
        /// 单号
        /// </summary>
        public string No
        {
            // Reads whatever is held under NoProperty; code that uses NoProperty directly, such as
            // queries or mapping, sees the same value as this accessor.
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }

		/// <summary>
		///工单Id
		/// </summary>
		[Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<GrassSilkSummary>.RegisterRefId(s => s.WorkOrderId);
        /// <summary>
        /// 工单Id
        /// </summary>
        public double WorkOrderId
        {
            // The raw id from GetRefId is cast to a non-nullable double, so this link is read as
            // always present, unlike MachineId, which goes through GetRefNullableId into double?.
            get { return (double)GetRefId(WorkOrderIdProperty); }
            // WorkOrderProperty is registered against WorkOrderIdProperty, so setting this id
            // changes which work order the WorkOrder accessor resolves.
            set { SetRefId(WorkOrderIdProperty, value); }
        }
        /// <summary>
        /// 工单
        /// </summary>
        public static readonly RefEntityProperty<MES.WorkOrders.WorkOrder> WorkOrderProperty = P<GrassSilkSummary>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);
        /// <summary>
        /// 工单
        /// </summary>
        public MES.WorkOrders.WorkOrder WorkOrder
        {
            // Resolves the work order through WorkOrderProperty; the OrderState and PlanQty view
            // properties further down read through this same reference.
            get { return GetRefEntity(WorkOrderProperty); }
            // Assigning an entity goes through the same reference descriptor as WorkOrderId, so
            // the entity and the id describe one link.
            set { SetRefEntity(WorkOrderProperty, value); }
        }

		/// <summary>
		///产品Id
		/// </summary>
		[Label("产品")]
        public static readonly IRefIdProperty ProductIdProperty = P<GrassSilkSummary>.RegisterRefId(s => s.ProductId);
        /// <summary>
        /// 产品Id
        /// </summary>
        public double ProductId
        {
            // Read the same way as WorkOrderId, as a non-nullable double; ProductIdProperty is one
            // of the two columns GrassSilkSummaryConfig indexes.
            get { return (double)GetRefId(ProductIdProperty); }
            set { SetRefId(ProductIdProperty, value); }
        }
        /// <summary>
        /// 产品
        /// </summary>
        public static readonly RefEntityProperty<Items.Item> ProductProperty = P<GrassSilkSummary>.RegisterRef(e => e.Product, ProductIdProperty);
        /// <summary>
        /// 产品
        /// </summary>
        public Items.Item Product
        {
            // Product is the source that the ProductCode and ProductName view properties follow.
            get { return GetRefEntity(ProductProperty); }
            set { SetRefEntity(ProductProperty, value); }
        }

		/// <summary>
		///投料总重量
		/// </summary>
		[Label("投料总重量")]
        public static readonly Property<decimal> FeedingWeightProperty = P<GrassSilkSummary>.Register(e => e.FeedingWeight);
        /// <summary>
        /// 投料总重量
        /// </summary>
        public decimal FeedingWeight
        {
            // A non-nullable decimal, unlike WarehousingQty, so the type gives this weight no
            // separate not-entered state.
            get { return GetProperty(FeedingWeightProperty); }
            set { SetProperty(FeedingWeightProperty, value); }
        }

		/// <summary>
		///产出盘点
		/// </summary>
		[Label("产出盘点")]
        public static readonly Property<decimal> OutputQtyProperty = P<GrassSilkSummary>.Register(e => e.OutputQty);
        /// <summary>
        /// 产出盘点
        /// </summary>
        public decimal OutputQty
        {
            get { return GetProperty(OutputQtyProperty); }
            set { SetProperty(OutputQtyProperty, value); }
        }

		/// <summary>
		///产出重量(含水)
		/// </summary>
		[Label("产出重量(含水)")]
        public static readonly Property<decimal> OutputWeightProperty = P<GrassSilkSummary>.Register(e => e.OutputWeight);
        /// <summary>
        /// 产出重量(含水)
        /// </summary>
        public decimal OutputWeight
        {
            // OutputWeight is stored as its own column, apart from OutputQty and BatchMoisture;
            // setting it does not change either of them.
            get { return GetProperty(OutputWeightProperty); }
            set { SetProperty(OutputWeightProperty, value); }
        }

		/// <summary>
		///拉丝实际产出
		/// </summary>
		[Label("拉丝实际产出")]
        public static readonly Property<decimal> WireDrawingProperty = P<GrassSilkSummary>.Register(e => e.WireDrawing);
        /// <summary>
        /// 拉丝实际产出
        /// </summary>
        public decimal WireDrawing
        {
            get { return GetProperty(WireDrawingProperty); }
            set { SetProperty(WireDrawingProperty, value); }
        }

		/// <summary>
		///待产数量
		/// </summary>
		[Label("待产数量")]
        public static readonly Property<decimal> DeliveredQtyProperty = P<GrassSilkSummary>.Register(e => e.DeliveredQty);
        /// <summary>
        /// 待产数量
        /// </summary>
        public decimal DeliveredQty
        {
            // DeliveredQty carries the label 待产数量, and CorrectQty below is a separate column for
            // the corrected figure.
            get { return GetProperty(DeliveredQtyProperty); }
            set { SetProperty(DeliveredQtyProperty, value); }
        }

		/// <summary>
		///修正待产数量
		/// </summary>
		[Label("修正待产数量")]
        public static readonly Property<decimal> CorrectQtyProperty = P<GrassSilkSummary>.Register(e => e.CorrectQty);
        /// <summary>
        /// 修正待产数量
        /// </summary>
        public decimal CorrectQty
        {
            // Stored independently of DeliveredQty, so setting one leaves the other unchanged.
            get { return GetProperty(CorrectQtyProperty); }
            set { SetProperty(CorrectQtyProperty, value); }
        }

		/// <summary>
		///换产时间
		/// </summary>
		[Label("换产时间")]
        public static readonly Property<DateTime?> ProductionDateProperty = P<GrassSilkSummary>.Register(e => e.ProductionDate);
        /// <summary>
        /// 换产时间
        /// </summary>
        public DateTime? ProductionDate
        {
            // Nullable, so a row can hold no changeover time at all; IsChange further down is a
            // separate plain bool and is not derived from this value.
            get { return GetProperty(ProductionDateProperty); }
            set { SetProperty(ProductionDateProperty, value); }
        }

		/// <summary>
		///废丝实际产出
		/// </summary>
		[Label("废丝实际产出")]
        public static readonly Property<decimal> WasteSilkProperty = P<GrassSilkSummary>.Register(e => e.WasteSilk);
        /// <summary>
        /// 废丝实际产出
        /// </summary>
        public decimal WasteSilk
        {
            get { return GetProperty(WasteSilkProperty); }
            set { SetProperty(WasteSilkProperty, value); }
        }

		/// <summary>
		///含水率
		/// </summary>
		[Label("含水率")]
        public static readonly Property<decimal> BatchMoistureProperty = P<GrassSilkSummary>.Register(e => e.BatchMoisture);
        /// <summary>
        /// 含水率
        /// </summary>
        public decimal BatchMoisture
        {
            // BatchMoisture is the numeric moisture value as a decimal.
            get { return GetProperty(BatchMoistureProperty); }
            set { SetProperty(BatchMoistureProperty, value); }
        }

		/// <summary>
		///含水率
		/// </summary>
		[Label("含水率")]
        public static readonly Property<string> BatchMoistureViewProperty = P<GrassSilkSummary>.Register(e => e.BatchMoistureView);
        /// <summary>
        /// 含水率
        /// </summary>
        public string BatchMoistureView
        {
            // BatchMoistureView shares the label 含水率 with BatchMoisture. It is registered with
            // Register rather than RegisterView, so it is a stored string of its own and is not
            // computed from BatchMoisture.
            get { return GetProperty(BatchMoistureViewProperty); }
            set { SetProperty(BatchMoistureViewProperty, value); }
        }

		/// <summary>
		///审核状态
		/// </summary>
		[Label("审核状态")]
        public static readonly Property<AuditState> StateProperty = P<GrassSilkSummary>.Register(e => e.State);
        /// <summary>
        /// 审核状态
        /// </summary>
        public AuditState State
        {
            // State holds an AuditState enum value; AuditPeople and AuditDate are stored
            // separately and are not set by this setter.
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

		/// <summary>
		///审核人Id
		/// </summary>
		[Label("审核人")]
        public static readonly IRefIdProperty AuditPeopleIdProperty = P<GrassSilkSummary>.RegisterRefId(s => s.AuditPeopleId);
        /// <summary>
        /// 审核人Id
        /// </summary>
        public double? AuditPeopleId
        {
            // Declared nullable and read through GetRefNullableId, as MachineId is.
            get { return (double?)GetRefNullableId(AuditPeopleIdProperty); }
            set { SetRefId(AuditPeopleIdProperty, value); }
        }
        /// <summary>
        /// 审核人
        /// </summary>
        public static readonly RefEntityProperty<Resources.Employees.Employee> AuditPeopleProperty = P<GrassSilkSummary>.RegisterRef(e => e.AuditPeople, AuditPeopleIdProperty);
        /// <summary>
        /// 审核人
        /// </summary>
        public Resources.Employees.Employee AuditPeople
        {
            // Resolves the auditing Employee through AuditPeopleProperty, which is registered
            // against AuditPeopleIdProperty.
            get { return GetRefEntity(AuditPeopleProperty); }
            set { SetRefEntity(AuditPeopleProperty, value); }
        }

		/// <summary>
		///审核时间
		/// </summary>
		[Label("审核时间")]
        public static readonly Property<DateTime?> AuditDateProperty = P<GrassSilkSummary>.Register(e => e.AuditDate);
        /// <summary>
        /// 审核时间
        /// </summary>
        public DateTime? AuditDate
        {
            // Nullable, so a row that has not been audited can keep this empty.
            get { return GetProperty(AuditDateProperty); }
            set { SetProperty(AuditDateProperty, value); }
        }

		/// <summary>
		///机台号Id
		/// </summary>
		[Label("机台号")]
        public static readonly IRefIdProperty MachineIdProperty = P<GrassSilkSummary>.RegisterRefId(s => s.MachineId);
        /// <summary>
        /// 机台号Id
        /// </summary>
        public double? MachineId
        {
            // Both the getter and the setter use the nullable ref-id calls, so null here means no
            // machine is linked.
            get { return (double?)GetRefNullableId(MachineIdProperty); }
            set { SetRefNullableId(MachineIdProperty, value); }
        }
        /// <summary>
        /// 机台号
        /// </summary>
        [Label("机台号")]
        public static readonly RefEntityProperty<Resources.WipResources.WipResource> MachineProperty = P<GrassSilkSummary>.RegisterRef(e => e.Machine, MachineIdProperty);
        /// <summary>
        /// 机台号
        /// </summary>
        public Resources.WipResources.WipResource Machine
        {
            // Machine is the path that MachineNameView follows to Machine.Name.
            get { return GetRefEntity(MachineProperty); }
            set { SetRefEntity(MachineProperty, value); }
        }

		/// <summary>
		///盘点调整数量
		/// </summary>
		[Label("盘点调整数量")]
        public static readonly Property<decimal> MonthlyQtyProperty = P<GrassSilkSummary>.Register(e => e.MonthlyQty);
        /// <summary>
        /// 盘点调整数量
        /// </summary>
        public decimal MonthlyQty
        {
            // MonthlyQty, labelled 盘点调整数量, is stored apart from OutputQty; neither accessor
            // adjusts the other.
            get { return GetProperty(MonthlyQtyProperty); }
            set { SetProperty(MonthlyQtyProperty, value); }
        }

		/// <summary>
		///过账日期
		/// </summary>
		[Label("过账日期")]
        public static readonly Property<DateTime?> PostingDateProperty = P<GrassSilkSummary>.Register(e => e.PostingDate);
        /// <summary>
        /// 过账日期
        /// </summary>
        public DateTime? PostingDate
        {
            get { return GetProperty(PostingDateProperty); }
            set { SetProperty(PostingDateProperty, value); }
        }

		/// <summary>
		///剩余报工量
		/// </summary>
		[Label("剩余报工量")]
        public static readonly Property<decimal> RemainingQtyProperty = P<GrassSilkSummary>.Register(e => e.RemainingQty);
        /// <summary>
        /// 剩余报工量
        /// </summary>
        public decimal RemainingQty
        {
            // RemainingQty and FinishedQty are independent stored columns; these accessors never
            // derive one from the other.
            get { return GetProperty(RemainingQtyProperty); }
            set { SetProperty(RemainingQtyProperty, value); }
        }

		/// <summary>
		///已报工数
		/// </summary>
		[Label("已报工数")]
        public static readonly Property<decimal> FinishedQtyProperty = P<GrassSilkSummary>.Register(e => e.FinishedQty);
        /// <summary>
        /// 已报工数
        /// </summary>
        public decimal FinishedQty
        {
            get { return GetProperty(FinishedQtyProperty); }
            set { SetProperty(FinishedQtyProperty, value); }
        }

		/// <summary>
		///是否月结
		/// </summary>
		[Label("是否月结")]
        public static readonly Property<bool> IsMonthlyProperty = P<GrassSilkSummary>.Register(e => e.IsMonthly);
        /// <summary>
        /// 是否月结
        /// </summary>
        public bool IsMonthly
        {
            // IsMonthly is a plain bool, while PostingDate is a nullable date stored on its own;
            // setting one does not touch the other.
            get { return GetProperty(IsMonthlyProperty); }
            set { SetProperty(IsMonthlyProperty, value); }
        }

		/// <summary>
		///入库仓库Id
		/// </summary>
		[Label("入库仓库")]
        public static readonly IRefIdProperty WarehousingIdProperty = P<GrassSilkSummary>.RegisterRefId(s => s.WarehousingId);
        /// <summary>
        /// 入库仓库Id
        /// </summary>
        public double? WarehousingId
        {
            // Declared nullable and read through GetRefNullableId, as AuditPeopleId is.
            get { return (double?)GetRefNullableId(WarehousingIdProperty); }
            set { SetRefId(WarehousingIdProperty, value); }
        }
        /// <summary>
        /// 入库仓库
        /// </summary>
        public static readonly RefEntityProperty<Core.Warehouses.Warehouse> WarehousingProperty = P<GrassSilkSummary>.RegisterRef(e => e.Warehousing, WarehousingIdProperty);
        /// <summary>
        /// 入库仓库
        /// </summary>
        public Core.Warehouses.Warehouse Warehousing
        {
            // Resolves the Warehouse through WarehousingProperty, which is tied to
            // WarehousingIdProperty.
            get { return GetRefEntity(WarehousingProperty); }
            set { SetRefEntity(WarehousingProperty, value); }
        }

		/// <summary>
		///入库数量
		/// </summary>
		[Label("入库数量")]
        public static readonly Property<decimal?> WarehousingQtyProperty = P<GrassSilkSummary>.Register(e => e.WarehousingQty);
        /// <summary>
        /// 入库数量
        /// </summary>
        public decimal? WarehousingQty
        {
            // WarehousingQty is the only nullable decimal quantity in the class, so null can tell
            // apart "no stock-in quantity recorded" from zero.
            get { return GetProperty(WarehousingQtyProperty); }
            set { SetProperty(WarehousingQtyProperty, value); }
        }

		/// <summary>
		///差异数量
		/// </summary>
		[Label("差异数量")]
        public static readonly Property<decimal> DifferenceQtyProperty = P<GrassSilkSummary>.Register(e => e.DifferenceQty);
        /// <summary>
        /// 差异数量
        /// </summary>
        public decimal DifferenceQty
        {
            // DifferenceQty is stored as given; no accessor here computes it from WarehousingQty
            // or any other quantity.
            get { return GetProperty(DifferenceQtyProperty); }
            set { SetProperty(DifferenceQtyProperty, value); }
        }

		/// <summary>
		///是否换产
		/// </summary>
		[Label("是否换产")]
        public static readonly Property<bool> IsChangeProperty = P<GrassSilkSummary>.Register(e => e.IsChange);
        /// <summary>
        /// 是否换产
        /// </summary>
        public bool IsChange
        {
            // IsChange and IsCreate are plain bool flags stored under their own descriptors.
            get { return GetProperty(IsChangeProperty); }
            set { SetProperty(IsChangeProperty, value); }
        }

		/// <summary>
		///是否创建
		/// </summary>
		[Label("是否创建")]
        public static readonly Property<bool> IsCreateProperty = P<GrassSilkSummary>.Register(e => e.IsCreate);
        /// <summary>
        /// 是否创建
        /// </summary>
        public bool IsCreate
        {
            get { return GetProperty(IsCreateProperty); }
            set { SetProperty(IsCreateProperty, value); }
        }

		/// <summary>
		///实际投料明细
		/// </summary>
		[Label("实际投料明细")]
        public static readonly ListProperty<EntityList<GrassSilkSummaryDtl>> GrassSilkSummaryDtlListProperty = P<GrassSilkSummary>.RegisterList(e => e.GrassSilkSummaryDtlList);
        /// <summary>
        /// 实际投料明细
        /// </summary>
        public EntityList<GrassSilkSummaryDtl> GrassSilkSummaryDtlList
        {
            // There is no setter, so callers work on the EntityList returned by GetLazyList,
            // adding or removing GrassSilkSummaryDtl items instead of replacing the list.
            get { return GetLazyList(GrassSilkSummaryDtlListProperty); }
        }

		/// <summary>
		///生产通知单Id
		/// </summary>
		[Label("生产通知单")]
        public static readonly IRefIdProperty ProductionNoteIdProperty = P<GrassSilkSummary>.RegisterRefId(s => s.ProductionNoteId);
        /// <summary>
        /// 生产通知单Id
        /// </summary>
        public double? ProductionNoteId
        {
            // Nullable on both read and write, so null means no production note is linked.
            get { return (double?)GetRefNullableId(ProductionNoteIdProperty); }
            set { SetRefNullableId(ProductionNoteIdProperty, value); }
        }
        /// <summary>
        /// 生产通知单
        /// </summary>
        public static readonly RefEntityProperty<GrassSilkSummary> ProductionNoteProperty = P<GrassSilkSummary>.RegisterRef(e => e.ProductionNote, ProductionNoteIdProperty);
        /// <summary>
        /// 生产通知单
        /// </summary>
        public GrassSilkSummary ProductionNote
        {
            // The referenced type is GrassSilkSummary itself, so this links one summary row to
            // another row of the same entity.
            get { return GetRefEntity(ProductionNoteProperty); }
            set { SetRefEntity(ProductionNoteProperty, value); }
        }
		#endregion

        #region 视图属性  
		/// <summary>
		///产品编码
		/// </summary>
		[Label("产品编码")]
        public static readonly Property<string> ProductCodeProperty = P<GrassSilkSummary>.RegisterView(e => e.ProductCode, p => p.Product.Code);
        /// <summary>
        /// 产品编码
        /// </summary>
        public string ProductCode
        {
            // This is a view property: its value follows the Product.Code path given to
            // RegisterView, and it has no setter, so it changes only when Product changes.
            get { return GetProperty(ProductCodeProperty); }
        }

		/// <summary>
		///产品名称
		/// </summary>
		[Label("产品名称")]
        public static readonly Property<string> ProductNameProperty = P<GrassSilkSummary>.RegisterView(e => e.ProductName, p => p.Product.Name);
        /// <summary>
        /// 产品名称
        /// </summary>
        public string ProductName
        {
            // Follows Product.Name in the same way as ProductCode, and it is read-only as well.
            get { return GetProperty(ProductNameProperty); }
        }

		/// <summary>
		///工单状态
		/// </summary>
		[Label("工单状态")]
        public static readonly Property<Core.WorkOrders.WorkOrderState> OrderStateProperty = P<GrassSilkSummary>.RegisterView(e => e.OrderState, p => p.WorkOrder.State);
        /// <summary>
        /// 工单状态
        /// </summary>
        public Core.WorkOrders.WorkOrderState OrderState
        {
            // Follows WorkOrder.State; the view is typed as Core.WorkOrders.WorkOrderState while
            // the WorkOrder reference is MES.WorkOrders.WorkOrder.
            get { return GetProperty(OrderStateProperty); }
        }

		/// <summary>
		///机台号名称
		/// </summary>
		[Label("机台号名称")]
        public static readonly Property<string> MachineNameViewProperty = P<GrassSilkSummary>.RegisterView(e => e.MachineNameView, p => p.Machine.Name);
        /// <summary>
        /// 机台号名称
        /// </summary>
        public string MachineNameView
        {
            // Follows Machine.Name through the nullable MachineId link.
            get { return GetProperty(MachineNameViewProperty); }
        }

		/// <summary>
		///计划数量
		/// </summary>
		[Label("计划数量")]
        public static readonly Property<decimal> PlanQtyProperty = P<GrassSilkSummary>.RegisterView(e => e.PlanQty, p => p.WorkOrder.PlanQty);
        /// <summary>
        /// 计划数量
        /// </summary>
        public decimal PlanQty
        {
            // Reflects the linked work order's PlanQty through WorkOrder and is not stored by any
            // setter of this entity.
            get { return GetProperty(PlanQtyProperty); }
        }
        #endregion

        #endregion
        #region 方法

        #endregion
    }
}
