/*
 * Defines an operation history row that belongs to one proof task and records who acted, when and
 * what kind of action it was. ProofTaskId is registered as a parent reference, so each row is a
 * child of its ProofTask, and the operator is a normal reference to an Employee.
 * ProofTaskHisConfig stores the rows in MES_PROOF_TASK_HIS with phantoms enabled, matching the
 * proof task's own table.
 */
using CYVIVO.Common.Employees;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
namespace CYVIVO.MES.TaskManagement.Proofs
{
    /// <summary>
    /// 打样任务操作记录
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("打样任务操作记录")]
    public class ProofTaskHis : DataEntity
    {
        /// <summary>
        /// 打样任务
        /// </summary>
        [Label("打样任务")]
        public static readonly IRefIdProperty ProofTaskIdProperty = P<ProofTaskHis>.RegisterRefId(e => e.ProofTaskId, ReferenceType.Parent);
        /// <summary>
        /// The getter casts the stored parent id to double; the setter writes the same reference
        /// that ProofTask reads.
        /// </summary>
        public double ProofTaskId
        {
            get { return (double)GetRefId(ProofTaskIdProperty); }
            set { this.SetRefId(ProofTaskIdProperty, value); }
        }
        /// <summary>
        /// ProofTask resolves through ProofTaskIdProperty, so the id and the entity are two views
        /// of one stored reference.
        /// </summary>
        public static readonly RefEntityProperty<ProofTask> ProofTaskProperty = P<ProofTaskHis>.RegisterRef(e => e.ProofTask, ProofTaskIdProperty);
        public ProofTask ProofTask
        {
            get { return GetRefEntity(ProofTaskProperty); }
            set { this.SetRefEntity(ProofTaskProperty, value); }
        }

        /// <summary>
        /// 操作人
        /// </summary>
        [Label("操作人")]
        public static readonly IRefIdProperty OperationerIdProperty = P<ProofTaskHis>.RegisterRefId(e => e.OperationerId, ReferenceType.Normal);
        /// <summary>
        /// Normal, not Parent, so the employee does not own history rows.
        /// </summary>
        public double OperationerId
        {
            get { return (double)GetRefId(OperationerIdProperty); }
            set { this.SetRefId(OperationerIdProperty, value); }
        }
        /// <summary>
        /// Employee here comes from CYVIVO.Common.Employees, not the CYVIVO.Resources.Employees
        /// type used by StartJobRecord and the repair view model, so the two are not
        /// interchangeable.
        /// </summary>
        public static readonly RefEntityProperty<Employee> OperationerProperty = P<ProofTaskHis>.RegisterRef(e => e.Operationer, OperationerIdProperty);
        public Employee Operationer
        {
            get { return GetRefEntity(OperationerProperty); }
            set { this.SetRefEntity(OperationerProperty, value); }
        }

        /// <summary>
        /// 操作时间
        /// </summary>
        [Label("操作时间")]
        public static readonly Property<DateTime> OperationTimeProperty = P<ProofTaskHis>.Register(e => e.OperationTime);
        /// <summary>
        /// OperationTime is a non-nullable DateTime, so a row cannot record a missing time as null.
        /// </summary>
        public DateTime OperationTime
        {
            get { return GetProperty(OperationTimeProperty); }
            set { SetProperty(OperationTimeProperty, value); }
        }

        /// <summary>
        /// 操作类型
        /// </summary>
        [Label("操作类型")]
        public static readonly Property<OperationType> OperationTypeProperty = P<ProofTaskHis>.Register(e => e.OperationType);
        /// <summary>
        /// The kind of operation is held as an OperationType value, not as text.
        /// </summary>
        public OperationType OperationType
        {
            get { return GetProperty(OperationTypeProperty); }
            set { SetProperty(OperationTypeProperty, value); }
        }
    }

    internal class ProofTaskHisConfig : EntityConfig<ProofTaskHis>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("MES_PROOF_TASK_HIS").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
