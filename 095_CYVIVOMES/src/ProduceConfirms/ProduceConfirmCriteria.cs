/*
 * Query criteria for produce confirm records. Each filter is a managed property registered through
 * P<ProduceConfirmCriteria>. Plain values cover note, contract and batch numbers, customer, enum
 * states, cut type and a date range. Each reference (employee, process, machine, work order) is
 * kept as a nullable id plus an entity property bound to that id. The constructor sets a default
 * date range of last week by day. Fetch then passes the whole object to
 * ProduceConfirmController.GetProduceConfirms, resolved from the service container, and returns
 * its entity list.
 */
using System;
using System.Xml.Serialization;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.ProduceConfirms;
using CYVIVO.MES.ProduceConfirms.Enum;
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Tech.Processs;
using CYVIVO.Resources.WipResources;
using CYVIVO.Resources.Employees;

namespace CYVIVO.MES.ProduceConfirms
{
    /// <summary>
    /// Every filter is nullable or a reference type, so any of them can be left unset. Only
    /// ComfirmDate gets a value at construction.
    /// </summary>
    [Serializable()]
    [QueryEntity()]
    public class ProduceConfirmCriteria:Criteria
    {
        /// <summary>
        /// DateTime检索条件初始化
        /// </summary>
        public ProduceConfirmCriteria()
        {
            #region 检索默认值初始化
            // A DateRange is created here so ComfirmDate is not null on a new criteria object. The
            // next two lines configure this same instance, so they must come after this
            // assignment.
            this.ComfirmDate = new DateRange();
            this.ComfirmDate.DateTimePart = DateTimePart.Day;
            // With Day granularity and the LastWeek preset, a criteria object used without
            // touching the date filter carries a last-week range into Fetch.
            this.ComfirmDate.DateRangeType = DateRangeType.LastWeek;
            #endregion
        }


        #region 属性定义 
        ///<summary>
        ///通知单号
        ///</summary>
        [Label("通知单号")]
        public static readonly Property<string> ProductionNoteNoProperty = P<ProduceConfirmCriteria>.Register<string>(e => e.ProductionNoteNo);
        ///<summary>
        ///通知单号
        ///</summary>
        public string ProductionNoteNo
        {
            // Accessors read and write the property store by the registered Property key. Every
            // plain-valued filter below follows the same pattern.
            get { return this.GetProperty(ProductionNoteNoProperty); }
            set { this.SetProperty(ProductionNoteNoProperty, value); }
        }


        ///<summary>
        ///合同号
        ///</summary>
        [Label("合同号")]
        public static readonly Property<string> ContractNoProperty = P<ProduceConfirmCriteria>.Register<string>(e => e.ContractNo);
        ///<summary>
        ///合同号
        ///</summary>
        public string ContractNo
        {
            get { return this.GetProperty(ContractNoProperty); }
            set { this.SetProperty(ContractNoProperty, value); }
        }


        ///<summary>
        ///生产批次
        ///</summary>
        [Label("生产批次")]
        public static readonly Property<string> ProductBatchProperty = P<ProduceConfirmCriteria>.Register<string>(e => e.ProductBatch);
        ///<summary>
        ///生产批次
        ///</summary>
        public string ProductBatch
        {
            get { return this.GetProperty(ProductBatchProperty); }
            set { this.SetProperty(ProductBatchProperty, value); }
        }


        ///<summary>
        ///确认部门
        ///<summary>
        [Label("确认部门")]
        public static readonly Property<ConfirmEnterpriseEnum?> ConfirmEnterpriseProperty = P<ProduceConfirmCriteria>.Register<ConfirmEnterpriseEnum?>(e => e.ConfirmEnterprise);
        ///<summary>
        ///确认部门
        ///<summary>
        public ConfirmEnterpriseEnum? ConfirmEnterprise
        {
            // Nullable enum: null leaves the confirming-department filter without a value.
            get { return this.GetProperty(ConfirmEnterpriseProperty); }
            set { this.SetProperty(ConfirmEnterpriseProperty, value); }
        }


        ///<summary>
        ///确认状态
        ///<summary>
        [Label("确认状态")]
        public static readonly Property<ProConfirmState?> ConfirmStateProperty = P<ProduceConfirmCriteria>.Register<ProConfirmState?>(e => e.ConfirmState);
        ///<summary>
        ///确认状态
        ///<summary>
        public ProConfirmState? ConfirmState
        {
            // Nullable enum like ConfirmEnterprise: null leaves the state filter without a value.
            get { return this.GetProperty(ConfirmStateProperty); }
            set { this.SetProperty(ConfirmStateProperty, value); }
        }


        ///<summary>
        ///确认人（单据）
        ///</summary>
        [Label("确认人")]
        public static readonly IRefIdProperty ComfirmByIdProperty = P<ProduceConfirmCriteria>.RegisterRefId<double>(e => e.ComfirmById, ReferenceType.Independent);
        ///<summary>
        ///确认人（实体）
        ///</summary>
        public static readonly RefEntityProperty<Employee> ComfirmByProperty = P<ProduceConfirmCriteria>.RegisterRef<Employee>(e => e.ComfirmBy, ComfirmByIdProperty);
        ///<summary>
        ///确认人（单据）
        ///</summary>
        public double? ComfirmById
        {
            // The employee reference is held as a nullable id, where null means no person is
            // chosen. ComfirmByProperty is registered against this same id property, so the id and
            // the Employee entity describe one reference.
            get { return this.GetRefNullableId(ComfirmByIdProperty); }
            set { this.SetRefNullableId(ComfirmByIdProperty, value); }
        }
        ///<summary>
        ///确认人（实体）
        ///</summary>
        public Employee ComfirmBy
        {
            // Goes through ComfirmByProperty, which is bound to ComfirmByIdProperty, so reading or
            // writing the Employee works on the same reference as ComfirmById.
            get { return this.GetRefEntity(ComfirmByProperty); }
            set { this.SetRefEntity(ComfirmByProperty, value); }
        }


