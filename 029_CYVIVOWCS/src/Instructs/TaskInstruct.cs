/*
 * Defines the link record that ties one InstructOperate to one TaskManagement and stores it in
 * TASK_INSTRUCT. Its own writable data is only the two reference ids. The barcode, addresses,
 * priority, completion time, type, warehouse code and both statuses are registered as views that
 * read through the InstructOperate reference. They are therefore read-only here and follow
 * whatever the referenced instruction holds. The static using of P<TaskInstruct> lets the
 * RegisterRefId, RegisterRef and RegisterView calls appear unqualified.
 */
using CYVIVO.Domain;
using CYVIVO.Inventory.Task;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.WMS;
using System;
using static CYVIVO.Domain.P<CYVIVO.WCS.Instructs.TaskInstruct>;

namespace CYVIVO.WCS.Instructs
{
    [RootEntity]
    [Label("任务指令关系")]
    [Serializable]
    public class TaskInstruct : DataEntity
    {
        #region 属性
        /// <summary>
        /// 指令操作信息
        /// </summary>
        public static readonly IRefIdProperty InstructOperateIdProperty = RegisterRefId(e => e.InstructOperateId, ReferenceType.Normal);
        /// <summary>
        /// Exposed as non-nullable double, unlike InstructOperate.WarehouseId, so the getter casts
        /// the stored reference id straight to double rather than double?.
        /// </summary>
        public double InstructOperateId
        {
            get { return (double)GetRefId(InstructOperateIdProperty); }
            set { SetRefId(InstructOperateIdProperty, value); }
        }
        /// <summary>
        /// Bound to InstructOperateIdProperty. Every view property below resolves through this
        /// reference, so pointing the row at a different instruction changes all of them at once.
        /// </summary>
        public static readonly RefEntityProperty<InstructOperate> InstructOperateProperty = RegisterRef(e => e.InstructOperate, InstructOperateIdProperty);
        public InstructOperate InstructOperate
        {
            get { return GetRefEntity(InstructOperateProperty); }
            set { SetRefEntity(InstructOperateProperty, value); }
        }
        /// <summary>
        /// 出库任务
        /// </summary>
        public static readonly IRefIdProperty TaskManagementIdProperty = RegisterRefId(e => e.TaskManagementId, ReferenceType.Normal);
        /// <summary>
        /// The second side of the link. Together with InstructOperateId it pairs one task with one
        /// instruction, and the same cast to non-nullable double applies.
        /// </summary>
        public double TaskManagementId
        {
            get { return (double)GetRefId(TaskManagementIdProperty); }
            set { SetRefId(TaskManagementIdProperty, value); }
        }
        public static readonly RefEntityProperty<TaskManagement> TaskManagementProperty = RegisterRef(e => e.TaskManagement, TaskManagementIdProperty);
        public TaskManagement TaskManagement
        {
            get { return GetRefEntity(TaskManagementProperty); }
            set { SetRefEntity(TaskManagementProperty, value); }
        }

        /// <summary>
        /// 垛条码
        /// </summary>
        [Label("垛条码")]
        public static readonly Property<string> PalletBarcodeProperty = RegisterView(e => e.PalletBarcode, p => p.InstructOperate.PalletBarcode);
        /// <summary>
        /// View property: the lambda p =&gt; p.InstructOperate.PalletBarcode names the source
        /// field, and the accessor has only a getter because the value belongs to the referenced
        /// InstructOperate.
        /// </summary>
        public string PalletBarcode
        {
            get { return GetProperty(PalletBarcodeProperty); }
        }

        [Label("起始地址")]
        public static readonly Property<string> StartAddrProperty = RegisterView(e => e.StartAddr, p => p.InstructOperate.StartAddr);
        public string StartAddr
        {
            get { return GetProperty(StartAddrProperty); }
        }

        [Label("当前地址")]
        public static readonly Property<string> CurrentAddrProperty = RegisterView(e => e.CurrentAddr, p => p.InstructOperate.CurrentAddr);
        public string CurrentAddr
        {
            get { return GetProperty(CurrentAddrProperty); }
        }

