/*
 * Defines the persisted plan-task record: its scheduling times, durations, flags and status, two
 * child lists, and references to a resource, mould items and a sub-resource strategy. Each value
 * is declared twice: a static field registered through P<PlanTask> and a wrapper property that
 * reads and writes it through GetProperty/SetProperty or the reference helpers. Values therefore
 * live in the base entity's property store rather than in backing fields. The constructor fills
 * defaults and audit fields. PlanTaskConfig maps every registered property to a table.
 */
using System;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.WipResources;
using System.Linq.Expressions;
using CYVIVO.Core;
using CYVIVO.APS.SubResources;
using CYVIVO.APS.SubResStrategys;

namespace CYVIVO.APS.Scheduling.PlanTasks
{
    [Serializable]
    [RootEntity]
    [Label("计划任务")]
    public class PlanTask : Entity<String>
    {
        /// <summary>
        /// Every new instance starts with IsProgressComplete true, and with creator, updater and
        /// both timestamps filled. Every other flag keeps its default of false.
        /// </summary>
        public PlanTask() //构造方法
        {
            this.IsProgressComplete = true;
            // IdentityId is stored as a Double, matching the Double type of CreateBy and UpdateBy.
            this.CreateBy = AppRuntime.IdentityId;
            // DateTime.Now is local time, and it is read separately for CreateDate and UpdateDate,
            // so the two can differ by a few ticks.
            this.CreateDate = DateTime.Now;
            this.UpdateBy = AppRuntime.IdentityId;
            this.UpdateDate = DateTime.Now;
        }

