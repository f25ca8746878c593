/*
 * Defines the persisted task entity and its table mapping. Each field pairs a static registered
 * property with a CLR accessor. Plain fields go through GetProperty/SetProperty. Reference fields
 * go through GetRefNullableId/SetRefNullableId for the id and GetRefEntity/SetRefEntity for the
 * entity. So no value is kept in a field of the class itself. The fields form groups: suggested
 * and actual from/to values, bill links, lifecycle timestamps and people, and read-only view
 * properties that follow reference paths such as Item.Unit.Name. TaskManagementConfig maps every
 * property to TASK_MANAGEMENT and adds indexes and column lengths.
 */
using System;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Warehouses;

namespace CYVIVO.Inventory.Task
{
    /// <summary>
    /// 仓库作业任务：按单据明细生成，建议从（库位、LPN、批次）到（库位、LPN）的作业数量，完成时记录实际值
    /// </summary>
    [RootEntity]
    [Serializable]
    [Label("任务")]
    [DisplayMember(nameof(TaskManagement.No))]
    public partial class TaskManagement : DataEntity
    {
        #region Property

        /// <summary>
        /// Registered as a reference id with ReferenceType.Normal, as are the two warehouses and
        /// the source area; the suggested lot, the suggested and actual source locations, the
        /// suggested target location and the transaction use ReferenceType.None.
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<TaskManagement>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);
        /// <summary>
        /// Nullable id; ItemUnitId returns null without reading its view when this is empty.
        /// </summary>
        public double? ItemId
        {
            // Reads and writes through the reference-id accessors rather than GetProperty;
            // ActualToLocId and ToAreaId further down use GetProperty instead.
            get { return GetRefNullableId(ItemIdProperty); }
            set { SetRefNullableId(ItemIdProperty, value); }
        }
        /// <summary>
        /// Registered against ItemIdProperty, so the id and this entity describe one reference;
        /// ItemCode, ItemName and the other Item views follow it.
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<TaskManagement>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// The suggested lot is a reference with an entity accessor, unlike ActualLotId further
        /// down, which is a plain number with no Lot navigation.
        /// </summary>
        [Label("建议批次")]
        public static readonly IRefIdProperty SuggestLotIdProperty = P<TaskManagement>.RegisterRefId(e => e.SuggestLotId, ReferenceType.None);
        public double? SuggestLotId
        {
            get { return GetRefNullableId(SuggestLotIdProperty); }
            set { SetRefNullableId(SuggestLotIdProperty, value); }
        }
        /// <summary>
        /// SuggestLotCode and SuggestSrcLotCode both read their code through this reference.
        /// </summary>
        public static readonly RefEntityProperty<Lot> SuggestLotProperty = P<TaskManagement>.RegisterRef(e => e.SuggestLot, SuggestLotIdProperty);
        public Lot SuggestLot
        {
            get { return GetRefEntity(SuggestLotProperty); }
            set { SetRefEntity(SuggestLotProperty, value); }
        }

        /// <summary>
        /// The suggested source location backs SuggestFromLocCode, SuggestFromLocName, the location
        /// id and code aliases, and StorageLocationType.
        /// </summary>
        [Label("建议来源库位")]
        public static readonly IRefIdProperty SuggestFromLocIdProperty = P<TaskManagement>.RegisterRefId(e => e.SuggestFromLocId, ReferenceType.None);
        public double? SuggestFromLocId
        {
            get { return GetRefNullableId(SuggestFromLocIdProperty); }
            set { SetRefNullableId(SuggestFromLocIdProperty, value); }
        }
        /// <summary>
        /// StorageLocationType reads IsPick from this entity, and returns null when it is null.
        /// </summary>
        public static readonly RefEntityProperty<StorageLocation> SuggestFromLocProperty = P<TaskManagement>.RegisterRef(e => e.SuggestFromLoc, SuggestFromLocIdProperty);
        public StorageLocation SuggestFromLoc
        {
            get { return GetRefEntity(SuggestFromLocProperty); }
            set { SetRefEntity(SuggestFromLocProperty, value); }
        }

