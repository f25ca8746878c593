/*
 * Stores one report made against a dispatch task. It links the task, work order, optional process
 * and station, and the responsible employee. It holds the batch number, the report time, the good,
 * defect and total quantities, and flags for reported and traceability push. Read-only view
 * properties take the process name and the station's resource id through their references.
 * Equipment parameter rows hang under it through EquipParamList and are saved with it.
 * ReportController.TaskReport creates these records and sets ReportQty to OkQty plus NgQty, and
 * ReportWorkOrder adds the parameter rows.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.MES.TaskManagement.Dispatchs;
using CYVIVO.Resources.Employees;
using CYVIVO.Tech.Processs;
using CYVIVO.Tech.Stations;
using WorkOrder = CYVIVO.MES.WorkOrders.WorkOrder;

namespace CYVIVO.MES.TaskManagement.Reports
{
    /// <summary>
    /// 报工记录：任务单在工位上的一次报工
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("报工记录")]
    [DisplayMember(nameof(BatchNo))]
    public class ReportRecord : DataEntity
    {
        /// <summary>
        /// Non-nullable link to the dispatch task; TaskReport fills it with the task's id.
        /// </summary>
        [Label("任务单")]
        public static readonly IRefIdProperty DispatchTaskIdProperty = P<ReportRecord>.RegisterRefId(e => e.DispatchTaskId, ReferenceType.Normal);
        public double DispatchTaskId
        {
            get { return (double)GetRefId(DispatchTaskIdProperty); }
            set { SetRefId(DispatchTaskIdProperty, value); }
        }
        public static readonly RefEntityProperty<DispatchTask> DispatchTaskProperty = P<ReportRecord>.RegisterRef(e => e.DispatchTask, DispatchTaskIdProperty);
        public DispatchTask DispatchTask
        {
            get { return GetRefEntity(DispatchTaskProperty); }
            set { SetRefEntity(DispatchTaskProperty, value); }
        }

        /// <summary>
        /// Filled by TaskReport from the report info, or from the task's work order when the info
        /// gives 0.
        /// </summary>
        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<ReportRecord>.RegisterRefId(e => e.WorkOrderId, ReferenceType.Normal);
        public double WorkOrderId
        {
            get { return (double)GetRefId(WorkOrderIdProperty); }
            set { SetRefId(WorkOrderIdProperty, value); }
        }
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<ReportRecord>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);
        public WorkOrder WorkOrder
        {
            get { return GetRefEntity(WorkOrderProperty); }
            set { SetRefEntity(WorkOrderProperty, value); }
        }

        /// <summary>
        /// Nullable process link; TaskReport uses the task's process when the report info gives
        /// none.
        /// </summary>
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<ReportRecord>.RegisterRefId(e => e.ProcessId, ReferenceType.Normal);
        public double? ProcessId
        {
            get { return (double?)GetRefNullableId(ProcessIdProperty); }
            set { SetRefNullableId(ProcessIdProperty, value); }
        }
        public static readonly RefEntityProperty<Process> ProcessProperty = P<ReportRecord>.RegisterRef(e => e.Process, ProcessIdProperty);
        public Process Process
        {
            get { return GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }

        /// <summary>
        /// Read-only view of the linked process's Name.
        /// </summary>
        [Label("工序名称")]
        public static readonly Property<string> ProcessNameProperty = P<ReportRecord>.RegisterView(e => e.ProcessName, p => p.Process.Name);
        public string ProcessName
        {
            get { return GetProperty(ProcessNameProperty); }
        }

        /// <summary>
        /// Nullable station link, copied straight from the report info.
        /// </summary>
        [Label("工位")]
        public static readonly IRefIdProperty StationIdProperty = P<ReportRecord>.RegisterRefId(e => e.StationId, ReferenceType.Normal);
        public double? StationId
        {
            get { return (double?)GetRefNullableId(StationIdProperty); }
            set { SetRefNullableId(StationIdProperty, value); }
        }
        public static readonly RefEntityProperty<Station> StationProperty = P<ReportRecord>.RegisterRef(e => e.Station, StationIdProperty);
        public Station Station
        {
            get { return GetRefEntity(StationProperty); }
            set { SetRefEntity(StationProperty, value); }
        }

        /// <summary>
        /// Read-only view of Station.ResourceId, typed as a nullable double.
        /// </summary>
        [Label("工位资源")]
        public static readonly Property<double?> StationResourceIdProperty = P<ReportRecord>.RegisterView(e => e.StationResourceId, p => p.Station.ResourceId);
        public double? StationResourceId
        {
            get { return GetProperty(StationResourceIdProperty); }
        }

        /// <summary>
        /// The getter casts to a non-nullable double, but TaskReport only assigns it when the
        /// report info carries a principal.
        /// </summary>
        [Label("负责人")]
        public static readonly IRefIdProperty PrincipalIdProperty = P<ReportRecord>.RegisterRefId(e => e.PrincipalId, ReferenceType.Normal);
        public double PrincipalId
        {
            get { return (double)GetRefId(PrincipalIdProperty); }
            set { SetRefId(PrincipalIdProperty, value); }
        }
        public static readonly RefEntityProperty<Employee> PrincipalProperty = P<ReportRecord>.RegisterRef(e => e.Principal, PrincipalIdProperty);
        public Employee Principal
        {
            get { return GetRefEntity(PrincipalProperty); }
            set { SetRefEntity(PrincipalProperty, value); }
        }

        /// <summary>
        /// Display member of the record. Holds the given batch number or, when that is empty, the
        /// scanned SN.
        /// </summary>
        [Label("批次号")]
        public static readonly Property<string> BatchNoProperty = P<ReportRecord>.Register(e => e.BatchNo);
        public string BatchNo
        {
            get { return GetProperty(BatchNoProperty); }
            set { SetProperty(BatchNoProperty, value); }
        }

        /// <summary>
        /// Set by TaskReport to the same timestamp it uses for the task's begin and end times.
        /// </summary>
        [Label("报工时间")]
        public static readonly Property<DateTime?> ReportTimeProperty = P<ReportRecord>.Register(e => e.ReportTime);
        public DateTime? ReportTime
        {
            get { return GetProperty(ReportTimeProperty); }
            set { SetProperty(ReportTimeProperty, value); }
        }

        /// <summary>
        /// Total reported here; TaskReport sets it to OkQty plus NgQty. For example, 4 good and 1
        /// defect gives 5.
        /// </summary>
        [Label("报工数量")]
        public static readonly Property<decimal> ReportQtyProperty = P<ReportRecord>.Register(e => e.ReportQty);
        public decimal ReportQty
        {
            get { return GetProperty(ReportQtyProperty); }
            set { SetProperty(ReportQtyProperty, value); }
        }

        [Label("合格数量")]
        public static readonly Property<decimal> OkQtyProperty = P<ReportRecord>.Register(e => e.OkQty);
        public decimal OkQty
        {
            get { return GetProperty(OkQtyProperty); }
            set { SetProperty(OkQtyProperty, value); }
        }

        [Label("不良数量")]
        public static readonly Property<decimal> NgQtyProperty = P<ReportRecord>.Register(e => e.NgQty);
        public decimal NgQty
        {
            get { return GetProperty(NgQtyProperty); }
            set { SetProperty(NgQtyProperty, value); }
        }

        /// <summary>
        /// Set to true by TaskReport on every record it creates.
        /// </summary>
        [Label("是否已报工")]
        public static readonly Property<bool> IsReportProperty = P<ReportRecord>.Register(e => e.IsReport);
        public bool IsReport
        {
            get { return GetProperty(IsReportProperty); }
            set { SetProperty(IsReportProperty, value); }
        }

        [Label("已推送追溯")]
        public static readonly Property<bool> IsSendDtProperty = P<ReportRecord>.Register(e => e.IsSendDt);
        public bool IsSendDt
        {
            get { return GetProperty(IsSendDtProperty); }
            set { SetProperty(IsSendDtProperty, value); }
        }

        /// <summary>
        /// 工艺设备参数
        /// </summary>
        public static readonly ListProperty<EntityList<ProcessEquipParam>> EquipParamListProperty = P<ReportRecord>.RegisterList(e => e.EquipParamList);
        /// <summary>
        /// Loaded lazily. ReportWorkOrder adds rows to this list and then saves the record so the
        /// children are stored with it.
        /// </summary>
        public EntityList<ProcessEquipParam> EquipParamList => GetLazyList(EquipParamListProperty);

        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<ReportRecord>.Register(e => e.Remark);
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }
    }

    internal class ReportRecordEntityConfig : EntityConfig<ReportRecord>
    {
        protected override void ConfigMeta()
        {
            // Maps every registered property to TM_REPORT_RECORD.
            Meta.MapTable("TM_REPORT_RECORD").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
