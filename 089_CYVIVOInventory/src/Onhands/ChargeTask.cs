/*
 * Defines a charge task document as a root data entity, along with its metadata config. Each plain
 * value sits behind a static registered property, and the instance getters and setters read and
 * write it through GetProperty and SetProperty. Each reference is a pair: an id property and a
 * RefEntityProperty bound to that id, so the id and the referenced WipResource or Employee object
 * describe the same link. Two child lists hold detail rows and assigned serial numbers. Two
 * read-only view properties expose names taken from the referenced production line and issuer.
 * ChargeTaskEntityConfig maps the entity onto the MES_CHARGE_TASK table.
 */
using System;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.Inventory.Onhands.Configs;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.WipResources;

namespace CYVIVO.Inventory.Onhands
{
    /// <summary>
    /// 充电任务单
    /// </summary>
    [RootEntity]
    [Serializable]
    [Label("充电任务单")]
    [EntityWithConfig(typeof(ChargeTaskNoGenerationConfig))]
    [ConditionQueryType(typeof(ChargeTaskCriteria))]
    public class ChargeTask : DataEntity
    {
        [Label("任务单号")]
        public static readonly Property<String> NoProperty = P<ChargeTask>.Register(e => e.No);

        /// <summary>
        /// 任务单号
        /// </summary>
        public String No
        {
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// The production line id is a non-nullable double, unlike IssuerId and CancellerId, which
        /// are double? and can stay empty; the getter casts GetRefId's result straight to double.
        /// </summary>
        [Label("产线")]
        public static readonly IRefIdProperty WipResourceIdProperty = P<ChargeTask>.RegisterRefId(e => e.WipResourceId, ReferenceType.None);
        public double WipResourceId
        {
            get { return (double)GetRefId(WipResourceIdProperty); }
            set { SetRefId(WipResourceIdProperty, value); }
        }

        /// <summary>
        /// Registered with WipResourceIdProperty as its id property, so this object reference and
        /// WipResourceId are two accessors for one link rather than two separate values.
        /// </summary>
        public static readonly RefEntityProperty<WipResource> WipResourceProperty = P<ChargeTask>.RegisterRef(e => e.WipResource, WipResourceIdProperty);
        public WipResource WipResource
        {
            get { return GetRefEntity(WipResourceProperty); }
            set { SetRefEntity(WipResourceProperty, value); }
        }

        [Label("计划开始时间")]
        public static readonly Property<DateTime> PlanStartTimeProperty = P<ChargeTask>.Register(e => e.PlanStartTime);

        /// <summary>
        /// 计划开始时间
        /// </summary>
        public DateTime PlanStartTime
        {
            get { return GetProperty(PlanStartTimeProperty); }
            set { SetProperty(PlanStartTimeProperty, value); }
        }

        /// <summary>
        /// Status is a ChargeTaskStatus value, and nothing in this class ties it to IssueTime,
        /// CompletedTime or CancelledTime. Any rule that those times match the status must be kept
        /// by the code that sets them.
        /// </summary>
        [Label("单据状态")]
        public static readonly Property<ChargeTaskStatus> StatusProperty = P<ChargeTask>.Register(e => e.Status);

        /// <summary>
        /// 任务单状态
        /// </summary>
        public ChargeTaskStatus Status
        {
            get { return GetProperty(StatusProperty); }
            set { SetProperty(StatusProperty, value); }
        }

        [Label("下达人")]
        public static readonly IRefIdProperty IssuerIdProperty = P<ChargeTask>.RegisterRefId(e => e.IssuerId, ReferenceType.None);
        /// <summary>
        /// Nullable, so the issuer link can be left empty; Issuer below is paired with this id the
        /// same way WipResource is paired with WipResourceId.
        /// </summary>
        public double? IssuerId
        {
            get { return (double?)GetRefNullableId(IssuerIdProperty); }
            set { SetRefNullableId(IssuerIdProperty, value); }
        }

        public static readonly RefEntityProperty<Employee> IssuerProperty = P<ChargeTask>.RegisterRef(e => e.Issuer, IssuerIdProperty);
        public Employee Issuer
        {
            get { return GetRefEntity(IssuerProperty); }
            set { SetRefEntity(IssuerProperty, value); }
        }

        [Label("下达时间")]
        public static readonly Property<DateTime?> IssueTimeProperty = P<ChargeTask>.Register(e => e.IssueTime);

        /// <summary>
        /// 下达时间，下达人信息
        /// </summary>
        public DateTime? IssueTime
        {
            get { return GetProperty(IssueTimeProperty); }
            set { SetProperty(IssueTimeProperty, value); }
        }

        [Label("完成时间")]
        public static readonly Property<DateTime?> CompletedTimeProperty = P<ChargeTask>.Register<DateTime?>(e => e.CompletedTime);

        /// <summary>
        /// 完成时间，充电任务单已完成时方可记录
        /// </summary>
        public DateTime? CompletedTime
        {
            get { return GetProperty(CompletedTimeProperty); }
            set { SetProperty(CompletedTimeProperty, value); }
        }

        [Label("取消人")]
        public static readonly IRefIdProperty CancellerIdProperty = P<ChargeTask>.RegisterRefId(e => e.CancellerId, ReferenceType.None);
        public double? CancellerId
        {
            get { return (double?)GetRefNullableId(CancellerIdProperty); }
            set { SetRefNullableId(CancellerIdProperty, value); }
        }

        public static readonly RefEntityProperty<Employee> CancellerProperty = P<ChargeTask>.RegisterRef(e => e.Canceller, CancellerIdProperty);
        public Employee Canceller
        {
            get { return GetRefEntity(CancellerProperty); }
            set { SetRefEntity(CancellerProperty, value); }
        }

        [Label("取消时间")]
        public static readonly Property<DateTime?> CancelledTimeProperty = P<ChargeTask>.Register(e => e.CancelledTime);

        /// <summary>
        /// 取消时间，取消人信息
        /// </summary>
        public DateTime? CancelledTime
        {
            get { return GetProperty(CancelledTimeProperty); }
            set { SetProperty(CancelledTimeProperty, value); }
        }

        /// <summary>
        /// The list has only a getter, so callers change the contents of the EntityList returned by
        /// GetLazyList rather than replacing the list.
        /// </summary>
        [Label("明细")]
        public static readonly ListProperty<EntityList<ChargeTaskDetail>> ChargeTaskDetailListProperty = P<ChargeTask>.RegisterList(e => e.ChargeTaskDetailList);

        /// <summary>
        /// 充电任务单明细列表
        /// </summary>
        public EntityList<ChargeTaskDetail> ChargeTaskDetailList
        {
            get { return GetLazyList(ChargeTaskDetailListProperty); }
        }

        /// <summary>
        /// Serial numbers are held the same way as the detail rows: getter only, with the list
        /// contents changed in place.
        /// </summary>
        [Label("序列号")]
        public static readonly ListProperty<EntityList<ChargeTaskSn>> ChargeTaskSnListProperty = P<ChargeTask>.RegisterList(e => e.ChargeTaskSnList);

        /// <summary>
        /// 充电任务单已指定序列号列表
        /// </summary>
        public EntityList<ChargeTaskSn> ChargeTaskSnList
        {
            get { return GetLazyList(ChargeTaskSnListProperty); }
        }

        /// <summary>
        /// A view property whose value comes from the path p.WipResource.Name. It has no setter, so
        /// it can only be changed by pointing WipResource at another line.
        /// </summary>
        [Label("产线")]
        public static readonly Property<string> ResourceNameProperty = P<ChargeTask>.RegisterView(e => e.ResourceName, p => p.WipResource.Name);
        /// <summary>
        /// 产线
        /// </summary>
        public string ResourceName { get { return GetProperty(ResourceNameProperty); } }

        /// <summary>
        /// Same kind of read-only view as ResourceName, taken from Issuer.Name.
        /// </summary>
        [Label("下达人")]
        public static readonly Property<string> IssuerNameProperty = P<ChargeTask>.RegisterView(e => e.IssuerName, p => p.Issuer.Name);
        /// <summary>
        /// 下达人
        /// </summary>
        public string IssuerName { get { return GetProperty(IssuerNameProperty); } }
    }

    internal class ChargeTaskEntityConfig : EntityConfig<ChargeTask>
    {
        /// <summary>
        /// Meta配置
        /// </summary>
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every property registered above onto MES_CHARGE_TASK, so a
            // newly registered property is mapped as well; EnablePhantoms and EnableInvOrg then
            // switch on two more entity features.
            Meta.MapTable("MES_CHARGE_TASK").MapAllProperties();
            Meta.EnablePhantoms();
            Meta.EnableInvOrg();
        }
    }
}
