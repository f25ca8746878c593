/*
 * Defines a production scheduling record as a root data entity that the framework stores through
 * registered properties, not ordinary backing fields; the one exception is a cached field behind
 * OrgProcess. Each stored value pairs a static registration with a wrapper that reads and writes
 * through GetProperty and SetProperty. Each reference to a factory, process, machine, item or work
 * order pairs a double id registration with an entity registration bound to that id. A second
 * region exposes mostly read-only view properties whose values come along paths into the
 * referenced Item, lawn item, factory, work order, process and machine. Data-access filtering on
 * the class is tied to the FactoryId property by its name as a string.
 */
using CYVIVO.Core.Lib.DataEntitys;
using CYVIVO.Core.WorkOrders;
using CYVIVO.Core.Common;
using CYVIVO.DataAuth;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.MES.WorkOrders;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.WipResources;
using CYVIVO.Tech.Processs;
using System;
using SapOrderType = CYVIVO.MES.ProductionScheduling.SapOrderType;
using CYVIVO.WMS.INV;
using CYVIVO.MES.ProductionScheduling;
using WorkOrder = CYVIVO.MES.WorkOrders.WorkOrder;

namespace CYVIVO.MES.ProductionSchedulings
{
    /// <summary>
    /// 排产
    /// </summary>
    [RootEntity, Serializable]
    [ConditionQueryType(typeof(SchedulingCriteria))]
    [EntityDataAuth(typeof(EmployeeEnterprise), "FactoryId", true)]
    [Label("排产")]
    public class SchedulingBase : DataEntity
    {
        #region 属性
        /// <summary>
        /// 数据状态
        /// </summary>
        [Label("数据状态")]
        public static readonly Property<SchedulingState> StateProperty = P<SchedulingBase>.Register(e => e.State);
        /// <summary>
        /// 数据状态
        /// </summary>
        [Compare("数据状态")]
        public SchedulingState State
        {
            // State is a SchedulingState kept apart from BillState further down; the two are read
            // and written independently, and nothing in this class keeps them in step.
            get { return GetProperty(StateProperty); }
            // SetProperty writes into the framework's property store under StateProperty, not into
            // a field, which is why every wrapper in this class needs its static registration.
            set { SetProperty(StateProperty, value); }
        }
        /// <summary>
        /// 排产单号
        /// </summary>
        [Label("排产单号")]
        public static readonly Property<string> NoProperty = P<SchedulingBase>.Register(e => e.No);
        /// <summary>
        /// 排产单号
        /// </summary>
        public string No
        {
            // No is a plain string; this class neither generates nor validates the number.
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }
        /// <summary>
        /// 排产类型
        /// </summary>
        [Label("排产类型")]
        public static readonly Property<SapOrderType?> SchedulingTypeProperty = P<SchedulingBase>.Register(e => e.SchedulingType);
        /// <summary>
        /// 排产类型
        /// </summary>
        [Compare("排产类型")]
        public SapOrderType? SchedulingType
        {
            // SchedulingType is a nullable enum, so an unset value reads as null rather than as a
            // member of the enum. It is distinct from the string SapOrderType below, and the using
            // alias at the top fixes which enum type is meant.
            get { return GetProperty(SchedulingTypeProperty); }
            set { SetProperty(SchedulingTypeProperty, value); }
        }
        /// <summary>
        /// SAP工单类型
        /// </summary>
        [Label("SAP工单类型")]
        public static readonly Property<string> SapOrderTypeProperty = P<SchedulingBase>.Register(e => e.SapOrderType);
        /// <summary>
        /// SAP工单类型
        /// </summary>
        [Compare("SAP工单类型")]
        public string SapOrderType
        {
            // Holds the order type as free text. No conversion to or from the SchedulingType enum
            // happens in this class, so a caller that needs both must set both.
            get { return GetProperty(SapOrderTypeProperty); }
            set { SetProperty(SapOrderTypeProperty, value); }
        }
        /// <summary>
        /// SAP工单类型描述
        /// </summary>
        [Label("SAP工单类型描述")]
        public static readonly Property<string> SapOrderTypeDesProperty = P<SchedulingBase>.Register(e => e.SapOrderTypeDes);
        /// <summary>
        /// SAP工单类型描述
        /// </summary>
        public string SapOrderTypeDes
        {
            // Description text stored next to SapOrderType but not derived from it, so the two
            // change only when a caller writes each of them.
            get { return GetProperty(SapOrderTypeDesProperty); }
            set { SetProperty(SapOrderTypeDesProperty, value); }
        }
        /// <summary>
        /// 排序
        /// </summary>
        [Label("排序")]
        public static readonly Property<int> SortIndexProperty = P<SchedulingBase>.Register(e => e.SortIndex);
        /// <summary>
        /// 排序
        /// </summary>
        public int SortIndex
        {
            // SortIndex is a non-nullable int used for ordering; this class assigns no value
            // itself.
            get { return GetProperty(SortIndexProperty); }
            set { SetProperty(SortIndexProperty, value); }
        }
        /// <summary>
        /// 工厂
        /// </summary>
        [Label("工厂")]
        public static readonly IRefIdProperty FactoryIdProperty = P<SchedulingBase>.RegisterRefId<double>(e => e.FactoryId, ReferenceType.Normal);
        /// <summary>
        /// 工厂
        /// </summary>
        public double? FactoryId
        {
            // FactoryId is the only reference id that uses GetRefNullableId and SetRefNullableId;
            // the others go through GetRefId and SetRefId. The EntityDataAuth attribute on the
            // class names this property by the string "FactoryId", so renaming it would detach
            // data-access filtering without a compile error.
            get { return (double?)GetRefNullableId(FactoryIdProperty); }
            set { SetRefNullableId(FactoryIdProperty, value); }
        }

        /// <summary>
        /// 工厂
        /// </summary>
        public static readonly RefEntityProperty<Enterprise> FactoryProperty = P<SchedulingBase>.RegisterRef(e => e.Factory, FactoryIdProperty);
        /// <summary>
        /// 工厂
        /// </summary>
        public Enterprise Factory
        {
            // Factory is the entity side of the same reference, because RegisterRef is given
            // FactoryIdProperty. FactoryName and FactoryCode in the view region read their values
            // along this reference.
            get { return GetRefEntity(FactoryProperty); }
            set { SetRefEntity(FactoryProperty, value); }
        }
        /// <summary>
        /// 需求工厂
        /// </summary>
        [Label("需求工厂")]
        public static readonly IRefIdProperty ReqFactoryIdProperty = P<SchedulingBase>.RegisterRefId<double>(e => e.ReqFactoryId, ReferenceType.Normal);
        /// <summary>
        /// 需求工厂
        /// </summary> 
        public double? ReqFactoryId
        {
            // ReqFactoryId is a second, independent reference to Enterprise. It shares no storage
            // with FactoryId, and only FactoryId is named by the data-access attribute.
            get { return (double?)GetRefId(ReqFactoryIdProperty); }
            set { SetRefId(ReqFactoryIdProperty, value); }
        }
        /// <summary>
        /// 需求工厂
        /// </summary>
        public static readonly RefEntityProperty<Enterprise> ReqFactoryProperty = P<SchedulingBase>.RegisterRef(e => e.ReqFactory, ReqFactoryIdProperty);
        /// <summary>
        /// 需求工厂
        /// </summary>
        public Enterprise ReqFactory
        {
            // Entity side of the requesting-factory reference, bound to ReqFactoryIdProperty; no
            // view property in this class reads through it.
            get { return GetRefEntity(ReqFactoryProperty); }
            set { SetRefEntity(ReqFactoryProperty, value); }
        }
        /// <summary>
        /// 工序
        /// </summary>
        [Label("工序")]
        public static readonly Property<SchedulingProcess> ProcessProperty = P<SchedulingBase>.Register(e => e.Process);
        /// <summary>
        /// 工序
        /// </summary>
        [Compare("工序")]
        public SchedulingProcess Process
        {
            // Process holds a SchedulingProcess value stored directly, separate from the
            // MesProcess reference below; setting one does not change the other here.
            get { return GetProperty(ProcessProperty); }
            set { SetProperty(ProcessProperty, value); }
        }
        /// <summary>
        /// MES工序
        /// </summary>
        [Label("MES工序")]
        public static readonly IRefIdProperty MesProcessIdProperty = P<SchedulingBase>.RegisterRefId<double>(e => e.MesProcessId, ReferenceType.Normal);
        /// <summary>
        /// MES工序
        /// </summary>
        public double? MesProcessId
        {
            // This wrapper reads MesProcessId through GetRefId, while the OrgProcess getter reads
            // the same MesProcessIdProperty through GetRefNullableId.
            get { return (double?)GetRefId(MesProcessIdProperty); }
            set { SetRefId(MesProcessIdProperty, value); }
        }
        /// <summary>
        /// MES工序
        /// </summary>
        public static readonly RefEntityProperty<Process> MesProcessProperty = P<SchedulingBase>.RegisterRef(e => e.MesProcess, MesProcessIdProperty);
        /// <summary>
        /// MES工序
        /// </summary>
        public Process MesProcess
        {
            // Entity side bound to MesProcessIdProperty. OrgProcess reads its Code, and
            // MesProcessName reads its Name through a view path.
            get { return GetRefEntity(MesProcessProperty); }
            set { SetRefEntity(MesProcessProperty, value); }
        }