        /// <summary>
        /// Suggested target location; LocationToId wraps this id, and SuggestToLocCode reads the
        /// location's code.
        /// </summary>
        [Label("建议目标库位")]
        public static readonly IRefIdProperty SuggestToLocIdProperty = P<TaskManagement>.RegisterRefId(e => e.SuggestToLocId, ReferenceType.None);
        public double? SuggestToLocId
        {
            get { return GetRefNullableId(SuggestToLocIdProperty); }
            set { SetRefNullableId(SuggestToLocIdProperty, value); }
        }
        public static readonly RefEntityProperty<StorageLocation> SuggestToLocProperty = P<TaskManagement>.RegisterRef(e => e.SuggestToLoc, SuggestToLocIdProperty);
        public StorageLocation SuggestToLoc
        {
            get { return GetRefEntity(SuggestToLocProperty); }
            set { SetRefEntity(SuggestToLocProperty, value); }
        }

        /// <summary>
        /// A reference to a Transaction record; TransactionType below is a separate nullable enum
        /// value.
        /// </summary>
        [Label("单据小类")]
        public static readonly IRefIdProperty TransactionIdProperty = P<TaskManagement>.RegisterRefId(e => e.TransactionId, ReferenceType.None);
        public double? TransactionId
        {
            get { return GetRefNullableId(TransactionIdProperty); }
            set { SetRefNullableId(TransactionIdProperty, value); }
        }
        public static readonly RefEntityProperty<Transaction> TransactionProperty = P<TaskManagement>.RegisterRef(e => e.Transaction, TransactionIdProperty);
        public Transaction Transaction
        {
            get { return GetRefEntity(TransactionProperty); }
            set { SetRefEntity(TransactionProperty, value); }
        }


