/*
 * Holds the filter values for querying silk production notes and hands them to the work-order
 * controller. A new instance already has both plan-date ranges and the note type set to Silk, so a
 * query run without changes is narrowed to silk notes. Each filter is a registered managed
 * property read and written through GetProperty and SetProperty. The machine filter is kept as a
 * nullable id plus a referenced resource entity tied to that id. Fetch passes the whole object to
 * the controller, which builds the result list.
 */
using System;
using CYVIVO.MES.WorkOrders;
using CYVIVO.MES.SilkWorkOrders.Enum;
using CYVIVO.Resources.WipResources;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
namespace CYVIVO.MES.SilkWorkOrders
{
    /// <summary>
    ///  原料与草丝生产通知单查询实体
    /// </summary>
    [Serializable]
    [QueryEntity]
    [DisplayMember(nameof(No))]
    [Label("原料与草丝生产通知单查询实体")]
    public class SilkWOProdNoteCriteria : Criteria    
    {
        /// <summary>
        /// Creates the two plan-date ranges here, so PlanBeginDate and PlanEndDate are non-null on
        /// a new criteria, while PreItemDate and ReleaseDate get no instance in this constructor.
        /// </summary>
        public SilkWOProdNoteCriteria()
        {
            this.PlanBeginDate = new DateRange();
            // DateTimePart.DateTime matches the metadata given to PlanBeginDateProperty at
            // registration, so the instance and the registered property use the same part.
            this.PlanBeginDate.DateTimePart = DateTimePart.DateTime;
            // Month is the starting range kind; a caller wanting another span must change
            // DateRangeType on this instance.
            this.PlanBeginDate.DateRangeType = DateRangeType.Month;

            this.PlanEndDate = new DateRange();
            this.PlanEndDate.DateTimePart = DateTimePart.DateTime;
            this.PlanEndDate.DateRangeType = DateRangeType.Month;

            // Defaults the note type to Silk; since NoteType is nullable, a caller can still
            // overwrite or clear it before Fetch runs.
            this.NoteType = WorkOrderNoteType.Silk;
        }