        /// <summary>
        /// NonSerialized keeps the cache out of binary serialization of this Serializable class. A
        /// deserialized copy therefore starts with a null _orgProcess and builds a new one on its
        /// next OrgProcess read.
        /// </summary>
        [NonSerialized]
        private SchedulingOrgProcess _orgProcess;
        /// <summary>
        /// 组织工序（由工序Id与工序编码得出，无工序时为 null）
        /// </summary>
        public SchedulingOrgProcess OrgProcess
        {
            get
            {
                // Reads the id through the nullable accessor so that a missing process can be
                // detected before anything is built.
                var processId = (double?)GetRefNullableId(MesProcessIdProperty);
                // When there is no process id, the getter returns null and leaves the cache field
                // as it is.
                if (processId == null) return null;
                // The object is built only on the first read that finds an id. Later reads return
                // that same instance without reading MesProcessId or MesProcess again.
                if (_orgProcess == null)
                    _orgProcess = new SchedulingOrgProcess { OrgProcessId = processId.Value, ProcessCode = MesProcess?.Code };
                // Example: MesProcessId 12 with a MesProcess whose Code is P1 gives OrgProcessId
                // 12 and ProcessCode P1. If MesProcess is null, the null-conditional leaves
                // ProcessCode null while OrgProcessId is still 12.
                return _orgProcess;
            }
        }
        /// <summary>
        /// 机台Id
        /// </summary>
        [Label("机台Id")]
        public static readonly IRefIdProperty WipResourceIdProperty = P<SchedulingBase>.RegisterRefId<double>(e => e.WipResourceId, ReferenceType.Normal);
        /// <summary>
        /// 机台Id
        /// </summary>
        public double? WipResourceId
        {
            // WipResourceId is the machine reference. The string properties Machine, StartMachine
            // and EndMachine below are stored separately and are not filled from it.
            get { return (double?)GetRefId(WipResourceIdProperty); }
            set { SetRefId(WipResourceIdProperty, value); }
        }
        /// <summary>
        /// 机台Id
        /// </summary>
        public static readonly RefEntityProperty<WipResource> WipResourceProperty = P<SchedulingBase>.RegisterRef(e => e.WipResource, WipResourceIdProperty);
        /// <summary>
        /// 机台Id
        /// </summary>
        public WipResource WipResource
        {
            // Entity side bound to WipResourceIdProperty; WipResourceName in the view region reads
            // its Name.
            get { return GetRefEntity(WipResourceProperty); }
            set { SetRefEntity(WipResourceProperty, value); }
        }
        /// <summary>
        /// 机台
        /// </summary>
        [Label("机台")]
        public static readonly Property<string> MachineProperty = P<SchedulingBase>.Register(e => e.Machine);
        /// <summary>
        /// 机台
        /// </summary>
        [Compare("机台")]
        public string Machine
        {
            // Free-text machine value, independent of WipResource; setting WipResourceId does not
            // fill it here.
            get { return GetProperty(MachineProperty); }
            set { SetProperty(MachineProperty, value); }
        }
        /// <summary>
        /// 起始机台
        /// </summary>
        [Label("起始机台")]
        public static readonly Property<string> StartMachineProperty = P<SchedulingBase>.Register(e => e.StartMachine);
        public string StartMachine
        {
            // StartMachine and EndMachine are plain strings with no ordering or range check in
            // this class, so an end machine that sorts before the start machine is not rejected
            // here.
            get { return GetProperty(StartMachineProperty); }
            set { SetProperty(StartMachineProperty, value); }
        }
        /// <summary>
        /// 结束机台
        /// </summary>
        [Label("结束机台")]
        public static readonly Property<string> EndMachineProperty = P<SchedulingBase>.Register(e => e.EndMachine);
        public string EndMachine
        {
            get { return GetProperty(EndMachineProperty); }
            set { SetProperty(EndMachineProperty, value); }
        }
        /// <summary>
        /// 合并增量任务（合并排产时持有它的排产单为主单）
        /// </summary>
        [Label("合并增量任务")]
        public static readonly Property<double?> MergeIncreaseTaskIdProperty = P<SchedulingBase>.Register(e => e.MergeIncreaseTaskId);
        public double? MergeIncreaseTaskId
        {
            // Stored as a plain nullable double, not registered as a reference, so there is no
            // navigation entity or view path for the task. A record with null here does not hold a
            // merge task.
            get { return GetProperty(MergeIncreaseTaskIdProperty); }
            set { SetProperty(MergeIncreaseTaskIdProperty, value); }
        }
        /// <summary>
        /// 办理按钮是否可用（查询时按机台设置，不存表）
        /// </summary>
        [Label("办理按钮是否可用")]
        public static readonly Property<bool> TransactBtnIsEnableProperty = P<SchedulingBase>.Register(e => e.TransactBtnIsEnable, true);
        public bool TransactBtnIsEnable
        {
            // Registered with a default of true, so a new instance reports the button as enabled
            // until code sets it to false.
            get { return GetProperty(TransactBtnIsEnableProperty); }
            set { SetProperty(TransactBtnIsEnableProperty, value); }
        }
        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<BillState> BillStateProperty = P<SchedulingBase>.Register(e => e.BillState);
        /// <summary>
        /// 状态
        /// </summary>
        [Compare("状态")]
        public BillState BillState
        {
            // BillState is a non-nullable enum, unlike SchedulingType, so a read always returns a
            // member of the enum and never null.
            get { return GetProperty(BillStateProperty); }
            set { SetProperty(BillStateProperty, value); }
        }
        /// <summary>
        /// 计划开始日期
        /// </summary>
        [Label("计划开始日期")]
        public static readonly Property<DateTime?> StartPlanDateProperty = P<SchedulingBase>.Register(e => e.StartPlanDate);
        /// <summary>
        /// 计划开始日期
        /// </summary>
        [Compare("计划开始日期")]
        public DateTime? StartPlanDate
        {
            // StartPlanDate and EndPlanDate are nullable, and this class does not check one
            // against the other; either can be null when it has not been set.
            get { return GetProperty(StartPlanDateProperty); }
            set { SetProperty(StartPlanDateProperty, value); }
        }
        /// <summary>
        /// 计划结束日期
        /// </summary>
        [Label("计划结束日期")]
        public static readonly Property<DateTime?> EndPlanDateProperty = P<SchedulingBase>.Register(e => e.EndPlanDate);
        /// <summary>
        /// 计划结束日期
        /// </summary>
        [Compare("计划结束日期")]
        public DateTime? EndPlanDate
        {
            get { return GetProperty(EndPlanDateProperty); }
            set { SetProperty(EndPlanDateProperty, value); }
        }
        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly IRefIdProperty ItemIdProperty = P<SchedulingBase>.RegisterRefId<double>(e => e.ItemId, ReferenceType.Normal);
        /// <summary>
        /// 物料编码
        /// </summary>
        [Compare("物料编码")]
        public double ItemId
        {
            // Unlike the other reference ids, ItemId is cast to a non-nullable double, so callers
            // receive a plain double rather than double?. Most paths in the view region start at
            // this Item reference.
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<SchedulingBase>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
        /// 物料编码
        /// </summary>
        public Item Item
        {
            // Entity side bound to ItemIdProperty; every view whose path begins with p.Item reads
            // through this reference.
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 下单数量
        /// </summary>
        [Label("下单数量")]
        public static readonly Property<decimal> QtyProperty = P<SchedulingBase>.Register(e => e.Qty);
        /// <summary>
        /// 下单数量
        /// </summary>
        [Compare("下单数量")]
        public decimal Qty
        {
            // Qty and the other quantity fields are independent decimals; this class computes none
            // of them from the others.
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }
        /// <summary>
        /// 放耗数量
        /// </summary>
        [Label("放耗数量")]
        public static readonly Property<decimal> DissipationQtyProperty = P<SchedulingBase>.Register(e => e.DissipationQty);
        /// <summary>
        /// 放耗数量
        /// </summary>
        [Compare("放耗数量")]
        public decimal DissipationQty
        {
            // DissipationQty is stored separately from the IsDisspation flag further down; setting
            // the quantity does not set the flag here.
            get { return GetProperty(DissipationQtyProperty); }
            set { SetProperty(DissipationQtyProperty, value); }
        }
        /// <summary>
        /// 预留批次
        /// </summary>
        [Label("预留批次")]
        public static readonly Property<string> GrassSilkLotProperty = P<SchedulingBase>.Register(e => e.GrassSilkLot);
        /// <summary>
        /// 预留批次
        /// </summary>
        [Label("预留批次")]
        public string GrassSilkLot
        {
            // Batch text with no reference registration, so no lot or item entity is loaded for
            // it.
            get { return GetProperty(GrassSilkLotProperty); }
            set { SetProperty(GrassSilkLotProperty, value); }
        }
        /// <summary>
        /// 南京计划备注
        /// </summary>
        [Label("南京计划备注")]
        public static readonly Property<string> NanjingRemarkProperty = P<SchedulingBase>.Register(e => e.NanjingRemark);
        /// <summary>
        /// 南京计划备注
        /// </summary>
        [Compare("南京计划备注")]
        public string NanjingRemark
        {
            // NanjingRemark, FactoryRemark and Remarks are three separate free-text fields with no
            // length or content check in this class.
            get { return GetProperty(NanjingRemarkProperty); }
            set { SetProperty(NanjingRemarkProperty, value); }
        }
        /// <summary>
        /// 工厂计划备注
        /// </summary>
        [Label("工厂计划备注")]
        public static readonly Property<string> FactoryRemarkProperty = P<SchedulingBase>.Register(e => e.FactoryRemark);
        /// <summary>
        /// 工厂计划备注
        /// </summary>
        [Compare("工厂计划备注")]
        public string FactoryRemark
        {
            get { return GetProperty(FactoryRemarkProperty); }
            set { SetProperty(FactoryRemarkProperty, value); }
        }
        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注")]
        public static readonly Property<string> RemarksProperty = P<SchedulingBase>.Register(e => e.Remarks);
        /// <summary>
        /// 备注
        /// </summary>
        [Compare("备注")]
        public string Remarks
        {
            get { return GetProperty(RemarksProperty); }
            set { SetProperty(RemarksProperty, value); }
        }
        /// <summary>
        /// 生产天数
        /// </summary>
        [Label("生产天数")]
        public static readonly Property<int> DaysProperty = P<SchedulingBase>.Register(e => e.Days);
        /// <summary>
        /// 生产天数
        /// </summary>
        [Compare("生产天数")]
        public int Days
        {
            // Days is an int kept apart from the date pairs. No date arithmetic happens here, so
            // Days is not recalculated when StartPlanDate, EndPlanDate or the tufting dates
            // change.
            get { return GetProperty(DaysProperty); }
            set { SetProperty(DaysProperty, value); }
        }
        /// <summary>
        /// 预计返修结束日期
        /// </summary>
        [Label("预计返修结束日期")]
        public static readonly Property<DateTime?> ExpectedDateProperty = P<SchedulingBase>.Register(e => e.ExpectedDate);
        /// <summary>
        /// 预计返修结束日期
        /// </summary>
        [Compare("预计返修结束日期")]
        public DateTime? ExpectedDate
        {
            // ExpectedDate and TuftingDate are nullable estimates stored independently of the
            // actual TuftedStartDate and TuftedEndDate below.
            get { return GetProperty(ExpectedDateProperty); }
            set { SetProperty(ExpectedDateProperty, value); }
        }
        /// <summary>
        /// 预计簇绒结束日期
        /// </summary>
        [Label("预计簇绒结束日期")]
        public static readonly Property<DateTime?> TuftingDateProperty = P<SchedulingBase>.Register(e => e.TuftingDate);
        /// <summary>
        /// 预计簇绒结束日期
        /// </summary>
        [Compare("预计簇绒结束日期")]
        public DateTime? TuftingDate
        {
            get { return GetProperty(TuftingDateProperty); }
            set { SetProperty(TuftingDateProperty, value); }
        }
        /// <summary>
        /// 草丝用量
        /// </summary>
        [Label("草丝用量")]
        public static readonly Property<decimal> GrassSilkQtyProperty = P<SchedulingBase>.Register(e => e.GrassSilkQty);
        /// <summary>
        /// 草丝用量
        /// </summary>
        [Compare("草丝用量")]
        public decimal GrassSilkQty
        {
            // GrassSilkQty is a separate decimal from NewSilkQty further down; neither is derived
            // from the other here.
            get { return GetProperty(GrassSilkQtyProperty); }
            set { SetProperty(GrassSilkQtyProperty, value); }
        }
        /// <summary>
        /// 簇绒开始日期
        /// </summary>
        [Label("簇绒开始日期")]
        public static readonly Property<DateTime?> TuftedStartDateProperty = P<SchedulingBase>.Register(e => e.TuftedStartDate);
        /// <summary>
        /// 簇绒开始日期
        /// </summary>
        [Compare("TuftedStartDate")]
        public DateTime? TuftedStartDate
        {
            // Actual tufting start. It is nullable and is not checked against TuftedEndDate in
            // this class.
            get { return GetProperty(TuftedStartDateProperty); }
            set { SetProperty(TuftedStartDateProperty, value); }
        }
        /// <summary>
        /// 簇绒结束日期
        /// </summary>
        [Label("簇绒结束日期")]
        public static readonly Property<DateTime?> TuftedEndDateProperty = P<SchedulingBase>.Register(e => e.TuftedEndDate);
        /// <summary>
        /// 簇绒结束日期
        /// </summary>
        [Compare("簇绒结束日期")]
        public DateTime? TuftedEndDate
        {
            // TuftedEndDate and the estimated TuftingDate are distinct properties; this class does
            // not copy one into the other.
            get { return GetProperty(TuftedEndDateProperty); }
            set { SetProperty(TuftedEndDateProperty, value); }
        }
        /// <summary>
        /// 订单剩余
        /// </summary>
        [Label("订单剩余")]
        public static readonly Property<decimal> RemainingQtyProperty = P<SchedulingBase>.Register(e => e.RemainingQty);
        /// <summary>
        /// 订单剩余
        /// </summary>
        [Compare("订单剩余")]
        public decimal RemainingQty
        {
            // RemainingQty is stored, not computed from Qty or from progress fields such as
            // SchedulingTotal, so it changes only when something sets it.
            get { return GetProperty(RemainingQtyProperty); }
            set { SetProperty(RemainingQtyProperty, value); }
        }
        /// <summary>
        /// 单混织
        /// </summary>
        [Label("单混织")]
        public static readonly Property<string> SingleWeavingProperty = P<SchedulingBase>.Register(e => e.SingleWeaving);
        /// <summary>
        /// 单混织
        /// </summary>
        [Compare("单混织")]
        public string SingleWeaving
        {
            // Stored as a string rather than an enum, so any text is accepted here.
            get { return GetProperty(SingleWeavingProperty); }
            set { SetProperty(SingleWeavingProperty, value); }
        }
        /// <summary>
        /// 加捻需求
        /// </summary>
        [Label("加捻需求")]
        public static readonly Property<decimal> TwistingQtyProperty = P<SchedulingBase>.Register(e => e.TwistingQty);
        /// <summary>
        /// 加捻需求
        /// </summary>
        [Compare("加捻需求")]
        public decimal TwistingQty
        {
            // TwistingQty sits alongside TwistingItem and TwistingNo, but each is set separately;
            // nothing here ties the quantity to the item.
            get { return GetProperty(TwistingQtyProperty); }
            set { SetProperty(TwistingQtyProperty, value); }
        }
        /// <summary>
        /// 团数
        /// </summary>
        [Label("团数")]
        public static readonly Property<decimal> CliqueQtyProperty = P<SchedulingBase>.Register(e => e.CliqueQty);
        /// <summary>
        /// 团数
        /// </summary>
        [Compare("团数")]
        public decimal CliqueQty
        {
            get { return GetProperty(CliqueQtyProperty); }
            set { SetProperty(CliqueQtyProperty, value); }
        }
        /// <summary>
        /// 加捻料号
        /// </summary>
        [Label("加捻料号")]
        public static readonly IRefIdProperty TwistingItemIdProperty = P<SchedulingBase>.RegisterRefId<double>(e => e.TwistingItemId, ReferenceType.Normal);
        /// <summary>
        /// 加捻料号Id
        /// </summary>
        [Compare("加捻料号Id")]
        public double? TwistingItemId
        {
            // Nullable twisting item reference read through GetRefId; the TwistingItemCode and
            // TwistingItemName views read through the entity bound to it.
            get { return (double?)GetRefId(TwistingItemIdProperty); }
            set { SetRefId(TwistingItemIdProperty, value); }
        }

        /// <summary>
        /// 加捻料号
        /// </summary>
        public static readonly RefEntityProperty<Item> TwistingItemProperty = P<SchedulingBase>.RegisterRef(e => e.TwistingItem, TwistingItemIdProperty);
        /// <summary>
        /// 加捻料号
        /// </summary>
        public Item TwistingItem
        {
            // Entity side bound to TwistingItemIdProperty. It is one of four Item references on
            // this class, with Item, ProdItem and IawnItem, and each has its own id property.
            get { return GetRefEntity(TwistingItemProperty); }
            set { SetRefEntity(TwistingItemProperty, value); }
        }
        /// <summary>
        /// 请购单号
        /// </summary>
        [Label("请购单号")]
        public static readonly Property<string> RequisitionNoProperty = P<SchedulingBase>.Register(e => e.RequisitionNo);
        /// <summary>
        /// 请购单号
        /// </summary>
        [Compare("请购单号")]
        public string RequisitionNo
        {
            // Stored as text only; no requisition entity is referenced.
            get { return GetProperty(RequisitionNoProperty); }
            set { SetProperty(RequisitionNoProperty, value); }
        }
        /// <summary>
        /// 块数
        /// </summary>
        [Label("块数")]
        public static readonly Property<decimal> BlockQtyProperty = P<SchedulingBase>.Register(e => e.BlockQty);
        /// <summary>
        /// 块数
        /// </summary>
        [Compare("块数")]
        public decimal BlockQty
        {
            // Counts such as BlockQty, RequisitionQty and BoxQty are decimals, not ints, so the
            // type does not reject fractional values.
            get { return GetProperty(BlockQtyProperty); }
            set { SetProperty(BlockQtyProperty, value); }
        }
        /// <summary>
        /// 需求卷数
        /// </summary>
        [Label("需求卷数")]
        public static readonly Property<decimal> RequisitionQtyProperty = P<SchedulingBase>.Register(e => e.RequisitionQty);
        /// <summary>
        /// 需求卷数
        /// </summary>
        [Compare("需求卷数")]
        public decimal RequisitionQty
        {
            get { return GetProperty(RequisitionQtyProperty); }
            set { SetProperty(RequisitionQtyProperty, value); }
        }
        /// <summary>
        /// 箱数
        /// </summary>
        [Label("箱数")]
        public static readonly Property<decimal> BoxQtyProperty = P<SchedulingBase>.Register(e => e.BoxQty);
        /// <summary>
        /// 箱数
        /// </summary>
        [Compare("箱数")]
        public decimal BoxQty
        {
            get { return GetProperty(BoxQtyProperty); }
            set { SetProperty(BoxQtyProperty, value); }
        }
        /// <summary>
        /// 已裁剪
        /// </summary>
        [Label("已裁剪")]
        public static readonly Property<decimal> CroppedProperty = P<SchedulingBase>.Register(e => e.Cropped);
        /// <summary>
        /// 已裁剪
        /// </summary>
        [Compare("已裁剪")]
        public decimal Cropped
        {
            // Cropped holds a decimal quantity, not a bool.
            get { return GetProperty(CroppedProperty); }
            set { SetProperty(CroppedProperty, value); }
        }
        /// <summary>
        /// 打卷卷数
        /// </summary>
        [Label("打卷卷数")]
        public static readonly Property<decimal> RolledQtyProperty = P<SchedulingBase>.Register(e => e.RolledQty);
        /// <summary>
        /// 打卷卷数
        /// </summary>
        [Compare("打卷卷数")]
        public decimal RolledQty
        {
            get { return GetProperty(RolledQtyProperty); }
            set { SetProperty(RolledQtyProperty, value); }
        }
        /// <summary>
        /// 箱数包装
        /// </summary>
        [Label("箱数包装")]
        public static readonly Property<decimal> BoxPackQtyProperty = P<SchedulingBase>.Register(e => e.BoxPackQty);
        /// <summary>
        /// 箱数包装
        /// </summary>
        [Compare("箱数包装")]
        public decimal BoxPackQty
        {
            get { return GetProperty(BoxPackQtyProperty); }
            set { SetProperty(BoxPackQtyProperty, value); }
        }
        /// <summary>
        /// 未完成量
        /// </summary>
        [Label("未完成量")]
        public static readonly Property<decimal> UnfinishedQtyProperty = P<SchedulingBase>.Register(e => e.UnfinishedQty);
        /// <summary>
        /// 未完成量
        /// </summary>
        [Compare("未完成量")]
        public decimal UnfinishedQty
        {
            // UnfinishedQty is stored apart from RemainingQty, SemiProductQty and the quantities
            // viewed from the work order; none of these is computed from another here.
            get { return GetProperty(UnfinishedQtyProperty); }
            set { SetProperty(UnfinishedQtyProperty, value); }
        }
        /// <summary>
        /// 分类
        /// </summary>
        [Label("分类")]
        public static readonly Property<string> ClassificationProperty = P<SchedulingBase>.Register(e => e.Classification);
        /// <summary>
        /// 分类
        /// </summary>
        [Compare("分类")]
        public string Classification
        {
            // Classification and CroppingMethod are free strings; no enum limits their values in
            // this class.
            get { return GetProperty(ClassificationProperty); }
            set { SetProperty(ClassificationProperty, value); }
        }
        /// <summary>
        /// 裁剪方式
        /// </summary>
        [Label("裁剪方式")]
        public static readonly Property<string> CroppingMethodProperty = P<SchedulingBase>.Register(e => e.CroppingMethod);
        /// <summary>
        /// 裁剪方式
        /// </summary>
        [Compare("裁剪方式")]
        public string CroppingMethod
        {
            get { return GetProperty(CroppingMethodProperty); }
            set { SetProperty(CroppingMethodProperty, value); }
        }
        /// <summary>
        /// 半成品待裁量
        /// </summary>
        [Label("半成品待裁量")]
        public static readonly Property<decimal> SemiProductQtyProperty = P<SchedulingBase>.Register(e => e.SemiProductQty);
        /// <summary>
        /// 半成品待裁量
        /// </summary>
        [Compare("半成品待裁量")]
        public decimal SemiProductQty
        {
            get { return GetProperty(SemiProductQtyProperty); }
            set { SetProperty(SemiProductQtyProperty, value); }
        }
        /// <summary>
        /// 订单数量差异
        /// </summary>
        [Label("订单数量差异")]
        public static readonly Property<decimal> DifferenceQtyProperty = P<SchedulingBase>.Register(e => e.DifferenceQty);
        /// <summary>
        /// 订单数量差异
        /// </summary>
        [Compare("订单数量差异")]
        public decimal DifferenceQty
        {
            // DifferenceQty, Changes and IsUpdateQty further down are three separate stored
            // fields; setting one leaves the others untouched.
            get { return GetProperty(DifferenceQtyProperty); }
            set { SetProperty(DifferenceQtyProperty, value); }
        }
        /// <summary>
        /// 订单变更内容
        /// </summary>
        [Label("订单变更内容")]
        public static readonly Property<string> ChangesProperty = P<SchedulingBase>.Register(e => e.Changes);
        /// <summary>
        /// 订单变更内容
        /// </summary>
        [Compare("订单变更内容")]
        public string Changes
        {
            get { return GetProperty(ChangesProperty); }
            set { SetProperty(ChangesProperty, value); }
        }
        /// <summary>
        /// 工单
        /// </summary>
        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<SchedulingBase>.RegisterRefId<double>(e => e.WorkOrderId, ReferenceType.Normal);
        /// <summary>
        /// 工单
        /// </summary>
        public double? WorkOrderId
        {
            // WorkOrderId is the reference followed by the OrderState, OrderQty, FinishQty,
            // WorkOrderSapOrderType and WorkOrderMrpView views.
            get { return (double?)GetRefId(WorkOrderIdProperty); }
            set { SetRefId(WorkOrderIdProperty, value); }
        }
        /// <summary>
        /// 工单
        /// </summary>
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<SchedulingBase>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);
        /// <summary>
        /// 工单
        /// </summary>
        public WorkOrder WorkOrder
        {
            // Entity side bound to WorkOrderIdProperty. WorkOrder here resolves through the using
            // alias to the type in CYVIVO.MES.WorkOrders.
            get { return GetRefEntity(WorkOrderProperty); }
            set { SetRefEntity(WorkOrderProperty, value); }
        }
        /// <summary>
        /// 工单号
        /// </summary>
        [Label("工单号")]
        public static readonly Property<string> OrderNoProperty = P<SchedulingBase>.Register(e => e.OrderNo);
        /// <summary>
        /// 工单号
        /// </summary>
        public string OrderNo
        {
            // OrderNo is its own stored string, not a view onto WorkOrder, so it is written
            // independently of WorkOrderId.
            get { return GetProperty(OrderNoProperty); }
            set { SetProperty(OrderNoProperty, value); }
        }
        /// <summary>
        /// 下达工厂日期
        /// </summary>
        [Label("下达工厂日期")]
        public static readonly Property<DateTime?> ReleaseFactoryDateProperty = P<SchedulingBase>.Register(e => e.ReleaseFactoryDate);
        /// <summary>
        /// 下达工厂日期
        /// </summary>
        [Compare("下达工厂日期")]
        public DateTime? ReleaseFactoryDate
        {
            // ReleaseFactoryDate and ReleaseShopDate are nullable and independent; the class
            // enforces no order between the two releases.
            get { return GetProperty(ReleaseFactoryDateProperty); }
            set { SetProperty(ReleaseFactoryDateProperty, value); }
        }
        /// <summary>
        /// 下达车间日期
        /// </summary>
        [Label("下达车间日期")]
        public static readonly Property<DateTime?> ReleaseShopDateProperty = P<SchedulingBase>.Register(e => e.ReleaseShopDate);
        /// <summary>
        /// 下达车间日期
        /// </summary>
        [Compare("下达车间日期")]
        public DateTime? ReleaseShopDate
        {
            get { return GetProperty(ReleaseShopDateProperty); }
            set { SetProperty(ReleaseShopDateProperty, value); }
        }
        /// <summary>
        /// 计划出货日期
        /// </summary>
        [Label("计划出货日期")]
        public static readonly Property<DateTime?> PlannedShipmentDateProperty = P<SchedulingBase>.Register(e => e.PlannedShipmentDate);
        /// <summary>
        /// 计划出货日期
        /// </summary>
        [Compare("计划出货日期")]
        public DateTime? PlannedShipmentDate
        {
            get { return GetProperty(PlannedShipmentDateProperty); }
            set { SetProperty(PlannedShipmentDateProperty, value); }
        }
        /// <summary>
        /// 客户简称
        /// </summary>
        [Label("客户简称")]
        public static readonly Property<string> CustNameProperty = P<SchedulingBase>.Register(e => e.CustName);
        /// <summary>
        /// 客户简称
        /// </summary>
        [Compare("客户简称")]
        public string CustName
        {
            // CustName, ContractNo and ContractLineNo are stored text values; no customer or
            // contract entity is referenced.
            get { return GetProperty(CustNameProperty); }
            set { SetProperty(CustNameProperty, value); }
        }
        /// <summary>
        /// 合同号
        /// </summary>
        [Label("合同号")]
        public static readonly Property<string> ContractNoProperty = P<SchedulingBase>.Register(e => e.ContractNo);
        /// <summary>
        /// 合同号
        /// </summary>
        [Compare("合同号")]
        public string ContractNo
        {
            get { return GetProperty(ContractNoProperty); }
            set { SetProperty(ContractNoProperty, value); }
        }
        /// <summary>
        /// 合同行号
        /// </summary>
        [Label("合同行号")]
        public static readonly Property<string> ContractLineNoProperty = P<SchedulingBase>.Register(e => e.ContractLineNo);
        /// <summary>
        /// 合同行号
        /// </summary>
        public string ContractLineNo
        {
            get { return GetProperty(ContractLineNoProperty); }
            set { SetProperty(ContractLineNoProperty, value); }
        }
        /// <summary>
        /// 合同确认日期
        /// </summary>
        [Label("合同确认日期")]
        public static readonly Property<DateTime?> ContractConfirmDateProperty = P<SchedulingBase>.Register(e => e.ContractConfirmDate);
        /// <summary>
        /// 合同确认日期
        /// </summary>
        public DateTime? ContractConfirmDate
        {
            // ContractConfirmDate is nullable, unlike PreparationDate below.
            get { return GetProperty(ContractConfirmDateProperty); }
            set { SetProperty(ContractConfirmDateProperty, value); }
        }
        /// <summary>
        /// 制单日期
        /// </summary>
        [Label("制单日期")]
        public static readonly Property<DateTime> PreparationDateProperty = P<SchedulingBase>.Register(e => e.PreparationDate);
        /// <summary>
        /// 制单日期
        /// </summary>
        [Compare("制单日期")]
        public DateTime PreparationDate
        {
            // PreparationDate is a non-nullable DateTime, so a read never returns null.
            get { return GetProperty(PreparationDateProperty); }
            set { SetProperty(PreparationDateProperty, value); }
        }
        /// <summary>
        /// 制单人
        /// </summary>
        [Label("制单人")]
        public static readonly Property<string> CreatorProperty = P<SchedulingBase>.Register(e => e.Creator);
        /// <summary>
        /// 制单人
        /// </summary>
        [Compare("制单人")]
        public string Creator
        {
            // Creator is stored as a string, not as an employee reference.
            get { return GetProperty(CreatorProperty); }
            set { SetProperty(CreatorProperty, value); }
        }
        /// <summary>
        /// 已簇绒累计
        /// </summary>
        [Label("已簇绒累计")]
        public static readonly Property<decimal> SchedulingTotalProperty = P<SchedulingBase>.Register(e => e.SchedulingTotal);
        /// <summary>
        /// 已簇绒累计
        /// </summary>
        public decimal SchedulingTotal
        {
            // SchedulingTotal, BackingPass and BackingUnPass are stored totals; they are not
            // summed from other records here.
            get { return GetProperty(SchedulingTotalProperty); }
            set { SetProperty(SchedulingTotalProperty, value); }
        }
        /// <summary>
        /// 已背胶合格
        /// </summary>
        [Label("已背胶合格")]
        public static readonly Property<decimal> BackingPassProperty = P<SchedulingBase>.Register(e => e.BackingPass);
        /// <summary>
        /// 已背胶合格
        /// </summary>
        public decimal BackingPass
        {
            get { return GetProperty(BackingPassProperty); }
            set { SetProperty(BackingPassProperty, value); }
        }
        /// <summary>
        /// 已背胶不合格
        /// </summary>
        [Label("已背胶不合格")]
        public static readonly Property<decimal> BackingUnPassProperty = P<SchedulingBase>.Register(e => e.BackingUnPass);
        /// <summary>
        /// 已背胶不合格
        /// </summary>
        public decimal BackingUnPass
        {
            get { return GetProperty(BackingUnPassProperty); }
            set { SetProperty(BackingUnPassProperty, value); }
        }
        /// <summary>
        /// 调拨工厂
        /// </summary>
        [Label("调拨工厂")]
        public static readonly Property<string> AllocateFactoryProperty = P<SchedulingBase>.Register(e => e.AllocateFactory);
        /// <summary>
        /// 调拨工厂
        /// </summary>
        public string AllocateFactory
        {
            // AllocateFactory is a string, unlike the Enterprise references behind FactoryId and
            // ReqFactoryId.
            get { return GetProperty(AllocateFactoryProperty); }
            set { SetProperty(AllocateFactoryProperty, value); }
        }
        /// <summary>
        /// 库存类型New
        /// </summary>
        [Label("库存类型New")]
        public static readonly Property<string> OnhandTypeProperty = P<SchedulingBase>.Register(e => e.OnhandType);
        /// <summary>
        /// 库存类型New
        /// </summary>
        public string OnhandType
        {
            // OnhandType and OnhandRemark are strings stored apart from the enum-typed InvType and
            // from InvRemark further down; nothing here copies values between the two pairs.
            get { return GetProperty(OnhandTypeProperty); }
            set { SetProperty(OnhandTypeProperty, value); }
        }
        /// <summary>
        /// 库存备注New
        /// </summary>
        [Label("库存备注New")]
        public static readonly Property<string> OnhandRemarkProperty = P<SchedulingBase>.Register(e => e.OnhandRemark);
        /// <summary>
        /// 库存备注New
        /// </summary>
        public string OnhandRemark
        {
            get { return GetProperty(OnhandRemarkProperty); }
            set { SetProperty(OnhandRemarkProperty, value); }
        }
        /// <summary>
        /// 已放耗
        /// </summary>
        [Label("已放耗")]
        public static readonly Property<bool> IsDisspationProperty = P<SchedulingBase>.Register(e => e.IsDisspation);
        /// <summary>
        /// 已放耗
        /// </summary>
        public bool IsDisspation
        {
            get { return GetProperty(IsDisspationProperty); }
            set { SetProperty(IsDisspationProperty, value); }
        }
        /// <summary>
        /// 来源
        /// </summary>
        [Label("来源")]
        public static readonly Property<SourceType> SourceProperty = P<SchedulingBase>.Register(e => e.Source);
        /// <summary>
        /// 来源
        /// </summary>
        public SourceType Source
        {
            // Source is a non-nullable SourceType, so a read always returns a member of the enum.
            get { return GetProperty(SourceProperty); }
            set { SetProperty(SourceProperty, value); }
        }
        /// <summary>
        /// 成品草丝
        /// </summary>
        [Label("成品草丝")]
        public static readonly IRefIdProperty ProdItemIdProperty = P<SchedulingBase>.RegisterRefId<double>(e => e.ProdItemId, ReferenceType.Normal);
        /// <summary>
        /// 成品草丝
        /// </summary>
        public double? ProdItemId
        {
            // ProdItemId and IawnItemId are nullable Item references; each has its own entity
            // property and its own code and name views.
            get { return (double?)GetRefId(ProdItemIdProperty); }
            set { SetRefId(ProdItemIdProperty, value); }
        }
        /// <summary>
        /// 成品草丝
        /// </summary>
        public static readonly RefEntityProperty<Item> ProdItemProperty = P<SchedulingBase>.RegisterRef(e => e.ProdItem, ProdItemIdProperty);
        /// <summary>
        /// 成品草丝
        /// </summary>
        public Item ProdItem
        {
            get { return GetRefEntity(ProdItemProperty); }
            set { SetRefEntity(ProdItemProperty, value); }
        }
        /// <summary>
        /// 草坪大货
        /// </summary>
        [Label("草坪大货")]
        public static readonly IRefIdProperty IawnItemIdProperty = P<SchedulingBase>.RegisterRefId<double>(e => e.IawnItemId, ReferenceType.Normal);
        /// <summary>
        /// 草坪大货
        /// </summary>
        public double? IawnItemId
        {
            // The Gauge and Breadth views read from the IawnItem reference, not from Item, so
            // their values depend on IawnItemId rather than ItemId.
            get { return (double?)GetRefId(IawnItemIdProperty); }
            set { SetRefId(IawnItemIdProperty, value); }
        }
        /// <summary>
        /// 草坪大货
        /// </summary>
        public static readonly RefEntityProperty<Item> IawnItemProperty = P<SchedulingBase>.RegisterRef(e => e.IawnItem, IawnItemIdProperty);
        /// <summary>
        /// 草坪大货
        /// </summary>
        public Item IawnItem
        {
            get { return GetRefEntity(IawnItemProperty); }
            set { SetRefEntity(IawnItemProperty, value); }
        }
        /// <summary>
        /// 合批
        /// </summary>
        [Label("合批")]
        public static readonly Property<bool> CombinedBatchProperty = P<SchedulingBase>.Register(e => e.CombinedBatch);
        /// <summary>
        /// 合批
        /// </summary>
        public bool CombinedBatch
        {
            // CombinedBatch is a plain bool stored on each record; nothing here links records that
            // share a batch.
            get { return GetProperty(CombinedBatchProperty); }
            set { SetProperty(CombinedBatchProperty, value); }
        }
        /// <summary>
        /// 报工数量
        /// </summary>
        [Label("报工数量")]
        public static readonly Property<decimal> ReportingQtyProperty = P<SchedulingBase>.Register(e => e.ReportingQty);
        /// <summary>
        /// 报工数量
        /// </summary>
        public decimal ReportingQty
        {
            // ReportingQty is stored apart from the FinishQty view of the work order; this class
            // does not sync them.
            get { return GetProperty(ReportingQtyProperty); }
            set { SetProperty(ReportingQtyProperty, value); }
        }
        /// <summary>
        /// 生产进度
        /// </summary>
        [Label("生产进度")]
        public static readonly Property<string> ProductionProperty = P<SchedulingBase>.Register(e => e.Production);
        /// <summary>
        /// 生产进度
        /// </summary>
        public string Production
        {
            // Production holds progress as text, not as a number derived from the quantities
            // above.
            get { return GetProperty(ProductionProperty); }
            set { SetProperty(ProductionProperty, value); }
        }
        /// <summary>
        /// 已关联色母排产
        /// </summary>
        [Label("已关联色母排产")]
        public static readonly Property<bool> IsColorMasterbatchProperty = P<SchedulingBase>.Register(e => e.IsColorMasterbatch);
        /// <summary>
        /// 已关联色母排产
        /// </summary>
        public bool IsColorMasterbatch
        {
            // IsColorMasterbatch, IsMasterbatch, IsKdkscheduling and IsTwisting are four
            // independent flags. Setting one does not affect the others, and no linked scheduling
            // record is loaded for them here.
            get { return GetProperty(IsColorMasterbatchProperty); }
            set { SetProperty(IsColorMasterbatchProperty, value); }
        }
        /// <summary>
        /// 已关联母粒排产
        /// </summary>
        [Label("已关联母粒排产")]
        public static readonly Property<bool> IsMasterbatchProperty = P<SchedulingBase>.Register(e => e.IsMasterbatch);
        /// <summary>
        /// 已关联母粒排产
        /// </summary>
        public bool IsMasterbatch
        {
            get { return GetProperty(IsMasterbatchProperty); }
            set { SetProperty(IsMasterbatchProperty, value); }
        }
        /// <summary>
        /// 已关联KDK热定型排产
        /// </summary>
        [Label("已关联KDK热定型排产")]
        public static readonly Property<bool> IsKdkschedulingProperty = P<SchedulingBase>.Register(e => e.IsKdkscheduling);
        /// <summary>
        /// 已关联KDK热定型排产
        /// </summary>
        public bool IsKdkscheduling
        {
            get { return GetProperty(IsKdkschedulingProperty); }
            set { SetProperty(IsKdkschedulingProperty, value); }
        }
        /// <summary>
        /// 已关联加捻排产
        /// </summary>
        [Label("已关联加捻排产")]
        public static readonly Property<bool> IsTwistingProperty = P<SchedulingBase>.Register(e => e.IsTwisting);
        /// <summary>
        /// 已关联加捻排产
        /// </summary>
        public bool IsTwisting
        {
            get { return GetProperty(IsTwistingProperty); }
            set { SetProperty(IsTwistingProperty, value); }
        }
        /// <summary>
        /// 是否只读
        /// </summary>
        [Label("是否只读")]
        public static readonly Property<bool> IsReadonlyProperty = P<SchedulingBase>.Register(e => e.IsReadonly);
        /// <summary>
        /// 是否只读
        /// </summary>
        public bool IsReadonly
        {
            // IsReadonly is an ordinary stored flag. The wrapper setters in this class do not
            // consult it, so they write the same way whether it is true or false.
            get { return GetProperty(IsReadonlyProperty); }
            set { SetProperty(IsReadonlyProperty, value); }
        }
        /// <summary>
        /// 复制源ID
        /// </summary>
        [Label("复制源ID")]
        public static readonly Property<double?> CopyIdProperty = P<SchedulingBase>.Register(e => e.CopyId);
        /// <summary>
        /// 复制源ID
        /// </summary>
        public double? CopyId
        {
            // CopyId is a plain nullable double, not a registered reference, so no source entity
            // is loaded from it.
            get { return GetProperty(CopyIdProperty); }
            set { SetProperty(CopyIdProperty, value); }
        }
        /// <summary>
        /// 新草丝用量
        /// </summary>
        [Label("新草丝用量")]
        public static readonly Property<decimal> NewSilkQtyProperty = P<SchedulingBase>.Register(e => e.NewSilkQty);
        /// <summary>
        /// 新草丝用量
        /// </summary>
        [Compare("新草丝用量")]
        public decimal NewSilkQty
        {
            get { return GetProperty(NewSilkQtyProperty); }
            set { SetProperty(NewSilkQtyProperty, value); }
        }
        /// <summary>
        /// 订单数量变更
        /// </summary>
        [Label("订单数量变更")]
        public static readonly Property<bool> IsUpdateQtyProperty = P<SchedulingBase>.Register(e => e.IsUpdateQty);
        /// <summary>
        /// 订单数量变更
        /// </summary>
        [Compare("订单数量变更")]
        public bool IsUpdateQty
        {
            get { return GetProperty(IsUpdateQtyProperty); }
            set { SetProperty(IsUpdateQtyProperty, value); }
        }
        /// <summary>
        /// 加捻排产单号
        /// </summary>
        [Label("加捻排产单号")]
        public static readonly Property<string> TwistingNoProperty = P<SchedulingBase>.Register(e => e.TwistingNo);
        /// <summary>
        /// 加捻排产单号
        /// </summary>
        public string TwistingNo
        {
            // TwistingNo and TwistingOrderNo are stored strings, independent of TwistingItemId.
            get { return GetProperty(TwistingNoProperty); }
            set { SetProperty(TwistingNoProperty, value); }
        }
        /// <summary>
        /// 套产编号
        /// </summary>
        [Label("套产编号")]
        public static readonly Property<string> OverProductionNoProperty = P<SchedulingBase>.Register(e => e.OverProductionNo);
        /// <summary>
        /// 套产编号
        /// </summary>
        public string OverProductionNo
        {
            get { return GetProperty(OverProductionNoProperty); }
            set { SetProperty(OverProductionNoProperty, value); }
        }
        /// <summary>
        /// 样品型号
        /// </summary>
        [Label("样品型号")]
        public static readonly Property<string> SampleModelProperty = P<SchedulingBase>.Register(e => e.SampleModel);
        /// <summary>
        /// 样品型号
        /// </summary>
        public string SampleModel
        {
            // SampleModel and SampleLabel are text fields kept apart from the IsSample value.
            get { return GetProperty(SampleModelProperty); }
            set { SetProperty(SampleModelProperty, value); }
        }
        /// <summary>
        /// 订单锁定
        /// </summary>
        [Label("订单锁定")]
        public static readonly Property<bool> OrderLockedProperty = P<SchedulingBase>.Register(e => e.OrderLocked);
        /// <summary>
        /// 订单锁定
        /// </summary>
        public bool OrderLocked
        {
            // OrderLocked is a stored flag only; the wrapper setters here do not read it before
            // writing.
            get { return GetProperty(OrderLockedProperty); }
            set { SetProperty(OrderLockedProperty, value); }
        }
        /// <summary>
        /// 合同评审
        /// </summary>
        [Label("合同评审")]
        public static readonly Property<SpclContractEnum?> HasSpclContractProperty = P<SchedulingBase>.Register(e => e.HasSpclContract);
        /// <summary>
        /// 合同评审
        /// </summary>
        public SpclContractEnum? HasSpclContract
        {
            // HasSpclContract is a nullable enum, so it can hold no value at all rather than a
            // default member.
            get { return GetProperty(HasSpclContractProperty); }
            set { SetProperty(HasSpclContractProperty, value); }
        }
        /// <summary>
        /// 色母号
        /// </summary>
        [Label("色母号")]
        public static readonly Property<string> ColorMasterProperty = P<SchedulingBase>.Register(e => e.ColorMaster);
        /// <summary>
        /// 色母号
        /// </summary>
        public string ColorMaster
        {
            get { return GetProperty(ColorMasterProperty); }
            set { SetProperty(ColorMasterProperty, value); }
        }
        /// <summary>
        /// 加捻工单号
        /// </summary>
        [Label("加捻工单号")]
        public static readonly Property<string> TwistingOrderNoProperty = P<SchedulingBase>.Register(e => e.TwistingOrderNo);
        /// <summary>
        /// 加捻工单号
        /// </summary>
        public string TwistingOrderNo
        {
            get { return GetProperty(TwistingOrderNoProperty); }
            set { SetProperty(TwistingOrderNoProperty, value); }
        }
        /// <summary>
        /// 是否样品
        /// </summary>
        [Label("是否样品")]
        public static readonly Property<YesNo?> IsSampleProperty = P<SchedulingBase>.Register(e => e.IsSample);
        /// <summary>
        /// 是否样品
        /// </summary>
        public YesNo? IsSample
        {
            // IsSample uses the nullable YesNo enum rather than bool, which gives three states:
            // yes, no and unset.
            get { return GetProperty(IsSampleProperty); }
            set { SetProperty(IsSampleProperty, value); }
        }
        /// <summary>
        /// 库存类型
        /// </summary>
        [Label("库存类型")]
        public static readonly Property<ZennotiaInvType?> InvTypeProperty = P<SchedulingBase>.Register(e => e.InvType);
        /// <summary>
        /// 库存类型
        /// </summary>
        public ZennotiaInvType? InvType
        {
            get { return GetProperty(InvTypeProperty); }
            set { SetProperty(InvTypeProperty, value); }
        }
        /// <summary>
        /// 库存备注
        /// </summary>
        [Label("库存备注")]
        public static readonly Property<string> InvRemarkProperty = P<SchedulingBase>.Register(e => e.InvRemark);
        /// <summary>
        /// 库存备注
        /// </summary>
        public string InvRemark
        {
            get { return GetProperty(InvRemarkProperty); }
            set { SetProperty(InvRemarkProperty, value); }
        }
        /// <summary>
        /// 样品标签
        /// </summary>
        [Label("样品标签")]
        public static readonly Property<string> SampleLabelProperty = P<SchedulingBase>.Register(e => e.SampleLabel);
        /// <summary>
        /// 样品标签
        /// </summary>
        public string SampleLabel
        {
            get { return GetProperty(SampleLabelProperty); }
            set { SetProperty(SampleLabelProperty, value); }
        }
        /// <summary>
        /// 总片数
        /// </summary>
        [Label("总片数")]
        public static readonly Property<decimal?> TotalFilmsProperty = P<SchedulingBase>.Register(e => e.TotalFilms);
        /// <summary>
        /// 总片数
        /// </summary>
        public decimal? TotalFilms
        {
            // TotalFilms is the only nullable decimal among the quantities, so a missing count
            // reads as null instead of a number.
            get { return GetProperty(TotalFilmsProperty); }
            set { SetProperty(TotalFilmsProperty, value); }
        }
        #endregion

        #region 视图属性

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<SchedulingBase>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode
        {
            // ItemCode has only a getter. Its value comes from the path given to RegisterView,
            // p.Item.Code, so it follows whichever item ItemId points to.
            get { return GetProperty(ItemCodeProperty); }
        }
        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<SchedulingBase>.RegisterView(e => e.ItemName, p => p.Item.Name);
        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
        }
        /// <summary>
        /// 型号
        /// </summary>
        [Label("型号")]
        public static readonly Property<string> PrductModelProperty = P<SchedulingBase>.RegisterView(e => e.PrductModel, p => p.Item.SpecificationModel);
        /// <summary>
        /// 型号
        /// </summary>
        public string PrductModel
        {
            // Reads Item.SpecificationModel, so this property's name differs from the name of its
            // source field.
            get { return GetProperty(PrductModelProperty); }
        }
        /// <summary>
        /// 物料组
        /// </summary>
        [Label("物料组")]
        public static readonly Property<string> ItemGroupNameProperty = P<SchedulingBase>.RegisterView(e => e.ItemGroupName, p => p.Item.ItemGroup.Name);
        /// <summary>
        /// 物料组
        /// </summary>
        public string ItemGroupName
        {
            // The path goes two references deep, from Item to its ItemGroup, and then reads Name.
            get { return GetProperty(ItemGroupNameProperty); }
        }
        /// <summary>
        /// MRP控制者
        /// </summary>
        [Label("MRP控制者")]
        public static readonly Property<string> MrpPersonProperty = P<SchedulingBase>.RegisterView(e => e.MrpPerson, p => p.Item.MrpPerson);
        /// <summary>
        /// MRP控制者
        /// </summary>
        public string MrpPerson
        {
            // MrpPerson reads the MrpPerson of the item, while WorkOrderMrpView at the end reads
            // MRP from the work order; the two come from different entities.
            get { return GetProperty(MrpPersonProperty); }
        }
        /// <summary>
        /// 草高
        /// </summary>
        [Label("草高")]
        public static readonly Property<string> PileheightProperty = P<SchedulingBase>.RegisterView(e => e.Pileheight, p => p.Item.Pileheight);
        /// <summary>
        /// 草高
        /// </summary>
        public string Pileheight
        {
            get { return GetProperty(PileheightProperty); }
        }
        /// <summary>
        /// 走针
        /// </summary>
        [Label("走针")]
        public static readonly Property<string> WalkNeedleProperty = P<SchedulingBase>.RegisterView(e => e.WalkNeedle, p => p.Item.WalkNeedle);
        /// <summary>
        /// 走针
        /// </summary>
        public string WalkNeedle
        {
            get { return GetProperty(WalkNeedleProperty); }
        }
        /// <summary>
        /// 草丝曲度
        /// </summary>
        [Label("草丝曲度")]
        public static readonly Property<string> CurvatureProperty = P<SchedulingBase>.RegisterView(e => e.Curvature, p => p.Item.Curvature);
        /// <summary>
        /// 草丝曲度
        /// </summary>
        public string Curvature
        {
            get { return GetProperty(CurvatureProperty); }
        }
        /// <summary>
        /// 行距
        /// </summary>
        [Label("行距")]
        public static readonly Property<string> GaugeProperty = P<SchedulingBase>.RegisterView(e => e.Gauge, p => p.IawnItem.Gauge);
        /// <summary>
        /// 行距
        /// </summary>
        public string Gauge
        {
            // Gauge is one of two views, with Breadth, that read IawnItem instead of Item.
            get { return GetProperty(GaugeProperty); }
        }
        /// <summary>
        /// 拔脱力等级
        /// </summary>
        [Label("拔脱力等级")]
        public static readonly Property<string> PulloutGradeProperty = P<SchedulingBase>.RegisterView(e => e.PulloutGrade, p => p.Item.PulloutGrade);
        /// <summary>
        /// 拔脱力等级
        /// </summary>
        public string PulloutGrade
        {
            get { return GetProperty(PulloutGradeProperty); }
        }
        /// <summary>
        /// 针数
        /// </summary>
        [Label("针数")]
        public static readonly Property<string> RootQtyDescProperty = P<SchedulingBase>.RegisterView(e => e.RootQtyDesc, p => p.Item.StitchRate);
        /// <summary>
        /// 针数
        /// </summary>
        public string RootQtyDesc
        {
            get { return GetProperty(RootQtyDescProperty); }
        }
        /// <summary>
        /// 织距
        /// </summary>
        [Label("织距")]
        public static readonly Property<string> StitchRateProperty = P<SchedulingBase>.RegisterView(e => e.StitchRate, p => p.Item.StitchRate);
        /// <summary>
        /// 织距
        /// </summary>
        public string StitchRate
        {
            get { return GetProperty(StitchRateProperty); }
        }
        /// <summary>
        /// 底布
        /// </summary>
        [Label("底布")]
        public static readonly Property<string> BaseClothProperty = P<SchedulingBase>.RegisterView(e => e.BaseCloth, p => p.Item.BaseCloth);
        /// <summary>
        /// 底布
        /// </summary>
        public string BaseCloth
        {
            get { return GetProperty(BaseClothProperty); }
        }
        /// <summary>
        /// 颜色
        /// </summary>
        [Label("颜色")]
        public static readonly Property<string> ColorProperty = P<SchedulingBase>.RegisterView(e => e.Color, p => p.Item.Color);
        /// <summary>
        /// 颜色
        /// </summary>
        public string Color
        {
            get { return GetProperty(ColorProperty); }
        }
        /// <summary>
        /// 材质
        /// </summary>
        [Label("材质")]
        public static readonly Property<string> MaterialProperty = P<SchedulingBase>.RegisterView(e => e.Material, p => p.Item.Material);
        /// <summary>
        /// 材质
        /// </summary>
        public string Material
        {
            get { return GetProperty(MaterialProperty); }
        }
        /// <summary>
        /// 背胶方式
        /// </summary>
        [Label("背胶方式")]
        public static readonly Property<string> BackAdheWayProperty = P<SchedulingBase>.RegisterView(e => e.BackAdheWay, p => p.Item.BackAdheWay);
        /// <summary>
        /// 背胶方式
        /// </summary>
        public string BackAdheWay
        {
            get { return GetProperty(BackAdheWayProperty); }
        }
        /// <summary>
        /// 工厂名称
        /// </summary>
        [Label("工厂名称")]
        public static readonly Property<string> FactoryNameProperty = P<SchedulingBase>.RegisterView(e => e.FactoryName, p => p.Factory.Name);
        /// <summary>
        /// 工厂名称
        /// </summary>
        public string FactoryName
        {
            // FactoryName is the only Factory view with a setter as well as a getter; FactoryCode
            // has only a getter.
            get { return GetProperty(FactoryNameProperty); }
            set { SetProperty(FactoryNameProperty, value); }
        }
        /// <summary>
        /// 幅宽
        /// </summary>
        [Label("幅宽")]
        public static readonly Property<decimal> BreadthProperty = P<SchedulingBase>.RegisterView(e => e.Breadth, p => p.IawnItem.CountBreadth);
        /// <summary>
        /// 幅宽
        /// </summary>
        public decimal Breadth
        {
            // Breadth reads IawnItem.CountBreadth as a non-nullable decimal view.
            get { return GetProperty(BreadthProperty); }
        }
        /// <summary>
        /// 工厂编码
        /// </summary>
        [Label("工厂编码")]
        public static readonly Property<string> FactoryCodeProperty = P<SchedulingBase>.RegisterView(e => e.FactoryCode, p => p.Factory.Code);
        /// <summary>
        /// 工厂编码
        /// </summary>
        public string FactoryCode
        {
            get { return GetProperty(FactoryCodeProperty); }
        }
        /// <summary>
        /// 工单状态
        /// </summary>
        [Label("工单状态")]
        public static readonly Property<WorkOrderState?> OrderStateProperty = P<SchedulingBase>.RegisterView(e => e.OrderState, p => p.WorkOrder.State);
        /// <summary>
        /// 工单状态
        /// </summary>
        public WorkOrderState? OrderState
        {
            // OrderState is typed as a nullable WorkOrderState, so the view can report no state.
            get { return GetProperty(OrderStateProperty); }
        }
        /// <summary>
        /// 工单数量
        /// </summary>
        [Label("工单数量")]
        public static readonly Property<decimal> OrderQtyProperty = P<SchedulingBase>.RegisterView(e => e.OrderQty, p => p.WorkOrder.PlanQty);
        /// <summary>
        /// 工单数量
        /// </summary>
        public decimal OrderQty
        {
            // OrderQty reads WorkOrder.PlanQty, and FinishQty below reads WorkOrder.FinishQty;
            // both follow WorkOrderId.
            get { return GetProperty(OrderQtyProperty); }
        }
        /// <summary>
        /// 工单完工数量
        /// </summary>
        [Label("工单完工数量")]
        public static readonly Property<decimal> FinishQtyProperty = P<SchedulingBase>.RegisterView(e => e.FinishQty, p => p.WorkOrder.FinishQty);
        /// <summary>
        /// 工单完工数量
        /// </summary>
        public decimal FinishQty
        {
            get { return GetProperty(FinishQtyProperty); }
        }
        /// <summary>
        /// 工单待产数量
        /// </summary>
        [Label("工单待产数量")]
        public static readonly Property<decimal> UnproducedQtyProperty = P<SchedulingBase>.Register(e => e.UnproducedQty);
        /// <summary>
        /// 工单待产数量
        /// </summary>
        public decimal UnproducedQty
        {
            // Unlike its neighbours in this region, UnproducedQty is registered with Register, not
            // RegisterView. It is therefore a stored value with a setter and does not read from
            // WorkOrder.
            get { return GetProperty(UnproducedQtyProperty); }
            set { SetProperty(UnproducedQtyProperty, value); }
        }
        /// <summary>
        /// 加捻料号
        /// </summary>
        [Label("加捻料号")]
        public static readonly Property<string> TwistingItemCodeProperty = P<SchedulingBase>.RegisterView(e => e.TwistingItemCode, p => p.TwistingItem.Code);
        /// <summary>
        /// 加捻料号
        /// </summary>
        public string TwistingItemCode
        {
            get { return GetProperty(TwistingItemCodeProperty); }
        }
        /// <summary>
        /// 加捻名称
        /// </summary>
        [Label("加捻名称")]
        public static readonly Property<string> TwistingItemNameProperty = P<SchedulingBase>.RegisterView(e => e.TwistingItemName, p => p.TwistingItem.Name);
        /// <summary>
        /// 加捻名称
        /// </summary>
        public string TwistingItemName
        {
            get { return GetProperty(TwistingItemNameProperty); }
        }
        /// <summary>
        /// 成品草丝编码
        /// </summary>
        [Label("成品草丝编码")]
        public static readonly Property<string> ProdItemCodeProperty = P<SchedulingBase>.RegisterView(e => e.ProdItemCode, p => p.ProdItem.Code);
        /// <summary>
        /// 成品草丝编码
        /// </summary>
        public string ProdItemCode
        {
            get { return GetProperty(ProdItemCodeProperty); }
        }
        /// <summary>
        /// 成品草丝名称
        /// </summary>
        [Label("成品草丝名称")]
        public static readonly Property<string> ProdItemNameProperty = P<SchedulingBase>.RegisterView(e => e.ProdItemName, p => p.ProdItem.Name);
        /// <summary>
        /// 成品草丝名称
        /// </summary>
        public string ProdItemName
        {
            get { return GetProperty(ProdItemNameProperty); }
        }
        /// <summary>
        /// 草坪大货料号
        /// </summary>
        [Label("草坪大货料号")]
        public static readonly Property<string> IawnItemCodeProperty = P<SchedulingBase>.RegisterView(e => e.IawnItemCode, p => p.IawnItem.Code);
        /// <summary>
        /// 草坪大货料号
        /// </summary>
        public string IawnItemCode
        {
            get { return GetProperty(IawnItemCodeProperty); }
        }
        /// <summary>
        /// 草坪大货名称
        /// </summary>
        [Label("草坪大货名称")]
        public static readonly Property<string> IawnItemNameProperty = P<SchedulingBase>.RegisterView(e => e.IawnItemName, p => p.IawnItem.Name);
        /// <summary>
        /// 草坪大货名称
        /// </summary>
        public string IawnItemName
        {
            get { return GetProperty(IawnItemNameProperty); }
        }
        /// <summary>
        /// MES工序名称
        /// </summary>
        [Label("MES工序名称")]
        public static readonly Property<string> MesProcessNameProperty = P<SchedulingBase>.RegisterView(e => e.MesProcessName, p => p.MesProcess.Name);
        /// <summary>
        /// MES工序名称
        /// </summary>
        public string MesProcessName
        {
            // MesProcessName has a setter even though it is registered as a view on
            // MesProcess.Name.
            get { return GetProperty(MesProcessNameProperty); }
            set { SetProperty(MesProcessNameProperty, value); }
        }
        /// <summary>
        /// Sap工单类型
        /// </summary>
        [Label("Sap工单类型")]
        public static readonly Property<string> WorkOrderSapOrderTypeProperty = P<SchedulingBase>.RegisterView(e => e.WorkOrderSapOrderType, p => p.WorkOrder.SapOrderType);
        /// <summary>
        /// Sap工单类型
        /// </summary>
        public string WorkOrderSapOrderType
        {
            // Reads SapOrderType from the linked work order, separate from this record's own
            // SapOrderType string.
            get { return GetProperty(WorkOrderSapOrderTypeProperty); }
        }
        /// <summary>
        /// 草坪系列
        /// </summary>
        [Label("草坪系列")]
        public static readonly Property<string> LawnseriesProperty = P<SchedulingBase>.RegisterView(e => e.Lawnseries, p => p.Item.Lawnseries);
        /// <summary>
        /// 草坪系列
        /// </summary>
        public string Lawnseries
        {
            get { return GetProperty(LawnseriesProperty); }
        }
        /// <summary>
        /// 机台名称
        /// </summary>
        [Label("机台名称")]
        public static readonly Property<string> WipResourceNameProperty = P<SchedulingBase>.RegisterView(e => e.WipResourceName, p => p.WipResource.Name);
        /// <summary>
        /// 机台名称
        /// </summary>
        public string WipResourceName
        {
            get { return GetProperty(WipResourceNameProperty); }
        }

        /// <summary>
        /// 工单的MRP控制者
        /// </summary>
        [Label("工单的MRP控制者")]
        public static readonly Property<string> WorkOrderMrpViewProperty = P<SchedulingBase>.RegisterView(e => e.WorkOrderMrpView, p => p.WorkOrder.MRP);
        /// <summary>
        /// 工单的MRP控制者
        /// </summary>
        public string WorkOrderMrpView
        {
            // Reads the work order's MRP field along WorkOrderId.
            get { return GetProperty(WorkOrderMrpViewProperty); }
        }
        #endregion

    }
}
