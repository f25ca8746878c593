/*
 * Defines a child data entity for one demanded item line under an MRP assign demand: the item, its
 * extended property, unit and demand quantities, kitted quantity and state, expected kitting date
 * and whether it affects kitting. Each value lives in a statically registered property, and the
 * accessors only forward to GetProperty/SetProperty or, for references, to GetRefId/SetRefId and
 * GetRefEntity/SetRefEntity. The parent link, MrpAssignDemandId, is the one reference registered
 * with ReferenceType.Parent, while the item and the report are Normal references. So one row
 * points both to its owning demand and to a report, and MrpAssignDemandDetailConfig indexes both
 * of those id columns.
 */
using CYVIVO.APS.Kitting.KittingProjects;
using CYVIVO.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.APS.Kitting.MrpAssignReports
{
    /// <summary>
    /// 高级物料需求规划-需求物料明细
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("需求物料明细")]
    public class MrpAssignDemandDetail : DataEntity
    {
        /// <summary>
        /// 齐套状态
        /// </summary>
        [Label("齐套状态")]
        public static readonly Property<KittingState> KittingStateProperty = P<MrpAssignDemandDetail>.Register(e => e.KittingState);
        /// <summary>
        /// 齐套状态
        /// </summary>
        public KittingState KittingState
        {
            // There is no backing field in the class; the value is read and written only through
            // the registered KittingStateProperty, so any new state needs a Property registered
            // the same way.
            get { return this.GetProperty(KittingStateProperty); }
            set { this.SetProperty(KittingStateProperty, value); }
        }


        /// <summary>
        /// 齐套数量
        /// </summary>
        [Label("齐套数量")]
        public static readonly Property<decimal> KittingQtyProperty = P<MrpAssignDemandDetail>.Register(e => e.KittingQty);
        /// <summary>
        /// 齐套数量
        /// </summary>
        public decimal KittingQty
        {
            // Held as a decimal, the same type as DemandQty and UnitQty, so the three quantities
            // can be combined without conversion.
            get { return this.GetProperty(KittingQtyProperty); }
            set { this.SetProperty(KittingQtyProperty, value); }
        }


        /// <summary>
        /// 扩展属性
        /// </summary>
        [Label("扩展属性")]
        public static readonly Property<string> ItemExtPropProperty = P<MrpAssignDemandDetail>.Register(e => e.ItemExtProp);
        /// <summary>
        /// 扩展属性
        /// </summary>
        public string ItemExtProp
        {
            // A string, so it can be null when no extension is set; unlike Remark on the report,
            // the config makes no HasLength call for this column.
            get { return this.GetProperty(ItemExtPropProperty); }
            set { this.SetProperty(ItemExtPropProperty, value); }
        }


        /// <summary>
        /// 扩展属性名称
        /// </summary>
        [Label("扩展属性值")]
        public static readonly Property<string> ItemExtPropNameProperty = P<MrpAssignDemandDetail>.Register(e => e.ItemExtPropName);
        /// <summary>
        /// 扩展属性名称
        /// </summary>
        public string ItemExtPropName
        {
            // Kept in its own column next to ItemExtProp; nothing in this class keeps the two
            // values in step.
            get { return this.GetProperty(ItemExtPropNameProperty); }
            set { this.SetProperty(ItemExtPropNameProperty, value); }
        }


        /// <summary>
        /// 单位用量
        /// </summary>
        [Label("单位用量")]
        public static readonly Property<decimal> UnitQtyProperty = P<MrpAssignDemandDetail>.Register(e => e.UnitQty);
        /// <summary>
        /// 单位用量
        /// </summary>
        public decimal UnitQty
        {
            // The entity stores UnitQty and DemandQty independently and computes neither from the
            // other, so whoever fills a row must set both.
            get { return this.GetProperty(UnitQtyProperty); }
            set { this.SetProperty(UnitQtyProperty, value); }
        }


        /// <summary>
        /// 需求数量
        /// </summary>
        [Label("需求数量")]
        public static readonly Property<decimal> DemandQtyProperty = P<MrpAssignDemandDetail>.Register(e => e.DemandQty);
        /// <summary>
        /// 需求数量
        /// </summary>
        public decimal DemandQty
        {
            // A plain stored decimal; no check here stops it from being zero or negative.
            get { return this.GetProperty(DemandQtyProperty); }
            set { this.SetProperty(DemandQtyProperty, value); }
        }


        /// <summary>
        /// 物料ID
        /// </summary>
        public static readonly IRefIdProperty ItemIdProperty =
            P<MrpAssignDemandDetail>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);
        /// <summary>
        /// 物料ID
        /// </summary>
        public double ItemId
        {
            // The raw id from GetRefId is cast to double, because ids in this model are doubles.
            // Unlike MrpAssignDemandId, this reference is registered as Normal rather than Parent.
            get { return (double)this.GetRefId(ItemIdProperty); }
            set { this.SetRefId(ItemIdProperty, value); }
        }

        /// <summary>
        /// 物料
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<MrpAssignDemandDetail>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
        /// 物料
        /// </summary>
        public Item Item
        {
            // ItemProperty is registered on top of ItemIdProperty, so Item and ItemId are two
            // views of one reference.
            get { return this.GetRefEntity(ItemProperty); }
            set { this.SetRefEntity(ItemProperty, value); }
        }


        /// <summary>
        /// 预计齐套日期
        /// </summary>
        [Label("预计齐套日期")]
        public static readonly Property<DateTime?> ExpectKittingDateProperty = P<MrpAssignDemandDetail>.Register(e => e.ExpectKittingDate);
        /// <summary>
        /// 预计齐套日期
        /// </summary>
        public DateTime? ExpectKittingDate
        {
            // Nullable, so a line with no expected kitting date holds null rather than a
            // placeholder date.
            get { return this.GetProperty(ExpectKittingDateProperty); }
            set { this.SetProperty(ExpectKittingDateProperty, value); }
        }


        /// <summary>
        /// 制程工艺单BOMId
        /// </summary>
        [Label("制程工艺单BOMId")]
        public static readonly Property<double?> ProcessTechOrderBomIdProperty = P<MrpAssignDemandDetail>.Register(e => e.ProcessTechOrderBomId);
        /// <summary>
        /// 制程工艺单BOMId
        /// </summary>
        public double? ProcessTechOrderBomId
        {
            // A nullable double registered with Register, not RegisterRefId, so it carries an id
            // value with no RefEntity property for loading the BOM row it names.
            get { return this.GetProperty(ProcessTechOrderBomIdProperty); }
            set { this.SetProperty(ProcessTechOrderBomIdProperty, value); }
        }


        /// <summary>
        /// 高级物料分配方案需求计划ID
        /// </summary>
        public static readonly IRefIdProperty MrpAssignDemandIdProperty =
            P<MrpAssignDemandDetail>.RegisterRefId(e => e.MrpAssignDemandId, ReferenceType.Parent);
        /// <summary>
        /// 高级物料分配方案需求计划ID
        /// </summary>
        [Label("需求物料")]
        public double MrpAssignDemandId
        {
            // This is the only reference registered with ReferenceType.Parent, which makes
            // MrpAssignDemand the owner of this ChildEntity; the config indexes this column.
            get { return (double)this.GetRefId(MrpAssignDemandIdProperty); }
            set { this.SetRefId(MrpAssignDemandIdProperty, value); }
        }

        /// <summary>
        /// 高级物料分配方案需求计划
        /// </summary>
        public static readonly RefEntityProperty<MrpAssignDemand> MrpAssignDemandProperty = P<MrpAssignDemandDetail>.RegisterRef(e => e.MrpAssignDemand, MrpAssignDemandIdProperty);
        /// <summary>
        /// 高级物料分配方案需求计划
        /// </summary>
        public MrpAssignDemand MrpAssignDemand
        {
            // Built on MrpAssignDemandIdProperty, so this entity and MrpAssignDemandId describe
            // the same parent link.
            get { return this.GetRefEntity(MrpAssignDemandProperty); }
            set { this.SetRefEntity(MrpAssignDemandProperty, value); }
        }

        /// <summary>
        /// Mrp分配报告ID
        /// </summary>
        public static readonly IRefIdProperty MrpAssignReportIdProperty =
            P<MrpAssignDemandDetail>.RegisterRefId(e => e.MrpAssignReportId, ReferenceType.Normal);
        /// <summary>
        /// Mrp分配报告ID
        /// </summary>
        [Label("Mrp分配报告")]
        public double MrpAssignReportId
        {
            // A Normal reference to the report, kept apart from the parent chain so a detail row
            // can be found directly by report id; the config indexes this column too.
            get { return (double)this.GetRefId(MrpAssignReportIdProperty); }
            set { this.SetRefId(MrpAssignReportIdProperty, value); }
        }

        /// <summary>
        /// Mrp分配报告
        /// </summary>
        public static readonly RefEntityProperty<MrpAssignReport> MrpAssignReportProperty = P<MrpAssignDemandDetail>.RegisterRef(e => e.MrpAssignReport, MrpAssignReportIdProperty);
        /// <summary>
        /// Mrp分配报告
        /// </summary>
        public MrpAssignReport MrpAssignReport
        {
            // Built on MrpAssignReportIdProperty, so this entity and MrpAssignReportId describe
            // the same report link.
            get { return this.GetRefEntity(MrpAssignReportProperty); }
            set { this.SetRefEntity(MrpAssignReportProperty, value); }
        }




        /// <summary>
        /// 影响齐套
        /// </summary>
        [Label("影响齐套")]
        public static readonly Property<YesNo> IsAffectKittingProperty = P<MrpAssignDemandDetail>.Register(e => e.IsAffectKitting);
        /// <summary>
        /// 影响齐套
        /// </summary>
        public YesNo IsAffectKitting
        {
            // A YesNo enum rather than a bool, unlike the IsSyncData flag on MrpAssignReport.
            get { return this.GetProperty(IsAffectKittingProperty); }
            set { this.SetProperty(IsAffectKittingProperty, value); }
        }


    }
}
