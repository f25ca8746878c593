/*
 * Defines the repair record root entity. It links an original work order and a repair work order,
 * the process that raised the repair and the one held responsible, and the promoting employee. It
 * also carries quantity, category, reason, type and start and finish times. Detail rows and SN
 * rows hang off it as two child lists with getters only, so callers change them by editing the
 * returned lists. The two work-order numbers are read-only views along those references, and
 * RepariRecordConfig maps every registered property to TM_REPART_REC. Two configuration types are
 * attached through EntityWithConfig.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.MES.TaskManagement.Configs;
using CYVIVO.MES.WorkOrders;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.ProductIntfc;
using CYVIVO.Resources.Employees;
using CYVIVO.Tech.Processs;
using System;

namespace CYVIVO.MES.TaskManagement.Repairs
{
    /// <summary>
    /// 维修记录
    /// </summary>
    [Serializable]
    [CriteriaQuery]
    [RootEntity]
    [Label("维修记录")]
    [EntityWithConfig(typeof(CYVIVO.Common.Configs.CommonConfigs.NoConfig))]
    [EntityWithConfig(typeof(RepariRecordDefaultProcessConfig))]
    public class RepariRecord : DataEntity
    {
        /// <summary>
        /// This is the catalog name as a public static string. It is not readonly, and
        /// RepairCatagory below is a plain string with no link to it inside this class.
        /// </summary>
        public static string RepairCateCatalog = "REPAIR_CATEGORY";

        /// <summary>
        /// 工单
        /// </summary>
        [Label("维修工单")]
        public static readonly IRefIdProperty RepairWorkOrderIdProperty = P<RepariRecord>.RegisterRefId(e => e.RepairWorkOrderId);

        /// <summary>
        /// The record holds two separate WorkOrder references: RepairWorkOrder (labelled 维修工单) and
        /// WorkOrder (labelled 工单). Swapping their ids swaps which number appears under 维修工单号 and
        /// 原工单号.
        /// </summary>
        public double RepairWorkOrderId
        {
            get { return GetRefId(RepairWorkOrderIdProperty); }
            set { SetRefId(RepairWorkOrderIdProperty, value); }
        }
        /// <summary>
        /// RepairWorkOrder is registered on RepairWorkOrderIdProperty, so it and RepairWorkOrderId
        /// share one key. RepairWorkOrderNo reads through this reference.
        /// </summary>
        public static readonly RefEntityProperty<WorkOrder> RepairWorkOrderProperty = P<RepariRecord>.RegisterRef(e => e.RepairWorkOrder, RepairWorkOrderIdProperty);
        public WorkOrder RepairWorkOrder
        {
            get { return GetRefEntity(RepairWorkOrderProperty); }
            set { this.SetRefEntity(RepairWorkOrderProperty, value); }
        }

        /// <summary>
        /// 工单
        /// </summary>
        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<RepariRecord>.RegisterRefId(e => e.WorkOrderId);

        /// <summary>
        /// WorkOrderId keys the original work order. WorkOrderNo, labelled 原工单号, is read from it.
        /// </summary>
        public double WorkOrderId
        {
            get { return GetRefId(WorkOrderIdProperty); }
            set { SetRefId(WorkOrderIdProperty, value); }
        }
        /// <summary>
        /// WorkOrder is bound to WorkOrderIdProperty, kept apart from the repair work order key
        /// above.
        /// </summary>
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<RepariRecord>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);
        public WorkOrder WorkOrder
        {
            get { return GetRefEntity(WorkOrderProperty); }
            set { this.SetRefEntity(WorkOrderProperty, value); }
        }

        /// <summary>
        /// 维修数量
        /// </summary>
        [Label("报修数量")]
        public static readonly Property<decimal> RepairQtyProperty = P<RepariRecord>.Register(e => e.RepairQty);
        /// <summary>
        /// RepairQty is labelled 报修数量 and is a decimal with no bounds check here, so zero or
        /// negative amounts pass this class unchanged.
        /// </summary>
        public decimal RepairQty
        {
            get { return GetProperty(RepairQtyProperty); }
            set { this.SetProperty(RepairQtyProperty, value); }
        }

        /// <summary>
        /// 维修分类
        /// </summary>
        [Label("维修分类")]
        public static readonly Property<string> RepairCatagoryProperty = P<RepariRecord>.Register(e => e.RepairCatagory);
        /// <summary>
        /// The category is stored as free text rather than as a reference, so this class does not
        /// check it against any list.
        /// </summary>
        public string RepairCatagory
        {
            get { return GetProperty(RepairCatagoryProperty); }
            set { this.SetProperty(RepairCatagoryProperty, value); }
        }

        /// <summary>
        /// 维修原因
        /// </summary>
        [Label("维修原因")]
        public static readonly Property<string> ReasonProperty = P<RepariRecord>.Register(e => e.Reason);
        public string Reason
        {
            get { return GetProperty(ReasonProperty); }
            set { this.SetProperty(ReasonProperty, value); }
        }

        /// <summary>
        /// 责任工序
        /// </summary>
        [Label("责任工序")]
        public static readonly IRefIdProperty ResponProcessIdProperty = P<RepariRecord>.RegisterRefId(e => e.ResponProcessId);
        /// <summary>
        /// ResponProcessId is double?, so a repair can be saved with no responsible process.
        /// PromoterId, by contrast, is non-nullable.
        /// </summary>
        public double? ResponProcessId
        {
            get { return GetRefId(ResponProcessIdProperty); }
            set { SetRefId(ResponProcessIdProperty, value); }
        }
        /// <summary>
        /// ResponProcess is registered on ResponProcessIdProperty, so clearing the id leaves no
        /// responsible Process.
        /// </summary>
        public static readonly RefEntityProperty<Process> ResponProcessProperty = P<RepariRecord>.RegisterRef(e => e.ResponProcess, ResponProcessIdProperty);
        public Process ResponProcess
        {
            get { return GetRefEntity(ResponProcessProperty); }
            set { this.SetRefEntity(ResponProcessProperty, value); }
        }


        /// <summary>
        /// 发起工序
        /// </summary>
        [Label("发起工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<RepariRecord>.RegisterRefId(e => e.ProcessId);
        /// <summary>
        /// The originating process is optional as well, since its id is double?.
        /// </summary>
        public double? ProcessId
        {
            get { return GetRefId(ProcessIdProperty); }
            set { SetRefId(ProcessIdProperty, value); }
        }

        /// <summary>
        /// Process is keyed by ProcessIdProperty. It is a separate reference from ResponProcess,
        /// although both point to Process.
        /// </summary>
        public static readonly RefEntityProperty<Process> ProcessProperty = P<RepariRecord>.RegisterRef(e => e.Process, ProcessIdProperty);
        public Process Process
        {
            get { return GetRefEntity(ProcessProperty); }
            set { this.SetRefEntity(ProcessProperty, value); }
        }

        /// <summary>
        /// 维修类型
        /// </summary>
        [Label("维修类型")]
        public static readonly Property<RepairType> RepairTypeProperty = P<RepariRecord>.Register(e => e.RepairType);
        public RepairType RepairType
        {
            get { return GetProperty(RepairTypeProperty); }
            set { this.SetProperty(RepairTypeProperty, value); }
        }

        /// <summary>
        /// 发起人
        /// </summary>
        [Label("发起人")]
        public static readonly IRefIdProperty PromoterIdProperty = P<RepariRecord>.RegisterRefId(e => e.PromoterId);
        /// <summary>
        /// PromoterId is a non-nullable double, unlike the two process ids above.
        /// </summary>
        public double PromoterId
        {
            get { return GetRefId(PromoterIdProperty); }
            set { SetRefId(PromoterIdProperty, value); }
        }
        /// <summary>
        /// Promoter is bound to PromoterIdProperty, so it shares that key with PromoterId.
        /// </summary>
        public static readonly RefEntityProperty<Employee> PromoterProperty = P<RepariRecord>.RegisterRef(e => e.Promoter, PromoterIdProperty);
        public Employee Promoter
        {
            get { return GetRefEntity(PromoterProperty); }
            set { this.SetRefEntity(PromoterProperty, value); }
        }

        /// <summary>
        /// 发起时间
        /// </summary>
        [Label("发起时间")]
        public static readonly Property<DateTime> InitiateTimeProperty = P<RepariRecord>.Register(e => e.InitiateTime);
        /// <summary>
        /// InitiateTime is a non-nullable DateTime, so every record carries a start value. Nothing
        /// in this class fills it in.
        /// </summary>
        public DateTime InitiateTime
        {
            get { return GetProperty(InitiateTimeProperty); }
            set { this.SetProperty(InitiateTimeProperty, value); }
        }

        /// <summary>
        /// 完成时间
        /// </summary>
        [Label("完成时间")]
        public static readonly Property<DateTime?> FinishTimeProperty = P<RepariRecord>.Register(e => e.FinishTime);
        /// <summary>
        /// FinishTime is nullable while InitiateTime is not, so a record can exist with a start
        /// time and no finish time.
        /// </summary>
        public DateTime? FinishTime
        {
            get { return GetProperty(FinishTimeProperty); }
            set { this.SetProperty(FinishTimeProperty, value); }
        }

        /// <summary>
        /// 维修记录详情
        /// </summary>
        public static readonly ListProperty<EntityList<RepariRecordDetail>> RepariRecordDetailListProperty = P<RepariRecord>.RegisterList(e => e.RepariRecordDetailList);
        /// <summary>
        /// This list has a getter only and is obtained through GetLazyList, so detail rows are
        /// added or removed on the returned list instead of by assigning a new list.
        /// </summary>
        public EntityList<RepariRecordDetail> RepariRecordDetailList{get {return GetLazyList(RepariRecordDetailListProperty); }}
        
        /// <summary>
        /// 维修记录Sn
        /// </summary>
        public static readonly ListProperty<EntityList<RepariRecordSn>> RepariRecordSnListProperty = P<RepariRecord>.RegisterList(e => e.RepariRecordSnList);
        /// <summary>
        /// The SN child list follows the same getter-only pattern as the detail list.
        /// </summary>
        public EntityList<RepariRecordSn> RepariRecordSnList { get { return GetLazyList(RepariRecordSnListProperty); } }

        /// <summary>
        /// 维修工单
        /// </summary>
        [Label("维修工单号")]
        public static readonly Property<string> RepairWorkOrderNoProperty = P<RepariRecord>.RegisterView(e => e.RepairWorkOrderNo, p => p.RepairWorkOrder.No);
        /// <summary>
        /// This is a read-only view bound to RepairWorkOrder.No. It changes only when
        /// RepairWorkOrder changes.
        /// </summary>
        public string RepairWorkOrderNo
        {
            get { return GetProperty(RepairWorkOrderNoProperty); }
        }

        /// <summary>
        /// 工单
        /// </summary>
        [Label("原工单号")]
        public static readonly Property<string> WorkOrderNoProperty = P<RepariRecord>.RegisterView(e => e.WorkOrderNo, p => p.WorkOrder.No);

        /// <summary>
        /// This is a read-only view bound to WorkOrder.No, which the label names the original work
        /// order number.
        /// </summary>
        public string WorkOrderNo
        {
            get { return GetProperty(WorkOrderNoProperty); }
        }
    }
    /// <summary>
    /// Supplies the persistence metadata for RepariRecord through the ConfigMeta override.
    /// </summary>
    internal class RepariRecordConfig : EntityConfig<RepariRecord>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties covers every property registered on RepariRecord, so the mapping to
            // TM_REPART_REC follows the class without listing columns.
            Meta.MapTable("TM_REPART_REC")
                   .MapAllProperties();

            // This is called after the table mapping, matching the other two config classes.
            Meta.EnablePhantoms();
        }
    }
}
