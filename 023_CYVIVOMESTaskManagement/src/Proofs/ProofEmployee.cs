/*
 * Defines one member row of a proof task: a child entity that ties one employee to one parent
 * ProofTask and records that member's MapTime, ContributeRate and IsGraber flag. Each value lives
 * in a static managed property registered through P<ProofEmployee>, and the instance properties
 * only forward to GetProperty/SetProperty or to the ref-id and ref-entity accessors. EmployeeCode
 * and EmployeeName are read-only views pulled through the Employee reference rather than stored
 * values. The config class maps the entity to MES_PROOF_TASK_EMP and adds a rule that rejects a
 * second row for the same task and employee.
 */
using CYVIVO;
using CYVIVO.Common.Employees;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
namespace CYVIVO.MES.TaskManagement.Proofs
{
    /// <summary>
    /// 打样任务成员
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("打样任务成员")]
    public class ProofEmployee : DataEntity
    {
        /// <summary>
        /// 维护打样任务
        /// </summary>
        [Label("打样任务")]
        public static readonly IRefIdProperty ProofTaskIdProperty = P<ProofEmployee>.RegisterRefId(e => e.ProofTaskId, ReferenceType.Parent);

        /// <summary>
        /// 打样任务
        /// </summary>
        public double ProofTaskId
        {
            // Reads the id through the ref-id property registered with ReferenceType.Parent, which
            // is the link to the owning ProofTask. The getter casts the stored value to double.
            get { return (double)GetRefId(ProofTaskIdProperty); }
            set { this.SetRefId(ProofTaskIdProperty, value); }
        }

        /// <summary>
        /// 打样任务
        /// </summary>
        public static readonly RefEntityProperty<ProofTask> ProofTaskProperty = P<ProofEmployee>.RegisterRef(e => e.ProofTask, ProofTaskIdProperty);

        /// <summary>
        /// Object side of the same parent link: ProofTaskProperty is registered against
        /// ProofTaskIdProperty, so this object and ProofTaskId describe one reference, not two
        /// independent fields.
        /// </summary>
        public ProofTask ProofTask
        {
            get { return GetRefEntity(ProofTaskProperty); }
            set { this.SetRefEntity(ProofTaskProperty, value); }
        }

        /// <summary>
        /// 员工
        /// </summary>
        [Label("员工")]
        public static readonly IRefIdProperty EmployeeIdProperty = P<ProofEmployee>.RegisterRefId(e => e.EmployeeId, ReferenceType.Default);

        /// <summary>
        /// 员工
        /// </summary>
        public double EmployeeId
        {
            // Id of the referenced employee. Unlike the task link, it is registered as
            // ReferenceType.Default, so the employee is a plain reference and not the parent of
            // this row.
            get { return (double)GetRefId(EmployeeIdProperty); }
            set { this.SetRefId(EmployeeIdProperty, value); }
        }

        /// <summary>
        /// 员工
        /// </summary>
        public static readonly RefEntityProperty<Employee> EmployeeProperty = P<ProofEmployee>.RegisterRef(e => e.Employee, EmployeeIdProperty);

        /// <summary>
        /// Employee entity behind EmployeeId; the EmployeeCode and EmployeeName views below read
        /// their values through it.
        /// </summary>
        public Employee Employee
        {
            get { return GetRefEntity(EmployeeProperty); }
            set { this.SetRefEntity(EmployeeProperty, value); }
        }

        /// <summary>
        /// 调机时间
        /// </summary>
        [Label("调机时间")]
        public static readonly Property<decimal> MapTimeProperty = P<ProofEmployee>.Register(e => e.MapTime);

        /// <summary>
        /// 调机时间
        /// </summary>
        public decimal MapTime
        {
            // MapTime and ContributeRate are plain stored decimals; this class neither computes
            // them nor bounds their range.
            get { return GetProperty(MapTimeProperty); }
            set { this.SetProperty(MapTimeProperty, value); }
        }
        
        /// <summary>
        /// 贡献度
        /// </summary>
        [Label("贡献度")]
        public static readonly Property<decimal> ContributeRateProperty = P<ProofEmployee>.Register(e => e.ContributeRate);

        /// <summary>
        /// 贡献度
        /// </summary>
        public decimal ContributeRate
        {
            get { return GetProperty(ContributeRateProperty); }
            set { this.SetProperty(ContributeRateProperty, value); }
        }
        /// <summary>
        /// 是否为抢单
        /// </summary>
        [Label("是否为抢单人")]
        public static readonly Property<bool> IsGraberProperty = P<ProofEmployee>.Register(e => e.IsGraber);

        /// <summary>
        /// 是否为抢单
        /// </summary>
        public bool IsGraber
        {
            // Marks whether this member is the one who grabbed the order. No rule in this file
            // limits the flag to one member per task.
            get { return GetProperty(IsGraberProperty); }
            set { SetProperty(IsGraberProperty, value); }
        }

        /// <summary>
        /// 员工编码
        /// </summary>
        [Label("员工编号")]
        public static readonly Property<string> EmployeeCodeProperty = P<ProofEmployee>.RegisterView(e => e.EmployeeCode, p => p.Employee.Code);

        /// <summary>
        /// 员工编码
        /// </summary>
        public string EmployeeCode
        {
            // View property: its value is the Code of the referenced Employee, as the RegisterView
            // lambda states. It has no setter, so it changes only when EmployeeId points at
            // another employee.
            get { return GetProperty(EmployeeCodeProperty); }
        }

        /// <summary>
        /// 员工名称
        /// </summary>
        [Label("员工")]
        public static readonly Property<string> EmployeeNameProperty = P<ProofEmployee>.RegisterView(e => e.EmployeeName, p => p.Employee.Name);

        /// <summary>
        /// 员工名称
        /// </summary>
        public string EmployeeName
        {
            // Read-only view of the referenced Employee's Name; it follows EmployeeId in the same
            // way EmployeeCode does.
            get { return GetProperty(EmployeeNameProperty); }
        }
    }
    
    #region EntityConfig

    /// <summary>
    /// Entity configuration for ProofEmployee, supplied through the
    /// EntityConfig&lt;ProofEmployee&gt; base; it declares the validation rules and the table
    /// mapping.
    /// </summary>
    internal class ProofEmployeeEntityConfig : EntityConfig<ProofEmployee>
    {
        
        protected override void AddValidations(IValidationDeclarer rules)
        {
            // Keeps any rules the base configuration declares before this one is added.
            base.AddValidations(rules);

            // Requires the pair (ProofTaskId, EmployeeId) to be unique. For example, adding
            // employee 7 to task 3 a second time fails with the localized duplicate-member
            // message. The scope covers Add and Edit, so changing an existing row's employee to
            // one already on the task is caught as well.
            rules.AddRule(new NotDuplicateRule
            {
                Properties = { ProofEmployee.ProofTaskIdProperty, ProofEmployee.EmployeeIdProperty },
                MessageBuilder = o => "已经存在相同的打样成员".L10N()
            }, new RuleMeta { Scope = EntityStatusScopes.Add | EntityStatusScopes.Edit });
        }

        protected override void ConfigMeta()
        {
            // Persists the registered properties to the MES_PROOF_TASK_EMP table.
            Meta.MapTable("MES_PROOF_TASK_EMP")
                .MapAllProperties();

            #region 定义Phantom属性
            // Switches on phantom support after the mapping, as the equipment and item configs
            // also do.
            Meta.EnablePhantoms();
            #endregion
        }
    }
    #endregion
}
