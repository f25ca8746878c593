/*
 * Defines one child detail row under a grass silk output summary: each row links to its parent
 * summary, a process, a work order, a product, a section item, an optional production note and an
 * optional shipping warehouse, and holds lot strings plus a set of decimal quantities. Every value
 * is registered through P<GrassSilkSummaryDtl> as a framework property and read or written only
 * through GetProperty/SetProperty or the reference helpers, never through backing fields. Each
 * reference pairs a stored double id with an entity property bound to that id. ProductCode,
 * ProductName and OrderState are registered as views over Product and WorkOrder and have no
 * setters. The class computes nothing itself, so any relation between its quantities is left to
 * the code that fills them.
 */
using System;
using System.Linq.Expressions;
using System.Runtime.Serialization;

using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Tech.Processs;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Items;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.Core.Warehouses;
using CYVIVO.Core.WorkOrders;
using WorkOrder = CYVIVO.MES.WorkOrders.WorkOrder;

namespace CYVIVO.MES.GrassSilkSummarys
{
    /// <summary>
    /// 半成品草丝产出明细
    /// </summary>
    [Serializable]
	[ChildEntity]
	[Label("半成品草丝产出明细")]
    public class GrassSilkSummaryDtl : DataEntity
	{
        #region 属性
        /// <summary>
        /// 主表
        /// </summary>
        [Label("草丝产出汇总")]
        public static readonly IRefIdProperty GrassSilkSummaryIdProperty = P<GrassSilkSummaryDtl>.RegisterRefId<double>(e => e.GrassSilkSummaryId, ReferenceType.Parent);
        /// <summary>
        /// ReferenceType.Parent, together with [ChildEntity] on the class, makes this id the link
        /// to the owning GrassSilkSummary; every other reference in the class is registered as
        /// Normal.
        /// </summary>
        [DataMember]
        public double GrassSilkSummaryId
        {
            // The unboxing cast requires GetRefId to return a boxed double, which matches the
            // double type given to RegisterRefId for this property.
            get { return (double)GetRefId(GrassSilkSummaryIdProperty); }
            set { SetRefId(GrassSilkSummaryIdProperty, value); }
        }

        /// <summary>
        /// RegisterRef binds the entity property to GrassSilkSummaryIdProperty, so the id and the
        /// loaded summary describe one reference held in one registered slot, not two separate
        /// values.
        /// </summary>
        public static readonly RefEntityProperty<GrassSilkSummary> GrassSilkSummaryProperty = P<GrassSilkSummaryDtl>.RegisterRef(e => e.GrassSilkSummary, GrassSilkSummaryIdProperty);
        public GrassSilkSummary GrassSilkSummary
        {
            // The summary is resolved through GrassSilkSummaryProperty, which points back at
            // GrassSilkSummaryIdProperty, so the object returned is the one that id names.
            get { return GetRefEntity(GrassSilkSummaryProperty); }
            set { SetRefEntity(GrassSilkSummaryProperty, value); }
        }
        /// <summary>
        /// 工序
        /// </summary>
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<GrassSilkSummaryDtl>.RegisterRefId<double>(e => e.ProcessId, ReferenceType.Normal);
        /// <summary>
        /// A Normal reference stored as a double id; Process below is bound to it the same way the
        /// parent summary is bound to its id.
        /// </summary>
        [DataMember]
        public double ProcessId
        {
            get { return (double)GetRefId(ProcessIdProperty); }
            set { SetRefId(ProcessIdProperty, value); }
        }

