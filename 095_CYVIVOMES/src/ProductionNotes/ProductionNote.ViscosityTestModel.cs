/*
 * Holds one viscosity reading taken for a production note, kept as a child entity of
 * ProductionNote through a parent-type reference. Each value is declared as a static registered
 * property and reached by GetProperty/SetProperty, so the entity itself has no fields, and
 * ViscosityTestConfig maps all of them to VISCOS_TEST. Two references follow the id-plus-entity
 * pattern, one to the parent note and one to a work group. A read-only view property exposes the
 * work group's name through that reference.
 */
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;
using System;

namespace CYVIVO.MES.ProductionNotes
{
    /// <summary>
    /// 粘度记录子实体
    /// </summary>
    [Serializable]
    [Label("粘度记录")]
    [DisplayMember("Id")]
    [ChildEntity()]
    public class ViscosityTest : DataEntity
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public ViscosityTest() { }

        #region 粘度
        /// <summary>
        /// 生产通知单(外键)
        /// </summary>
        [Label("生产通知单")]
        public static readonly IRefIdProperty ProductionNoteIdProperty = P<ViscosityTest>.RegisterRefId(e => e.ProductionNoteId, ReferenceType.Parent);

        /// <summary>
        ///  生产通知单(外键)
        /// </summary>        
        public double ProductionNoteId
        {
            // The parent id is not nullable, unlike WorkGroupId, so the getter casts the result of
            // GetRefId to double instead of using the nullable accessor.
            get { return (double)GetRefId(ProductionNoteIdProperty); }
            set { SetRefId(ProductionNoteIdProperty, value); }
        }

        /// <summary>
        /// 生产通知单
        /// </summary>
        [Label("生产通知单")]
        public static readonly RefEntityProperty<ProductionNote> ProductionNoteProperty = P<ViscosityTest>.RegisterRef(e => e.ProductionNote, ProductionNoteIdProperty);
        /// <summary>
        ///  生产通知单
        /// </summary>
        public ProductionNote ProductionNote
        {
            // ProductionNoteProperty is registered against ProductionNoteIdProperty, so this
            // entity and ProductionNoteId describe the same parent.
            get { return GetRefEntity(ProductionNoteProperty); }
            set { SetRefEntity(ProductionNoteProperty, value); }
        }

        /// <summary>
        /// 生产班次
        /// </summary>
        [Label("生产班次")]
        public static readonly Property<WorkShift> ShiftProperty = P<ViscosityTest>.Register(e => e.Shift);
        /// <summary>
        ///  生产班次
        /// </summary>
        public WorkShift Shift
        {
            // The shift is stored directly as a WorkShift value, with no separate id property
            // behind it.
            get { return GetProperty(ShiftProperty); }
            set { SetProperty(ShiftProperty, value); }
        }

        /// <summary>
        /// 记录时间
        /// </summary>
        [Label("记录时间")]
        public static readonly Property<DateTime> OperationDateProperty = P<ViscosityTest>.Register(e => e.OperationDate);
        /// <summary>
        ///  记录时间
        /// </summary>
        public DateTime OperationDate
        {
            // Non-nullable, so OperationDate cannot express that no time was recorded, in contrast
            // to CorrectValue and ExpansionRatio.
            get { return GetProperty(OperationDateProperty); }
            set { SetProperty(OperationDateProperty, value); }
        }

        /// <summary>
        /// 标准粘度
        /// </summary>
        [Label("标准粘度")]
        public static readonly Property<decimal> StandardValueProperty = P<ViscosityTest>.Register(e => e.StandardValue);
        /// <summary>
        ///  标准粘度
        /// </summary>
        public decimal StandardValue
        {
            // StandardValue and ActualValue are plain decimals and always hold a number, while
            // CorrectValue below is decimal? and may be left empty.
            get { return GetProperty(StandardValueProperty); }
            set { SetProperty(StandardValueProperty, value); }
        }