        /// <summary>
        /// The task number is the entity's display member and is indexed in TaskManagementConfig;
        /// Code returns it.
        /// </summary>
        [Label("任务号")]
        public static readonly Property<string> NoProperty = P<TaskManagement>.Register(e => e.No);
        public string No
        {
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// Aliased as TaskState and exposed through Fields.State.
        /// </summary>
        [Label("任务状态")]
        public static readonly Property<TaskState> StateProperty = P<TaskManagement>.Register(e => e.State);
        public TaskState State
        {
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

        /// <summary>
        /// Stored independently of Level and OrderType.
        /// </summary>
        [Label("作业类型")]
        public static readonly Property<OperationType> OperationTypeProperty = P<TaskManagement>.Register(e => e.OperationType);
        public OperationType OperationType
        {
            get { return GetProperty(OperationTypeProperty); }
            set { SetProperty(OperationTypeProperty, value); }
        }

        /// <summary>
        /// Level holds a single TaskLevel, and that enum mixes unit-of-work values (0 to 9) and
        /// priority values (20 to 25) in one range; an alias such as Emergency stores the same
        /// number as Urgent.
        /// </summary>
        [Label("任务等级")]
        public static readonly Property<TaskLevel> LevelProperty = P<TaskManagement>.Register(e => e.Level);
        public TaskLevel Level
        {
            get { return GetProperty(LevelProperty); }
            set { SetProperty(LevelProperty, value); }
        }

        /// <summary>
        /// OrderType, BillDtlId and TaskSourceId are the same three identifying fields that
        /// TaskFinishData carries.
        /// </summary>
        [Label("单据类型")]
        public static readonly Property<OrderType> OrderTypeProperty = P<TaskManagement>.Register(e => e.OrderType);
        public OrderType OrderType
        {
            get { return GetProperty(OrderTypeProperty); }
            set { SetProperty(OrderTypeProperty, value); }
        }

        /// <summary>
        /// Nullable, so a task may have no transaction type.
        /// </summary>
        [Label("交易类型")]
        public static readonly Property<TransactionType?> TransactionTypeProperty = P<TaskManagement>.Register(e => e.TransactionType);
        public TransactionType? TransactionType
        {
            get { return GetProperty(TransactionTypeProperty); }
            set { SetProperty(TransactionTypeProperty, value); }
        }

        /// <summary>
        /// BillId and BillDtlId are non-nullable doubles; BillNo and BillDtlNo hold the bill number
        /// and line number as text, and ReferenceDocNo returns BillNo.
        /// </summary>
        [Label("单据ID")]
        public static readonly Property<double> BillIdProperty = P<TaskManagement>.Register(e => e.BillId);
        public double BillId
        {
            get { return GetProperty(BillIdProperty); }
            set { SetProperty(BillIdProperty, value); }
        }

        [Label("单据号")]
        public static readonly Property<string> BillNoProperty = P<TaskManagement>.Register(e => e.BillNo);
        public string BillNo
        {
            get { return GetProperty(BillNoProperty); }
            set { SetProperty(BillNoProperty, value); }
        }

        /// <summary>
        /// Indexed in TaskManagementConfig alongside No.
        /// </summary>
        [Label("单据明细ID")]
        public static readonly Property<double> BillDtlIdProperty = P<TaskManagement>.Register(e => e.BillDtlId);
        public double BillDtlId
        {
            get { return GetProperty(BillDtlIdProperty); }
            set { SetProperty(BillDtlIdProperty, value); }
        }

        [Label("单据行号")]
        public static readonly Property<string> BillDtlNoProperty = P<TaskManagement>.Register(e => e.BillDtlNo);
        public string BillDtlNo
        {
            get { return GetProperty(BillDtlNoProperty); }
            set { SetProperty(BillDtlNoProperty, value); }
        }

        /// <summary>
        /// A second line number stored next to BillDtlNo.
        /// </summary>
        [Label("二级行号")]
        public static readonly Property<string> SecondBillDtlNoProperty = P<TaskManagement>.Register(e => e.SecondBillDtlNo);
        public string SecondBillDtlNo
        {
            get { return GetProperty(SecondBillDtlNoProperty); }
            set { SetProperty(SecondBillDtlNoProperty, value); }
        }

        /// <summary>
        /// Non-nullable double, like BillDtlId.
        /// </summary>
        [Label("任务来源ID")]
        public static readonly Property<double> TaskSourceIdProperty = P<TaskManagement>.Register(e => e.TaskSourceId);
        public double TaskSourceId
        {
            get { return GetProperty(TaskSourceIdProperty); }
            set { SetProperty(TaskSourceIdProperty, value); }
        }

        /// <summary>
        /// Stored as a code string, not as a reference.
        /// </summary>
        [Label("货主")]
        public static readonly Property<string> StorerCodeProperty = P<TaskManagement>.Register(e => e.StorerCode);
        public string StorerCode
        {
            get { return GetProperty(StorerCodeProperty); }
            set { SetProperty(StorerCodeProperty, value); }
        }

        [Label("作业要求")]
        public static readonly Property<string> OperationRequiresProperty = P<TaskManagement>.Register(e => e.OperationRequires);
        public string OperationRequires
        {
            get { return GetProperty(OperationRequiresProperty); }
            set { SetProperty(OperationRequiresProperty, value); }
        }

        /// <summary>
        /// Free-text state explanation stored next to State.
        /// </summary>
        [Label("状态说明")]
        public static readonly Property<string> StateDescProperty = P<TaskManagement>.Register(e => e.StateDesc);
        public string StateDesc
        {
            get { return GetProperty(StateDescProperty); }
            set { SetProperty(StateDescProperty, value); }
        }

        /// <summary>
        /// ProjectNo and TaskNo are project fields, separate from the task's own No.
        /// </summary>
        [Label("项目号")]
        public static readonly Property<string> ProjectNoProperty = P<TaskManagement>.Register(e => e.ProjectNo);
        public string ProjectNo
        {
            get { return GetProperty(ProjectNoProperty); }
            set { SetProperty(ProjectNoProperty, value); }
        }

        [Label("任务号(项目)")]
        public static readonly Property<string> TaskNoProperty = P<TaskManagement>.Register(e => e.TaskNo);
        public string TaskNo
        {
            get { return GetProperty(TaskNoProperty); }
            set { SetProperty(TaskNoProperty, value); }
        }

        /// <summary>
        /// Column length is set to 480 in TaskManagementConfig; the name field below gets 2000.
        /// </summary>
        [Label("物料扩展属性")]
        public static readonly Property<string> ItemExtPropProperty = P<TaskManagement>.Register(e => e.ItemExtProp);
        public string ItemExtProp
        {
            get { return GetProperty(ItemExtPropProperty); }
            set { SetProperty(ItemExtPropProperty, value); }
        }

        [Label("物料扩展属性名称")]
        public static readonly Property<string> ItemExtPropNameProperty = P<TaskManagement>.Register(e => e.ItemExtPropName);
        public string ItemExtPropName
        {
            get { return GetProperty(ItemExtPropNameProperty); }
            set { SetProperty(ItemExtPropNameProperty, value); }
        }

        /// <summary>
        /// Nullable stock state from which ItemQcState and ItemStateName are derived; for example,
        /// Disqualification gives ItemQcState 1, and a null state gives null.
        /// </summary>
        [Label("库存状态")]
        public static readonly Property<OnhandState?> OnhandStateProperty = P<TaskManagement>.Register(e => e.OnhandState);
        public OnhandState? OnhandState
        {
            get { return GetProperty(OnhandStateProperty); }
            set { SetProperty(OnhandStateProperty, value); }
        }

        /// <summary>
        /// Target of the FromLpn, LPN and Lpn aliases, so all three read and write this value.
        /// </summary>
        [Label("建议来源LPN")]
        public static readonly Property<string> SuggestFromLpnProperty = P<TaskManagement>.Register(e => e.SuggestFromLpn);
        public string SuggestFromLpn
        {
            get { return GetProperty(SuggestFromLpnProperty); }
            set { SetProperty(SuggestFromLpnProperty, value); }
        }

        /// <summary>
        /// ToLpn returns this value.
        /// </summary>
        [Label("建议目标LPN")]
        public static readonly Property<string> SuggestToLpnProperty = P<TaskManagement>.Register(e => e.SuggestToLpn);
        public string SuggestToLpn
        {
            get { return GetProperty(SuggestToLpnProperty); }
            set { SetProperty(SuggestToLpnProperty, value); }
        }

        /// <summary>
        /// A plain nullable number, not a reference id, so there is no entity accessor for the
        /// actual lot.
        /// </summary>
        [Label("实际批次")]
        public static readonly Property<double?> ActualLotIdProperty = P<TaskManagement>.Register(e => e.ActualLotId);
        public double? ActualLotId
        {
            get { return GetProperty(ActualLotIdProperty); }
            set { SetProperty(ActualLotIdProperty, value); }
        }

        /// <summary>
        /// Unlike ActualToLocId, the actual source location is a reference with an entity accessor
        /// and the ActualFromLocCode view.
        /// </summary>
        [Label("实际来源库位")]
        public static readonly IRefIdProperty ActualFromLocIdProperty = P<TaskManagement>.RegisterRefId(e => e.ActualFromLocId, ReferenceType.None);
        public double? ActualFromLocId
        {
            get { return GetRefNullableId(ActualFromLocIdProperty); }
            set { SetRefNullableId(ActualFromLocIdProperty, value); }
        }
        public static readonly RefEntityProperty<StorageLocation> ActualFromLocProperty = P<TaskManagement>.RegisterRef(e => e.ActualFromLoc, ActualFromLocIdProperty);
        public StorageLocation ActualFromLoc
        {
            get { return GetRefEntity(ActualFromLocProperty); }
            set { SetRefEntity(ActualFromLocProperty, value); }
        }

        [Label("实际来源LPN")]
        public static readonly Property<string> ActualFromLpnProperty = P<TaskManagement>.Register(e => e.ActualFromLpn);
        public string ActualFromLpn
        {
            get { return GetProperty(ActualFromLpnProperty); }
            set { SetProperty(ActualFromLpnProperty, value); }
        }

        /// <summary>
        /// Registered with Register rather than RegisterRefId, so the ActualToLoc property resolves
        /// the location by calling RF.GetById on each read.
        /// </summary>
        [Label("实际目标库位")]
        public static readonly Property<double?> ActualToLocIdProperty = P<TaskManagement>.Register(e => e.ActualToLocId);
        public double? ActualToLocId
        {
            get { return GetProperty(ActualToLocIdProperty); }
            set { SetProperty(ActualToLocIdProperty, value); }
        }

        /// <summary>
        /// Actual target LPN, held in its own column next to SuggestToLpn.
        /// </summary>
        [Label("实际目标LPN")]
        public static readonly Property<string> ActualToLpnProperty = P<TaskManagement>.Register(e => e.ActualToLpn);
        public string ActualToLpn
        {
            get { return GetProperty(ActualToLpnProperty); }
            set { SetProperty(ActualToLpnProperty, value); }
        }

        /// <summary>
        /// Source warehouse reference; SourceWarehoueCode and RedundantField2 read its code through
        /// this reference, and FromWarehouseExactId and WarehouseId return the id.
        /// </summary>
        [Label("来源仓库")]
        public static readonly IRefIdProperty FromWarehouseIdProperty = P<TaskManagement>.RegisterRefId(e => e.FromWarehouseId, ReferenceType.Normal);
        public double? FromWarehouseId
        {
            get { return GetRefNullableId(FromWarehouseIdProperty); }
            set { SetRefNullableId(FromWarehouseIdProperty, value); }
        }
        public static readonly RefEntityProperty<Warehouse> FromWarehouseProperty = P<TaskManagement>.RegisterRef(e => e.FromWarehouse, FromWarehouseIdProperty);
        public Warehouse FromWarehouse
        {
            get { return GetRefEntity(FromWarehouseProperty); }
            set { SetRefEntity(FromWarehouseProperty, value); }
        }

        /// <summary>
        /// Target warehouse reference, read by ToWarehouseCode below.
        /// </summary>
        [Label("目标仓库")]
        public static readonly IRefIdProperty ToWarehouseIdProperty = P<TaskManagement>.RegisterRefId(e => e.ToWarehouseId, ReferenceType.Normal);
        public double? ToWarehouseId
        {
            get { return GetRefNullableId(ToWarehouseIdProperty); }
            set { SetRefNullableId(ToWarehouseIdProperty, value); }
        }
        public static readonly RefEntityProperty<Warehouse> ToWarehouseProperty = P<TaskManagement>.RegisterRef(e => e.ToWarehouse, ToWarehouseIdProperty);
        public Warehouse ToWarehouse
        {
            get { return GetRefEntity(ToWarehouseProperty); }
            set { SetRefEntity(ToWarehouseProperty, value); }
        }
        /// <summary>
        /// Read-only view that follows ToWarehouse.Code; ToWarehouseExactCode returns it.
        /// </summary>
        [Label("目标仓库编码")]
        public static readonly Property<string> ToWarehouseCodeProperty = P<TaskManagement>.RegisterView(e => e.ToWarehouseCode, p => p.ToWarehouse.Code);
        public string ToWarehouseCode { get { return GetProperty(ToWarehouseCodeProperty); } }
        /// <summary>
        /// Read-only view that follows FromWarehouse.Code.
        /// </summary>
        [Label("来源仓库编码")]
        public static readonly Property<string> SourceWarehoueCodeProperty = P<TaskManagement>.RegisterView(e => e.SourceWarehoueCode, p => p.FromWarehouse.Code);
        public string SourceWarehoueCode { get { return GetProperty(SourceWarehoueCodeProperty); } }

        /// <summary>
        /// The source area is a reference with ReferenceType.Normal; the target area below is only
        /// a number.
        /// </summary>
        [Label("来源库区")]
        public static readonly IRefIdProperty FromAreaIdProperty = P<TaskManagement>.RegisterRefId(e => e.FromAreaId, ReferenceType.Normal);
        public double? FromAreaId
        {
            get { return GetRefNullableId(FromAreaIdProperty); }
            set { SetRefNullableId(FromAreaIdProperty, value); }
        }
        public static readonly RefEntityProperty<StorageArea> FromAreaProperty = P<TaskManagement>.RegisterRef(e => e.FromArea, FromAreaIdProperty);
        public StorageArea FromArea
        {
            get { return GetRefEntity(FromAreaProperty); }
            set { SetRefEntity(FromAreaProperty, value); }
        }

        /// <summary>
        /// Plain nullable number, so ToAreaBinCode looks the area up by id on each read instead of
        /// following a reference path.
        /// </summary>
        [Label("目标库区")]
        public static readonly Property<double?> ToAreaIdProperty = P<TaskManagement>.Register(e => e.ToAreaId);
        public double? ToAreaId
        {
            get { return GetProperty(ToAreaIdProperty); }
            set { SetProperty(ToAreaIdProperty, value); }
        }

        /// <summary>
        /// Qty is non-nullable while ActualQty is nullable. CountResultType treats a null ActualQty
        /// as not counted and otherwise compares it with Qty: for example, Qty 10 and ActualQty 10
        /// gives Equal. CommandQty, SuggestQty and TaskQty all return Qty.
        /// </summary>
        [Label("数量")]
        public static readonly Property<decimal> QtyProperty = P<TaskManagement>.Register(e => e.Qty);
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// OperationQty returns this value unchanged, including null.
        /// </summary>
        [Label("实际数量")]
        public static readonly Property<decimal?> ActualQtyProperty = P<TaskManagement>.Register(e => e.ActualQty);
        public decimal? ActualQty
        {
            get { return GetProperty(ActualQtyProperty); }
            set { SetProperty(ActualQtyProperty, value); }
        }

        /// <summary>
        /// Task group id kept as a plain number, with no reference to navigate.
        /// </summary>
        [Label("任务组")]
        public static readonly Property<double?> TaskGroupIdProperty = P<TaskManagement>.Register(e => e.TaskGroupId);
        public double? TaskGroupId
        {
            get { return GetProperty(TaskGroupIdProperty); }
            set { SetProperty(TaskGroupIdProperty, value); }
        }

        [Label("播种方式")]
        public static readonly Property<SowType?> SowTypeProperty = P<TaskManagement>.Register(e => e.SowType);
        public SowType? SowType
        {
            get { return GetProperty(SowTypeProperty); }
            set { SetProperty(SowTypeProperty, value); }
        }

        /// <summary>
        /// The station fields are plain strings with no lookup; StationGroupToCode wraps
        /// SuggestToStation.
        /// </summary>
        [Label("建议目标工位")]
        public static readonly Property<string> SuggestToStationProperty = P<TaskManagement>.Register(e => e.SuggestToStation);
        public string SuggestToStation
        {
            get { return GetProperty(SuggestToStationProperty); }
            set { SetProperty(SuggestToStationProperty, value); }
        }

        [Label("建议来源工位")]
        public static readonly Property<string> SuggestFromStationProperty = P<TaskManagement>.Register(e => e.SuggestFromStation);
        public string SuggestFromStation
        {
            get { return GetProperty(SuggestFromStationProperty); }
            set { SetProperty(SuggestFromStationProperty, value); }
        }

        [Label("实际来源工位")]
        public static readonly Property<string> ActualFromStationProperty = P<TaskManagement>.Register(e => e.ActualFromStation);
        public string ActualFromStation
        {
            get { return GetProperty(ActualFromStationProperty); }
            set { SetProperty(ActualFromStationProperty, value); }
        }

        [Label("实际目标工位")]
        public static readonly Property<string> ActualToStaionProperty = P<TaskManagement>.Register(e => e.ActualToStaion);
        public string ActualToStaion
        {
            get { return GetProperty(ActualToStaionProperty); }
            set { SetProperty(ActualToStaionProperty, value); }
        }

        /// <summary>
        /// ReleaseDate, BeginDate, EndDate, CloseDate and FrozenDate are nullable and set
        /// independently; nothing in this class derives LengthTime from them.
        /// </summary>
        [Label("下达时间")]
        public static readonly Property<DateTime?> ReleaseDateProperty = P<TaskManagement>.Register(e => e.ReleaseDate);
        public DateTime? ReleaseDate
        {
            get { return GetProperty(ReleaseDateProperty); }
            set { SetProperty(ReleaseDateProperty, value); }
        }

        [Label("开始时间")]
        public static readonly Property<DateTime?> BeginDateProperty = P<TaskManagement>.Register(e => e.BeginDate);
        public DateTime? BeginDate
        {
            get { return GetProperty(BeginDateProperty); }
            set { SetProperty(BeginDateProperty, value); }
        }

        [Label("结束时间")]
        public static readonly Property<DateTime?> EndDateProperty = P<TaskManagement>.Register(e => e.EndDate);
        public DateTime? EndDate
        {
            get { return GetProperty(EndDateProperty); }
            set { SetProperty(EndDateProperty, value); }
        }

        [Label("关闭时间")]
        public static readonly Property<DateTime?> CloseDateProperty = P<TaskManagement>.Register(e => e.CloseDate);
        public DateTime? CloseDate
        {
            get { return GetProperty(CloseDateProperty); }
            set { SetProperty(CloseDateProperty, value); }
        }

        [Label("冻结时间")]
        public static readonly Property<DateTime?> FrozenDateProperty = P<TaskManagement>.Register(e => e.FrozenDate);
        public DateTime? FrozenDate
        {
            get { return GetProperty(FrozenDateProperty); }
            set { SetProperty(FrozenDateProperty, value); }
        }
        /// <summary>
        /// Employee id of the person who took the task. GetReceiveBys looks the name up from it,
        /// ReceiveBy returns it, and Fields.GetById exposes its property.
        /// </summary>
        [Label("领取人")]
        public static readonly Property<double?> GetByIdProperty = P<TaskManagement>.Register(e => e.GetById);
        public double? GetById
        {
            get { return GetProperty(GetByIdProperty); }
            set { SetProperty(GetByIdProperty, value); }
        }

        /// <summary>
        /// A stored duration in minutes as a nullable decimal, not computed here.
        /// </summary>
        [Label("作业时长(分钟)")]
        public static readonly Property<decimal?> LengthTimeProperty = P<TaskManagement>.Register(e => e.LengthTime);
        public decimal? LengthTime
        {
            get { return GetProperty(LengthTimeProperty); }
            set { SetProperty(LengthTimeProperty, value); }
        }

        /// <summary>
        /// CloseById and FrozenById pair with CloseDate and FrozenDate as nullable ids.
        /// </summary>
        [Label("关闭人")]
        public static readonly Property<double?> CloseByIdProperty = P<TaskManagement>.Register(e => e.CloseById);
        public double? CloseById
        {
            get { return GetProperty(CloseByIdProperty); }
            set { SetProperty(CloseByIdProperty, value); }
        }

        [Label("冻结人")]
        public static readonly Property<double?> FrozenByIdProperty = P<TaskManagement>.Register(e => e.FrozenById);
        public double? FrozenById
        {
            get { return GetProperty(FrozenByIdProperty); }
            set { SetProperty(FrozenByIdProperty, value); }
        }

        [Label("父任务")]
        public static readonly Property<double?> ParentIdProperty = P<TaskManagement>.Register(e => e.ParentId);
        /// <summary>
        /// 父任务：为空的是顶层任务
        /// </summary>
        public double? ParentId
        {
            get { return GetProperty(ParentIdProperty); }
            set { SetProperty(ParentIdProperty, value); }
        }

        [Label("指派人")]
        public static readonly Property<double?> AssignUserIdProperty = P<TaskManagement>.Register(e => e.AssignUserId);
        /// <summary>
        /// 指派的作业人员：为空的是未指派的任务
        /// </summary>
        public double? AssignUserId
        {
            // Exposed through Fields.AssignUserId; this id and the OperatorList entries are
            // separate fields, and nothing here keeps them in step.
            get { return GetProperty(AssignUserIdProperty); }
            set { SetProperty(AssignUserIdProperty, value); }
        }

        /// <summary>
        /// 条件组（query.Scope）中按字段写条件用的属性
        /// </summary>
        public static class Fields
        {
            /// <summary>
            /// Each member returns the registered property object itself, not a value, so a
            /// condition built from it refers to the field and reads no task instance.
            /// </summary>
            public static IManagedProperty GetById => GetByIdProperty;
            public static IManagedProperty State => StateProperty;
            public static IManagedProperty ParentId => ParentIdProperty;
            public static IManagedProperty AssignUserId => AssignUserIdProperty;
        }

        /// <summary>
        /// Planned operators. The list has no setter, so callers change its contents instead of
        /// replacing it; TaskOperatorList returns this same list.
        /// </summary>
        [Label("作业人员")]
        public static readonly ListProperty<EntityList<TaskOperator>> OperatorListProperty = P<TaskManagement>.RegisterList(e => e.OperatorList);
        public EntityList<TaskOperator> OperatorList
        {
            get { return GetLazyList(OperatorListProperty); }
        }

        /// <summary>
        /// Actual operators; GetReceiveBys reads employee names from this list, not from
        /// OperatorList.
        /// </summary>
        [Label("实际作业人员")]
        public static readonly ListProperty<EntityList<ActualOperator>> ActualOperatorListProperty = P<TaskManagement>.RegisterList(e => e.ActualOperatorList);
        public EntityList<ActualOperator> ActualOperatorList
        {
            get { return GetLazyList(ActualOperatorListProperty); }
        }

        #endregion

        #region 视图属性

        /// <summary>
        /// View properties have getters only and follow a reference path from Item, SuggestLot, the
        /// locations or FromArea; ItemCode follows Item.Code.
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<TaskManagement>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
        }

        /// <summary>
        /// Like the other views it has no setter, so the name changes only through the referenced
        /// item.
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<TaskManagement>.RegisterView(e => e.ItemName, p => p.Item.Name);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
        }

