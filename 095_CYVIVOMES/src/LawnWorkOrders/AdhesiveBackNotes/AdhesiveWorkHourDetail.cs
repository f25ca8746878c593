/*
 * Defines the detail rows of an AdhesiveWorkHour and their table mapping. Each row is tied to its
 * parent by a composition reference, to a ProductionNote by association, and optionally to a
 * WorkGroup. It carries a total area, completed gluing and finished quantities, machine hours, a
 * head count, abnormal hours and a total. Minimum-value attributes keep hours and abnormal hours
 * at zero or above and the head count at one or above. Three string properties are registered as
 * views that read the note number, customer short name and work group name through those
 * references.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.WipResources;
using CYVIVO.Tech;
using CYVIVO.Resources.Employees;
using CYVIVO.MetaModel;

namespace CYVIVO.MES.LawnWorkOrders.AdhesiveBackNotes
{
    /// <summary>
    ///背胶工时明细
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("背胶工时明细")]
    public class AdhesiveWorkHourDetail : DataEntity
    {
        /// <summary>
        /// A Composition reference, unlike the Association references below, marks this row as
        /// owned by its parent AdhesiveWorkHour, which lists these rows in DetailList.
        /// </summary>
        [Label("背胶工时")]
        public static readonly IRefIdProperty AdhesiveWorkHourIdProperty = P<AdhesiveWorkHourDetail>.RegisterRefId(e => e.AdhesiveWorkHourId, ReferenceType.Composition);
        public static readonly RefEntityProperty<AdhesiveWorkHour> AdhesiveWorkHourProperty = P<AdhesiveWorkHourDetail>.RegisterRef(e => e.AdhesiveWorkHour, AdhesiveWorkHourIdProperty);
        /// <summary>
        /// 背胶工时Id
        /// </summary>
        public Double AdhesiveWorkHourId
        {
            // The parent id is cast to a non-nullable Double, so every detail row is expected to
            // carry a parent id.
            get { return (Double)GetRefId(AdhesiveWorkHourIdProperty); }
            set { SetRefId(AdhesiveWorkHourIdProperty, value); }
        }
        /// <summary>
        /// 背胶工时
        /// </summary>
        public AdhesiveWorkHour AdhesiveWorkHour
        {
            get { return GetRefEntity(AdhesiveWorkHourProperty); }
            set { SetRefEntity(AdhesiveWorkHourProperty, value); }
        }
        /// <summary>
        /// The production note is an association, so the row points at an existing note without
        /// owning it.
        /// </summary>
        [Label("通知单")]
        public static readonly IRefIdProperty ProductionNoteIdProperty = P<AdhesiveWorkHourDetail>.RegisterRefId(e => e.ProductionNoteId, ReferenceType.Association);
        public static readonly RefEntityProperty<ProductionNote> ProductionNoteProperty = P<AdhesiveWorkHourDetail>.RegisterRef(e => e.ProductionNote, ProductionNoteIdProperty);
        /// <summary>
        /// 通知单Id
        /// </summary>
        public Double ProductionNoteId
        {
            get { return (Double)GetRefId(ProductionNoteIdProperty); }
            set { SetRefId(ProductionNoteIdProperty, value); }
        }
        /// <summary>
        /// 通知单
        /// </summary>
        public ProductionNote ProductionNote
        {
            get { return GetRefEntity(ProductionNoteProperty); }
            set { SetRefEntity(ProductionNoteProperty, value); }
        }
        /// <summary>
        /// The work group is optional: its id is read and written through the nullable-id
        /// accessors.
        /// </summary>
        [Label("班组")]
        public static readonly IRefIdProperty WorkGroupIdProperty = P<AdhesiveWorkHourDetail>.RegisterRefId(e => e.WorkGroupId, ReferenceType.Association);
        public static readonly RefEntityProperty<WorkGroup> WorkGroupProperty = P<AdhesiveWorkHourDetail>.RegisterRef(e => e.WorkGroup, WorkGroupIdProperty);
        /// <summary>
        /// 班组ID
        /// </summary>
        public Double? WorkGroupId
        {
            // A null id here means the row has no work group, and WorkGroup then has nothing to
            // resolve.
            get { return (Double?)GetRefNullableId(WorkGroupIdProperty); }
            set { SetRefNullableId(WorkGroupIdProperty, value); }
        }
        /// <summary>
        /// 班组
        /// </summary>
        public WorkGroup WorkGroup
        {
            get { return GetRefEntity(WorkGroupProperty); }
            set { SetRefEntity(WorkGroupProperty, value); }
        }
        [Label("总面积")]
        public static readonly Property<decimal> TotalAreaProperty = P<AdhesiveWorkHourDetail>.Register(e => e.TotalArea);
        /// <summary>
        /// 总面积
        /// </summary>
        public decimal TotalArea
        {
            get { return GetProperty(TotalAreaProperty); }
            set { this.SetProperty(TotalAreaProperty, value); }
        }
        [Label("上胶已完工")]
        public static readonly Property<decimal> GluingQtyProperty = P<AdhesiveWorkHourDetail>.Register(e => e.GluingQty);
        /// <summary>
        /// 上胶已完工
        /// </summary>
        public decimal GluingQty
        {
            get { return GetProperty(GluingQtyProperty); }
            set { this.SetProperty(GluingQtyProperty, value); }
        }
        [Label("成品已完工")]
        public static readonly Property<decimal> FinishProQtyProperty = P<AdhesiveWorkHourDetail>.Register(e => e.FinishProQty);
        /// <summary>
        /// 成品已完工
        /// </summary>
        public decimal FinishProQty
        {
            get { return GetProperty(FinishProQtyProperty); }
            set { this.SetProperty(FinishProQtyProperty, value); }
        }
        /// <summary>
        /// MinValue(0) permits zero hours, so a value of 0 passes while a value of -0.5 falls below
        /// the minimum.
        /// </summary>
        [Label("台时")]
        [MinValue(0)]
        public static readonly Property<decimal> WorkHourProperty = P<AdhesiveWorkHourDetail>.Register(e => e.WorkHour);
        /// <summary>
        /// 台时
        /// </summary>
        public decimal WorkHour
        {
            get { return GetProperty(WorkHourProperty); }
            set { this.SetProperty(WorkHourProperty, value); }
        }
        /// <summary>
        /// MinValue(1) requires at least one person, so a new row left at the int default of 0
        /// falls below the minimum until a count is set.
        /// </summary>
        [Label("人数")]
        [MinValue(1)]
        public static readonly Property<int> PeopleQtyProperty = P<AdhesiveWorkHourDetail>.Register(e => e.PeopleQty);
        /// <summary>
        /// 人数
        /// </summary>
        public int PeopleQty
        {
            get { return GetProperty(PeopleQtyProperty); }
            set { this.SetProperty(PeopleQtyProperty, value); }
        }
        /// <summary>
        /// Same zero-or-more rule as WorkHour, applied to abnormal gluing hours.
        /// </summary>
        [Label("上胶异常工时")]
        [MinValue(0)]
        public static readonly Property<decimal> GluingAbnormalProperty = P<AdhesiveWorkHourDetail>.Register(e => e.GluingAbnormal);
        /// <summary>
        /// 上胶异常工时
        /// </summary>
        public decimal GluingAbnormal
        {
            get { return GetProperty(GluingAbnormalProperty); }
            set { this.SetProperty(GluingAbnormalProperty, value); }
        }
        /// <summary>
        /// Same zero-or-more rule, applied to the abnormal hours that accompany the finished
        /// quantity.
        /// </summary>
        [Label("异常工时")]
        [MinValue(0)]
        public static readonly Property<decimal> FinishProAbnormalProperty = P<AdhesiveWorkHourDetail>.Register(e => e.FinishProAbnormal);
        /// <summary>
        /// 异常工时
        /// </summary>
        public decimal FinishProAbnormal
        {
            get { return GetProperty(FinishProAbnormalProperty); }
            set { this.SetProperty(FinishProAbnormalProperty, value); }
        }

        [Label("合计")]
        public static readonly Property<decimal> TotalHourProperty = P<AdhesiveWorkHourDetail>.Register(e => e.TotalHour);
        /// <summary>
        /// 合计
        /// </summary>
        public decimal TotalHour
        {
            get { return GetProperty(TotalHourProperty); }
            set { this.SetProperty(TotalHourProperty, value); }
        }

        /// <summary>
        /// A view property whose value is read along the path ProductionNote.No, so it depends on
        /// ProductionNoteId pointing at an existing note.
        /// </summary>
        [Label("通知单")]
        public static readonly Property<String> ProductionNoteNoProperty = P<AdhesiveWorkHourDetail>.RegisterView(e => e.ProductionNoteNo, p => p.ProductionNote.No);
        /// <summary>
        /// 通知单
        /// </summary>
        public string ProductionNoteNo
        {
            get { return GetProperty(ProductionNoteNoProperty); }
            set { this.SetProperty(ProductionNoteNoProperty, value); }
        }

        /// <summary>
        /// A view over ProductionNote.CustShortName, reached through the same note reference as
        /// ProductionNoteNo.
        /// </summary>
        [Label("客户")]
        public static readonly Property<String> CustShortNameProperty = P<AdhesiveWorkHourDetail>.RegisterView(e => e.CustShortName, p => p.ProductionNote.CustShortName);
        /// <summary>
        /// 客户
        /// </summary>
        public string CustShortName
        {
            get { return GetProperty(CustShortNameProperty); }
            set { this.SetProperty(CustShortNameProperty, value); }
        }

        /// <summary>
        /// A view over WorkGroup.Name, and the work group is the only optional reference on this
        /// row.
        /// </summary>
        [Label("班组")]
        public static readonly Property<String> WorkGroupNameProperty = P<AdhesiveWorkHourDetail>.RegisterView(e => e.WorkGroupName, p => p.WorkGroup.Name);
        /// <summary>
        /// 班组
        /// </summary>
        public string WorkGroupName
        {
            get { return GetProperty(WorkGroupNameProperty); }
            set { this.SetProperty(WorkGroupNameProperty, value); }
        }
    }

    internal class AdhesiveWorkHourDetailConfig : EntityConfig<AdhesiveWorkHourDetail>
    {
        protected override void ConfigMeta()
        {
            // Unlike the parent's config, no property is excluded here, so the stored quantities,
            // hours and TotalHour all keep their columns in ADH_WOR_HOU_DET.
            Meta.MapTable("ADH_WOR_HOU_DET").MapAllProperties();
            //功能启用支持列扩展
            Meta.EnablePhantoms();
        }
    }
}