        public static readonly RefEntityProperty<Process> ProcessProperty = P<GrassSilkSummaryDtl>.RegisterRef(e => e.Process, ProcessIdProperty);
        public Process Process
        {
            get { return GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }
        /// <summary>
        /// 工单
        /// </summary>
        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<GrassSilkSummaryDtl>.RegisterRefId<double>(e => e.WorkOrderId, ReferenceType.Normal);
        /// <summary>
        /// Indexed in GrassSilkSummaryDtlConfig. OrderState further down reads its value through
        /// the WorkOrder bound to this id.
        /// </summary>
        [DataMember]
        public double WorkOrderId
        {
            get { return (double)GetRefId(WorkOrderIdProperty); }
            set { SetRefId(WorkOrderIdProperty, value); }
        }

        /// <summary>
        /// WorkOrder here is the alias declared in the usings, CYVIVO.MES.WorkOrders.WorkOrder; the
        /// alias settles which WorkOrder is meant, since CYVIVO.Core.WorkOrders is imported as
        /// well.
        /// </summary>
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<GrassSilkSummaryDtl>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);
        public WorkOrder WorkOrder
        {
            get { return GetRefEntity(WorkOrderProperty); }
            set { SetRefEntity(WorkOrderProperty, value); }
        }
        /// <summary>
        /// 产出称重
        /// </summary>
        [Label("产出称重")]
        public static readonly Property<decimal> OutputQtyProperty = P<GrassSilkSummaryDtl>.Register(e => e.OutputQty);
        /// <summary>
        /// A stored decimal with no rule in this class tying it to FeedingWeight, ReturnWeight or
        /// LossRatio; those relations hold only if the code that fills the row keeps them.
        /// </summary>
        [DataMember]
        public decimal OutputQty
        {
            get { return GetProperty(OutputQtyProperty); }
            set { SetProperty(OutputQtyProperty, value); }
        }
        /// <summary>
        /// 损耗数量
        /// </summary>
        [Label("损耗数量")]
        public static readonly Property<decimal> LossRatioProperty = P<GrassSilkSummaryDtl>.Register(e => e.LossRatio);
        /// <summary>
        /// Stored as set, like every decimal here; writing OutputQty or FeedingWeight does not
        /// recompute it.
        /// </summary>
        [DataMember]
        public decimal LossRatio
        {
            get { return GetProperty(LossRatioProperty); }
            set { SetProperty(LossRatioProperty, value); }
        }
        /// <summary>
        /// 产品
        /// </summary>
        [Label("产品")]
        public static readonly IRefIdProperty ProductIdProperty = P<GrassSilkSummaryDtl>.RegisterRefId<double>(e => e.ProductId, ReferenceType.Normal);
        /// <summary>
        /// Indexed in the config. ProductCode and ProductName read through the Product bound to
        /// this id.
        /// </summary>
        [DataMember]
        public double ProductId
        {
            get { return (double)GetRefId(ProductIdProperty); }
            set { SetRefId(ProductIdProperty, value); }
        }

        /// <summary>
        /// Product and SectionItem both point at Item through separate id properties, so one row
        /// can reference two different items.
        /// </summary>
        public static readonly RefEntityProperty<Item> ProductProperty = P<GrassSilkSummaryDtl>.RegisterRef(e => e.Product, ProductIdProperty);
        public Item Product
        {
            get { return GetRefEntity(ProductProperty); }
            set { SetRefEntity(ProductProperty, value); }
        }
        /// <summary>
        /// 组件Id
        /// </summary>
        [Label("组件Id")]
        public static readonly IRefIdProperty SectionItemIdProperty = P<GrassSilkSummaryDtl>.RegisterRefId<double>(e => e.SectionItemId, ReferenceType.Normal);
        /// <summary>
        /// SectionCode and SectionName below are stored strings, not views over SectionItem, so
        /// they keep whatever text was written even if SectionItemId is later changed.
        /// </summary>
        [DataMember]
        public double SectionItemId
        {
            get { return (double)GetRefId(SectionItemIdProperty); }
            set { SetRefId(SectionItemIdProperty, value); }
        }

