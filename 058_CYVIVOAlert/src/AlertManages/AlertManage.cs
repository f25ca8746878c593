/*
 * Defines the root entity for one alert episode of an Alerter. It holds the episode's code, state
 * and highest level reached, its first, latest and cancel times, and the cancel reason and
 * operator. It also owns two child lists: Details, made of AlertRecord entries, and
 * AlertPushRecordList, made of push records. Every field is a managed property registered through
 * P<AlertManage> and read or written through GetProperty/SetProperty. Each reference is a pair: an
 * Id property plus an entity property registered against that Id. AlertManageController creates
 * and updates these objects and saves the whole aggregate through RepositoryFactory, so children
 * are added to the lists rather than saved alone. The EntityWithConfig attribute names NoConfig,
 * the same config type the controller looks up to find the rule that generates Code.
 */
using CYVIVO.Common.Alert;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.Alert.AlertManages
{
    /// <summary>
    /// 预警管理对象
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [CYVIVO.Common.Configs.EntityWithConfig(typeof(CYVIVO.Common.Configs.CommonConfigs.NoConfig), "预警管理编码配置项", "预警管理编码配置规则")]
    [Label("预警管理")]
    [DisplayMember(nameof(Code))]
    public class AlertManage : CYVIVO.Domain.DataEntity
    {
        public AlertManage()
        { }
        /// <summary>
        /// 编码
        /// </summary>
        [Required]
        [NotDuplicate]
        [Label("预警编码")]
        public static readonly Property<string> CodeProperty = P<AlertManage>.Register(e => e.Code);

        /// <summary>
        /// Required and NotDuplicate per its registration; SyncAlertManage fills it once, when
        /// creating the record, from the number rule through GetNewAlertManageCode.
        /// </summary>
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }
        /// <summary>
        /// 状态说明
        /// </summary>
        [Label("状态说明")]
        public static readonly Property<string> DescriptionProperty = P<AlertManage>.Register(e => e.Description);

        /// <summary>
        /// Written only when the record closes: ManualCancleAlert stores a localized manual-cancel
        /// label and CloseAlertManageAuto a localized automatic-cancel label.
        /// </summary>
        public string Description
        {
            get { return GetProperty(DescriptionProperty); }
            set { SetProperty(DescriptionProperty, value); }
        }

        /// <summary>
        /// 最新预警时间
        /// </summary>
        [Label("最新预警时间")]
        public static readonly Property<DateTime> LastAlertTimeProperty = P<AlertManage>.Register(e => e.LastAlertTime);

        /// <summary>
        /// Set to the creation time, then moved forward by SyncAlertManage only when a strictly
        /// higher severity arrives; equal or lower severities leave it unchanged.
        /// </summary>
        public DateTime LastAlertTime
        {
            get { return GetProperty(LastAlertTimeProperty); }
            set { SetProperty(LastAlertTimeProperty, value); }
        }

        /// <summary>
        /// 初次预警时间
        /// </summary>
        [Label("初次预警时间")]
        public static readonly Property<DateTime> FirstAlertTimeProperty = P<AlertManage>.Register(e => e.FirstAlertTime);

        /// <summary>
        /// Set once when SyncAlertManage creates the record; the controller does not change it
        /// afterwards.
        /// </summary>
        public DateTime FirstAlertTime
        {
            get { return GetProperty(FirstAlertTimeProperty); }
            set { SetProperty(FirstAlertTimeProperty, value); }
        }
        /// <summary>
        /// 解除预警时间
        /// </summary>
        [Label("预警解除时间")]
        public static readonly Property<DateTime?> CancelAlertTimeProperty = P<AlertManage>.Register(e => e.CancelAlertTime);

        /// <summary>
        /// Nullable because an open (Alerting) record has no cancel time; both close paths set it
        /// to DateTime.Now, and ExistRecentAlertManage checks it against a database-time cutoff.
        /// </summary>
        public DateTime? CancelAlertTime
        {
            get { return GetProperty(CancelAlertTimeProperty); }
            set { SetProperty(CancelAlertTimeProperty, value); }
        }
        /// <summary>
        /// 解除原因
        /// </summary>
        [MaxLength(2000)]
        [Label("预警解除原因")]
        public static readonly Property<string> CancelReasonProperty = P<AlertManage>.Register(e => e.CancelReason);

        /// <summary>
        /// On manual cancel this holds the caller's reason as given; on automatic close it holds a
        /// fixed localized text.
        /// </summary>
        public string CancelReason
        {
            get { return GetProperty(CancelReasonProperty); }
            set { SetProperty(CancelReasonProperty, value); }
        }
        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<AlertManage>.Register(e => e.Remark);

        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }

        /// <summary>
        /// 预警配置ID
        /// </summary>
        [Label("预警配置编码")]
        public static readonly IRefIdProperty AlerterIdProperty = P<AlertManage>.RegisterRefId<double>(e => e.AlerterId, ReferenceType.Normal);

        /// <summary>
        /// Non-nullable Id of the Alerter that raised this episode; GetActiveAlertManage and
        /// ExistRecentAlertManage look records up by it.
        /// </summary>
        public double AlerterId
        {
            get { return GetRefId(AlerterIdProperty); }
            set { SetRefId(AlerterIdProperty, value); }
        }

        /// <summary>
        /// 预警配置
        /// </summary>
        public static readonly RefEntityProperty<Alerter> AlerterProperty = P<AlertManage>.RegisterRef(e => e.Alerter, AlerterIdProperty);

        public Alerter Alerter
        {
            get { return GetRefEntity(AlerterProperty); }
            set { SetRefEntity(AlerterProperty, value); }
        }

        /// <summary>
        /// 预警状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<AlertManageState> AlertStateProperty = P<AlertManage>.Register(e => e.AlertState);

        /// <summary>
        /// Alerting while the episode is open and Closed after either close path.
        /// GetActiveAlertManage returns only Alerting records, so SyncAlertManage never updates a
        /// Closed record and the next alert opens a new one.
        /// </summary>
        public AlertManageState AlertState
        {
            get { return GetProperty(AlertStateProperty); }
            set { SetProperty(AlertStateProperty, value); }
        }

        /// <summary>
        /// Registered as a double reference Id but exposed as double?, using the nullable-id
        /// accessors, so a record that is still open can carry no operator.
        /// </summary>
        [Label("预警解除人")]
        public static readonly IRefIdProperty CancelOperatorIdProperty = P<AlertManage>.RegisterRefId<double>(e => e.CancelOperatorId, ReferenceType.Normal);
        public double? CancelOperatorId
        {
            get { return (double?)GetRefNullableId(CancelOperatorIdProperty); }
            set { SetRefNullableId(CancelOperatorIdProperty, value); }
        }
        /// <summary>
        /// Resolves the Employee for CancelOperatorId; both close paths fill the Id from
        /// AppRuntime.IdentityId.
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Resources.Employees.Employee> CancelOperatorProperty = P<AlertManage>.RegisterRef(e => e.CancelOperator, CancelOperatorIdProperty);

        public CYVIVO.Resources.Employees.Employee CancelOperator
        {
            get { return GetRefEntity(CancelOperatorProperty); }
            set { SetRefEntity(CancelOperatorProperty, value); }
        }


        /// <summary>
        /// 预警操作记录
        /// </summary>
        [Label("预警履历")]
        public static readonly ListProperty<EntityList<AlertRecord>> DetailsProperty = P<AlertManage>.RegisterList(e => e.Details);

        /// <summary>
        /// Child AlertRecord history, read through GetLazyList. It has no setter, so callers add
        /// entries to the returned list and then save the AlertManage.
        /// </summary>
        public EntityList<AlertRecord> Details
        {
            get { return GetLazyList(DetailsProperty); }
        }
        /// <summary>
        /// 预警的最高等级
        /// </summary>
        [Label("预警最高等级")]
        public static readonly Property<AlertLevel> AlertLevelProperty = P<AlertManage>.Register(e => e.AlertLevel);

        /// <summary>
        /// Highest level seen in the episode: set on creation, and SyncAlertManage replaces it only
        /// with a strictly higher level, never a lower one.
        /// </summary>
        public AlertLevel AlertLevel
        {
            get { return GetProperty(AlertLevelProperty); }
            set { SetProperty(AlertLevelProperty, value); }
        }
        /// <summary>
        /// Copied from alerter.AlertPlugId when SyncAlertManage creates the record.
        /// </summary>
        [Label("预警模块")]
        public static readonly IRefIdProperty AlerterPlugIdProperty = P<AlertManage>.RegisterRefId<double>(e => e.AlerterPlugId, ReferenceType.Normal);
        public double AlerterPlugId
        {
            get { return GetRefId(AlerterPlugIdProperty); }
            set { SetRefId(AlerterPlugIdProperty, value); }
        }
        public static readonly RefEntityProperty<AlertPlug> AlerterPlugProperty = P<AlertManage>.RegisterRef(e => e.AlerterPlug, AlerterPlugIdProperty);

        public AlertPlug AlerterPlug
        {
            get { return GetRefEntity(AlerterPlugProperty); }
            set { SetRefEntity(AlerterPlugProperty, value); }
        }
        /// <summary>
        /// 预警推送记录
        /// </summary>
        public static readonly ListProperty<EntityList<AlertPushRecord>> AlertPushRecordListProperty = P<AlertManage>.RegisterList(e => e.AlertPushRecordList);

        /// <summary>
        /// Push records for this episode, appended by SaveAlertPushRecords; CloseAlertManageAuto
        /// reads them back with a query on AlertManageId rather than through this list.
        /// </summary>
        public EntityList<AlertPushRecord> AlertPushRecordList
        {
            get { return GetLazyList(AlertPushRecordListProperty); }
        }
        /// <summary>
        /// 预警配置名称
        /// </summary>
        [Label("预警配置名称")]
        public static readonly Property<string> AlerterNameProperty = P<AlertManage>.RegisterView<string>(e => e.AlerterName, p => p.Alerter.Name);
        /// <summary>
        /// Read-only view property bound to Alerter.Name through RegisterView; it has no setter.
        /// </summary>
        public string AlerterName
        {
            get { return this.GetProperty(AlerterNameProperty); }
        }
    }
}
