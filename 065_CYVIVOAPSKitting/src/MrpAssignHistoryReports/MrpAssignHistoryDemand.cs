/*
 * Holds one demand line of a historical MRP assignment report as a persisted root entity. It
 * carries quantities, dates, order codes and state enums, plus references to its report and item
 * and a child list of detail rows. Each static field registers a managed property through
 * P<MrpAssignHistoryDemand>. The matching CLR property reads and writes its value through
 * GetProperty/SetProperty, GetRefId/SetRefId, GetRefEntity/SetRefEntity or GetLazyList, always
 * keyed by that static field. The ConditionQueryType attribute ties the entity to
 * MrpAssignHistoryDemandCriteria for condition queries. The internal config class maps the entity
 * to its table and indexes the report id column.
 */
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.APS.Kitting.KittingProjects;
using CYVIVO.APS.Kitting.MrpAssignReports;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.Services;
using System;
using System.Linq.Expressions;

namespace CYVIVO.APS.Kitting.MrpAssignHistoryReports
{
    /// <summary>
    /// 历史报告需求物料实体
    /// </summary>
    [Serializable, RootEntity, ConditionQueryType(typeof(MrpAssignHistoryDemandCriteria)), Label("需求物料(历史版本)")]
    public class MrpAssignHistoryDemand : DataEntity
    {
        #region 属性定义

