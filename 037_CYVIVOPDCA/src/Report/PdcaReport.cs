/*
 * Defines a child record of an Improvement that logs one operation: its submit time, a bill state,
 * an optional result type and the employee who acted. Each value is a registered managed property
 * read and written through the entity's property store. The config maps every property to the
 * PDCA_OPERATE_LOG table.
 */
using System;
using System.Linq.Expressions;

using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;

using CYVIVO.Common;

using CYVIVO.Resources;
using CYVIVO.Resources.Employees;

using CYVIVO.DataAuth;

using CYVIVO.Warehouses;

using CYVIVO.Defects;

using CYVIVO.CSM;

using CYVIVO.Items;

using CYVIVO.WorkFlow;
using CYVIVO.WorkFlow.Base;

using CYVIVO.QMS;
using CYVIVO.PDCA.Common;

namespace CYVIVO.PDCA.Report
{
    /// <summary>
    /// Displayed by Result, which is nullable, so a log may carry no result type to show.
    /// </summary>
    [Label("PDCA操作记录")]
    [DisplayMember("Result")]
    [Serializable]
    [ChildEntity]
    public class OperationLog : DataEntity
    {
        [Label("提交时间")]
        public static readonly Property<DateTime> SubmitDateProperty = P<OperationLog>.Register(e => e.SubmitDate);
        public DateTime SubmitDate
        {
            get { return this.GetProperty(SubmitDateProperty); }
            set { this.SetProperty(SubmitDateProperty, value); }
        }
        [Label("单据状态")]
        public static readonly Property<BillState> StateProperty = P<OperationLog>.Register(e => e.State);
        public BillState State
        {
            get { return this.GetProperty(StateProperty); }
            set { this.SetProperty(StateProperty, value); }
        }
        [Label("结果类型")]
        public static readonly Property<ResultType?> ResultProperty = P<OperationLog>.Register(e => e.Result);
        public ResultType? Result
        {
            get { return this.GetProperty(ResultProperty); }
            set { this.SetProperty(ResultProperty, value); }
        }
        [Label("操作人员")]
        public static readonly IRefIdProperty OperatorIdProperty = P<OperationLog>.RegisterRefId(e => e.OperatorId, ReferenceType.Normal);
        public double OperatorId
        {
            get { return (double)this.GetRefId(OperatorIdProperty); }
            set { this.SetRefId(OperatorIdProperty, value); }
        }
        /// <summary>
        /// Entity side of the operator link, registered against OperatorIdProperty, so Operator and
        /// OperatorId describe the same reference.
        /// </summary>
        public static readonly RefEntityProperty<Employee> OperatorProperty = P<OperationLog>.RegisterRef(e => e.Operator, OperatorIdProperty);
        public Employee Operator
        {
            get { return this.GetRefEntity(OperatorProperty); }
            set { this.SetRefEntity(OperatorProperty, value); }
        }

        [Label("操作记录列表")]
        public static readonly IRefIdProperty ImprovementIdProperty = P<OperationLog>.RegisterRefId(e => e.ImprovementId, ReferenceType.Parent);
        public double ImprovementId
        {
            get { return (double)this.GetRefId(ImprovementIdProperty); }
            set { this.SetRefId(ImprovementIdProperty, value); }
        }
        public static readonly RefEntityProperty<Improvement> ImprovementProperty = P<OperationLog>.RegisterRef(e => e.Improvement, ImprovementIdProperty);
        public Improvement Improvement
        {
            get { return this.GetRefEntity(ImprovementProperty); }
            set { this.SetRefEntity(ImprovementProperty, value); }
        }
    }

    internal class OperationLogConfig : EntityConfig<OperationLog>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every registered property, including both reference ids, to
            // columns of PDCA_OPERATE_LOG.
            this.Meta.MapTable("PDCA_OPERATE_LOG").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