        /// <summary>
        /// Two hops: Item, then its ItemManager, then Name.
        /// </summary>
        [Label("物料管理员")]
        public static readonly Property<string> ItemManagerNameProperty = P<TaskManagement>.RegisterView(e => e.ItemManagerName, p => p.Item.ItemManager.Name);
        public string ItemManagerName
        {
            get { return GetProperty(ItemManagerNameProperty); }
        }

        /// <summary>
        /// Specification returns this value.
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> ItemSpecificationModelProperty = P<TaskManagement>.RegisterView(e => e.ItemSpecificationModel, p => p.Item.SpecificationModel);
        public string ItemSpecificationModel
        {
            get { return GetProperty(ItemSpecificationModelProperty); }
        }

        /// <summary>
        /// Follows Item.Unit.Name, while ItemUnitId follows Item.UnitId; QtyUnit returns this name.
        /// </summary>
        [Label("单位")]
        public static readonly Property<string> ItemUnitNameProperty = P<TaskManagement>.RegisterView(e => e.ItemUnitName, p => p.Item.Unit.Name);
        public string ItemUnitName
        {
            get { return GetProperty(ItemUnitNameProperty); }
        }

        [Label("建议批次号")]
        public static readonly Property<string> SuggestLotCodeProperty = P<TaskManagement>.RegisterView(e => e.SuggestLotCode, p => p.SuggestLot.Code);
        public string SuggestLotCode
        {
            get { return GetProperty(SuggestLotCodeProperty); }
        }