        /// <summary>
        /// 齐套数量属性
        /// </summary>
        [Label("齐套数量")]
        public static readonly Property<decimal> KittingQtyProperty = P<MrpAssignHistoryDemand>.Register(e => e.KittingQty);
        /// <summary>
        /// 预计齐套日期属性
        /// </summary>
        [Label("预计齐套日期")]
        public static readonly Property<DateTime?> ExpectKittingDateProperty = P<MrpAssignHistoryDemand>.Register(e => e.ExpectKittingDate);
        /// <summary>
        /// 销售订单属性
        /// </summary>
        [Label("销售订单")]
        public static readonly Property<string> SaleOrderCodeProperty = P<MrpAssignHistoryDemand>.Register(e => e.SaleOrderCode);
        /// <summary>
        /// 生产订单属性
        /// </summary>
        [Label("生产订单")]
        public static readonly Property<string> ProductOrderCodeProperty = P<MrpAssignHistoryDemand>.Register(e => e.ProductOrderCode);
        /// <summary>
        /// 上层订单属性
        /// </summary>
        [Label("上层订单")]
        public static readonly Property<string> AboveOrderCodeProperty = P<MrpAssignHistoryDemand>.Register(e => e.AboveOrderCode);
        /// <summary>
        /// 顶层订单属性
        /// </summary>
        [Label("顶层订单")]
        public static readonly Property<string> TopOrderCodeProperty = P<MrpAssignHistoryDemand>.Register(e => e.TopOrderCode);
        /// <summary>
        /// 制程工艺单属性
        /// </summary>
        [Label("制程工艺单")]
        public static readonly Property<string> ProcessOrderCodeProperty = P<MrpAssignHistoryDemand>.Register(e => e.ProcessOrderCode);
        /// <summary>
        /// 在制工单编号属性
        /// </summary>
        [Label("在制工单编号")]
        public static readonly Property<string> WoNoProperty = P<MrpAssignHistoryDemand>.Register(e => e.WoNo);
        /// <summary>
        /// 计划编号属性
        /// </summary>
        [Label("计划编号")]
        public static readonly Property<string> PlanCodeProperty = P<MrpAssignHistoryDemand>.Register(e => e.PlanCode);
        /// <summary>
        /// 计划明细Id属性
        /// </summary>
        [Label("计划明细Id")]
        public static readonly Property<string> PlanTaskDetailIdProperty = P<MrpAssignHistoryDemand>.Register(e => e.PlanTaskDetailId);
        /// <summary>
        /// 扩展属性属性
        /// </summary>
        [Label("扩展属性")]
        public static readonly Property<string> ItemExtPropProperty = P<MrpAssignHistoryDemand>.Register(e => e.ItemExtProp);
        /// <summary>
        /// 扩展属性值属性
        /// </summary>
        [Label("扩展属性值")]
        public static readonly Property<string> ItemExtPropNameProperty = P<MrpAssignHistoryDemand>.Register(e => e.ItemExtPropName);
        /// <summary>
        /// 需求日期属性
        /// </summary>
        [Label("需求日期")]
        public static readonly Property<DateTime> RequireDateProperty = P<MrpAssignHistoryDemand>.Register(e => e.RequireDate);
        /// <summary>
        /// 客户交期属性
        /// </summary>
        [Label("客户交期")]
        public static readonly Property<DateTime> RequireDeliveryProperty = P<MrpAssignHistoryDemand>.Register(e => e.RequireDelivery);
        /// <summary>
        /// 需求数量属性
        /// </summary>
        [Label("需求数量")]
        public static readonly Property<decimal> DemandQtyProperty = P<MrpAssignHistoryDemand>.Register(e => e.DemandQty);
        /// <summary>
        /// 生产提前期属性
        /// </summary>
        [Label("生产提前期")]
        public static readonly Property<decimal?> ProductAdvanceProperty = P<MrpAssignHistoryDemand>.Register(e => e.ProductAdvance);
        /// <summary>
        /// 来源供应Id属性
        /// </summary>
        [Label("来源供应Id")]
        public static readonly Property<double?> SourceSupplyIdProperty = P<MrpAssignHistoryDemand>.Register(e => e.SourceSupplyId);
        /// <summary>
        /// 齐套状态属性
        /// </summary>
        [Label("齐套状态")]
        public static readonly Property<KittingState> KittingStateProperty = P<MrpAssignHistoryDemand>.Register(e => e.KittingState);
        /// <summary>
        /// 需求来源类型属性
        /// </summary>
        [Label("需求来源类型")]
        public static readonly Property<DemandSourceType> DemandSourceTypeProperty = P<MrpAssignHistoryDemand>.Register(e => e.DemandSourceType);
        /// <summary>
        /// 下达状态属性
        /// </summary>
        [Label("下达状态")]
        public static readonly Property<ReleaseStatus> ReleaseStatusProperty = P<MrpAssignHistoryDemand>.Register(e => e.ReleaseStatus);
        /// <summary>
        /// 历史报告Id属性
        /// </summary>
        public static readonly IRefIdProperty HistoryReportIdProperty = P<MrpAssignHistoryDemand>.RegisterRefId(e => e.HistoryReportId);
        /// <summary>
        /// 历史报告属性
        /// </summary>
        public static readonly RefEntityProperty<MrpAssignHistoryReport> HistoryReportProperty = P<MrpAssignHistoryDemand>.RegisterRef(e => e.HistoryReport, HistoryReportIdProperty);

        /// <summary>
        /// 物料Id属性
        /// </summary>
        public static readonly IRefIdProperty ItemIdProperty = P<MrpAssignHistoryDemand>.RegisterRefId(e => e.ItemId);
        /// <summary>
        /// 物料属性
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<MrpAssignHistoryDemand>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
        /// 历史需求明细属性
        /// </summary>
        public static readonly ListProperty<EntityList<MrpAssignHistoryDemandDetail>> HistoryDemandDetailListProperty = P<MrpAssignHistoryDemand>.RegisterList(e => e.HistoryDemandDetailList);
        #endregion

        #region 属性组
        /// <summary>
        /// 物料名称属性
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<MrpAssignHistoryDemand>.RegisterView(e => e.ItemName, p => p.Item.Name);
        #endregion

        #region 属性get set

