/*
 * Records one operation on a work order as a root entity in table WO_LOG: which order, the
 * operation type, a reason, who did it and when. The order and the operator are stored as ids with
 * navigation properties registered against them. The config indexes the work order id column so
 * that an order's log entries can be looked up by it.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;

namespace CYVIVO.MES.WorkOrders
{
    /// <summary>
    /// 工单操作日志（下达、暂停、恢复、关闭、完工等操作的记录）
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("工单操作日志")]
    public class WorkOrderLog : DataEntity
    {
        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<WorkOrderLog>.RegisterRefId(e => e.WorkOrderId, ReferenceType.Normal);
        /// <summary>
        /// A normal rather than parent reference, so log rows are their own root and not children
        /// of the work order. The double is non-nullable, so each entry names an order.
        /// </summary>
        public double WorkOrderId
        {
            get { return (double)GetRefId(WorkOrderIdProperty); }
            set { SetRefId(WorkOrderIdProperty, value); }
        }
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<WorkOrderLog>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);
        public WorkOrder WorkOrder
        {
            get { return GetRefEntity(WorkOrderProperty); }
            set { SetRefEntity(WorkOrderProperty, value); }
        }

        [Label("操作类型")]
        public static readonly Property<WorkOrderLogType> TypeProperty = P<WorkOrderLog>.Register(e => e.Type);
        public WorkOrderLogType Type
        {
            get { return GetProperty(TypeProperty); }
            set { SetProperty(TypeProperty, value); }
        }

        [Label("原因")]
        public static readonly Property<string> ReasonProperty = P<WorkOrderLog>.Register(e => e.Reason);
        /// <summary>
        /// Free text; nothing here requires it to be filled.
        /// </summary>
        public string Reason
        {
            get { return GetProperty(ReasonProperty); }
            set { SetProperty(ReasonProperty, value); }
        }

        [Label("操作人")]
        public static readonly IRefIdProperty OperatorIdProperty = P<WorkOrderLog>.RegisterRefId(e => e.OperatorId, ReferenceType.Normal);
        /// <summary>
        /// Non-nullable, so each entry must name an operator Employee.
        /// </summary>
        public double OperatorId
        {
            get { return (double)GetRefId(OperatorIdProperty); }
            set { SetRefId(OperatorIdProperty, value); }
        }
        public static readonly RefEntityProperty<Employee> OperatorProperty = P<WorkOrderLog>.RegisterRef(e => e.Operator, OperatorIdProperty);
        public Employee Operator
        {
            get { return GetRefEntity(OperatorProperty); }
            set { SetRefEntity(OperatorProperty, value); }
        }

        [Label("操作时间")]
        public static readonly Property<DateTime> OperatDateProperty = P<WorkOrderLog>.Register(e => e.OperatDate);
        /// <summary>
        /// Holds the operation time as supplied by the caller; nothing here fills it automatically.
        /// </summary>
        public DateTime OperatDate
        {
            get { return GetProperty(OperatDateProperty); }
            set { SetProperty(OperatDateProperty, value); }
        }
    }

    /// <summary>
    /// 工单操作日志表映射
    /// </summary>
    internal class WorkOrderLogConfig : EntityConfig<WorkOrderLog>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("WO_LOG").MapAllProperties();
            // Index on WorkOrderId for finding an order's log entries; MapAllProperties above
            // already maps the column itself.
            Meta.Property(WorkOrderLog.WorkOrderIdProperty).ColumnMeta.HasIndex();
        }
    }
}
