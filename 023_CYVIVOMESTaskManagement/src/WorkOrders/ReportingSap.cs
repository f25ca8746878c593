/*
 * Defines the SAP work-report record as a child entity built on ReportingBase. It stores a
 * reference to a dispatch task and a confirmation row number. The other properties are read-only
 * view values, each registered as a path. Most paths run through DispatchTask to its process, work
 * order or product unit. One path runs through WipResource instead. ReportingSapConfig maps the
 * entity to table TASK_REPORT_SAP with all properties and enables phantoms.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.Logging;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.TaskManagement.Dispatchs;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.MES.TaskManagement.WorkOrders
{
    /// <summary>
    /// SAP报工记录
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("SAP报工记录")]
    public class ReportingSap : ReportingBase
    {
        #region Property

        /// <summary>
        /// 派工任务
        /// </summary>
        [Label("派工任务")]
        public static readonly IRefIdProperty DispatchTaskIdProperty = P<ReportingSap>.RegisterRefId(e => e.DispatchTaskId, ReferenceType.Normal);
        /// <summary>
        /// The stored reference id is read back through GetRefId and cast to double, so callers
        /// work with double ids, not integers.
        /// </summary>
        public double DispatchTaskId
        {
            get { return (double)GetRefId(DispatchTaskIdProperty); }
            set { SetRefId(DispatchTaskIdProperty, value); }
        }

        /// <summary>
        /// DispatchTaskProperty is registered against DispatchTaskIdProperty, so the entity and
        /// DispatchTaskId describe one reference. Every DispatchTask-based view path below depends
        /// on it.
        /// </summary>
        public static readonly RefEntityProperty<DispatchTask> DispatchTaskProperty = P<ReportingSap>.RegisterRef<DispatchTask>(e => e.DispatchTask, DispatchTaskIdProperty);
        public DispatchTask DispatchTask
        {
            get { return GetRefEntity(DispatchTaskProperty); }
            set { SetRefEntity(DispatchTaskProperty, value); }
        }

        /// <summary>
        /// 确认行号
        /// </summary>
        [Label("确认行号")]
        public static readonly Property<string> ConfirmationRowNoProperty = P<ReportingSap>.Register(e => e.ConfirmationRowNo);
        public string ConfirmationRowNo
        {
            get { return GetProperty(ConfirmationRowNoProperty); }
            set { SetProperty(ConfirmationRowNoProperty, value); }
        }

        /// <summary>
        /// 工作中心编码
        /// </summary>
        [Label("工作中心编码")]
        public static readonly Property<string> ProcessCenterCodeProperty = P<ReportingSap>
            .RegisterView(e => e.ProcessCenterCode, p => p.DispatchTask.Process.SapProcessCenterCode);
        /// <summary>
        /// This property has no setter because its value comes from the path
        /// DispatchTask.Process.SapProcessCenterCode. To change it, change the referenced dispatch
        /// task.
        /// </summary>
        public string ProcessCenterCode
        {
            get { return GetProperty(ProcessCenterCodeProperty); }
        }

        /// <summary>
        /// 工作中心名称
        /// </summary>
        [Label("工作中心名称")]
        public static readonly Property<string> ProcessCenterNameProperty = P<ReportingSap>
            .RegisterView(e => e.ProcessCenterName, p => p.DispatchTask.Process.SapProcessCenterName);
        public string ProcessCenterName
        {
            get { return GetProperty(ProcessCenterNameProperty); }
        }

        /// <summary>
        /// 单位
        /// </summary>
        [Label("单位")]
        public static readonly Property<string> UnitProperty = P<ReportingSap>
           .RegisterView(e => e.Unit, p => p.DispatchTask.WorkOrder.Product.Unit.Name);
        /// <summary>
        /// The path walks four steps, DispatchTask, WorkOrder, Product and Unit, and returns the
        /// unit's Name, not a code.
        /// </summary>
        public string Unit
        {
            get { return GetProperty(UnitProperty); }
        }

        /// <summary>
        /// 工单号
        /// </summary>
        [Label("工单号")]
        public static readonly Property<string> WorkOrderNoProperty = P<ReportingSap>
           .RegisterView(e => e.WorkOrderNo, p => p.DispatchTask.WorkOrder.No);
        public string WorkOrderNo
        {
            get { return GetProperty(WorkOrderNoProperty); }
        }

        /// <summary>
        /// 工序序号
        /// </summary>
        [Label("工序序号")]
        public static readonly Property<string> ProcessNumProperty = P<ReportingSap>
           .RegisterView(e => e.ProcessNum, p => p.DispatchTask.Process.SapProcessNum);
        /// <summary>
        /// The process number is read from the process's SapProcessNum.
        /// </summary>
        public string ProcessNum
        {
            get { return GetProperty(ProcessNumProperty); }
        }

        /// <summary>
        /// 机台号
        /// </summary>
        [Label("机台号")]
        public static readonly Property<string> WipResourceNoProperty = P<ReportingSap>
          .RegisterView(e => e.WipResourceNo, p => p.WipResource.Code);
        /// <summary>
        /// This is the only view path here that starts at WipResource rather than DispatchTask.
        /// </summary>
        public string WipResourceNo
        {
            get { return GetProperty(WipResourceNoProperty); }
        }
        #endregion

        #region Constructor
        public ReportingSap()
        {

        }
        #endregion

    }

    internal class ReportingSapConfig : EntityConfig<ReportingSap>
    {
        protected override void ConfigMeta()
        {
            // The table name is given explicitly, and MapAllProperties maps the entity's
            // registered properties to it.
            Meta.MapTable("TASK_REPORT_SAP").MapAllProperties();

            Meta.EnablePhantoms();
        }
    }
}