        /// <summary>
        /// 齐套数量
        /// </summary>
        public decimal KittingQty
        {
            // The value lives in the entity's managed property store under KittingQtyProperty, not
            // in a backing field. Every scalar property below follows the same get/set pair, so a
            // new property needs both a registered static field and an accessor keyed by it.
            get { return GetProperty(KittingQtyProperty); }
            set { SetProperty(KittingQtyProperty, value); }
        }
        /// <summary>
        /// 预计齐套日期
        /// </summary>
        public DateTime? ExpectKittingDate
        {
            // Nullable, unlike RequireDate and RequireDelivery, so an expected kitting date can be
            // left empty. Code reading it must handle null.
            get { return GetProperty(ExpectKittingDateProperty); }
            set { SetProperty(ExpectKittingDateProperty, value); }
        }
        /// <summary>
        /// 销售订单
        /// </summary>
        public string SaleOrderCode
        {
            // SaleOrderCode is one of several plain string order codes. The sale, product, above
            // and top order codes are stored as text, not as references, so nothing here links
            // them to order entities.
            get { return GetProperty(SaleOrderCodeProperty); }
            set { SetProperty(SaleOrderCodeProperty, value); }
        }
        /// <summary>
        /// 生产订单
        /// </summary>
        public string ProductOrderCode
        {
            get { return GetProperty(ProductOrderCodeProperty); }
            set { SetProperty(ProductOrderCodeProperty, value); }
        }
        /// <summary>
        /// 上层订单
        /// </summary>
        public string AboveOrderCode
        {
            get { return GetProperty(AboveOrderCodeProperty); }
            set { SetProperty(AboveOrderCodeProperty, value); }
        }
        /// <summary>
        /// 顶层订单
        /// </summary>
        public string TopOrderCode
        {
            get { return GetProperty(TopOrderCodeProperty); }
            set { SetProperty(TopOrderCodeProperty, value); }
        }
        /// <summary>
        /// 制程工艺单
        /// </summary>
        public string ProcessOrderCode
        {
            get { return GetProperty(ProcessOrderCodeProperty); }
            set { SetProperty(ProcessOrderCodeProperty, value); }
        }
        /// <summary>
        /// 在制工单编号
        /// </summary>
        public string WoNo
        {
            get { return GetProperty(WoNoProperty); }
            set { SetProperty(WoNoProperty, value); }
        }
        /// <summary>
        /// 计划编号
        /// </summary>
        public string PlanCode
        {
            get { return GetProperty(PlanCodeProperty); }
            set { SetProperty(PlanCodeProperty, value); }
        }
        /// <summary>
        /// 计划明细Id
        /// </summary>
        public string PlanTaskDetailId
        {
            // Declared as a string, not as a registered reference id, so it is kept as plain text
            // with no navigation to a plan detail entity.
            get { return GetProperty(PlanTaskDetailIdProperty); }
            set { SetProperty(PlanTaskDetailIdProperty, value); }
        }
        /// <summary>
        /// 扩展属性
        /// </summary>
        public string ItemExtProp
        {
            get { return GetProperty(ItemExtPropProperty); }
            set { SetProperty(ItemExtPropProperty, value); }
        }
        /// <summary>
        /// 扩展属性值
        /// </summary>
        public string ItemExtPropName
        {
            get { return GetProperty(ItemExtPropNameProperty); }
            set { SetProperty(ItemExtPropNameProperty, value); }
        }
        /// <summary>
        /// 需求日期
        /// </summary>
        public DateTime RequireDate
        {
            // Non-nullable DateTime, so the property cannot hold an empty value the way
            // ExpectKittingDate can.
            get { return GetProperty(RequireDateProperty); }
            set { SetProperty(RequireDateProperty, value); }
        }
        /// <summary>
        /// 客户交期
        /// </summary>
        public DateTime RequireDelivery
        {
            get { return GetProperty(RequireDeliveryProperty); }
            set { SetProperty(RequireDeliveryProperty, value); }
        }
        /// <summary>
        /// 需求数量
        /// </summary>
        public decimal DemandQty
        {
            get { return GetProperty(DemandQtyProperty); }
            set { SetProperty(DemandQtyProperty, value); }
        }
        /// <summary>
        /// 生产提前期
        /// </summary>
        public decimal? ProductAdvance
        {
            // Nullable decimal, so the production lead time may be absent for a demand line.
            get { return GetProperty(ProductAdvanceProperty); }
            set { SetProperty(ProductAdvanceProperty, value); }
        }
        /// <summary>
        /// 来源供应Id
        /// </summary>
        public double? SourceSupplyId
        {
            // Held as a plain nullable double registered with Register, not RegisterRefId. No
            // entity can be navigated from it, and it may be null.
            get { return GetProperty(SourceSupplyIdProperty); }
            set { SetProperty(SourceSupplyIdProperty, value); }
        }
        /// <summary>
        /// 齐套状态
        /// </summary>
        public KittingState KittingState
        {
            // KittingState and the two enums below come from other namespaces and are stored as
            // enum-typed managed properties.
            get { return GetProperty(KittingStateProperty); }
            set { SetProperty(KittingStateProperty, value); }
        }
        /// <summary>
        /// 需求来源类型
        /// </summary>
        public DemandSourceType DemandSourceType
        {
            get { return GetProperty(DemandSourceTypeProperty); }
            set { SetProperty(DemandSourceTypeProperty, value); }
        }
        /// <summary>
        /// 下达状态
        /// </summary>
        public ReleaseStatus ReleaseStatus
        {
            get { return GetProperty(ReleaseStatusProperty); }
            set { SetProperty(ReleaseStatusProperty, value); }
        }
        /// <summary>
        /// 历史报告Id
        /// </summary>
        public double HistoryReportId
        {
            // GetRefId's result is cast to double, the same type used for ItemId.
            // HistoryReportProperty was registered over HistoryReportIdProperty, so the report
            // reference is resolved through this id.
            get { return (double)this.GetRefId(HistoryReportIdProperty); }
            set { this.SetRefId(HistoryReportIdProperty, value); }
        }
        /// <summary>
        /// 历史报告
        /// </summary>
        public MrpAssignHistoryReport HistoryReport
        {
            // Backed by HistoryReportProperty, which RegisterRef bound to HistoryReportIdProperty.
            // The entity and the id above describe the same link.
            get { return GetRefEntity(HistoryReportProperty); }
            set { SetRefEntity(HistoryReportProperty, value); }
        }
        /// <summary>
        /// 物料Id
        /// </summary>
        public double ItemId
        {
            // Same pattern as HistoryReportId. ItemProperty was registered over ItemIdProperty, so
            // the Item reference depends on this id.
            get { return (double)this.GetRefId(ItemIdProperty); }
            set { this.SetRefId(ItemIdProperty, value); }
        }
        /// <summary>
        /// 物料
        /// </summary>
        public Item Item
        {
            // ItemName is a view property defined through p.Item.Name, so its value comes from the
            // item referenced here.
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 历史需求明细
        /// </summary>
        public EntityList<MrpAssignHistoryDemandDetail> HistoryDemandDetailList
        {
            // There is no setter. The detail rows are obtained through GetLazyList on
            // HistoryDemandDetailListProperty, and callers work on the returned EntityList instead
            // of replacing it.
            get { return GetLazyList(HistoryDemandDetailListProperty); }
        }
        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName
        {
            // Read-only view property registered with RegisterView over Item.Name. It has no
            // setter and no stored value of its own in this class.
            get { return GetProperty(ItemNameProperty); }
        }

        #endregion
    }

    /// <summary>
    /// Entity configuration picked up for MrpAssignHistoryDemand through its EntityConfig base. It
    /// is internal, so only this assembly can reference it.
    /// </summary>
    internal class MrpAssignHistoryDemandConfig : EntityConfig<MrpAssignHistoryDemand>
    {
        protected override void ConfigMeta()
        {
            // Maps the entity to table APS_MRP_ASSIGN_HIS_DEMAND and maps every registered
            // property to a column in one call.
            Meta.MapTable("APS_MRP_ASSIGN_HIS_DEMAND").MapAllProperties();
            // Puts an index on the HistoryReportId column, which backs lookups of all demand lines
            // that belong to one history report.
            Meta.Property(MrpAssignHistoryDemand.HistoryReportIdProperty).ColumnMeta.HasIndex();
            // Data sync and phantoms are both switched off in this entity's meta only. Other
            // entities keep their own settings.
            this.Meta.DisableDataSync();
            this.Meta.DisablePhantoms();
        }
    }
}
