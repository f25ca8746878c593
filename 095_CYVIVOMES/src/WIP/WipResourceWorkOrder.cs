/*
 * Persists, for each resource, the work order it is currently producing, together with the
 * employee and time of the last switch. Each property is registered through
 * P<WipResourceWorkOrder> and read or written via the base property or ref-id accessors.
 * WipResourceWorkOrderConfig maps every property to the WIP_RESOURCE_WORK_ORDER table.
 * WipController reads the row by ResourceId and rewrites it when the work order is switched.
 */
using System;
using CYVIVO.Core.WorkOrders;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.WIP
{
    /// <summary>
    /// 资源当前工单：采集时资源（产线）正在生产的工单
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("资源当前工单")]
    public class WipResourceWorkOrder : DataEntity
    {
        [Label("资源")]
        public static readonly Property<double> ResourceIdProperty = P<WipResourceWorkOrder>.Register(e => e.ResourceId);
        /// <summary>
        /// 资源
        /// </summary>
        public double ResourceId
        {
            get { return GetProperty(ResourceIdProperty); }
            set { SetProperty(ResourceIdProperty, value); }
        }

        /// <summary>
        /// A non-nullable ref id; the WorkOrder property below is registered on this same id
        /// property.
        /// </summary>
        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<WipResourceWorkOrder>.RegisterRefId<double>(e => e.WorkOrderId, ReferenceType.Normal);
        /// <summary>
        /// 工单Id
        /// </summary>
        public double WorkOrderId
        {
            get { return (double)GetRefId(WorkOrderIdProperty); }
            set { SetRefId(WorkOrderIdProperty, value); }
        }
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<WipResourceWorkOrder>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);
        /// <summary>
        /// 工单
        /// </summary>
        public WorkOrder WorkOrder
        {
            get { return GetRefEntity(WorkOrderProperty); }
            set { SetRefEntity(WorkOrderProperty, value); }
        }

        /// <summary>
        /// EmployeeId and ChangeTime are set together on each switch, from the workcell's employee
        /// and DateTime.Now.
        /// </summary>
        [Label("切换员工")]
        public static readonly Property<double> EmployeeIdProperty = P<WipResourceWorkOrder>.Register(e => e.EmployeeId);
        /// <summary>
        /// 切换员工
        /// </summary>
        public double EmployeeId
        {
            get { return GetProperty(EmployeeIdProperty); }
            set { SetProperty(EmployeeIdProperty, value); }
        }

        [Label("切换时间")]
        public static readonly Property<DateTime> ChangeTimeProperty = P<WipResourceWorkOrder>.Register(e => e.ChangeTime);
        /// <summary>
        /// 切换时间
        /// </summary>
        public DateTime ChangeTime
        {
            get { return GetProperty(ChangeTimeProperty); }
            set { SetProperty(ChangeTimeProperty, value); }
        }
    }

    internal class WipResourceWorkOrderConfig : EntityConfig<WipResourceWorkOrder>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every registered property above, so a new property is mapped
            // to this table too.
            Meta.MapTable("WIP_RESOURCE_WORK_ORDER").MapAllProperties();
        }
    }
}
