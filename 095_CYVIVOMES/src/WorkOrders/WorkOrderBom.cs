/*
 * Defines the MES work-order BOM row, a root entity stored in table WO_BOM. It extends the core
 * BOM with built quantity, issue type, material type, a virtual-item flag, source, alternatives,
 * per-line property values and an optional manuscript detail. Each value lives in a property
 * registered through P<WorkOrderBom>, and the CLR accessors only read and write that registered
 * slot. WorkOrderBomConfig ties the class to WO_BOM and maps every registered property, so a
 * property added here needs a matching column.
 */
using System;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.WorkOrders
{
    /// <summary>
    /// 工单BOM（MES）：工单的用料明细，加 ERP 发料方式、物料类型、预留等，表 WO_BOM
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("工单BOM")]
    public partial class WorkOrderBom : CYVIVO.Core.WorkOrders.WorkOrderBom
    {
        #region Properties

        /// <summary>
        /// 工单
        /// </summary>
        [Label("工单")]
        public static readonly new IRefIdProperty WorkOrderIdProperty = P<WorkOrderBom>.RegisterRefId(e => e.WorkOrderId, ReferenceType.Parent);
        /// <summary>
        /// Redeclared with new so the parent reference resolves to the MES WorkOrder instead of the
        /// core one. It is a non-nullable double, so each BOM row is expected to belong to a work
        /// order.
        /// </summary>
        public new double WorkOrderId
        {
            get { return (double)GetRefId(WorkOrderIdProperty); }
            set { SetRefId(WorkOrderIdProperty, value); }
        }
        /// <summary>
        /// Registered against WorkOrderIdProperty, which is the id this navigation property
        /// resolves.
        /// </summary>
        public static readonly new RefEntityProperty<WorkOrder> WorkOrderProperty = P<WorkOrderBom>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);
        public new WorkOrder WorkOrder
        {
            get { return GetRefEntity(WorkOrderProperty); }
            set { SetRefEntity(WorkOrderProperty, value); }
        }


        /// <summary>
        /// 已投数量
        /// </summary>
        [Label("已投数量")]
        public static readonly Property<decimal> BuildQtyProperty = P<WorkOrderBom>.Register(e => e.BuildQty);
        /// <summary>
        /// Already-built quantity, held as decimal so fractional material amounts are not rounded.
        /// </summary>
        public decimal BuildQty
        {
            get { return this.GetProperty(BuildQtyProperty); }
            set { this.SetProperty(BuildQtyProperty, value); }
        }

        /// <summary>
        /// 发料方式
        /// </summary>
        [Label("发料方式")]
        public static readonly Property<FIssueTypeEnum?> FIssueTypeEnumProperty = P<WorkOrderBom>.Register(e => e.FIssueTypeEnum);
        /// <summary>
        /// Nullable, so a row may have no issue type set; FmaterialType below is nullable in the
        /// same way.
        /// </summary>
        public FIssueTypeEnum? FIssueTypeEnum
        {
            get { return this.GetProperty(FIssueTypeEnumProperty); }
            set { this.SetProperty(FIssueTypeEnumProperty, value); }
        }

        /// <summary>
        /// 物料类型
        /// </summary>
        [Label("物料类型")]
        public static readonly Property<FMaterialTypeEnum?> FmaterialTypeProperty = P<WorkOrderBom>.Register(e => e.FmaterialType);
        public FMaterialTypeEnum? FmaterialType
        {
            get { return this.GetProperty(FmaterialTypeProperty); }
            set { this.SetProperty(FmaterialTypeProperty, value); }
        }

        /// <summary>
        /// 是否虚拟件
        /// </summary>
        [Label("虚拟件")]
        public static readonly Property<bool> IsVritualItemProperty = P<WorkOrderBom>.Register(e => e.IsVritualItem);
        public bool IsVritualItem
        {
            get { return this.GetProperty(IsVritualItemProperty); }
            set { this.SetProperty(IsVritualItemProperty, value); }
        }

        /// <summary>
        /// 来源
        /// </summary>
        [Label("来源")]
        public static readonly Property<SourceType> SourceProperty = P<WorkOrderBom>.Register(e => e.Source);
        /// <summary>
        /// Non-nullable here, while WorkOrderCriteria.Source is nullable so that a query can leave
        /// it open.
        /// </summary>
        public SourceType Source
        {
            get { return this.GetProperty(SourceProperty); }
            set { this.SetProperty(SourceProperty, value); }
        }

        /// <summary>
        /// 替代料
        /// </summary>
        [Label("替代料")]
        public static readonly ListProperty<EntityList<WorkOrderBomAlternative>> AlternativeListProperty = P<WorkOrderBom>.RegisterList(e => e.AlternativeList);
        /// <summary>
        /// Read-only and loaded on first access through GetLazyList; alternatives are changed by
        /// editing the returned list, not by assigning a new one.
        /// </summary>
        public EntityList<WorkOrderBomAlternative> AlternativeList
        {
            get { return this.GetLazyList(AlternativeListProperty); }
        }

        /// <summary>
        /// 用量属性值
        /// </summary>
        [Label("属性值")]
        public static readonly ListProperty<EntityList<WorkOrderBomPropertyValue>> PropertyValueListProperty = P<WorkOrderBom>.RegisterList(e => e.PropertyValueList);
        /// <summary>
        /// Property values per BOM line; GetWoInfoForLes does not read this list but queries
        /// WorkOrderBomPropertyValue by BomId itself.
        /// </summary>
        public EntityList<WorkOrderBomPropertyValue> PropertyValueList
        {
            get { return this.GetLazyList(PropertyValueListProperty); }
        }

        /// <summary>
        /// 关联的稿件明细（底座标签、彩盒标签、合格证的稿件）
        /// </summary>
        [Label("稿件")]
        public static readonly IRefIdProperty ManuscriptfileDetailIdProperty = P<WorkOrderBom>.RegisterRefId(e => e.ManuscriptfileDetailId, ReferenceType.Normal);
        /// <summary>
        /// A normal (non-parent) nullable reference: null means the line has no manuscript detail
        /// attached.
        /// </summary>
        public double? ManuscriptfileDetailId
        {
            get { return (double?)GetRefNullableId(ManuscriptfileDetailIdProperty); }
            set { SetRefNullableId(ManuscriptfileDetailIdProperty, value); }
        }
        public static readonly RefEntityProperty<CYVIVO.MES.Manuscriptfiles.ManuscriptfileDetail> ManuscriptfileDetailProperty = P<WorkOrderBom>.RegisterRef(e => e.ManuscriptfileDetail, ManuscriptfileDetailIdProperty);
        public CYVIVO.MES.Manuscriptfiles.ManuscriptfileDetail ManuscriptfileDetail
        {
            get { return GetRefEntity(ManuscriptfileDetailProperty); }
            set { SetRefEntity(ManuscriptfileDetailProperty, value); }
        }

        #endregion
    }

    /// <summary>
    /// MES 工单BOM映射到表 WO_BOM
    /// </summary>
    internal class WorkOrderBomConfig : EntityConfig<WorkOrderBom>
    {
        /// <summary>
        /// MapAllProperties turns each registered property into a WO_BOM column, and EnablePhantoms
        /// is also switched on for this entity.
        /// </summary>
        protected override void ConfigMeta()
        {
            Meta.MapTable("WO_BOM").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
