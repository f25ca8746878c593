/*
 * Defines the demand-material root entity of an MRP assignment report. Each row records one
 * demanded item with its demand and kitting quantities, its required, delivery and expected
 * kitting dates, its kitting, release and source-type state, and the chain of order and plan codes
 * it comes from. Every value is registered once as a static property through the
 * P<MrpAssignDemand> registrar and read or written through GetProperty/SetProperty. The row links
 * to its parent MrpAssignReport and to its Item through id/entity pairs, shows the item's name and
 * code as read-only view properties, and owns a lazily loaded list of MrpAssignDemandDetail rows.
 * The ConditionQueryType attribute ties queries for this entity to MrpAssignDemandCriteria.
 */
using System;
using CYVIVO.ManagedProperty;
using CYVIVO.Common;
using CYVIVO.Serialization;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.MetaModel;
using CYVIVO.APS.Kitting.KittingProjects;
namespace CYVIVO.APS.Kitting.MrpAssignReports
{
    /// <summary>
    /// 需求物料
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("需求物料")]
    [ConditionQueryType(typeof(MrpAssignDemandCriteria))]
    public class MrpAssignDemand : DataEntity
    {
        #region Public Properties
        
        /// <summary>
        /// 齐套状态。
        /// </summary>
        [Label("齐套状态")]
        public static readonly Property<KittingState> KittingStateProperty = P<MrpAssignDemand>.Register(e => e.KittingState);
        /// <summary>
        /// Kitting state of this demand, held as a KittingState enum value; its default is the
        /// enum's zero value until something sets it.
        /// </summary>
        public KittingState KittingState
        {
            get { return GetProperty(KittingStateProperty); }
            set { SetProperty(KittingStateProperty, value); }
        }
        
        /// <summary>
        /// 需求来源类型。
        /// </summary>
        [Label("需求来源类型")]
        public static readonly Property<DemandSourceType> DemandSourceTypeProperty = P<MrpAssignDemand>.Register(e => e.DemandSourceType);
        public DemandSourceType DemandSourceType
        {
            get { return GetProperty(DemandSourceTypeProperty); }
            set { SetProperty(DemandSourceTypeProperty, value); }
        }
        
        /// <summary>
        /// 下达状态。
        /// </summary>
        [Label("下达状态")]
        public static readonly Property<ReleaseStatus> ReleaseStatusProperty = P<MrpAssignDemand>.Register(e => e.ReleaseStatus);
        public ReleaseStatus ReleaseStatus
        {
            get { return GetProperty(ReleaseStatusProperty); }
            set { SetProperty(ReleaseStatusProperty, value); }
        }
        
        /// <summary>
        /// 齐套数量。
        /// </summary>
        [Label("齐套数量")]
        public static readonly Property<decimal> KittingQtyProperty = P<MrpAssignDemand>.Register(e => e.KittingQty);
        /// <summary>
        /// Quantity counted as kitted, kept apart from DemandQty; this class does not enforce any
        /// relation between the two.
        /// </summary>
        public decimal KittingQty
        {
            get { return GetProperty(KittingQtyProperty); }
            set { SetProperty(KittingQtyProperty, value); }
        }
        
        /// <summary>
        /// 预计齐套日期。
        /// </summary>
        [Label("预计齐套日期")]
        public static readonly Property<DateTime?> ExpectKittingDateProperty = P<MrpAssignDemand>.Register(e => e.ExpectKittingDate);
        /// <summary>
        /// Nullable, so a demand with no expected kitting date yet stays null rather than holding
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? ExpectKittingDate
        {
            get { return GetProperty(ExpectKittingDateProperty); }
            set { SetProperty(ExpectKittingDateProperty, value); }
        }
        
        /// <summary>
        /// 销售订单。
        /// </summary>
        [Label("销售订单")]
        public static readonly Property<string> SaleOrderCodeProperty = P<MrpAssignDemand>.Register(e => e.SaleOrderCode);
        public string SaleOrderCode
        {
            get { return GetProperty(SaleOrderCodeProperty); }
            set { SetProperty(SaleOrderCodeProperty, value); }
        }
        
        /// <summary>
        /// 生产订单。
        /// </summary>
        [Label("生产订单")]
        public static readonly Property<string> ProductOrderCodeProperty = P<MrpAssignDemand>.Register(e => e.ProductOrderCode);
        public string ProductOrderCode
        {
            get { return GetProperty(ProductOrderCodeProperty); }
            set { SetProperty(ProductOrderCodeProperty, value); }
        }
        
        /// <summary>
        /// 上层订单。
        /// </summary>
        [Label("上层订单")]
        public static readonly Property<string> AboveOrderCodeProperty = P<MrpAssignDemand>.Register(e => e.AboveOrderCode);
        /// <summary>
        /// Code of the order directly above this demand in the order chain; TopOrderCode holds the
        /// outermost one.
        /// </summary>
        public string AboveOrderCode
        {
            get { return GetProperty(AboveOrderCodeProperty); }
            set { SetProperty(AboveOrderCodeProperty, value); }
        }
        
        /// <summary>
        /// 顶层订单。
        /// </summary>
        [Label("顶层订单")]
        public static readonly Property<string> TopOrderCodeProperty = P<MrpAssignDemand>.Register(e => e.TopOrderCode);
        public string TopOrderCode
        {
            get { return GetProperty(TopOrderCodeProperty); }
            set { SetProperty(TopOrderCodeProperty, value); }
        }
        
        /// <summary>
        /// 制程工艺单。
        /// </summary>
        [Label("制程工艺单")]
        public static readonly Property<string> ProcessOrderCodeProperty = P<MrpAssignDemand>.Register(e => e.ProcessOrderCode);
        public string ProcessOrderCode
        {
            get { return GetProperty(ProcessOrderCodeProperty); }
            set { SetProperty(ProcessOrderCodeProperty, value); }
        }
        
        /// <summary>
        /// 在制工单编号。
        /// </summary>
        [Label("在制工单编号")]
        public static readonly Property<string> WoNoProperty = P<MrpAssignDemand>.Register(e => e.WoNo);
        /// <summary>
        /// Work order number, stored as a plain string code rather than as a reference to a
        /// work-order entity.
        /// </summary>
        public string WoNo
        {
            get { return GetProperty(WoNoProperty); }
            set { SetProperty(WoNoProperty, value); }
        }
        
        /// <summary>
        /// 计划编号。
        /// </summary>
        [Label("计划编号")]
        public static readonly Property<string> PlanCodeProperty = P<MrpAssignDemand>.Register(e => e.PlanCode);
        public string PlanCode
        {
            get { return GetProperty(PlanCodeProperty); }
            set { SetProperty(PlanCodeProperty, value); }
        }
        
        /// <summary>
        /// 计划明细Id。
        /// </summary>
        [Label("计划明细Id")]
        public static readonly Property<string> PlanTaskDetailIdProperty = P<MrpAssignDemand>.Register(e => e.PlanTaskDetailId);
        /// <summary>
        /// Plan detail id stored as a string, unlike the double ids used by the reference
        /// properties below.
        /// </summary>
        public string PlanTaskDetailId
        {
            get { return GetProperty(PlanTaskDetailIdProperty); }
            set { SetProperty(PlanTaskDetailIdProperty, value); }
        }
        
        /// <summary>
        /// 扩展属性。
        /// </summary>
        [Label("扩展属性")]
        public static readonly Property<string> ItemExtPropProperty = P<MrpAssignDemand>.Register(e => e.ItemExtProp);
        /// <summary>
        /// Extended property of the item, paired with ItemExtPropName below, which holds its value.
        /// </summary>
        public string ItemExtProp
        {
            get { return GetProperty(ItemExtPropProperty); }
            set { SetProperty(ItemExtPropProperty, value); }
        }
        
        /// <summary>
        /// 扩展属性值。
        /// </summary>
        [Label("扩展属性值")]
        public static readonly Property<string> ItemExtPropNameProperty = P<MrpAssignDemand>.Register(e => e.ItemExtPropName);
        public string ItemExtPropName
        {
            get { return GetProperty(ItemExtPropNameProperty); }
            set { SetProperty(ItemExtPropNameProperty, value); }
        }
        
        /// <summary>
        /// 需求日期。
        /// </summary>
        [Label("需求日期")]
        public static readonly Property<DateTime> RequireDateProperty = P<MrpAssignDemand>.Register(e => e.RequireDate);
        /// <summary>
        /// Not nullable, so an unset required date reads as DateTime's default value instead of
        /// null.
        /// </summary>
        public DateTime RequireDate
        {
            get { return GetProperty(RequireDateProperty); }
            set { SetProperty(RequireDateProperty, value); }
        }
        
        /// <summary>
        /// 客户交期。
        /// </summary>
        [Label("客户交期")]
        public static readonly Property<DateTime> RequireDeliveryProperty = P<MrpAssignDemand>.Register(e => e.RequireDelivery);
        /// <summary>
        /// Customer delivery date; also non-nullable, and the date that the criteria's
        /// RequireDelivery range is meant to filter on.
        /// </summary>
        public DateTime RequireDelivery
        {
            get { return GetProperty(RequireDeliveryProperty); }
            set { SetProperty(RequireDeliveryProperty, value); }
        }
        
        /// <summary>
        /// 需求数量。
        /// </summary>
        [Label("需求数量")]
        public static readonly Property<decimal> DemandQtyProperty = P<MrpAssignDemand>.Register(e => e.DemandQty);
        public decimal DemandQty
        {
            get { return GetProperty(DemandQtyProperty); }
            set { SetProperty(DemandQtyProperty, value); }
        }
        
        /// <summary>
        /// 生产提前期。
        /// </summary>
        [Label("生产提前期")]
        public static readonly Property<decimal?> ProductAdvanceProperty = P<MrpAssignDemand>.Register(e => e.ProductAdvance);
        /// <summary>
        /// Production lead time as a nullable decimal, so "not given" (null) stays distinct from
        /// zero.
        /// </summary>
        public decimal? ProductAdvance
        {
            get { return GetProperty(ProductAdvanceProperty); }
            set { SetProperty(ProductAdvanceProperty, value); }
        }
        #endregion

        #region Public Properties
        
        /// <summary>
        /// Mrp分配需求明细集合。
        /// </summary>
        public static readonly ListProperty<EntityList<MrpAssignDemandDetail>> MrpAssignDemandDetailListProperty = P<MrpAssignDemand>.RegisterList(e => e.MrpAssignDemandDetailList);
        /// <summary>
        /// Detail rows belonging to this demand; the property has no setter, so callers change the
        /// returned list rather than replacing it.
        /// </summary>
        public EntityList<MrpAssignDemandDetail> MrpAssignDemandDetailList
        {
            // GetLazyList loads the detail list on first access instead of with the demand itself.
            get { return GetLazyList<EntityList<MrpAssignDemandDetail>>(MrpAssignDemandDetailListProperty); }
        }
        #endregion

        #region Public Properties
        
        /// <summary>
        /// Mrp分配报告Id。
        /// </summary>
        public static readonly IRefIdProperty MrpAssignReportIdProperty = P<MrpAssignDemand>.RegisterRefId(e => e.MrpAssignReportId, ReferenceType.Normal);
        
        /// <summary>
        /// Mrp分配报告。
        /// </summary>
        public static readonly RefEntityProperty<MrpAssignReport> MrpAssignReportProperty = P<MrpAssignDemand>.RegisterRef(e => e.MrpAssignReport, MrpAssignReportIdProperty);
        /// <summary>
        /// Foreign-key value of the owning report; the config file puts a database index on its
        /// column.
        /// </summary>
        [Label("Mrp分配报告Id")]
        public double MrpAssignReportId
        {
            // GetRefId returns an untyped id, so it is cast to double, the id type this entity
            // uses for references.
            get { return (double)GetRefId(MrpAssignReportIdProperty); }
            set { SetRefId(MrpAssignReportIdProperty, value); }
        }
        /// <summary>
        /// Navigation to the report whose id is MrpAssignReportId; both are registered as one pair,
        /// so setting either one changes the same link.
        /// </summary>
        public MrpAssignReport MrpAssignReport
        {
            get { return GetRefEntity(MrpAssignReportProperty); }
            set { SetRefEntity(MrpAssignReportProperty, value); }
        }
        #endregion

        #region Public Properties
        
        /// <summary>
        /// 物料Id。
        /// </summary>
        public static readonly IRefIdProperty ItemIdProperty = P<MrpAssignDemand>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);
        
        /// <summary>
        /// 物料。
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Items.Item> ItemProperty = P<MrpAssignDemand>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
        /// Id of the demanded item, the key behind the Item navigation and the two view properties
        /// below.
        /// </summary>
        [Label("物料Id")]
        public double ItemId
        {
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        /// <summary>
        /// Item entity resolved from ItemId through the RegisterRef pair defined above.
        /// </summary>
        public CYVIVO.Items.Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }
        #endregion

        #region Public Properties
        
        /// <summary>
        /// 物料名称。
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<MrpAssignDemand>.RegisterView(e => e.ItemName, p => p.Item.Name);
        /// <summary>
        /// View property whose value comes from Item.Name via RegisterView; it has no setter
        /// because it mirrors the referenced item.
        /// </summary>
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
        }
        #endregion

        #region Public Properties
        
        /// <summary>
        /// 物料编码。
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<MrpAssignDemand>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        /// <summary>
        /// Read-only mirror of Item.Code, filled the same way as ItemName.
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
        }
        #endregion

        #region Public Properties
        
        /// <summary>
        /// 来源供应Id。
        /// </summary>
        [Label("来源供应Id")]
        public static readonly Property<double?> SourceSupplyIdProperty = P<MrpAssignDemand>.Register(e => e.SourceSupplyId);
        /// <summary>
        /// Supply id kept as a plain nullable number, not a reference pair, so it has no navigation
        /// property and null means no source supply is recorded.
        /// </summary>
        public double? SourceSupplyId
        {
            get { return GetProperty(SourceSupplyIdProperty); }
            set { SetProperty(SourceSupplyIdProperty, value); }
        }
        #endregion
    }
}