        /// <summary>
        /// To add a field, register a static Property with a lambda naming the wrapper, then route
        /// the getter and setter through that field. Reading or writing a plain backing field would
        /// bypass the entity's store and its mapping.
        /// </summary>
        public static readonly Property<DateTime> StartTimeProperty = P<PlanTask>.Register(e => e.StartTime);
        [Label("开始日期")]
        public DateTime StartTime
        {
            get { return GetProperty(StartTimeProperty); }
            set { SetProperty(StartTimeProperty, value); }
        }
        public static readonly Property<DateTime> EndTimeProperty = P<PlanTask>.Register(e => e.EndTime);
        [Label("结束日期")]
        public DateTime EndTime
        {
            get { return GetProperty(EndTimeProperty); }
            set { SetProperty(EndTimeProperty, value); }
        }
        /// <summary>
        /// Duration is a plain Double with no unit fixed here. Nothing in this class derives it
        /// from StartTime and EndTime, so callers must keep the three consistent.
        /// </summary>
        public static readonly Property<Double> DurationProperty = P<PlanTask>.Register(e => e.Duration);
        [Label("生产周期")]
        public Double Duration
        {
            get { return GetProperty(DurationProperty); }
            set { SetProperty(DurationProperty, value); }
        }
        public static readonly Property<Boolean> IsLockedProperty = P<PlanTask>.Register(e => e.IsLocked);
        [Label("是否锁定")]
        public Boolean IsLocked
        {
            get { return GetProperty(IsLockedProperty); }
            set { SetProperty(IsLockedProperty, value); }
        }
        public static readonly Property<String> DescriptionProperty = P<PlanTask>.Register(e => e.Description);
        [Label("备注")]
        public String Description
        {
            get { return GetProperty(DescriptionProperty); }
            set { SetProperty(DescriptionProperty, value); }
        }
        public static readonly Property<Boolean> IsSameModeProperty = P<PlanTask>.Register(e => e.IsSameMode);
        [Label("是否共模")]
        public Boolean IsSameMode
        {
            get { return GetProperty(IsSameModeProperty); }
            set { SetProperty(IsSameModeProperty, value); }
        }
        public static readonly Property<Boolean> IsProgressCompleteProperty = P<PlanTask>.Register(e => e.IsProgressComplete);
        [Label("是否进度完成")]
        public Boolean IsProgressComplete
        {
            get { return GetProperty(IsProgressCompleteProperty); }
            set { SetProperty(IsProgressCompleteProperty, value); }
        }
        public static readonly Property<Boolean> IsAlertProperty = P<PlanTask>.Register(e => e.IsAlert);
        [Label("是否警醒")]
        public Boolean IsAlert
        {
            get { return GetProperty(IsAlertProperty); }
            set { SetProperty(IsAlertProperty, value); }
        }
        /// <summary>
        /// ProductionStartTime, FrontSetTimeValue, ProductionEndTime and BehindSetTimeValue are
        /// independent values. No arithmetic here links them to StartTime or EndTime.
        /// </summary>
        public static readonly Property<DateTime> ProductionStartTimeProperty = P<PlanTask>.Register(e => e.ProductionStartTime);
        [Label("制造开始日期")]
        public DateTime ProductionStartTime
        {
            get { return GetProperty(ProductionStartTimeProperty); }
            set { SetProperty(ProductionStartTimeProperty, value); }
        }
        public static readonly Property<Double> FrontSetTimeValueProperty = P<PlanTask>.Register(e => e.FrontSetTimeValue);
        [Label("前置时间")]
        public Double FrontSetTimeValue
        {
            get { return GetProperty(FrontSetTimeValueProperty); }
            set { SetProperty(FrontSetTimeValueProperty, value); }
        }
        public static readonly Property<DateTime> ProductionEndTimeProperty = P<PlanTask>.Register(e => e.ProductionEndTime);
        [Label("制造结束日期")]
        public DateTime ProductionEndTime
        {
            get { return GetProperty(ProductionEndTimeProperty); }
            set { SetProperty(ProductionEndTimeProperty, value); }
        }
        public static readonly Property<Double> BehindSetTimeValueProperty = P<PlanTask>.Register(e => e.BehindSetTimeValue);
        [Label("后置时间")]
        public Double BehindSetTimeValue
        {
            get { return GetProperty(BehindSetTimeValueProperty); }
            set { SetProperty(BehindSetTimeValueProperty, value); }
        }
        public static readonly Property<String> PlanNoProperty = P<PlanTask>.Register(e => e.PlanNo);
        [Label("计划单号")]
        public String PlanNo
        {
            get { return GetProperty(PlanNoProperty); }
            set { SetProperty(PlanNoProperty, value); }
        }
        /// <summary>
        /// The list exposes only a getter, so callers change the returned list's contents rather
        /// than replacing it.
        /// </summary>
        public static readonly ListProperty<EntityList<PlanTaskDetail>> PlanTaskDetailListProperty = P<PlanTask>.RegisterList(e => e.PlanTaskDetailList);
        public EntityList<PlanTaskDetail> PlanTaskDetailList
        {
            get { return GetLazyList(PlanTaskDetailListProperty); }
        }
        public static readonly ListProperty<EntityList<PlanTaskSubRes>> PlanTaskSubResListProperty = P<PlanTask>.RegisterList(e => e.PlanTaskSubResList);
        public EntityList<PlanTaskSubRes> PlanTaskSubResList
        {
            get { return GetLazyList(PlanTaskSubResListProperty); }
        }
        /// <summary>
        /// The plan state is held as a TaskPlanStatus value rather than as a string or number.
        /// </summary>
        public static readonly Property<TaskPlanStatus> StatusProperty = P<PlanTask>.Register(e => e.Status);
        [Label("计划状态")]
        public TaskPlanStatus Status
        {
            get { return GetProperty(StatusProperty); }
            set { SetProperty(StatusProperty, value); }
        }
        /// <summary>
        /// Each reference is a pair: a RegisterRefId id property and a RegisterRef entity property
        /// that is handed that id property. Setting either side goes through the same registered
        /// pair.
        /// </summary>
        public static readonly IRefIdProperty ResourceIdProperty = P<PlanTask>.RegisterRefId(e => e.ResourceId);
        public Double ResourceId
        {
            // Unlike the mould and strategy ids, this id is exposed as a non-nullable Double, by
            // casting the nullable id returned by GetRefNullableId.
            get { return (Double)GetRefNullableId(ResourceIdProperty); }
            set { SetRefNullableId(ResourceIdProperty, value); }
        }
        public static readonly RefEntityProperty<WipResource> ResourceProperty = P<PlanTask>.RegisterRef(e => e.Resource, ResourceIdProperty);
        public WipResource Resource
        {
            get { return GetRefEntity(ResourceProperty); }
            set { SetRefEntity(ResourceProperty, value); }
        }
        //模具条码
        public static readonly IRefIdProperty MouldBarIdProperty = P<PlanTask>.RegisterRefId(e => e.MouldBarId);
        /// <summary>
        /// Three separate mould references follow: a barcode (SubResourceBar), a main item
        /// (MouldMainItem) and the mould itself (SubResource). Each is set independently, and
        /// nothing here checks that they agree.
        /// </summary>
        [Label("模具条码")]
        public Double? MouldBarId
        {
            get { return (Double?)GetRefNullableId(MouldBarIdProperty); }
            set { SetRefNullableId(MouldBarIdProperty, value); }
        }
        public static readonly RefEntityProperty<SubResourceBar> MouldBarProperty = P<PlanTask>.RegisterRef(e => e.MouldBar, MouldBarIdProperty);
        public SubResourceBar MouldBar
        {
            get { return GetRefEntity(MouldBarProperty); }
            set { SetRefEntity(MouldBarProperty, value); }
        }
        //模具
        public static readonly IRefIdProperty MouldMainItemIdProperty = P<PlanTask>.RegisterRefId(e => e.MouldMainItemId);
        /// <summary>
        /// This id carries no Label attribute, unlike the other mould ids.
        /// </summary>
        public Double? MouldMainItemId
        {
            get { return (Double?)GetRefNullableId(MouldMainItemIdProperty); }
            set { SetRefNullableId(MouldMainItemIdProperty, value); }
        }
        public static readonly RefEntityProperty<MouldMainItem> MouldMainItemProperty = P<PlanTask>.RegisterRef(e => e.MouldMainItem, MouldMainItemIdProperty);
        public MouldMainItem MouldMainItem
        {
            get { return GetRefEntity(MouldMainItemProperty); }
            set { SetRefEntity(MouldMainItemProperty, value); }
        }
        //模具
        public static readonly IRefIdProperty MouldIdProperty = P<PlanTask>.RegisterRefId(e => e.MouldId);
        [Label("模具")]
        public Double? MouldId
        {
            get { return (Double?)GetRefNullableId(MouldIdProperty); }
            set { SetRefNullableId(MouldIdProperty, value); }
        }
        /// <summary>
        /// Although the comment above calls it the mould, this reference's type is the general
        /// SubResource.
        /// </summary>
        public static readonly RefEntityProperty<SubResource> MouldProperty = P<PlanTask>.RegisterRef(e => e.Mould, MouldIdProperty);
        public SubResource Mould
        {
            get { return GetRefEntity(MouldProperty); }
            set { SetRefEntity(MouldProperty, value); }
        }
        //副资源策略
        public static readonly IRefIdProperty SubResStrategysIdProperty = P<PlanTask>.RegisterRefId(e => e.SubResStrategysId);
        [Label("副资源策略")]
        public Double? SubResStrategysId
        {
            get { return (Double?)GetRefNullableId(SubResStrategysIdProperty); }
            set { SetRefNullableId(SubResStrategysIdProperty, value); }
        }
        /// <summary>
        /// The name is plural but the field holds a single SubResStrategy.
        /// </summary>
        public static readonly RefEntityProperty<SubResStrategy> SubResStrategysProperty = P<PlanTask>.RegisterRef(e => e.SubResStrategys, SubResStrategysIdProperty);
        public SubResStrategy SubResStrategys
        {
            get { return GetRefEntity(SubResStrategysProperty); }
            set { SetRefEntity(SubResStrategysProperty, value); }
        }
        /// <summary>
        /// Only the constructor sets the audit fields in this class. UpdateBy and UpdateDate change
        /// later only if a caller sets them.
        /// </summary>
        public static readonly Property<Double> CreateByProperty = P<PlanTask>.Register(e => e.CreateBy);
        [Label("创建人")]
        public Double CreateBy
        {
            get { return GetProperty(CreateByProperty); }
            set { SetProperty(CreateByProperty, value); }
        }
        public static readonly Property<Double> UpdateByProperty = P<PlanTask>.Register(e => e.UpdateBy);
        [Label("修改人")]
        public Double UpdateBy
        {
            get { return GetProperty(UpdateByProperty); }
            set { SetProperty(UpdateByProperty, value); }
        }
        public static readonly Property<DateTime> CreateDateProperty = P<PlanTask>.Register(e => e.CreateDate);
        [Label("创建时间")]
        public DateTime CreateDate
        {
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }
        public static readonly Property<DateTime> UpdateDateProperty = P<PlanTask>.Register(e => e.UpdateDate);
        [Label("更新日期")]
        public DateTime UpdateDate
        {
            get { return GetProperty(UpdateDateProperty); }
            set { SetProperty(UpdateDateProperty, value); }
        }
        public static readonly Property<Boolean> IsCombinationProperty = P<PlanTask>.Register(e => e.IsCombination);
        [Label("是否组合板")]
        public Boolean IsCombination
        {
            get { return GetProperty(IsCombinationProperty); }
            set { SetProperty(IsCombinationProperty, value); }
        }
    }
}
