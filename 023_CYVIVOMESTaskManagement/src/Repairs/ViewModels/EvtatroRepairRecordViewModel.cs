/*
 * Defines a display row for a repair record: the work order under repair and the repair work
 * order, the quantity, category, reason, responsible process and process, the repair type, and who
 * started it and when. Each link is registered as a normal reference with a nullable id read
 * through GetRefNullableId, so any of them may be empty, and each has a matching entity property
 * on the same id. It derives from ViewModel rather than DataEntity.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MES.WorkOrders;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;
using CYVIVO.Tech.Processs;

namespace CYVIVO.MES.TaskManagement.Repairs.ViewModels
{
    /// <summary>
    /// 维修记录表单模型（发起的维修记录在维修采集界面的显示行）
    /// </summary>
    [Serializable]
    [RootEntity]
    public class EvtatroRepairRecordViewModel : ViewModel
    {
        /// <summary>
        /// RepairWorkOrder and WorkOrder both point at WorkOrder through separate ids, so one row
        /// can name two different work orders; mixing up the two properties would show the wrong
        /// one.
        /// </summary>
        [Label("维修工单")]
        public static readonly IRefIdProperty RepairWorkOrderIdProperty = P<EvtatroRepairRecordViewModel>.RegisterRefId(e => e.RepairWorkOrderId, ReferenceType.Normal);
        /// <summary>
        /// The nullable cast lets an unset reference read as null, unlike the double casts in the
        /// entity classes.
        /// </summary>
        public double? RepairWorkOrderId
        {
            get { return (double?)GetRefNullableId(RepairWorkOrderIdProperty); }
            set { SetRefNullableId(RepairWorkOrderIdProperty, value); }
        }
        /// <summary>
        /// Reads and writes go through RepairWorkOrderIdProperty, so setting the entity or the id
        /// updates the same stored reference.
        /// </summary>
        public static readonly RefEntityProperty<WorkOrder> RepairWorkOrderProperty = P<EvtatroRepairRecordViewModel>.RegisterRef(e => e.RepairWorkOrder, RepairWorkOrderIdProperty);
        public WorkOrder RepairWorkOrder
        {
            get { return GetRefEntity(RepairWorkOrderProperty); }
            set { SetRefEntity(RepairWorkOrderProperty, value); }
        }

        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<EvtatroRepairRecordViewModel>.RegisterRefId(e => e.WorkOrderId, ReferenceType.Normal);
        public double? WorkOrderId
        {
            get { return (double?)GetRefNullableId(WorkOrderIdProperty); }
            set { SetRefNullableId(WorkOrderIdProperty, value); }
        }
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<EvtatroRepairRecordViewModel>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);
        public WorkOrder WorkOrder
        {
            get { return GetRefEntity(WorkOrderProperty); }
            set { SetRefEntity(WorkOrderProperty, value); }
        }

        /// <summary>
        /// RepairQty is a non-nullable decimal, so an unset quantity cannot be told apart from an
        /// explicit amount by a null check.
        /// </summary>
        [Label("维修数量")]
        public static readonly Property<decimal> RepairQtyProperty = P<EvtatroRepairRecordViewModel>.Register(e => e.RepairQty);
        public decimal RepairQty
        {
            get { return GetProperty(RepairQtyProperty); }
            set { SetProperty(RepairQtyProperty, value); }
        }

        /// <summary>
        /// RepairCatagory is free text, separate from the RepairType enum below; this class keeps
        /// no link between the two.
        /// </summary>
        [Label("维修分类")]
        public static readonly Property<string> RepairCatagoryProperty = P<EvtatroRepairRecordViewModel>.Register(e => e.RepairCatagory);
        public string RepairCatagory
        {
            get { return GetProperty(RepairCatagoryProperty); }
            set { SetProperty(RepairCatagoryProperty, value); }
        }

        [Label("维修原因")]
        public static readonly Property<string> ReasonProperty = P<EvtatroRepairRecordViewModel>.Register(e => e.Reason);
        public string Reason
        {
            get { return GetProperty(ReasonProperty); }
            set { SetProperty(ReasonProperty, value); }
        }

        /// <summary>
        /// ResponProcess and Process are two references to the same Process type through separate
        /// ids, so the process held responsible can differ from the process on the row.
        /// </summary>
        [Label("责任工序")]
        public static readonly IRefIdProperty ResponProcessIdProperty = P<EvtatroRepairRecordViewModel>.RegisterRefId(e => e.ResponProcessId, ReferenceType.Normal);
        public double? ResponProcessId
        {
            get { return (double?)GetRefNullableId(ResponProcessIdProperty); }
            set { SetRefNullableId(ResponProcessIdProperty, value); }
        }
        public static readonly RefEntityProperty<Process> ResponProcessProperty = P<EvtatroRepairRecordViewModel>.RegisterRef(e => e.ResponProcess, ResponProcessIdProperty);
        public Process ResponProcess
        {
            get { return GetRefEntity(ResponProcessProperty); }
            set { SetRefEntity(ResponProcessProperty, value); }
        }

        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<EvtatroRepairRecordViewModel>.RegisterRefId(e => e.ProcessId, ReferenceType.Normal);
        public double? ProcessId
        {
            get { return (double?)GetRefNullableId(ProcessIdProperty); }
            set { SetRefNullableId(ProcessIdProperty, value); }
        }
        public static readonly RefEntityProperty<Process> ProcessProperty = P<EvtatroRepairRecordViewModel>.RegisterRef(e => e.Process, ProcessIdProperty);
        public Process Process
        {
            get { return GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }

        /// <summary>
        /// RepairType names only 1 and 2, so a value of 0 matches no named member.
        /// </summary>
        [Label("维修类型")]
        public static readonly Property<RepairType> RepairTypeProperty = P<EvtatroRepairRecordViewModel>.Register(e => e.RepairType);
        public RepairType RepairType
        {
            get { return GetProperty(RepairTypeProperty); }
            set { SetProperty(RepairTypeProperty, value); }
        }

        /// <summary>
        /// Promoter is an Employee from CYVIVO.Resources.Employees, the same type StartJobRecord
        /// uses for its operator and not the CYVIVO.Common.Employees type used by ProofTaskHis.
        /// </summary>
        [Label("发起人")]
        public static readonly IRefIdProperty PromoterIdProperty = P<EvtatroRepairRecordViewModel>.RegisterRefId(e => e.PromoterId, ReferenceType.Normal);
        public double? PromoterId
        {
            get { return (double?)GetRefNullableId(PromoterIdProperty); }
            set { SetRefNullableId(PromoterIdProperty, value); }
        }
        public static readonly RefEntityProperty<Employee> PromoterProperty = P<EvtatroRepairRecordViewModel>.RegisterRef(e => e.Promoter, PromoterIdProperty);
        public Employee Promoter
        {
            get { return GetRefEntity(PromoterProperty); }
            set { SetRefEntity(PromoterProperty, value); }
        }

        /// <summary>
        /// InitiateTime is a non-nullable DateTime, unlike the nullable times of
        /// TaskDetailViewModel, so it cannot be null.
        /// </summary>
        [Label("发起时间")]
        public static readonly Property<DateTime> InitiateTimeProperty = P<EvtatroRepairRecordViewModel>.Register(e => e.InitiateTime);
        public DateTime InitiateTime
        {
            get { return GetProperty(InitiateTimeProperty); }
            set { SetProperty(InitiateTimeProperty, value); }
        }
    }
}