        /// <summary>
        /// 建议来源批次编码（任务的建议批次即来源批次）
        /// </summary>
        public static readonly Property<string> SuggestSrcLotCodeProperty = P<TaskManagement>.RegisterView(e => e.SuggestSrcLotCode, p => p.SuggestLot.Code);
        /// <summary>
        /// Same path as SuggestLotCode, so the two give the same code.
        /// </summary>
        public string SuggestSrcLotCode
        {
            get { return GetProperty(SuggestSrcLotCodeProperty); }
        }

        /// <summary>
        /// FromStorageLocationCode and StorageLocationCode return this code.
        /// </summary>
        [Label("建议来源库位编码")]
        public static readonly Property<string> SuggestFromLocCodeProperty = P<TaskManagement>.RegisterView(e => e.SuggestFromLocCode, p => p.SuggestFromLoc.Code);
        public string SuggestFromLocCode
        {
            get { return GetProperty(SuggestFromLocCodeProperty); }
        }

        [Label("建议来源库位名称")]
        public static readonly Property<string> SuggestFromLocNameProperty = P<TaskManagement>.RegisterView(e => e.SuggestFromLocName, p => p.SuggestFromLoc.Name);
        public string SuggestFromLocName
        {
            get { return GetProperty(SuggestFromLocNameProperty); }
        }

