/*
 * Gives the handheld task lists their own names for task data on top of the main entity. Most
 * members are read-only expression wrappers or RegisterView properties over existing fields and
 * reference paths. A few compute a value on each read: for example, ItemQcState maps Normal,
 * Disqualification and PendingDestroy to 0, 1 and 2, and maps any other or missing stock state to
 * null. The later Register properties are stored columns. The file also holds the count-result
 * enum, a holder for receiver names, the controller method that fills it from a task, and an
 * employee-name view on TaskOperator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Warehouses;

namespace CYVIVO.Inventory.Task
{
    /// <summary>
    /// 手持端任务列表（波次拣货、按标签盘点）对任务字段的叫法：多是已有字段的别名（查询时按所指的列翻译），
    /// 另有队列状态、预计完成时间、导入记录、要求贴标这几列
    /// </summary>
    public partial class TaskManagement
    {
        /// <summary>
        /// Code has only a getter, so the number is changed through No; the view registration ties
        /// Code to the same field.
        /// </summary>
        [Label("任务编码")]
        public static readonly Property<string> CodeProperty = P<TaskManagement>.RegisterView(e => e.Code, p => p.No);
        /// <summary>任务编码（即任务号 No）</summary>
        public string Code => this.No;

        /// <summary>
        /// The path runs through the FromWarehouse reference, so the value comes from the warehouse
        /// record rather than from a task column; SourceWarehoueCode uses the same path.
        /// </summary>
        [Label("冗余字段2")]
        public static readonly Property<string> RedundantField2Property = P<TaskManagement>.RegisterView(e => e.RedundantField2, p => p.FromWarehouse.Code);
        /// <summary>冗余字段2：来源仓库编码</summary>
        public string RedundantField2 => GetProperty(RedundantField2Property);

        /// <summary>
        /// Same pattern through FromArea, matching FromAreaCode and FromAreaBinCode.
        /// </summary>
        [Label("冗余字段3")]
        public static readonly Property<string> RedundantField3Property = P<TaskManagement>.RegisterView(e => e.RedundantField3, p => p.FromArea.Code);
        /// <summary>冗余字段3：来源库区编码</summary>
        public string RedundantField3 => GetProperty(RedundantField3Property);

        /// <summary>
        /// Follows the SuggestFromLoc reference; SuggestFromLocCode, FromStorageLocationCode and
        /// StorageLocationCode give the same location's code.
        /// </summary>
        [Label("冗余字段5")]
        public static readonly Property<string> RedundantField5Property = P<TaskManagement>.RegisterView(e => e.RedundantField5, p => p.SuggestFromLoc.Code);
        /// <summary>冗余字段5：建议来源库位编码</summary>
        public string RedundantField5 => GetProperty(RedundantField5Property);

        /// <summary>来源单据号（即 BillNo）</summary>
        public string ReferenceDocNo => this.BillNo;

        /// <summary>来源批次编码（即建议批次编码）</summary>
        public string FromLotCode => this.SuggestLotCode;

        /// <summary>来源仓库编码</summary>
        public string FromWarehouseExactCode => this.SourceWarehoueCode;

        /// <summary>来源仓库Id</summary>
        public double? FromWarehouseExactId => this.FromWarehouseId;

        /// <summary>来源库区编码</summary>
        public string FromAreaBinCode => this.FromAreaCode;

        /// <summary>来源库位Id（即建议来源库位）</summary>
        public double? FromStorageLocationId => this.SuggestFromLocId;

        /// <summary>来源库位编码（即建议来源库位编码）</summary>
        public string FromStorageLocationCode => this.SuggestFromLocCode;

        /// <summary>目标仓库编码</summary>
        public string ToWarehouseExactCode => this.ToWarehouseCode;

        /// <summary>目标库区编码（按目标库区Id取库区）</summary>
        public string ToAreaBinCode => this.ToAreaId.HasValue ? RF.GetById<StorageArea>(this.ToAreaId.Value)?.Code : null;

        /// <summary>目标库位编码（即建议目标库位编码）</summary>
        public string ToStorageLocationCode => this.SuggestToLocCode;

        /// <summary>目标LPN（即建议目标LPN）</summary>
        public string ToLpn => this.SuggestToLpn;

        /// <summary>指令数量（即任务数量）</summary>
        public decimal? CommandQty => this.Qty;

        /// <summary>作业数量（即实际数量）</summary>
        public decimal? OperationQty => this.ActualQty;

        /// <summary>指定的作业人员（即 OperatorList）</summary>
        public EntityList<TaskOperator> TaskOperatorList => this.OperatorList;

        /// <summary>领取人Id（即 GetById）</summary>
        public double? ReceiveBy => this.GetById;

        /// <summary>批次号（即建议批次编码）</summary>
        public string Lot => this.SuggestLotCode;

        /// <summary>规格（即物料规格型号）</summary>
        public string Specification => this.ItemSpecificationModel;

        /// <summary>
        /// The getter returns null without reading the view when ItemId is empty; otherwise the
        /// value follows Item.UnitId. ToAreaBinCode above works differently: it calls RF.GetById
        /// with ToAreaId on each read, and the ?. gives null when that call returns null.
        /// </summary>
        [Label("物料单位Id")]
        public static readonly Property<double?> ItemUnitIdProperty = P<TaskManagement>.RegisterView(e => e.ItemUnitId, p => p.Item.UnitId);
        /// <summary>物料单位Id</summary>
        public double? ItemUnitId => this.ItemId.HasValue ? GetProperty(ItemUnitIdProperty) : null;

        /// <summary>数量单位（即物料单位名称）</summary>
        public string QtyUnit => this.ItemUnitName;

        /// <summary>库区Id（即来源库区）</summary>
        public double? StorageAreaId => this.FromAreaId;

        /// <summary>库区编码（即来源库区编码）</summary>
        public string StorageAreaCode => this.FromAreaCode;

        /// <summary>库位Id（即建议来源库位）</summary>
        public double? StorageLocationId => this.SuggestFromLocId;

        /// <summary>库位编码（即建议来源库位编码）</summary>
        public string StorageLocationCode => this.SuggestFromLocCode;

        /// <summary>仓库Id（即来源仓库）</summary>
        public double? WarehouseId => this.FromWarehouseId;

        /// <summary>LPN（即建议来源LPN）</summary>
        public string Lpn => this.SuggestFromLpn;

        /// <summary>建议数量（即任务数量）</summary>
        public decimal? SuggestQty => this.Qty;

        /// <summary>任务数量</summary>
        public decimal? TaskQty => this.Qty;

        /// <summary>
        /// Read-only view over CreateDate; the getter reads CreateDate directly rather than going
        /// through CreateOnProperty.
        /// </summary>
        [Label("创建时间")]
        public static readonly Property<DateTime?> CreateOnProperty = P<TaskManagement>.RegisterView(e => e.CreateOn, p => p.CreateDate);
        /// <summary>创建时间（即 CreateDate）</summary>
        public DateTime? CreateOn => this.CreateDate;

        /// <summary>物料质量状态：合格 0，不合格 1，待销毁 2（按库存状态，其他状态为空）</summary>
        public int? ItemQcState => this.OnhandState switch
        {
            Onhands.OnhandState.Normal => 0,
            Onhands.OnhandState.Disqualification => 1,
            Onhands.OnhandState.PendingDestroy => 2,
            _ => (int?)null
        };

        /// <summary>物料状态名称（即库存状态的显示名）</summary>
        public string ItemStateName => this.OnhandState.ToLabel();

        /// <summary>库位类型：建议来源库位为拣货库位时为拣货库位</summary>
        public CYVIVO.WMS.Common.StorageLocationType? StorageLocationType => this.SuggestFromLoc == null ? (CYVIVO.WMS.Common.StorageLocationType?)null
            : this.SuggestFromLoc.IsPick ? CYVIVO.WMS.Common.StorageLocationType.Pick : CYVIVO.WMS.Common.StorageLocationType.Normal;

        /// <summary>盘点结果：未记实际数量时为空，否则按实际数量与任务数量比较</summary>
        public CountResultType? CountResultType => !this.ActualQty.HasValue ? (CountResultType?)null
            : this.ActualQty.Value > this.Qty ? Task.CountResultType.Surplus
            : this.ActualQty.Value < this.Qty ? Task.CountResultType.Loss : Task.CountResultType.Equal;

        /// <summary>
        /// Unlike the aliases above, Sn and the properties after it are stored with Register, so
        /// each keeps its own value. StorageLocationType above is computed on each read instead: it
        /// is null without a suggested source location, Pick when that location's IsPick is true,
        /// and Normal otherwise.
        /// </summary>
        [Label("序列号")]
        public static readonly Property<string> SnProperty = P<TaskManagement>.Register(e => e.Sn);
        /// <summary>作业的序列号</summary>
        public string Sn
        {
            get { return GetProperty(SnProperty); }
            set { SetProperty(SnProperty, value); }
        }

        /// <summary>
        /// Stored apart from Sn; nothing here relates the two values.
        /// </summary>
        [Label("标签号")]
        public static readonly Property<string> LabelNoProperty = P<TaskManagement>.Register(e => e.LabelNo);
        /// <summary>作业的标签号</summary>
        public string LabelNo
        {
            get { return GetProperty(LabelNoProperty); }
            set { SetProperty(LabelNoProperty, value); }
        }

        /// <summary>
        /// Stored as free text rather than an enum, so any string is accepted here.
        /// </summary>
        [Label("分配策略")]
        public static readonly Property<string> AllocationStrategyProperty = P<TaskManagement>.Register(e => e.AllocationStrategy);
        /// <summary>生成任务时的分配策略</summary>
        public string AllocationStrategy
        {
            get { return GetProperty(AllocationStrategyProperty); }
            set { SetProperty(AllocationStrategyProperty, value); }
        }

        /// <summary>
        /// These three NewInventory fields are separate from ItemExtProp, ItemExtPropName and the
        /// location references, so setting them leaves the task's own item attributes and locations
        /// unchanged.
        /// </summary>
        [Label("盘盈物料扩展属性")]
        public static readonly Property<string> NewInventoryItemExtPropProperty = P<TaskManagement>.Register(e => e.NewInventoryItemExtProp);
        /// <summary>盘盈（新增库存）的物料扩展属性</summary>
        public string NewInventoryItemExtProp
        {
            get { return GetProperty(NewInventoryItemExtPropProperty); }
            set { SetProperty(NewInventoryItemExtPropProperty, value); }
        }

        [Label("盘盈物料扩展属性名称")]
        public static readonly Property<string> NewInventoryItemExtPropNameProperty = P<TaskManagement>.Register(e => e.NewInventoryItemExtPropName);
        /// <summary>盘盈（新增库存）的物料扩展属性名称</summary>
        public string NewInventoryItemExtPropName
        {
            get { return GetProperty(NewInventoryItemExtPropNameProperty); }
            set { SetProperty(NewInventoryItemExtPropNameProperty, value); }
        }

        /// <summary>
        /// Holds a location code string rather than an id, so unlike SuggestToLocId it has no
        /// reference to navigate.
        /// </summary>
        [Label("盘盈库位")]
        public static readonly Property<string> NewInventoryLocationCodeProperty = P<TaskManagement>.Register(e => e.NewInventoryLocationCode);
        /// <summary>盘盈（新增库存）的库位编码</summary>
        public string NewInventoryLocationCode
        {
            get { return GetProperty(NewInventoryLocationCodeProperty); }
            set { SetProperty(NewInventoryLocationCodeProperty, value); }
        }

        /// <summary>
        /// Stores the mode name as text, not as a reference.
        /// </summary>
        [Label("仓库作业模式")]
        public static readonly Property<string> WarehouseWorkingModeNameProperty = P<TaskManagement>.Register(e => e.WarehouseWorkingModeName);
        /// <summary>仓库作业模式名称</summary>
        public string WarehouseWorkingModeName
        {
            get { return GetProperty(WarehouseWorkingModeNameProperty); }
            set { SetProperty(WarehouseWorkingModeNameProperty, value); }
        }

        /// <summary>
        /// Free-text queue description, kept apart from State and StateDesc.
        /// </summary>
        [Label("队列状态")]
        public static readonly Property<string> QueueStateProperty = P<TaskManagement>.Register(e => e.QueueState);
        /// <summary>队列状态（设备排队的状态说明）</summary>
        public string QueueState
        {
            get { return GetProperty(QueueStateProperty); }
            set { SetProperty(QueueStateProperty, value); }
        }

        /// <summary>
        /// Nullable; nothing here derives it from ReleaseDate or BeginDate.
        /// </summary>
        [Label("预计完成时间")]
        public static readonly Property<DateTime?> ExpectCompleteTimeProperty = P<TaskManagement>.Register(e => e.ExpectCompleteTime);
        /// <summary>预计完成时间</summary>
        public DateTime? ExpectCompleteTime
        {
            get { return GetProperty(ExpectCompleteTimeProperty); }
            set { SetProperty(ExpectCompleteTimeProperty, value); }
        }

        /// <summary>
        /// Non-nullable bool, so unlike HasOptimizeTask it has no unset value distinct from false.
        /// </summary>
        [Label("有导入记录")]
        public static readonly Property<bool> HasExcelImportLogProperty = P<TaskManagement>.Register(e => e.HasExcelImportLog);
        /// <summary>已由Excel导入序列号</summary>
        public bool HasExcelImportLog
        {
            get { return GetProperty(HasExcelImportLogProperty); }
            set { SetProperty(HasExcelImportLogProperty, value); }
        }

        /// <summary>
        /// Same non-nullable form as HasExcelImportLog.
        /// </summary>
        [Label("要求贴标")]
        public static readonly Property<bool> RequireTagFlagProperty = P<TaskManagement>.Register(e => e.RequireTagFlag);
        /// <summary>作业时要求贴标签</summary>
        public bool RequireTagFlag
        {
            get { return GetProperty(RequireTagFlagProperty); }
            set { SetProperty(RequireTagFlagProperty, value); }
        }
    }

    /// <summary>
    /// 盘点结果类型
    /// </summary>
    public enum CountResultType
    {
        /// <summary>
        /// The CountResultType property gives Equal when ActualQty equals Qty. For example, Qty 10
        /// with ActualQty 12 gives Surplus and with 8 gives Loss. A task with no ActualQty gets
        /// null, not Equal. Inside TaskManagement that property hides this type's name, which is
        /// why it refers to Task.CountResultType.
        /// </summary>
        [Label("盘平")]
        Equal = 0,
        [Label("盘盈")]
        Surplus = 1,
        [Label("盘亏")]
        Loss = 2,
    }

    /// <summary>
    /// 任务的领取人与实际作业人
    /// </summary>
    public class TaskReceiveBys
    {
        /// <summary>领取人姓名</summary>
        public string ReceiveByName { get; set; }
        /// <summary>实际作业人姓名</summary>
        public List<string> ReceiveBys { get; set; }
    }

    /// <summary>
    /// 任务流转的公共查询
    /// </summary>
    public class TaskFlowBaseController : DomainController
    {
        /// <summary>
        /// 任务的领取人（GetById 对应的员工）与实际作业人员的姓名
        /// </summary>
        public virtual TaskReceiveBys GetReceiveBys(TaskManagement task)
        {
            // ReceiveBys starts as an empty list, so the result never holds a null list.
            var result = new TaskReceiveBys { ReceiveBys = new List<string>() };
            // ReceiveByName stays null when GetById is empty or when the lookup returns null.
            if (task.GetById.HasValue)
                result.ReceiveByName = RF.GetById<CYVIVO.Resources.Employees.Employee>(task.GetById.Value)?.Name;
            // Names come from ActualOperatorList, not from the assigned OperatorList. Operators
            // without an employee, or whose name is null, are dropped; the list order is kept and
            // repeated names stay. An empty operator list gives an empty result.
            result.ReceiveBys = task.ActualOperatorList.Select(p => p.Employee?.Name).Where(p => p != null).ToList();
            return result;
        }
    }
}

namespace CYVIVO.Inventory.Task
{
    public partial class TaskOperator
    {
        /// <summary>
        /// Read-only view that follows Employee.Name; TaskOperator has no setter for it.
        /// </summary>
        [Label("作业人员姓名")]
        public static readonly Property<string> EmployeeNameProperty = P<TaskOperator>.RegisterView(e => e.EmployeeName, p => p.Employee.Name);
        /// <summary>作业人员姓名</summary>
        public string EmployeeName
        {
            get { return GetProperty(EmployeeNameProperty); }
        }
    }
}
