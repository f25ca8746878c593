/*
 * Extends the base process entity with technical data: a short code, SAP work-center and sequence
 * fields, a process type, references to a segment, a product family and a cost center, and several
 * yes/no switches. The class is mapped to table TECH_PROCESS. Every value is a static property
 * descriptor registered through P<Process>, paired with an instance accessor that reads and writes
 * through GetProperty/SetProperty, so the framework holds the state rather than a backing field.
 * Each reference is a nullable id descriptor plus a RefEntityProperty registered on that id, so
 * the id and the entity accessor describe the same link.
 */
using System;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Tech.Processs
{
    /// <summary>
    /// 工序（工艺），在工序基础信息（编码、名称、工序名字标识）上加工艺数据，表 TECH_PROCESS
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("工序")]
    [DisplayMember("Name")]
    public partial class Process : CYVIVO.Core.Processs.Process
    {
        #region Properties

        /// <summary>
        /// 简码
        /// </summary>
        [MaxLength(40)]
        [Label("简码")]
        public static readonly Property<string> ShortCodeProperty = P<Process>.Register(e => e.ShortCode);
        /// <summary>
        /// Limited to 40 characters by the MaxLength attribute on the descriptor above; the
        /// accessor itself does no checking.
        /// </summary>
        public string ShortCode
        {
            get { return this.GetProperty(ShortCodeProperty); }
            set { this.SetProperty(ShortCodeProperty, value); }
        }

        /// <summary>
        /// SAP工作中心编码
        /// </summary>
        [Label("SAP工作中心编码")]
        public static readonly Property<string> SapProcessCenterCodeProperty = P<Process>.Register(e => e.SapProcessCenterCode);
        public string SapProcessCenterCode
        {
            get { return this.GetProperty(SapProcessCenterCodeProperty); }
            set { this.SetProperty(SapProcessCenterCodeProperty, value); }
        }

        /// <summary>
        /// SAP工作中心名称
        /// </summary>
        [Label("SAP工作中心名称")]
        public static readonly Property<string> SapProcessCenterNameProperty = P<Process>.Register(e => e.SapProcessCenterName);
        public string SapProcessCenterName
        {
            get { return this.GetProperty(SapProcessCenterNameProperty); }
            set { this.SetProperty(SapProcessCenterNameProperty, value); }
        }

        /// <summary>
        /// SAP工序序号
        /// </summary>
        [Label("SAP工序序号")]
        public static readonly Property<string> SapProcessNumProperty = P<Process>.Register(e => e.SapProcessNum);
        /// <summary>
        /// Held as a string, not a number, so comparing or sorting on it is textual.
        /// </summary>
        public string SapProcessNum
        {
            get { return this.GetProperty(SapProcessNumProperty); }
            set { this.SetProperty(SapProcessNumProperty, value); }
        }

        /// <summary>
        /// 工序类型
        /// </summary>
        [Label("工序类型")]
        public static readonly Property<ProcessType?> TypeProperty = P<Process>.Register(e => e.Type);
        /// <summary>
        /// Nullable, so a process may have no type; GetProcesssByUserId drops such a process
        /// whenever a non-empty type filter is given.
        /// </summary>
        public ProcessType? Type
        {
            get { return this.GetProperty(TypeProperty); }
            set { this.SetProperty(TypeProperty, value); }
        }

        /// <summary>
        /// 工序段
        /// </summary>
        [Label("工序段")]
        public static readonly IRefIdProperty SegmentIdProperty = P<Process>.RegisterRefId(e => e.SegmentId, ReferenceType.Normal);
        /// <summary>
        /// Id half of the segment link; null means no segment. SegmentProperty is registered on
        /// this id property, so both accessors describe one link.
        /// </summary>
        public double? SegmentId
        {
            get { return (double?)GetRefNullableId(SegmentIdProperty); }
            set { SetRefNullableId(SegmentIdProperty, value); }
        }
        /// <summary>
        /// Entity half of the segment link, bound to SegmentIdProperty; the getter goes through
        /// GetRefEntity rather than a field.
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Resources.ProcessSegments.ProcessSegment> SegmentProperty = P<Process>.RegisterRef(e => e.Segment, SegmentIdProperty);
        public CYVIVO.Resources.ProcessSegments.ProcessSegment Segment
        {
            get { return GetRefEntity(SegmentProperty); }
            set { SetRefEntity(SegmentProperty, value); }
        }

        /// <summary>
        /// 产品族
        /// </summary>
        [Label("产品族")]
        public static readonly IRefIdProperty ProductFamilyIdProperty = P<Process>.RegisterRefId(e => e.ProductFamilyId, ReferenceType.Normal);
        public double? ProductFamilyId
        {
            get { return (double?)GetRefNullableId(ProductFamilyIdProperty); }
            set { SetRefNullableId(ProductFamilyIdProperty, value); }
        }
        public static readonly RefEntityProperty<ProductFamily> ProductFamilyProperty = P<Process>.RegisterRef(e => e.ProductFamily, ProductFamilyIdProperty);
        public ProductFamily ProductFamily
        {
            get { return GetRefEntity(ProductFamilyProperty); }
            set { SetRefEntity(ProductFamilyProperty, value); }
        }

        /// <summary>
        /// 默认成本中心
        /// </summary>
        [Label("成本中心")]
        public static readonly IRefIdProperty CostCenterIdProperty = P<Process>.RegisterRefId(e => e.CostCenterId, ReferenceType.Normal);
        /// <summary>
        /// Single cost center reference on the process itself; the full set returned by
        /// ProcessController.GetCostCenters comes from ProcessCostCenter rows, not from this
        /// property.
        /// </summary>
        public double? CostCenterId
        {
            get { return (double?)GetRefNullableId(CostCenterIdProperty); }
            set { SetRefNullableId(CostCenterIdProperty, value); }
        }
        public static readonly RefEntityProperty<CYVIVO.ZENNOTIA.BaseData.CostCenters.CostCenter> CostCenterProperty = P<Process>.RegisterRef(e => e.CostCenter, CostCenterIdProperty);
        public CYVIVO.ZENNOTIA.BaseData.CostCenters.CostCenter CostCenter
        {
            get { return GetRefEntity(CostCenterProperty); }
            set { SetRefEntity(CostCenterProperty, value); }
        }

        /// <summary>
        /// 是否生成检验任务
        /// </summary>
        [Label("生成检验任务")]
        public static readonly Property<bool> IsInspectionTaskProperty = P<Process>.Register(e => e.IsInspectionTask);
        public bool IsInspectionTask
        {
            get { return this.GetProperty(IsInspectionTaskProperty); }
            set { this.SetProperty(IsInspectionTaskProperty, value); }
        }

        /// <summary>
        /// 是否扣水
        /// </summary>
        [Label("扣水")]
        public static readonly Property<bool> IsBuckleWaterProperty = P<Process>.Register(e => e.IsBuckleWater);
        public bool IsBuckleWater
        {
            get { return this.GetProperty(IsBuckleWaterProperty); }
            set { this.SetProperty(IsBuckleWaterProperty, value); }
        }

        /// <summary>
        /// 是否并行工序
        /// </summary>
        [Label("并行工序")]
        public static readonly Property<bool> IsParallelProperty = P<Process>.Register(e => e.IsParallel);
        public bool IsParallel
        {
            get { return this.GetProperty(IsParallelProperty); }
            set { this.SetProperty(IsParallelProperty, value); }
        }

        /// <summary>
        /// 是否需要标准工艺卡
        /// </summary>
        [Label("需要标准工艺卡")]
        public static readonly Property<YesNo> NeedStCraftCardProperty = P<Process>.Register(e => e.NeedStCraftCard);
        /// <summary>
        /// Uses the YesNo type rather than bool, unlike the three switches above, so callers
        /// compare against its members instead of true/false.
        /// </summary>
        public YesNo NeedStCraftCard
        {
            get { return this.GetProperty(NeedStCraftCardProperty); }
            set { this.SetProperty(NeedStCraftCardProperty, value); }
        }

        /// <summary>
        /// 是否需要工艺审核
        /// </summary>
        [Label("需要工艺审核")]
        public static readonly Property<YesNo> NeedProcsAuditProperty = P<Process>.Register(e => e.NeedProcsAudit);
        public YesNo NeedProcsAudit
        {
            get { return this.GetProperty(NeedProcsAuditProperty); }
            set { this.SetProperty(NeedProcsAuditProperty, value); }
        }

        #endregion
    }

    /// <summary>
    /// 工序映射到表 TECH_PROCESS
    /// </summary>
    internal class ProcessConfig : EntityConfig<Process>
    {
        /// <summary>
        /// MapAllProperties maps every registered property without per-property setup, so a new
        /// property added to the class is picked up by this mapping too. EnablePhantoms is applied
        /// here as it is for the duration entities in this document.
        /// </summary>
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("TECH_PROCESS").MapAllProperties();
            this.Meta.EnablePhantoms();
        }
    }
}