        /// <summary>
        /// 实际粘度
        /// </summary>
        [Label("实际粘度")]
        public static readonly Property<decimal> ActualValueProperty = P<ViscosityTest>.Register(e => e.ActualValue);
        /// <summary>
        ///  实际粘度
        /// </summary>
        public decimal ActualValue
        {
            get { return GetProperty(ActualValueProperty); }
            set { SetProperty(ActualValueProperty, value); }
        }

        /// <summary>
        /// 修正粘度
        /// </summary>
        [Label("修正粘度")]
        public static readonly Property<decimal?> CorrectValueProperty = P<ViscosityTest>.Register(e => e.CorrectValue);
        /// <summary>
        ///  修正粘度
        /// </summary>
        public decimal? CorrectValue
        {
            // Nullable, so a reading can have no corrected viscosity, and any arithmetic on it
            // against StandardValue or ActualValue needs a null check.
            get { return GetProperty(CorrectValueProperty); }
            set { SetProperty(CorrectValueProperty, value); }
        }

        /// <summary>
        /// 测试人
        /// </summary>
        [Label("测试人")]
        public static readonly Property<string> TestByProperty = P<ViscosityTest>.Register(e => e.TestBy);
        /// <summary>
        ///  测试人
        /// </summary>
        public string TestBy
        {
            // TestBy and Confirmor keep people as free text, not as references, so there is no id
            // and entity pair for them.
            get { return GetProperty(TestByProperty); }
            set { SetProperty(TestByProperty, value); }
        }

        /// <summary>
        /// 确认人
        /// </summary>
        [Label("确认人")]
        public static readonly Property<string> ConfirmorProperty = P<ViscosityTest>.Register(e => e.Confirmor);
        /// <summary>
        ///  确认人
        /// </summary>
        public string Confirmor
        {
            get { return GetProperty(ConfirmorProperty); }
            set { SetProperty(ConfirmorProperty, value); }
        }

        /// <summary>
        /// 发泡倍率
        /// </summary>
        [Label("发泡倍率")]
        public static readonly Property<decimal?> ExpansionRatioProperty = P<ViscosityTest>.Register(e => e.ExpansionRatio);
        /// <summary>
        ///  发泡倍率
        /// </summary>
        public decimal? ExpansionRatio
        {
            // Nullable like CorrectValue, so an expansion ratio need not be recorded with every
            // reading.
            get { return GetProperty(ExpansionRatioProperty); }
            set { SetProperty(ExpansionRatioProperty, value); }
        }

        #region 班组

        /// <summary>
        /// 班组(外键)
        /// </summary>
        [Label("班组")]
        public static readonly IRefIdProperty WorkGroupIdProperty = P<ViscosityTest>.RegisterRefId(e => e.WorkGroupId);
        /// <summary>
        ///  班组外键
        /// </summary>
        public double? WorkGroupId
        {
            // Nullable id accessors let a reading exist without a work group, and this id is the
            // stored key behind WorkGroup.
            get { return GetRefNullableId(WorkGroupIdProperty); }
            set { SetRefNullableId(WorkGroupIdProperty, value); }
        }
        /// <summary>
        ///  班组
        /// </summary>
        public static readonly RefEntityProperty<WorkGroup>
            WorkGroupProperty = P<ViscosityTest>.RegisterRef(e => e.WorkGroup, WorkGroupIdProperty);
        /// <summary>
        /// 班组
        /// </summary>
        public WorkGroup WorkGroup
        {
            // Bound to WorkGroupIdProperty at registration, so it refers to the same work group as
            // WorkGroupId.
            get { return GetRefEntity(WorkGroupProperty); }
            set { SetRefEntity(WorkGroupProperty, value); }
        }
        /// <summary>
        /// 班组名称视角
        /// </summary>
        [Label("班组")]
        public static readonly Property<string> WorkGroupNameViewProperty = P<ViscosityTest>.RegisterView(e => e.WorkGroupNameView, p => p.WorkGroup.Name);
        /// <summary>
        /// Getter only: the value comes from the view registration p =&gt; p.WorkGroup.Name, so it
        /// follows the referenced work group and cannot be set here.
        /// </summary>
        public string WorkGroupNameView { get { return GetProperty(WorkGroupNameViewProperty); } }
        #endregion 班组
        #endregion 粘度
    }
}
