/*
 * Defines the persisted settings of a scheduled job: its key, job class name, parameter text, cron
 * expression, lock timeout in minutes, state and last run time, tied to an inventory organization
 * and an employee. JobContextConfig maps it to the JOB_CONFIG table and adjusts a few columns.
 * JobConfigDisableDeleteRule runs on delete and breaks when State is not Disable, so a job has to
 * be disabled before it can be removed.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Linq.Expressions;

using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;

namespace CYVIVO.Common.Schdules
{
    #region entityJobConfig

    /// <summary>
    /// 调度任务设置
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("调度任务设置")]
    [DisplayMember("Name")]
    [CriteriaQuery]
    public partial class JobConfig : DataEntity
    {
        /// <summary>
        /// Key
        /// </summary>
        [Label("Key")]
        [MaxLength(50)]
        public static readonly Property<string> KeyProperty = P<JobConfig>.Register(e => e.Key);
        public string Key
        {
            get { return GetProperty(KeyProperty); }
            set { this.SetProperty(KeyProperty, value); }
        }

        /// <summary>
        /// 调度名称
        /// </summary>
        [Label("调度名称")]
        public static readonly Property<string> NameProperty = P<JobConfig>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { this.SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 任务Job
        /// </summary>
        [Label("任务Job")]
        [MaxLength(200)]
        public static readonly Property<string> JobClassProperty = P<JobConfig>.Register(e => e.JobClass);
        public string JobClass
        {
            get { return GetProperty(JobClassProperty); }
            set { this.SetProperty(JobClassProperty, value); }
        }

        /// <summary>
        /// 方法参数
        /// </summary>
        [Label("方法参数")]
        [MaxLength(5000)]
        public static readonly Property<string> ParameterProperty = P<JobConfig>.Register(e => e.Parameter);
        public string Parameter
        {
            get { return GetProperty(ParameterProperty); }
            set { this.SetProperty(ParameterProperty, value); }
        }

        /// <summary>
        /// 库存组织
        /// </summary>
        [Label("库存组织")]
        [Required]
        public static readonly Property<int?> InvOrgProperty = P<JobConfig>.Register(e => e.InvOrg);
        /// <summary>
        /// Marked Required although typed int?, so an unset value is representable but fails
        /// validation.
        /// </summary>
        public int? InvOrg
        {
            get { return GetProperty(InvOrgProperty); }
            set { this.SetProperty(InvOrgProperty, value); }
        }

        [Label("员工")]
        [Required]
        public static readonly IRefIdProperty EmployeeIdProperty = P<JobConfig>.RegisterRefId(e => e.EmployeeId);
        /// <summary>
        /// The employee link is stored as a nullable double id; EmployeeProperty below is
        /// registered on this id, so both describe one reference.
        /// </summary>
        public double? EmployeeId
        {
            get { return (double?)GetRefNullableId(EmployeeIdProperty); }
            set { SetRefNullableId(EmployeeIdProperty, value); }
        }
        /// <summary>
        /// Declared new, hiding an inherited member of the same name in the base type.
        /// </summary>
        public static readonly new RefEntityProperty<Common.Employees.Employee> EmployeeProperty = P<JobConfig>.RegisterRef(e => e.Employee, EmployeeIdProperty);
        public Common.Employees.Employee Employee
        {
            get { return GetRefEntity(EmployeeProperty); }
            set { SetRefEntity(EmployeeProperty, value); }
        }

        /// <summary>
        /// cron表达式
        /// </summary>
        [Label("cron表达式")]
        [Required]
        [MaxLength(50)]
        public static readonly Property<string> CronExpressionProperty = P<JobConfig>.Register(e => e.CronExpression);
        /// <summary>
        /// Required and limited to 50 characters; the cron syntax itself is not checked here.
        /// </summary>
        public string CronExpression
        {
            get { return GetProperty(CronExpressionProperty); }
            set { this.SetProperty(CronExpressionProperty, value); }
        }

        /// <summary>
        /// 同步锁超时分钟
        /// </summary>
        [Label("同步锁超时分钟")]
        public static readonly Property<int> SyncLockTimeOutProperty = P<JobConfig>.Register(e => e.SyncLockTimeOut);
        /// <summary>
        /// Minutes; JobLockerController.Lock also counts its timeout in minutes and returns true
        /// without taking a lock when given less than 1.
        /// </summary>
        public int SyncLockTimeOut
        {
            get { return GetProperty(SyncLockTimeOutProperty); }
            set { this.SetProperty(SyncLockTimeOutProperty, value); }
        }

        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<State> StateProperty = P<JobConfig>.Register(e => e.State);
        /// <summary>
        /// Only State.Disable lets the delete rule below pass.
        /// </summary>
        public State State
        {
            get { return GetProperty(StateProperty); }
            set { this.SetProperty(StateProperty, value); }
        }

        /// <summary>
        /// 最后运行时间
        /// </summary>
        [Label("最后运行时间")]
        public static readonly Property<DateTime?> LastRunTimeProperty = P<JobConfig>.Register(e => e.LastRunTime);
        /// <summary>
        /// Its column is mapped with NoUpdate in JobContextConfig.
        /// </summary>
        public DateTime? LastRunTime
        {
            get { return GetProperty(LastRunTimeProperty); }
            set { this.SetProperty(LastRunTimeProperty, value); }
        }
    }
    /// <summary> 
    /// JobConfig配置
    /// </summary>
    internal partial class JobContextConfig : EntityConfig<JobConfig>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every property first; the lines after it refine single
            // columns.
            Meta.MapTable("JOB_CONFIG").MapAllProperties();
            Meta.Property(JobConfig.LastRunTimeProperty).MapColumn().NoUpdate();
            // Length 200 here matches the MaxLength attribute on JobClass.
            Meta.Property(JobConfig.JobClassProperty).MapColumn().HasLength(200);
            // The column length is MAX, while the MaxLength attribute above limits the value to
            // 5000 characters.
            Meta.Property(JobConfig.ParameterProperty).MapColumn().HasLength("MAX");
            Meta.DisablePhantoms();
            Meta.DisableDataSync();
            Meta.DisableInvOrg();
        }
    }
    [DisplayName("非禁用的调度不可删除规则")]
    [Description("非禁用的调度不可删除验证规则")]
    public partial class JobConfigDisableDeleteRule : EntityRule<JobConfig>
    {
        public JobConfigDisableDeleteRule()
        {
            // Limits the rule to deletes; saving a job in any state is not checked by it.
            this.Scope = EntityStatusScopes.Delete;
        }

        /// <summary>
        /// Anything other than a JobConfig is ignored; deleting a job whose State is anything but
        /// Disable sets BrokenDescription with the job's Name, which breaks the rule.
        /// </summary>
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var config = entity as JobConfig;
            if (config != null)
            {
                if (config.State != State.Disable)
                {
                    e.BrokenDescription = "调度[{0}]不是禁用状态，不可进行删除".L10nFormat(config?.Name);
                }
            }
        }
    }
    #endregion
}
