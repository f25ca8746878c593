/*
 * Stores one demand-material row of a historical MRP assignment report in table
 * APS_MRP_ASSIGN_HIS_DEMAND_DTL. A row holds an item's kitting, unit and demand quantities, its
 * extension property, expected kitting date and kitting state. Each value lives in a property
 * registered through P<MrpAssignHistoryDemandDetail>, not in a backing field. Each reference is a
 * pair: an id property from RegisterRefId plus an entity property from RegisterRef that is bound
 * to that id. The config class maps every registered property and indexes the two ids that tie a
 * row to its report and to its demand.
 */
using CYVIVO.APS.Kitting.KittingProjects;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.APS.Kitting.MrpAssignHistoryReports
{
    /// <summary>
    /// 需求物料明细(历史版本)
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("需求物料明细(历史版本)")]
    public class MrpAssignHistoryDemandDetail : DataEntity
    {
        #region 基础属性
        /// <summary>
        /// 齐套数量
        /// </summary>
        [Label("齐套数量")]
        public static readonly Property<decimal> KittingQtyProperty = P<MrpAssignHistoryDemandDetail>.Register(e => e.KittingQty);
        /// <summary>
        /// Quantities are decimal, so values such as 0.5 per unit are stored exactly. Neither this
        /// value nor DemandQty is derived from UnitQty here, so whoever fills the row must set each
        /// one.
        /// </summary>
        public decimal KittingQty
        {
            get { return GetProperty(KittingQtyProperty); }
            set { this.SetProperty(KittingQtyProperty, value); }
        }

        /// <summary>
        /// 扩展属性
        /// </summary>
        [Label("扩展属性")]
        public static readonly Property<string> ItemExtPropProperty = P<MrpAssignHistoryDemandDetail>.Register(e => e.ItemExtProp);
        public string ItemExtProp
        {
            get { return GetProperty(ItemExtPropProperty); }
            set { this.SetProperty(ItemExtPropProperty, value); }
        }

        /// <summary>
        /// 扩展属性值
        /// </summary>
        [Label("扩展属性值")]
        public static readonly Property<string> ItemExtPropNameProperty = P<MrpAssignHistoryDemandDetail>.Register(e => e.ItemExtPropName);
        public string ItemExtPropName
        {
            get { return GetProperty(ItemExtPropNameProperty); }
            set { this.SetProperty(ItemExtPropNameProperty, value); }
        }

        /// <summary>
        /// 单位用量
        /// </summary>
        [Label("单位用量")]
        public static readonly Property<decimal> UnitQtyProperty = P<MrpAssignHistoryDemandDetail>.Register(e => e.UnitQty);
        public decimal UnitQty
        {
            get { return GetProperty(UnitQtyProperty); }
            set { this.SetProperty(UnitQtyProperty, value); }
        }

        /// <summary>
        /// 需求数量
        /// </summary>
        [Label("需求数量")]
        public static readonly Property<decimal> DemandQtyProperty = P<MrpAssignHistoryDemandDetail>.Register(e => e.DemandQty);
        public decimal DemandQty
        {
            get { return GetProperty(DemandQtyProperty); }
            set { this.SetProperty(DemandQtyProperty, value); }
        }

        /// <summary>
        /// 预计齐套日期
        /// </summary>
        [Label("预计齐套日期")]
        public static readonly Property<DateTime?> ExpectKittingDateProperty = P<MrpAssignHistoryDemandDetail>.Register(e => e.ExpectKittingDate);
        /// <summary>
        /// Nullable, so a row can carry no expected kitting date at all. Readers must handle null
        /// rather than a default date.
        /// </summary>
        public DateTime? ExpectKittingDate
        {
            get { return GetProperty(ExpectKittingDateProperty); }
            set { this.SetProperty(ExpectKittingDateProperty, value); }
        }

        /// <summary>
        /// 制程工艺单BOMId
        /// </summary>
        [Label("制程工艺单BOMId")]
        public static readonly Property<double?> ProcessTechOrderBomIdProperty = P<MrpAssignHistoryDemandDetail>.Register(e => e.ProcessTechOrderBomId);
        /// <summary>
        /// This id is registered with Register, not RegisterRefId. It is therefore a plain nullable
        /// number column with no entity navigation, and it stays null when no BOM id is recorded.
        /// </summary>
        public double? ProcessTechOrderBomId
        {
            get { return GetProperty(ProcessTechOrderBomIdProperty); }
            set { this.SetProperty(ProcessTechOrderBomIdProperty, value); }
        }

        /// <summary>
        /// 齐套状态
        /// </summary>
        [Label("齐套状态")]
        public static readonly Property<KittingState> KittingStateProperty = P<MrpAssignHistoryDemandDetail>.Register(e => e.KittingState);
        public KittingState KittingState
        {
            get { return GetProperty(KittingStateProperty); }
            set { this.SetProperty(KittingStateProperty, value); }
        }
        #endregion

        #region 引用属性

        /// <summary>
        /// 零部件
        /// </summary>
        public static readonly IRefIdProperty ItemIdProperty = P<MrpAssignHistoryDemandDetail>.RegisterRefId(e => e.ItemId, ReferenceType.Association);
        /// <summary>
        /// Non-nullable double, unlike the criteria's UserId, which reads through GetRefNullableId
        /// into double?. This getter casts the stored id straight to double.
        /// </summary>
        public double ItemId
        {
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }

        /// <summary>
        /// Bound to ItemIdProperty, so Item is the entity identified by the number in ItemId. Both
        /// members describe the same reference.
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<MrpAssignHistoryDemandDetail>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { this.SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 所属历史展算报告
        /// </summary>
        public static readonly IRefIdProperty HistoryReportIdProperty = P<MrpAssignHistoryDemandDetail>.RegisterRefId(e => e.HistoryReportId, ReferenceType.Association);
        /// <summary>
        /// Links the row to the report version it belongs to. The config indexes this column,
        /// because rows are tied to a report only through this id.
        /// </summary>
        public double HistoryReportId
        {
            get { return (double)GetRefId(HistoryReportIdProperty); }
            set { SetRefId(HistoryReportIdProperty, value); }
        }

        /// <summary>
        /// Bound to HistoryReportIdProperty, so the report entity and HistoryReportId describe the
        /// same link.
        /// </summary>
        public static readonly RefEntityProperty<MrpAssignHistoryReport> HistoryReportProperty = P<MrpAssignHistoryDemandDetail>.RegisterRef(e => e.HistoryReport, HistoryReportIdProperty);
        public MrpAssignHistoryReport HistoryReport
        {
            get { return GetRefEntity(HistoryReportProperty); }
            set { this.SetRefEntity(HistoryReportProperty, value); }
        }

        /// <summary>
        /// 是否影响齐套
        /// </summary>
        [Label("状态是否")]
        public static readonly Property<YesNo> IsAffectKittingProperty = P<MrpAssignHistoryDemandDetail>.Register(e => e.IsAffectKitting);
        public YesNo IsAffectKitting
        {
            get { return GetProperty(IsAffectKittingProperty); }
            set { this.SetProperty(IsAffectKittingProperty, value); }
        }

        /// <summary>
        /// 对应需求信息
        /// </summary>
        public static readonly IRefIdProperty HistoryDemandIdProperty = P<MrpAssignHistoryDemandDetail>.RegisterRefId(e => e.HistoryDemandId, ReferenceType.Logic);
        /// <summary>
        /// Registered with ReferenceType.Logic, while ItemId and HistoryReportId use
        /// ReferenceType.Association.
        /// </summary>
        public double HistoryDemandId
        {
            get { return (double)GetRefId(HistoryDemandIdProperty); }
            set { SetRefId(HistoryDemandIdProperty, value); }
        }

        /// <summary>
        /// Bound to HistoryDemandIdProperty, giving the demand entity behind HistoryDemandId.
        /// </summary>
        public static readonly RefEntityProperty<MrpAssignHistoryDemand> HistoryDemandProperty = P<MrpAssignHistoryDemandDetail>.RegisterRef(e => e.HistoryDemand, HistoryDemandIdProperty);
        public MrpAssignHistoryDemand HistoryDemand
        {
            get { return GetRefEntity(HistoryDemandProperty); }
            set { this.SetRefEntity(HistoryDemandProperty, value); }
        }

        #endregion
    }
    /// <summary>
    /// Configures the storage of MrpAssignHistoryDemandDetail.
    /// </summary>
    internal class MrpAssignHistoryDemandDetailConfig : EntityConfig<MrpAssignHistoryDemandDetail>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every registered property to this table. A property added to
            // the entity therefore gets a column without further configuration here.
            Meta.MapTable("APS_MRP_ASSIGN_HIS_DEMAND_DTL")
                .MapAllProperties();
            // Both reference ids are indexed, so lookups by report or by demand can use an index.
            Meta.Property(MrpAssignHistoryDemandDetail.HistoryReportIdProperty).ColumnMeta.HasIndex();
            Meta.Property(MrpAssignHistoryDemandDetail.HistoryDemandIdProperty).ColumnMeta.HasIndex();
            Meta.DisableDataSync();
            Meta.DisablePhantoms();
        }
    }
}