        /// <summary>
        /// FromAreaBinCode and StorageAreaCode return this code.
        /// </summary>
        [Label("来源库区编码")]
        public static readonly Property<string> FromAreaCodeProperty = P<TaskManagement>.RegisterView(e => e.FromAreaCode, p => p.FromArea.Code);
        public string FromAreaCode
        {
            get { return GetProperty(FromAreaCodeProperty); }
        }

        /// <summary>
        /// Code of the actual source location, read through its reference.
        /// </summary>
        [Label("实际来源库位编码")]
        public static readonly Property<string> ActualFromLocCodeProperty = P<TaskManagement>.RegisterView(e => e.ActualFromLocCode, p => p.ActualFromLoc.Code);
        public string ActualFromLocCode
        {
            get { return GetProperty(ActualFromLocCodeProperty); }
        }

        /// <summary>
        /// ToStorageLocationCode returns this code.
        /// </summary>
        [Label("建议目标库位编码")]
        public static readonly Property<string> SuggestToLocCodeProperty = P<TaskManagement>.RegisterView(e => e.SuggestToLocCode, p => p.SuggestToLoc.Code);
        public string SuggestToLocCode
        {
            get { return GetProperty(SuggestToLocCodeProperty); }
        }

        #endregion
    }

    /// <summary>
    /// Internal entity configuration that maps TaskManagement to the TASK_MANAGEMENT table and then
    /// adjusts single columns.
    /// </summary>
    internal class TaskManagementConfig : EntityConfig<TaskManagement>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every registered property; each later line adjusts one column
            // on top of this mapping.
            Meta.MapTable("TASK_MANAGEMENT").MapAllProperties();
            // No and BillDtlId get indexes.
            Meta.Property(TaskManagement.NoProperty).ColumnMeta.HasIndex();
            Meta.Property(TaskManagement.BillDtlIdProperty).ColumnMeta.HasIndex();
            // ItemExtProp gets length 480 and ItemExtPropName gets length 2000.
            Meta.Property(TaskManagement.ItemExtPropProperty).ColumnMeta.HasLength(480);
            Meta.Property(TaskManagement.ItemExtPropNameProperty).ColumnMeta.HasLength(2000);
            Meta.EnablePhantoms();
        }
    }
}