        /// <summary>
        /// 通知单号
        /// </summary>
        [Label("通知单号")]
        public static readonly Property<string> NoProperty = P<SilkWOProdNoteCriteria>.Register(e => e.No);
        public string No
        {
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// 合同号
        /// </summary>
        [Label("合同号")]
        public static readonly Property<string> ContractNoProperty = P<SilkWOProdNoteCriteria>.Register(e => e.ContractNo);
        public string ContractNo
        {
            get { return GetProperty(ContractNoProperty); }
            set { SetProperty(ContractNoProperty, value); }
        }

        /// <summary>
        /// 机台ID
        /// </summary>
        [Label("机台号")]
        public static readonly IRefIdProperty MachineIdProperty = P<SilkWOProdNoteCriteria>.RegisterRefId<double>(e => e.MachineId, ReferenceType.Normal);
        /// <summary>
        /// Nullable double id of the chosen machine, null when none is chosen; it shares one
        /// reference with Machine, which is registered against MachineIdProperty.
        /// </summary>
        public double? MachineId
        {
            get { return GetRefNullableId(MachineIdProperty); }
            set { SetRefNullableId(MachineIdProperty, value); }
        }

        /// <summary>
        /// 机台
        /// </summary>
        [Label("机台号")]
        public static readonly RefEntityProperty<WipResource> MachineProperty = P<SilkWOProdNoteCriteria>.RegisterRef(e => e.Machine, MachineIdProperty);
        /// <summary>
        /// Entity side of the machine reference; because MachineProperty is registered with
        /// MachineIdProperty, this and MachineId describe the same reference through GetRefEntity
        /// and SetRefEntity.
        /// </summary>
        public WipResource Machine
        {
            get { return GetRefEntity(MachineProperty); }
            set { SetRefEntity(MachineProperty, value); }
        }

        /// <summary>
        /// 工序
        /// </summary>
        [Label("工序")]
        public static readonly Property<string> ProcessProperty = P<SilkWOProdNoteCriteria>.Register(e => e.Process);
        public string Process
        {
            get { return GetProperty(ProcessProperty); }
            set { SetProperty(ProcessProperty, value); }
        }

        /// <summary>
        /// 客户简称
        /// </summary>
        [Label("客户简称")]
        public static readonly Property<string> CustNameProperty = P<SilkWOProdNoteCriteria>.Register(e => e.CustName);
        public string CustName
        {
            get { return GetProperty(CustNameProperty); }
            set { SetProperty(CustNameProperty, value); }
        }

        /// <summary>
        /// 工单号
        /// </summary>
        [Label("工单号")]
        public static readonly Property<string> OrderNoProperty = P<SilkWOProdNoteCriteria>.Register(e => e.WorkOrderNo);
        /// <summary>
        /// Backed by OrderNoProperty, not a property named after WorkOrderNo, so code that looks
        /// this filter up by property must use OrderNoProperty.
        /// </summary>
        public string WorkOrderNo
        {
            get { return GetProperty(OrderNoProperty); }
            set { SetProperty(OrderNoProperty, value); }
        }
         /// <summary>
         /// 工单状态
         /// </summary>
         [Label("工单状态")]
        public static readonly Property<string> WorkOrderStateProperty = P<SilkWOProdNoteCriteria>.Register(e => e.WorkOrderState);
        public string WorkOrderState
        {
            get { return GetProperty(WorkOrderStateProperty); }
            set { SetProperty(WorkOrderStateProperty, value); }
        }


        /// <summary>
        /// 生产通知单状态
        /// </summary>
        [Label("生产通知单状态")]
        public static readonly Property<string> StateProperty = P<SilkWOProdNoteCriteria>.Register(e => e.State);
        public string State
        {
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

        /// <summary>
        /// 排产状态
        /// </summary>
        [Label("排产状态")]
        public static readonly Property<ScheduleState?> ScheduleStateProperty = P<SilkWOProdNoteCriteria>.Register(e => e.ScheduleState);
        /// <summary>
        /// Nullable, so the filter can be left without any schedule state.
        /// </summary>
        public ScheduleState? ScheduleState
        {
            get { return GetProperty(ScheduleStateProperty); }
            set { SetProperty(ScheduleStateProperty, value); }
        }
        /// <summary>
        /// 计划开始日期
        /// </summary>
        [Label("计划开始日期")]
        public static readonly Property<DateRange> PlanBeginDateProperty = P<SilkWOProdNoteCriteria>.Register(e => e.PlanBeginDate,
            new PropertyMetadata<DateRange> { DateTimePart = DateTimePart.DateTime });
        public DateRange PlanBeginDate
        {
            get { return GetProperty(PlanBeginDateProperty); }
            set { SetProperty(PlanBeginDateProperty, value); }
        }
        /// <summary>
        /// 计划完成日期
        /// </summary>
        [Label("计划完成日期")]
        public static readonly Property<DateRange> PlanEndDateProperty = P<SilkWOProdNoteCriteria>.Register(e => e.PlanEndDate,
            new PropertyMetadata<DateRange> { DateTimePart = DateTimePart.DateTime });
        public DateRange PlanEndDate
        {
            get { return GetProperty(PlanEndDateProperty); }
            set { SetProperty(PlanEndDateProperty, value); }
        }

        /// <summary>
        /// 备料时间
        /// </summary>
        [Label("备料时间")]
        public static readonly Property<DateRange> PreItemDateProperty = P<SilkWOProdNoteCriteria>.Register(e => e.PreItemDate,
            new PropertyMetadata<DateRange> { DateTimePart = DateTimePart.DateTime });
        public DateRange PreItemDate
        {
            get { return GetProperty(PreItemDateProperty); }
            set { SetProperty(PreItemDateProperty, value); }
        }

        /// <summary>
        /// 下发时间
        /// </summary>
        [Label("下发时间")]
        public static readonly Property<DateRange> ReleaseDateProperty = P<SilkWOProdNoteCriteria>.Register(e => e.ReleaseDate,
            new PropertyMetadata<DateRange> { DateTimePart = DateTimePart.DateTime });
        public DateRange ReleaseDate
        {
            get { return GetProperty(ReleaseDateProperty); }
            set { SetProperty(ReleaseDateProperty, value); }
        }

        /// <summary>
        /// 通知单类型
        /// </summary>
        [Label("通知单类型")]
        public static readonly Property<WorkOrderNoteType?> NoteTypeProperty = P<SilkWOProdNoteCriteria>.Register(e => e.NoteType);
        public WorkOrderNoteType? NoteType
        {
            get { return GetProperty(NoteTypeProperty); }
            set { SetProperty(NoteTypeProperty, value); }
        }

        /// <summary>
        /// 产品编码
        /// </summary>
        [Label("产品编码")]
        public static readonly Property<string> ProductCodeProperty = P<SilkWOProdNoteCriteria>.Register(e => e.ProductCode);
        /// <summary>
        /// Has only a getter here, so the value can be changed only through ProductCodeProperty
        /// with SetProperty, not through this member.
        /// </summary>
        public string ProductCode
        {
            get { return GetProperty(ProductCodeProperty); }
        }

        /// <summary>
        /// 产品名称
        /// </summary>
        [Label("产品名称")]
        public static readonly Property<string> ProductNameProperty = P<SilkWOProdNoteCriteria>.Register(e => e.ProductName);
        /// <summary>
        /// Like ProductCode, getter only; writes must go through ProductNameProperty.
        /// </summary>
        public string ProductName
        {
            get { return GetProperty(ProductNameProperty); }
        }
  
        /// <summary>
        /// 是否已完工
        /// </summary>
        [Label("是否已完工")]
        public static readonly Property<bool?> IsFinishProperty = P<SilkWOProdNoteCriteria>.Register(e => e.IsFinish);
        /// <summary>
        /// Three-valued: true, false, or null when the finish filter is not chosen.
        /// </summary>
        public bool? IsFinish
        {
            get { return GetProperty(IsFinishProperty); }
            set { SetProperty(IsFinishProperty, value); }
        }


        /// <summary>
        /// Resolves the controller from the runtime service container on each call and passes this
        /// criteria object itself, so every filter value set above, including the constructor
        /// defaults, reaches GetSilkWorkOrderList; its EntityList is the query result.
        /// </summary>
        protected override EntityList Fetch()
        {
            var service = AppRuntime.Service.Resolve<SilkWorkOrderController>();
            return service.GetSilkWorkOrderList(this);
        }
    }
}