        [Label("目的地址")]
        public static readonly Property<string> DestinationAddrProperty = RegisterView(e => e.DestinationAddr, p => p.InstructOperate.DestinationAddr);
        public string DestinationAddr
        {
            get { return GetProperty(DestinationAddrProperty); }
        }

        [Label("下一步地址")]
        public static readonly Property<string> NextAddrProperty = RegisterView(e => e.NextAddr, p => p.InstructOperate.NextAddr);
        public string NextAddr
        {
            get { return GetProperty(NextAddrProperty); }
        }

        [Label("实际目的地址")]
        public static readonly Property<string> ActualDestAddrProperty = RegisterView(e => e.ActualDestAddr, p => p.InstructOperate.ActualDestAddr);
        public string ActualDestAddr
        {
            get { return GetProperty(ActualDestAddrProperty); }
        }

        /// <summary>
        /// 优先级
        /// </summary>
        [Label("优先级")]
        public static readonly Property<int> PriorityProperty = RegisterView(e => e.Priority, p => p.InstructOperate.Priority);
        public int Priority
        {
            get { return GetProperty(PriorityProperty); }
        }

        /// <summary>
        /// 指令完成时间
        /// </summary>
        [Label("完成时间")]
        public static readonly Property<DateTime?> CompleteTimeProperty = RegisterView(e=>e.CompleteTime, e => e.InstructOperate.CompleteTime);
        /// <summary>
        /// Mirrors the nullable completion time of the referenced instruction, so it has no value
        /// while that instruction has none.
        /// </summary>
        public DateTime? CompleteTime
        {
            get { return GetProperty(CompleteTimeProperty); }
        }

        /// <summary>
        /// 指令类型
        /// </summary>
        [Label("类型")]
        public static readonly Property<string> InstructTypeProperty = RegisterView(e => e.InstructType, p => p.InstructOperate.InstructType);
        public string InstructType
        {
            get { return GetProperty(InstructTypeProperty); }
        }

        /// <summary>
        /// 仓库编码
        /// </summary>
        [Label("仓库")]
        public static readonly Property<string> WarehouseCodeProperty = RegisterView(e => e.WarehouseCode, p => p.InstructOperate.Warehouse.Code);
        /// <summary>
        /// Goes two references deep, through InstructOperate and then its Warehouse, to read the
        /// warehouse Code. Because InstructOperate.WarehouseId is nullable, this view depends on
        /// that optional link being set.
        /// </summary>
        public string WarehouseCode
        {
            get { return GetProperty(WarehouseCodeProperty); }
        }

        /// <summary>
        /// WCS需要反馈的状态
        /// </summary>
        [Label("WCS指令状态")]
        public static readonly Property<WCSStatus> WcsStatusProperty =RegisterView(e => e.WcsStatus, p => p.InstructOperate.WcsStatus);
        /// <summary>
        /// Both statuses are mirrored, but DocumentCode, IsWcsSelf and WarehouseId are not, so
        /// those must be read from InstructOperate itself.
        /// </summary>
        public WCSStatus WcsStatus
        {
            get { return GetProperty(WcsStatusProperty); }
        }

        /// <summary>
        /// WMS与WCS交互的指令状态
        /// </summary>
        [Label("WMS指令状态")]
        public static readonly Property<WMSStatus> WmsStatusProperty = RegisterView(e => e.WmsStatus, p => p.InstructOperate.WmsStatus);
        public WMSStatus WmsStatus
        {
            get { return GetProperty(WmsStatusProperty); }
        }
        #endregion
    }

    internal class TaskInstructConfig : EntityConfig<TaskInstruct>
    {
        protected override void ConfigMeta()
        {
            // TASK_INSTRUCT has no WCS_ prefix, unlike the other two tables in these files, so any
            // code or query naming the table must use this exact name.
            Meta.MapTable("TASK_INSTRUCT").MapAllProperties();
            //启用历史追溯
            Meta.EnablePhantoms();
            Meta.DisableDataSync();
        }
    }
}
