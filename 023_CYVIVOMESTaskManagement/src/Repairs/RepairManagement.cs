/*
 * Defines a stored root entity holding repair quantities for one work order at one process: how
 * many units are under repair and how many repairs have been reported. Both links use the same
 * id-plus-reference pair as the other entities, with non-nullable double keys.
 * RepairManagementConfig maps all registered properties to the TM_REPART_MANAGE table. Unlike
 * BarcodeReplaceRecord and RepariRecord, it carries no CriteriaQuery attribute.
 */
using CYVIVO.Domain;
using CYVIVO.MES.WorkOrders;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Tech.Processs;
using System;

namespace CYVIVO.MES.TaskManagement.Repairs
{
    /// <summary>
    /// 维修管理
    /// </summary>
    [Serializable]
    [Label("维修管理")]
    [RootEntity]
    public class RepairManagement : DataEntity
    {
        /// <summary>
        /// 工单
        /// </summary>
        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<RepairManagement>.RegisterRefId(e => e.WorkOrderId);
        /// <summary>
        /// WorkOrderId is a non-nullable double, like ProcessId below, so the property type offers
        /// no null for "no work order".
        /// </summary>
        public double WorkOrderId
        {
            get { return GetRefId(WorkOrderIdProperty); }
            set { SetRefId(WorkOrderIdProperty, value); }
        }
        /// <summary>
        /// WorkOrder is registered on WorkOrderIdProperty, so the reference and WorkOrderId share
        /// one stored key.
        /// </summary>
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<RepairManagement>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);
        public WorkOrder WorkOrder
        {
            get { return GetRefEntity(WorkOrderProperty); }
            set { this.SetRefEntity(WorkOrderProperty, value); }
        }

        /// <summary>
        /// 工序
        /// </summary>
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<RepairManagement>.RegisterRefId(e => e.ProcessId);
        public double ProcessId
        {
            get { return GetRefId(ProcessIdProperty); }
            set { SetRefId(ProcessIdProperty, value); }
        }
        /// <summary>
        /// Process is tied to ProcessIdProperty the same way, so setting Process or ProcessId acts
        /// on the same key.
        /// </summary>
        public static readonly RefEntityProperty<Process> ProcessProperty = P<RepairManagement>.RegisterRef(e => e.Process, ProcessIdProperty);
        public Process Process
        {
            get { return GetRefEntity(ProcessProperty); }
            set { this.SetRefEntity(ProcessProperty, value); }
        }

        /// <summary>
        /// 维修数量
        /// </summary>
        [Label("维修数量")]
        public static readonly Property<decimal> RepairQtyProperty = P<RepairManagement>.Register(e => e.RepairQty);
        /// <summary>
        /// RepairQty is a decimal with no range check in this class, so zero or negative values are
        /// not rejected here.
        /// </summary>
        public decimal RepairQty
        {
            get { return GetProperty(RepairQtyProperty); }
            set { this.SetProperty(RepairQtyProperty, value); }
        }
        /// <summary>
        /// 维修报工数量
        /// </summary>
        [Label("维修报工数量")]
        public static readonly Property<decimal> RepairReportQtyProperty = P<RepairManagement>.Register(e => e.RepairReportQty);
        /// <summary>
        /// The class does not relate RepairReportQty to RepairQty. Any limit between the two, such
        /// as the reported count not passing the repair count, is left to callers.
        /// </summary>
        public decimal RepairReportQty
        {
            get { return GetProperty(RepairReportQtyProperty); }
            set { this.SetProperty(RepairReportQtyProperty, value); }
        }
    }
    internal class RepairManagementConfig : EntityConfig<RepairManagement>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps all four registered values (two keys and two quantities) to
            // TM_REPART_MANAGE.
            Meta.MapTable("TM_REPART_MANAGE")
                   .MapAllProperties();

            // This is called after mapping, in the same order as the other config classes.
            Meta.EnablePhantoms();
        }
    }
}