        ///<summary>
        ///确认日期
        ///</summary>
        [Label("确认日期")]
        public static readonly Property<DateRange> ComfirmDateProperty = P<ProduceConfirmCriteria>.Register<DateRange>(e => e.ComfirmDate);
        ///<summary>
        ///确认日期
        ///</summary>
        public DateRange ComfirmDate
        {
            // Returns the DateRange assigned in the constructor unless it has been replaced.
            // Assigning null through the setter removes that default.
            get { return this.GetProperty(ComfirmDateProperty); }
            set { this.SetProperty(ComfirmDateProperty, value); }
        }


        ///<summary>
        ///工序（单据）
        ///</summary>
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<ProduceConfirmCriteria>.RegisterRefId<double>(e => e.ProcessId, ReferenceType.Independent);
        ///<summary>
        ///工序（实体）
        ///</summary>
        public static readonly RefEntityProperty<Process> ProcessProperty = P<ProduceConfirmCriteria>.RegisterRef<Process>(e => e.Process, ProcessIdProperty);
        ///<summary>
        ///工序（单据）
        ///</summary>
        public double? ProcessId
        {
            // The process filter uses the same id/entity pairing as ComfirmById, with
            // ProcessProperty registered against ProcessIdProperty.
            get { return this.GetRefNullableId(ProcessIdProperty); }
            set { this.SetRefNullableId(ProcessIdProperty, value); }
        }
        ///<summary>
        ///工序（实体）
        ///</summary>
        public Process Process
        {
            get { return this.GetRefEntity(ProcessProperty); }
            set { this.SetRefEntity(ProcessProperty, value); }
        }


        ///<summary>
        ///机台号（单据）
        ///</summary>
        [Label("机台号")]
        public static readonly IRefIdProperty MachineIdProperty = P<ProduceConfirmCriteria>.RegisterRefId<double>(e => e.MachineId, ReferenceType.Independent);
        ///<summary>
        ///机台号（实体）
        ///</summary>
        [Label("机台号")]
        public static readonly RefEntityProperty<WipResource> MachineProperty = P<ProduceConfirmCriteria>.RegisterRef<WipResource>(e => e.Machine, MachineIdProperty);
        ///<summary>
        ///机台号（单据）
        ///</summary>
        public double? MachineId
        {
            // The machine filter pairs MachineIdProperty with MachineProperty of type WipResource.
            // Both registrations carry the same label.
            get { return this.GetRefNullableId(MachineIdProperty); }
            set { this.SetRefNullableId(MachineIdProperty, value); }
        }
        ///<summary>
        ///机台号（实体）
        ///</summary>
        public WipResource Machine
        {
            get { return this.GetRefEntity(MachineProperty); }
            // Setting Machine goes through MachineProperty, so it changes the same reference that
            // MachineId reads.
            set { this.SetRefEntity(MachineProperty, value); }
        }


        ///<summary>
        ///客户
        ///</summary>
        [Label("客户")]
        public static readonly Property<string> CustShortNameProperty = P<ProduceConfirmCriteria>.Register<string>(e => e.CustShortName);
        ///<summary>
        ///客户
        ///</summary>
        public string CustShortName
        {
            get { return this.GetProperty(CustShortNameProperty); }
            set { this.SetProperty(CustShortNameProperty, value); }
        }


        ///<summary>
        ///工单（单据）
        ///</summary>
        [Label("工单")]
        public static readonly IRefIdProperty WordOrderIdProperty = P<ProduceConfirmCriteria>.RegisterRefId<double>(e => e.WorkOrderId, ReferenceType.Independent);
        ///<summary>
        ///工单（实体）
        ///</summary>
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<ProduceConfirmCriteria>.RegisterRef<WorkOrder>(e => e.WorkOrder, WordOrderIdProperty);
        ///<summary>
        ///工单（单据）
        ///</summary>
        public double? WorkOrderId
        {
            // The id key for this pair is the field WordOrderIdProperty, registered for
            // WorkOrderId. WorkOrderProperty is bound to it, so renaming either field means
            // updating both registrations.
            get { return this.GetRefNullableId(WordOrderIdProperty); }
            set { this.SetRefNullableId(WordOrderIdProperty, value); }
        }
        ///<summary>
        ///工单（实体）
        ///</summary>
        public WorkOrder WorkOrder
        {
            get { return this.GetRefEntity(WorkOrderProperty); }
            set { this.SetRefEntity(WorkOrderProperty, value); }
        }


        ///<summary>
        ///裁切类型
        ///<summary>
        [Label("裁切类型")]
        public static readonly Property<CutTypeCategory?> CutTypeCategoryProperty = P<ProduceConfirmCriteria>.Register<CutTypeCategory?>(e => e.CutTypeCategory);
        ///<summary>
        ///裁切类型
        ///<summary>
        public CutTypeCategory? CutTypeCategory
        {
            // Nullable cut type, read and written the same way as the other enum filters.
            get { return this.GetProperty(CutTypeCategoryProperty); }
            set { this.SetProperty(CutTypeCategoryProperty, value); }
        }


        #endregion 
        /// <summary>
        /// Runs the query. Each call resolves ProduceConfirmController from AppRuntime.Service and
        /// hands it this criteria object with all its current filter values.
        /// </summary>
        protected override EntityList Fetch()
        {
            // The controller's result is returned as is, and this class applies no further
            // filtering or paging.
            return AppRuntime.Service.Resolve<ProduceConfirmController>().GetProduceConfirms(this);
        }

    }
}