        public static readonly RefEntityProperty<Item> SectionItemProperty = P<GrassSilkSummaryDtl>.RegisterRef(e => e.SectionItem, SectionItemIdProperty);
        public Item SectionItem
        {
            get { return GetRefEntity(SectionItemProperty); }
            set { SetRefEntity(SectionItemProperty, value); }
        }
        /// <summary>
        /// 组件编码
        /// </summary>
        [Label("组件编码")]
        public static readonly Property<string> SectionCodeProperty = P<GrassSilkSummaryDtl>.Register(e => e.SectionCode);
        [DataMember]
        public string SectionCode
        {
            get { return GetProperty(SectionCodeProperty); }
            set { SetProperty(SectionCodeProperty, value); }
        }
        /// <summary>
        /// 组件名称
        /// </summary>
        [Label("组件名称")]
        public static readonly Property<string> SectionNameProperty = P<GrassSilkSummaryDtl>.Register(e => e.SectionName);
        [DataMember]
        public string SectionName
        {
            get { return GetProperty(SectionNameProperty); }
            set { SetProperty(SectionNameProperty, value); }
        }
        /// <summary>
        /// 物料分类
        /// </summary>
        [Label("物料分类")]
        public static readonly Property<string> ItemCategroyProperty = P<GrassSilkSummaryDtl>.Register(e => e.ItemCategroy);
        /// <summary>
        /// Stored free text under the name ItemCategroy as spelled; it is not read from Product or
        /// SectionItem.
        /// </summary>
        [DataMember]
        public string ItemCategroy
        {
            get { return GetProperty(ItemCategroyProperty); }
            set { SetProperty(ItemCategroyProperty, value); }
        }
        /// <summary>
        /// 库存批次
        /// </summary>
        [Label("库存批次")]
        public static readonly Property<string> LotProperty = P<GrassSilkSummaryDtl>.Register(e => e.Lot);
        /// <summary>
        /// Lot and ProductLot are two separate strings; setting one leaves the other unchanged.
        /// </summary>
        [DataMember]
        public string Lot
        {
            get { return GetProperty(LotProperty); }
            set { SetProperty(LotProperty, value); }
        }
        /// <summary>
        /// 生产批次
        /// </summary>
        [Label("生产批次")]
        public static readonly Property<string> ProductLotProperty = P<GrassSilkSummaryDtl>.Register(e => e.ProductLot);
        [DataMember]
        public string ProductLot
        {
            get { return GetProperty(ProductLotProperty); }
            set { SetProperty(ProductLotProperty, value); }
        }
        /// <summary>
        /// 色母号
        /// </summary>
        [Label("色母号")]
        public static readonly Property<string> ColorMasterBatchProperty = P<GrassSilkSummaryDtl>.Register(e => e.ColorMasterBatch);
        /// <summary>
        /// A plain stored string with no reference behind it.
        /// </summary>
        [DataMember]
        public string ColorMasterBatch
        {
            get { return GetProperty(ColorMasterBatchProperty); }
            set { SetProperty(ColorMasterBatchProperty, value); }
        }
        /// <summary>
        /// 投料重量
        /// </summary>
        [Label("投料重量")]
        public static readonly Property<decimal> FeedingWeightProperty = P<GrassSilkSummaryDtl>.Register(e => e.FeedingWeight);
        /// <summary>
        /// FeedingWeight, FeedingTotal, Moisture and NotMoisture are four independent decimals. A
        /// row may hold FeedingWeight 50 and FeedingTotal 40, and nothing here objects.
        /// </summary>
        [DataMember]
        public decimal FeedingWeight
        {
            get { return GetProperty(FeedingWeightProperty); }
            set { SetProperty(FeedingWeightProperty, value); }
        }
        /// <summary>
        /// 投料总量
        /// </summary>
        [Label("投料总量")]
        public static readonly Property<decimal> FeedingTotalProperty = P<GrassSilkSummaryDtl>.Register(e => e.FeedingTotal);
        [DataMember]
        public decimal FeedingTotal
        {
            get { return GetProperty(FeedingTotalProperty); }
            set { SetProperty(FeedingTotalProperty, value); }
        }
        /// <summary>
        /// 投料总量(含水)
        /// </summary>
        [Label("投料总量(含水)")]
        public static readonly Property<decimal> MoistureProperty = P<GrassSilkSummaryDtl>.Register(e => e.Moisture);
        /// <summary>
        /// Read and written through MoistureProperty alone; no other property in this class is
        /// derived from it.
        /// </summary>
        [DataMember]
        public decimal Moisture
        {
            get { return GetProperty(MoistureProperty); }
            set { SetProperty(MoistureProperty, value); }
        }
        /// <summary>
        /// 非半成品投料总量
        /// </summary>
        [Label("非半成品投料总量")]
        public static readonly Property<decimal> NotMoistureProperty = P<GrassSilkSummaryDtl>.Register(e => e.NotMoisture);
        [DataMember]
        public decimal NotMoisture
        {
            get { return GetProperty(NotMoistureProperty); }
            set { SetProperty(NotMoistureProperty, value); }
        }
        /// <summary>
        /// 退料重量
        /// </summary>
        [Label("退料重量")]
        public static readonly Property<decimal> ReturnWeightProperty = P<GrassSilkSummaryDtl>.Register(e => e.ReturnWeight);
        [DataMember]
        public decimal ReturnWeight
        {
            get { return GetProperty(ReturnWeightProperty); }
            set { SetProperty(ReturnWeightProperty, value); }
        }
        /// <summary>
        /// 投料比例
        /// </summary>
        [Label("投料比例")]
        public static readonly Property<decimal> ProportionProperty = P<GrassSilkSummaryDtl>.Register(e => e.Proportion);
        /// <summary>
        /// Proportion and ProportionView carry the same label but are separate registered values.
        /// Setting Proportion to 0.25 does not write any text into ProportionView; the caller must
        /// set both.
        /// </summary>
        [DataMember]
        public decimal Proportion
        {
            get { return GetProperty(ProportionProperty); }
            set { SetProperty(ProportionProperty, value); }
        }
        /// <summary>
        /// 投料比例
        /// </summary>
        [Label("投料比例")]
        public static readonly Property<string> ProportionViewProperty = P<GrassSilkSummaryDtl>.Register(e => e.ProportionView);
        /// <summary>
        /// Stored text rather than a view, so it is not formatted from Proportion on read.
        /// </summary>
        [DataMember]
        public string ProportionView
        {
            get { return GetProperty(ProportionViewProperty); }
            set { SetProperty(ProportionViewProperty, value); }
        }
        /// <summary>
        /// 实际投料重量
        /// </summary>
        [Label("实际投料重量")]
        public static readonly Property<decimal> ActualFeedingProperty = P<GrassSilkSummaryDtl>.Register(e => e.ActualFeeding);
        /// <summary>
        /// ActualFeeding and AlreadyQty are stored values; neither is summed from other rows or
        /// from FeedingWeight here.
        /// </summary>
        [DataMember]
        public decimal ActualFeeding
        {
            get { return GetProperty(ActualFeedingProperty); }
            set { SetProperty(ActualFeedingProperty, value); }
        }
        /// <summary>
        /// 已投料量
        /// </summary>
        [Label("已投料量")]
        public static readonly Property<decimal> AlreadyQtyProperty = P<GrassSilkSummaryDtl>.Register(e => e.AlreadyQty);
        [DataMember]
        public decimal AlreadyQty
        {
            get { return GetProperty(AlreadyQtyProperty); }
            set { SetProperty(AlreadyQtyProperty, value); }
        }
        /// <summary>
        /// 生产通知单
        /// </summary>
        [Label("生产通知单")]
        public static readonly IRefIdProperty ProductionNoteIdProperty = P<GrassSilkSummaryDtl>.RegisterRefId<double>(e => e.ProductionNoteId, ReferenceType.Normal);
        /// <summary>
        /// Declared as double? and read through GetRefNullableId, so an unset id reads as null.
        /// </summary>
        [DataMember]
        public double? ProductionNoteId
        {
            get { return (double?)GetRefNullableId(ProductionNoteIdProperty); }
            set { SetRefId(ProductionNoteIdProperty, value); }
        }

