/*
 * Defines the FMEA element entity that sits under an FMEA range plan and the metadata that maps it
 * to storage. Each value is a static managed-property registration paired with an instance wrapper
 * that reads and writes through GetProperty/SetProperty, so the registrations carry the
 * attributes. Besides stored columns there is a self-reference to another element, a lazily loaded
 * list of stage plans, a delay label computed from ElementPlanEndTime, and view properties read
 * through the parent plan's standard, item and responsible person. FmeaElementConfig maps the
 * entity to FMEA_ELEMENT, leaves four properties out of the mapping, and widens two text columns.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Common;
using CYVIVO.Items;
using CYVIVO.Tech;

using CYVIVO.FMEA.Standards;

namespace CYVIVO.FMEA.FmeaRangePlans
{
    /// <summary>
    /// 项目（聚集元素）
    /// </summary>
    [Serializable]
    [ChildEntity]
    [ConditionQueryType(typeof(FmeaPlanElementCriteria))]
    [Label("项目（聚集元素）")]
    [DisplayMember("Name")]
    public class FmeaElement : DataEntity
    {
        /// <summary>
        /// 编码
        /// </summary>
        [Required]
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<FmeaElement>.Register(e => e.Code);
        /// <summary>
        /// The Required attribute sits on CodeProperty above, not on this wrapper, because the
        /// registration is what validation and mapping see; the same pattern holds for every
        /// property in this class.
        /// </summary>
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }
        /// <summary>
        /// 项目名称
        /// </summary>
        [Required]
        [Label("项目")]
        public static readonly Property<string> NameProperty = P<FmeaElement>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }
        /// <summary>
        /// 计划开始时间
        /// </summary>
        [Label("计划开始时间")]
        public static readonly Property<DateTime?> ElementPlanBeginTimeProperty = P<FmeaElement>.Register(e => e.ElementPlanBeginTime);
        public DateTime? ElementPlanBeginTime
        {
            get { return GetProperty(ElementPlanBeginTimeProperty); }
            set { SetProperty(ElementPlanBeginTimeProperty, value); }
        }
        /// <summary>
        /// 计划结束时间
        /// </summary>
        [Label("计划结束时间")]
        public static readonly Property<DateTime?> ElementPlanEndTimeProperty = P<FmeaElement>.Register(e => e.ElementPlanEndTime);
        public DateTime? ElementPlanEndTime
        {
            get { return GetProperty(ElementPlanEndTimeProperty); }
            set { SetProperty(ElementPlanEndTimeProperty, value); }
        }
        /// <summary>
        /// 修订时间
        /// </summary>
        [Label("修订时间")]
        public static readonly Property<DateTime?> ReviseTimeProperty = P<FmeaElement>.Register(e => e.ReviseTime);
        public DateTime? ReviseTime
        {
            get { return GetProperty(ReviseTimeProperty); }
            set { SetProperty(ReviseTimeProperty, value); }
        }
        /// <summary>
        /// 实际结束时间
        /// </summary>
        [Label("实际结束时间")]
        public static readonly Property<DateTime?> ActualFinishTimeProperty = P<FmeaElement>.Register(e => e.ActualFinishTime);
        public DateTime? ActualFinishTime
        {
            get { return GetProperty(ActualFinishTimeProperty); }
            set { SetProperty(ActualFinishTimeProperty, value); }
        }
        /// <summary>
        /// 取消原因
        /// </summary>
        [MaxLength(1000)]
        [Label("取消原因")]
        public static readonly Property<string> CancelReasonProperty = P<FmeaElement>.Register(e => e.CancelReason);
        public string CancelReason
        {
            get { return GetProperty(CancelReasonProperty); }
            set { SetProperty(CancelReasonProperty, value); }
        }
        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注")]
        [MaxLength(1000)]
        public static readonly Property<string> RemarkProperty = P<FmeaElement>.Register(e => e.Remark);
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }
        /// <summary>
        /// 组件更新
        /// </summary>
        [Label("组件更新")]
        public static readonly Property<bool> IsElementUpdateProperty = P<FmeaElement>.Register(e => e.IsElementUpdate);
        public bool IsElementUpdate
        {
            get { return GetProperty(IsElementUpdateProperty); }
            set { SetProperty(IsElementUpdateProperty, value); }
        }
        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<FmeaElementStatus> ElementStatusProperty = P<FmeaElement>.Register(e => e.ElementStatus);
        public FmeaElementStatus ElementStatus
        {
            get { return GetProperty(ElementStatusProperty); }
            set { SetProperty(ElementStatusProperty, value); }
        }
        /// <summary>
        /// 参考项目ID
        /// </summary>
        [Label("关联项目")]
        public static readonly IRefIdProperty ReferencesElementIdProperty = P<FmeaElement>.RegisterRefId(e => e.ReferencesElementId);
        /// <summary>
        /// Nullable because the reference to another FmeaElement is optional; a null id means the
        /// element has no referenced element.
        /// </summary>
        public double? ReferencesElementId
        {
            // GetRefNullableId returns an untyped value, so it is cast to double? here; the setter
            // passes the nullable value straight back.
            get { return (double?)GetRefNullableId(ReferencesElementIdProperty); }
            set { SetRefNullableId(ReferencesElementIdProperty, value); }
        }
        /// <summary>
        /// 参考项目
        /// </summary>
        public static readonly RefEntityProperty<FmeaElement> ReferencesElementProperty = P<FmeaElement>.RegisterRef(e => e.ReferencesElement, ReferencesElementIdProperty);
        /// <summary>
        /// Resolved through ReferencesElementIdProperty, the id property it was registered with, so
        /// the entity and the id describe the same reference.
        /// </summary>
        public FmeaElement ReferencesElement
        {
            get { return GetRefEntity(ReferencesElementProperty); }
            set { SetRefEntity(ReferencesElementProperty, value); }
        }
        /// <summary>
        /// 阶段
        /// </summary>
        public static readonly ListProperty<EntityList<FmeaElementStagePlan>> StageListProperty = P<FmeaElement>.RegisterList(e => e.StageList);
        /// <summary>
        /// There is no setter: the list comes from GetLazyList, which loads it when it is first
        /// read, and callers change its contents in place.
        /// </summary>
        public EntityList<FmeaElementStagePlan> StageList
        {
            get { return GetLazyList(StageListProperty); }
        }
        /// <summary>
        /// FMEA范围及计划ID
        /// </summary>
        [Label("FMEA范围及计划")]
        public static readonly IRefIdProperty FmeaRangePlanIdProperty = P<FmeaElement>.RegisterRefId(e => e.FmeaRangePlanId,ReferenceType.Parent);
        /// <summary>
        /// Registered with ReferenceType.Parent, which makes the range plan this child entity's
        /// parent; unlike ReferencesElementId, the id is a non-nullable double.
        /// </summary>
        public double FmeaRangePlanId
        {
            get { return (double)GetRefId(FmeaRangePlanIdProperty); }
            set { SetRefId(FmeaRangePlanIdProperty, value); }
        }
        /// <summary>
        /// FMEA范围及计划
        /// </summary>
        public static readonly RefEntityProperty<FmeaRangePlan> FmeaRangePlanProperty = P<FmeaElement>.RegisterRef(e => e.FmeaRangePlan, FmeaRangePlanIdProperty);
        public FmeaRangePlan FmeaRangePlan
        {
            get { return GetRefEntity(FmeaRangePlanProperty); }
            set { SetRefEntity(FmeaRangePlanProperty, value); }
        }
        /// <summary>
        /// 延期状态
        /// </summary>
        [Label("延期状态")]
        public static readonly Property<string> DelayStatusProperty = P<FmeaElement>.RegisterReadOnly(e => e.DelayStatus, e => e.GetDelayStatus(),new IManagedProperty[] { FmeaElement.ElementPlanEndTimeProperty });
        /// <summary>
        /// Read-only and computed by GetDelayStatus, with ElementPlanEndTimeProperty listed as the
        /// property it depends on; it has no setter and no column of its own.
        /// </summary>
        public string DelayStatus
        {
            get { return GetProperty(DelayStatusProperty); }
        }

        /// <summary>
        /// Returns the localized delay label only when a plan end time is set and the local clock
        /// has passed it; otherwise it returns null, including when ElementPlanEndTime is null.
        /// </summary>
        private string GetDelayStatus() {
            // The comparison is strict: with an end time of 10:00, a current time of 10:01 gives
            // the label, while exactly 10:00 gives null.
            if (this.ElementPlanEndTime.HasValue && DateTime.Now > this.ElementPlanEndTime.Value)
                return "延期".L10N();
            else
                return null;
        }
        /// <summary>
        /// 是否初始层
        /// </summary>
        [Label("是否初始层")]
        public static readonly Property<bool> IsTopProperty = P<FmeaElement>.Register(e => e.IsTop);
        public bool IsTop
        {
            get { return GetProperty(IsTopProperty); }
            set { SetProperty(IsTopProperty, value); }
        }
        /// <summary>
        /// 团队成员
        /// </summary>
        [Label("团队成员")]
        public static readonly Property<string> JoinMemberNamesProperty = P<FmeaElement>.Register(e => e.JoinMemberNames);
        /// <summary>
        /// Left out of the table mapping in FmeaElementConfig, so this value lives only in memory
        /// and is not stored with the row.
        /// </summary>
        public string JoinMemberNames
        {
            get { return GetProperty(JoinMemberNamesProperty); }
            set { SetProperty(JoinMemberNamesProperty, value); }
        }
        /// <summary>
        /// 计划开始时间
        /// </summary>
        [Label("计划开始时间")]
        public static readonly Property<DateTime?> PlanBeginTimeProperty = P<FmeaElement>.Register(e => e.PlanBeginTime);
        /// <summary>
        /// Distinct from ElementPlanBeginTime, although both carry the same label: that one is
        /// mapped to a column, while this one is excluded in the config and is not persisted.
        /// </summary>
        public DateTime? PlanBeginTime
        {
            get { return GetProperty(PlanBeginTimeProperty); }
            set { SetProperty(PlanBeginTimeProperty, value); }
        }
        /// <summary>
        /// 计划结束时间
        /// </summary>
        [Label("计划结束时间")]
        public static readonly Property<DateTime?> PlanEndTimeProperty = P<FmeaElement>.Register(e => e.PlanEndTime);
        /// <summary>
        /// Like PlanBeginTime, excluded from the mapping; only ElementPlanEndTime is stored and
        /// drives DelayStatus.
        /// </summary>
        public DateTime? PlanEndTime
        {
            get { return GetProperty(PlanEndTimeProperty); }
            set { SetProperty(PlanEndTimeProperty, value); }
        }

        /// <summary>
        /// Has no label attribute and is one of the four properties excluded from the table
        /// mapping, so it is held only on the in-memory entity.
        /// </summary>
        public static readonly Property<bool> CanOperateProperty = P<FmeaElement>.Register(e => e.CanOperate);
        public bool CanOperate
        {
            get { return GetProperty(CanOperateProperty); }
            set { SetProperty(CanOperateProperty, value); }
        }
        /// <summary>
        /// FMEA类别
        /// </summary>
        [Label("FMEA类别")]
        public static readonly Property<FmeaType?> StandardFmeaTypeProperty = P<FmeaElement>.RegisterView(e => e.StandardFmeaType, p => p.FmeaRangePlan.FmeaStandard.FmeaType);
        /// <summary>
        /// A read-only view through FmeaRangePlan.FmeaStandard.FmeaType; it is nullable, unlike
        /// FmeaType below, which reads the plan's own type.
        /// </summary>
        public FmeaType? StandardFmeaType { get { return GetProperty(StandardFmeaTypeProperty); } }
        /// <summary>
        /// 参考项目编码
        /// </summary>
        [Label("参考项目")]
        public static readonly Property<string> ReferenceElementCodeProperty = P<FmeaElement>.RegisterView(e => e.ReferenceElementCode, p => p.ReferencesElement.Code);
        /// <summary>
        /// Reads ReferencesElement.Code through the self-reference, so it only has a value when
        /// ReferencesElementId is set.
        /// </summary>
        public string ReferenceElementCode { get { return GetProperty(ReferenceElementCodeProperty); } }
        /// <summary>
        /// 产品编码
        /// </summary>
        [Label("产品编码")]
        public static readonly Property<string> ItemCodeProperty = P<FmeaElement>.RegisterView(e => e.ItemCode, p => p.FmeaRangePlan.Item.Code);
        /// <summary>
        /// ItemCode and ItemName both read through FmeaRangePlan.Item, so they reflect the parent
        /// plan's item rather than anything stored on this row.
        /// </summary>
        public string ItemCode { get { return GetProperty(ItemCodeProperty); } }
        /// <summary>
        /// 产品名称
        /// </summary>
        [Label("产品名称")]
        public static readonly Property<string> ItemNameProperty = P<FmeaElement>.RegisterView(e => e.ItemName, p => p.FmeaRangePlan.Item.Name);
        public string ItemName { get { return GetProperty(ItemNameProperty); } }
        /// <summary>
        /// FMEA类别
        /// </summary>
        [Label("FMEA类别")]
        public static readonly Property<FmeaType> FmeaTypeProperty = P<FmeaElement>.RegisterView(e => e.FmeaType, p => p.FmeaRangePlan.FmeaType);
        /// <summary>
        /// Reads FmeaRangePlan.FmeaType directly and is non-nullable, whereas StandardFmeaType goes
        /// through the plan's standard.
        /// </summary>
        public FmeaType FmeaType { get { return GetProperty(FmeaTypeProperty); } }
        /// <summary>
        /// 风险评估标准
        /// </summary>
        [Label("风险评估标准")]
        public static readonly Property<string> FmeaStandardNameProperty = P<FmeaElement>.RegisterView(e => e.FmeaStandardName, p => p.FmeaRangePlan.FmeaStandard.Name);
        public string FmeaStandardName { get { return GetProperty(FmeaStandardNameProperty); } }
        /// <summary>
        /// 参考项目
        /// </summary>
        [Label("参考项目")]
        public static readonly Property<string> ReferencesElementNameProperty = P<FmeaElement>.RegisterView(e => e.ReferencesElementName, p => p.ReferencesElement.Name);
        /// <summary>
        /// A second view through ReferencesElement, giving its Name where ReferenceElementCode
        /// gives its Code.
        /// </summary>
        public string ReferencesElementName { get { return GetProperty(ReferencesElementNameProperty); } }
        /// <summary>
        /// 责任人
        /// </summary>
        [Label("责任人")]
        public static readonly Property<string> ResponsiblePersonProperty = P<FmeaElement>.RegisterView(e => e.ResponsiblePerson, p => p.FmeaRangePlan.ResponsiblePerson.Name);
        /// <summary>
        /// A string view of the parent plan's responsible person's Name, not a reference to the
        /// person entity.
        /// </summary>
        public string ResponsiblePerson { get { return GetProperty(ResponsiblePersonProperty); } }
    }
    /// <summary>
    /// Holds the storage metadata for FmeaElement, applied through the ConfigMeta override.
    /// </summary>
    internal class FmeaElementConfig : EntityConfig<FmeaElement>
    {
        protected override void ConfigMeta()
        {
            // Every registered property gets a column in FMEA_ELEMENT except the four listed:
            // JoinMemberNames, PlanBeginTime, PlanEndTime and CanOperate.
            this.Meta.MapTable("FMEA_ELEMENT").MapAllPropertiesExcept(FmeaElement.JoinMemberNamesProperty
                , FmeaElement.PlanBeginTimeProperty
                , FmeaElement.PlanEndTimeProperty
                , FmeaElement.CanOperateProperty);
            // The column is given length 3000, while the CancelReason registration carries
            // MaxLength(1000).
            this.Meta.Property(FmeaElement.CancelReasonProperty).ColumnMeta.HasLength(3000);
            // As with CancelReason, the Remark column length of 3000 is set separately from the
            // MaxLength(1000) on the registration.
            this.Meta.Property(FmeaElement.RemarkProperty).ColumnMeta.HasLength(3000);
            // Called last, on the same Meta that already carries the table mapping and column
            // lengths.
            EntityMetaPhantomExtension.EnablePhantoms(this.Meta);
        }
    }
}