        public static readonly RefEntityProperty<ProductionNote> ProductionNoteProperty = P<GrassSilkSummaryDtl>.RegisterRef(e => e.ProductionNote, ProductionNoteIdProperty);
        public ProductionNote ProductionNote
        {
            get { return GetRefEntity(ProductionNoteProperty); }
            set { SetRefEntity(ProductionNoteProperty, value); }
        }
        /// <summary>
        /// 发料仓库
        /// </summary>
        [Label("发料仓库")]
        public static readonly IRefIdProperty ShippingWarehouseIdProperty = P<GrassSilkSummaryDtl>.RegisterRefId<double>(e => e.ShippingWarehouseId, ReferenceType.Normal);
        /// <summary>
        /// Declared as double? even though it is registered with RegisterRefId&lt;double&gt;, and
        /// read through GetRefNullableId like ProductionNoteId. A row with no shipping warehouse
        /// therefore reads null, instead of going through the plain double unboxing that the
        /// non-nullable ids use.
        /// </summary>
        [DataMember]
        public double? ShippingWarehouseId
        {
            get { return (double?)GetRefNullableId(ShippingWarehouseIdProperty); }
            set { SetRefId(ShippingWarehouseIdProperty, value); }
        }

        /// <summary>
        /// Bound to ShippingWarehouseIdProperty, so the warehouse entity and the nullable id are
        /// the same reference.
        /// </summary>
        public static readonly RefEntityProperty<Warehouse> ShippingWarehouseProperty = P<GrassSilkSummaryDtl>.RegisterRef(e => e.ShippingWarehouse, ShippingWarehouseIdProperty);
        public Warehouse ShippingWarehouse
        {
            get { return GetRefEntity(ShippingWarehouseProperty); }
            set { SetRefEntity(ShippingWarehouseProperty, value); }
        }
        /// <summary>
        /// 月结投入量
        /// </summary>
        [Label("月结投入量")]
        public static readonly Property<decimal> MonthlyInQtyProperty = P<GrassSilkSummaryDtl>.Register(e => e.MonthlyInQty);
        /// <summary>
        /// MonthlyInQty, MonthlyQty, RemainingQty and DifferenceQty are independent stored
        /// decimals. Setting MonthlyInQty 100 and MonthlyQty -5 leaves RemainingQty and
        /// DifferenceQty at whatever was last written.
        /// </summary>
        [DataMember]
        public decimal MonthlyInQty
        {
            get { return GetProperty(MonthlyInQtyProperty); }
            set { SetProperty(MonthlyInQtyProperty, value); }
        }
        /// <summary>
        /// 盘点调整数量
        /// </summary>
        [Label("盘点调整数量")]
        public static readonly Property<decimal> MonthlyQtyProperty = P<GrassSilkSummaryDtl>.Register(e => e.MonthlyQty);
        [DataMember]
        public decimal MonthlyQty
        {
            get { return GetProperty(MonthlyQtyProperty); }
            set { SetProperty(MonthlyQtyProperty, value); }
        }
        /// <summary>
        /// 剩余投入量
        /// </summary>
        [Label("剩余投入量")]
        public static readonly Property<decimal> RemainingQtyProperty = P<GrassSilkSummaryDtl>.Register(e => e.RemainingQty);
        [DataMember]
        public decimal RemainingQty
        {
            get { return GetProperty(RemainingQtyProperty); }
            set { SetProperty(RemainingQtyProperty, value); }
        }
        /// <summary>
        /// 预留单号
        /// </summary>
        [Label("预留单号")]
        public static readonly Property<string> ReservationNoProperty = P<GrassSilkSummaryDtl>.Register(e => e.ReservationNo);
        /// <summary>
        /// Kept as text, so a value such as 0010 is stored exactly as written rather than parsed to
        /// a number; the same holds for ReservationLineNo.
        /// </summary>
        [DataMember]
        public string ReservationNo
        {
            get { return GetProperty(ReservationNoProperty); }
            set { SetProperty(ReservationNoProperty, value); }
        }
        /// <summary>
        /// 预留单行号
        /// </summary>
        [Label("预留单行号")]
        public static readonly Property<string> ReservationLineNoProperty = P<GrassSilkSummaryDtl>.Register(e => e.ReservationLineNo);
        [DataMember]
        public string ReservationLineNo
        {
            get { return GetProperty(ReservationLineNoProperty); }
            set { SetProperty(ReservationLineNoProperty, value); }
        }
        /// <summary>
        /// 差异数量
        /// </summary>
        [Label("差异数量")]
        public static readonly Property<decimal> DifferenceQtyProperty = P<GrassSilkSummaryDtl>.Register(e => e.DifferenceQty);
        /// <summary>
        /// Stored, not derived; no comparison of other quantities produces it in this class.
        /// </summary>
        [DataMember]
        public decimal DifferenceQty
        {
            get { return GetProperty(DifferenceQtyProperty); }
            set { SetProperty(DifferenceQtyProperty, value); }
        }
        /// <summary>
        /// 产品编码
        /// </summary>
        [Label("产品编码")]
        public static readonly Property<string> ProductCodeProperty = P<GrassSilkSummaryDtl>.RegisterView(e => e.ProductCode, p => p.Product.Code);
        /// <summary>
        /// Registered with RegisterView over p.Product.Code and exposed with a getter only, so the
        /// value comes from the referenced Product and cannot be assigned on this row. It has no
        /// [DataMember].
        /// </summary>
        public string ProductCode
        {
            get { return GetProperty(ProductCodeProperty); }
        }
        /// <summary>
        /// 产品名称
        /// </summary>
        [Label("产品名称")]
        public static readonly Property<string> ProductNameProperty = P<GrassSilkSummaryDtl>.RegisterView(e => e.ProductName, p => p.Product.Name);
        /// <summary>
        /// Same view pattern as ProductCode, following Product.Name through the same ProductId
        /// reference.
        /// </summary>
        public string ProductName
        {
            get { return GetProperty(ProductNameProperty); }
        }
        /// <summary>
        /// 工单状态
        /// </summary>
        [Label("工单状态")]
        public static readonly Property<WorkOrderState> OrderStateProperty = P<GrassSilkSummaryDtl>.RegisterView(e => e.OrderState, p => p.WorkOrder.State);
        /// <summary>
        /// A read-only view over WorkOrder.State, reached through WorkOrderId. Unlike the two
        /// product views, it is marked [DataMember].
        /// </summary>
        [DataMember]
        public WorkOrderState OrderState
        {
            get { return GetProperty(OrderStateProperty); }
        }
        #endregion
    }
}
