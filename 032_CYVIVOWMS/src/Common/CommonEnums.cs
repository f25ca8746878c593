/*
 * Defines shared WMS enums for label anomalies, date and time units, label operations, package and
 * serial-number states, pick locations, priority and replenishment basis. Each labelled member is
 * a stored number. The unlabelled members are aliases that reuse an existing value, so any alias
 * name parses to, and compares equal to, its target. Because several names share one value,
 * converting such a value back to text with ToString may yield any of those names. Only the
 * primary member carries a Label.
 */
using System.ComponentModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Common
{
    /// <summary>
    /// 异常类型
    /// </summary>
    public enum Abnormality
    {
        /// <summary>
        /// Values run 0 to 7 without gaps. The names after DeadLineLocked add no new values.
        /// </summary>
        [Label("数量差异")]
        QtyDifferent = 0,
        [Label("标签缺失")]
        Missing = 1,
        [Label("出库")]
        OutStorage = 2,
        [Label("状态错误")]
        StateError = 3,
        [Label("重复盘点")]
        RepeatCount = 4,
        [Label("位置错误")]
        LocationError = 5,
        [Label("临时标签")]
        Provisional = 6,
        [Label("过期锁定")]
        DeadLineLocked = 7,
        /// <summary>
        /// Lost and SnLost equal Missing (1), and Less and ContainerQtyError equal QtyDifferent
        /// (0). A test for QtyDifferent therefore also matches Less.
        /// </summary>
        Lost = Missing, SnLost = Missing, Less = QtyDifferent, ContainerQtyError = QtyDifferent,
    }

    /// <summary>
    /// 日期类型
    /// </summary>
    public enum DateType
    {
        /// <summary>
        /// Year, Month and Day are 0, 1 and 2, so default(DateType) is Year.
        /// </summary>
        [Label("年")]
        Year = 0,
        [Label("月")]
        Month = 1,
        [Label("日")]
        Day = 2,
    }

    /// <summary>
    /// 操作类型
    /// </summary>
    public enum OperateType
    {
        /// <summary>
        /// Codes are grouped in tens by action: the base action takes the ten (Created 10, Binding
        /// 20) and variants follow it (CollectCreated 11, BindingCreated 21). After Printed 90, the
        /// values 91 to 94 go to other actions.
        /// </summary>
        [Label("创建")]
        Created = 10,
        [Label("收货创建")]
        CollectCreated = 11,
        [Label("绑定")]
        Binding = 20,
        [Label("绑定创建")]
        BindingCreated = 21,
        [Label("解除绑定")]
        UnBinding = 30,
        [Label("解绑变更")]
        UnBindingChange = 31,
        [Label("合并")]
        Merged = 40,
        [Label("合并创建")]
        MergedCreated = 41,
        [Label("合并作废")]
        MergedScrapped = 42,
        [Label("拆分")]
        Split = 50,
        [Label("拆分创建")]
        SplitCreated = 51,
        [Label("拆分变更")]
        SplitChanged = 52,
        [Label("作废")]
        Scrapped = 60,
        [Label("删除")]
        Deleted = 70,
        [Label("变更")]
        Changed = 80,
        [Label("收货变更")]
        CollectChanged = 81,
        [Label("调整数量")]
        AdjustQty = 82,
        [Label("绑定变更")]
        BindChanged = 83,
        [Label("打印")]
        Printed = 90,
        [Label("冻结")]
        Frozen = 91,
        [Label("解冻")]
        UnFrozen = 92,
        /// <summary>
        /// Declared out of order, but its value of 12 places it with the creation codes after
        /// CollectCreated 11.
        /// </summary>
        [Label("条码校验创建")]
        CheckBarcode = 12,
        [Label("冲销")]
        Reversal = 93,
        [Label("请检")]
        RequireInspect = 94,
        /// <summary>
        /// Gives alternate names for existing codes. For example, every name on this line is
        /// Created (10), and on the next line Receive, Collect and Collected are all 11.
        /// </summary>
        Create = Created, 创建箱码 = Created, GenerateBoxLabel = Created, 库存初始化 = Created, 消息导入 = Created, Mes = Created,
        Receive = CollectCreated, Collect = CollectCreated, Collected = CollectCreated, 标签收货 = CollectCreated, ToPreReceived = CollectCreated, CaseToAsn = CollectCreated,
        AddPackage = Binding, 拆分出库 = Split, 拆分入库 = SplitCreated, LabelScrap = Scrapped, InProcessDelete = Deleted,
        /// <summary>
        /// OnhandAdjust and Inventory equal AdjustQty (82), while InventoryReturn, InventoryProcess
        /// and SetLot equal Changed (80).
        /// </summary>
        Modfiy = Changed, ChangeProperty = Changed, SetLot = Changed, OnhandAdjust = AdjustQty, Inventory = AdjustQty, InventoryReturn = Changed, InventoryProcess = Changed, Print = Printed, 库存冻结 = Frozen, 库存解冻 = UnFrozen,
        批次转换 = Changed, 解箱 = UnBinding, 采购收货 = CollectCreated,
    }

    /// <summary>
    /// 包装标签调整状态
    /// </summary>
    public enum PackLabelAdjustState
    {
        /// <summary>
        /// Only two values are stored, 0 and 10. Unauditted is another name for Created.
        /// </summary>
        [Label("创建")]
        Created = 0,
        [Label("完工")]
        Finished = 10,
        Unauditted = Created,
    }

    /// <summary>
    /// 包装分配状态
    /// </summary>
    public enum PackageState
    {
        /// <summary>
        /// Values step by ten from 10 to 40, so default(PackageState), which is 0, matches no named
        /// state.
        /// </summary>
        [Label("预分配")]
        Assigning = 10,
        [Label("分配")]
        Assigned = 20,
        [Label("取消分配")]
        UnAssigned = 30,
        [Label("使用中")]
        Using = 40,
        /// <summary>
        /// Every alias here resolves to either Assigning (10) or Assigned (20). None maps to
        /// UnAssigned or Using.
        /// </summary>
        Assign = Assigned, 预分配 = Assigning, Effected = Assigned, PreAssign = Assigning, AfterShipped = Assigned, Create = Assigning, Confirmed = Assigned, Outbound = Assigned, Pick = Assigned, AssignIdle = Assigning, Generated = Assigning, InAppointment = Assigning, Registring = Assigning, Packed = Assigned, Shiped = Assigned,
    }

    /// <summary>
    /// 拣货库位类型
    /// </summary>
    public enum PickLocType
    {
        [Label("固定")]
        Fixed = 0,
        [Label("动态")]
        Dynamic = 1,
        /// <summary>
        /// FixLocation and DynamicLocation are aliases of Fixed (0) and Dynamic (1).
        /// </summary>
        FixLocation = Fixed, DynamicLocation = Dynamic,
    }

    /// <summary>
    /// 优先级类型
    /// </summary>
    public enum PriorityType
    {
        /// <summary>
        /// Only Normal and Urgent carry the SHIPMENT category; the other priorities have none.
        /// </summary>
        [Category("SHIPMENT")]
        [Label("普通")]
        Normal = 0,
        [Category("SHIPMENT")]
        [Label("紧急")]
        Urgent = 1,
        [Label("越库")]
        Surpass = 2,
        [Label("一键收货")]
        OneClickCollection = 3,
        [Label("按提货日期")]
        RetrievalDate = 4,
        /// <summary>
        /// The member name is itself a Chinese identifier, and code refers to it by that name.
        /// </summary>
        [Label("汇整投库")]
        汇整投库 = 5,
        /// <summary>
        /// Normal (0) has the most aliases, including None and Low. Special and Cross equal Surpass
        /// (2), and Urgency equals Urgent (1). OneClickCollection and RetrievalDate have no
        /// aliases.
        /// </summary>
        Common = Normal, General = Normal, Generally = Normal, LevelZero = Normal, Low = Normal, None = Normal, Urgency = Urgent, Special = Surpass, Cross = Surpass,
        Rush = Urgent, A优先级 = Urgent, 常规件 = Normal, 紧急 = Urgent,
    }

    /// <summary>
    /// 补货依据
    /// </summary>
    public enum ReplenishBasis
    {
        /// <summary>
        /// Capacity is 0, so default(ReplenishBasis) is capacity-based. Output is an alias of
        /// Capacity, not of Order.
        /// </summary>
        [Label("基于容量")]
        Capacity = 0,
        [Label("基于订单")]
        Order = 1,
        BaseCapacity = Capacity, BaseOrder = Order, Output = Capacity,
    }

    /// <summary>
    /// 序列号状态
    /// </summary>
    public enum SNState
    {
        /// <summary>
        /// Stored values are multiples of ten from 10 to 180. Zero has no name, and None is an
        /// alias of Created (10), not of zero.
        /// </summary>
        [Label("创建")]
        Created = 10,
        /// <summary>
        /// An alias line placed right after a labelled member equals that member; every name on
        /// this line is 10.
        /// </summary>
        Create = Created, New = Created, POCreated = Created, Ready = Created, Unused = Created, Collected = Created, HadCollect = Created, Collectable = Created, Collect = Created, WaitReciveInStock = Created, Imported = Created, Default = Created, First = Created, Wait = Created,
        [Label("入库")]
        InStorage = 20,
        /// <summary>
        /// Every name here equals InStorage (20), including spellings that differ only in case,
        /// such as OnHand and Onhand, or Inbounded and INBOUNDED.
        /// </summary>
        入库 = InStorage, InStock = InStorage, Received = InStorage, 在库 = InStorage, Stored = InStorage, Storage = InStorage, Inbound = InStorage, Stock = InStorage, In = InStorage, 已入库 = InStorage, Receipt = InStorage, Receive = InStorage, WH = InStorage, OnHand = InStorage, Onhand = InStorage, IsStocked = InStorage, Putaway = InStorage, PutAway = InStorage, OnShelves = InStorage, InboundConfirmed = InStorage, InboundConfirm = InStorage, Existence = InStorage, Instock = InStorage, InStocked = InStorage, InStore = InStorage, InStoraged = InStorage, Instored = InStorage, InStroage = InStorage, Inbounded = InStorage, INBOUNDED = InStorage, IN = InStorage, Locationed = InStorage, 在库内 = InStorage, 仓内库存 = InStorage, 保管 = InStorage, 有效 = InStorage, WarehoueIn = InStorage, WareHousing = InStorage, Storageed = InStorage, Shelved = InStorage, Onhanded = InStorage, OnStock = InStorage, Incoming = InStorage, InputStock = InStorage, Input = InStorage, AfterStockIn = InStorage, Available = InStorage, Usable = InStorage, Qualified = InStorage, OK = InStorage, Integrity = InStorage, FinishedGoodsStock = InStorage, Put = InStorage, InBinPutaway = InStorage, Purchased = InStorage, Posted = InStorage, InDone = InStorage,
        [Label("出库")]
        OutStorage = 30,
        /// <summary>
        /// All of these equal OutStorage (30), so Used and Remove also read as out of storage.
        /// </summary>
        Shipped = OutStorage, InventoryLend = OutStorage, Out = OutStorage, 出库 = OutStorage, 已出库 = OutStorage, Shipment = OutStorage, Send = OutStorage, Delivered = OutStorage, PickOut = OutStorage, Shipping = OutStorage, SHIPPING = OutStorage, Shipded = OutStorage, Outbound = OutStorage, OUTBOUND = OutStorage, Outbounded = OutStorage, OUTBOUNDED = OutStorage, Outed = OutStorage, OutStoraged = OutStorage, 已发货 = OutStorage, 强制出库 = OutStorage, 拣出 = OutStorage, Sellout = OutStorage, Used = OutStorage, OnDelivery = OutStorage, Remove = OutStorage,
        [Label("分配")]
        Assign = 40,
        /// <summary>
        /// All of these equal Assign (40), so Pick and Picking are allocation states rather than
        /// separate values.
        /// </summary>
        Allocated = Assign, ALLOCATED = Assign, 分配 = Assign, Distribute = Assign, Distributed = Assign, Assigned = Assign, Allocation = Assign, Allocate = Assign, Alloc = Assign, AllocateConfirm = Assign, Reserved = Assign, 预占 = Assign, Pick = Assign, Picking = Assign, 拣货中 = Assign, PickUping = Assign, PickWaitPick = Assign,
        [Label("待退")]
        Returned = 50,
        WaitReturn = Returned, ToReturn = Returned,
        [Label("冻结")]
        Frozen = 60,
        /// <summary>
        /// All of these equal Frozen (60), including InspectionLocked and Onhold.
        /// </summary>
        冻结 = Frozen, Locked = Frozen, Lock = Frozen, Onhold = Frozen, Freezed = Frozen, InvLocked = Frozen, Holding = Frozen, TotalHold = Frozen, InspectionLocked = Frozen,
        [Label("在途")]
        Queue = 70,
        [Label("临时")]
        Temporary = 80,
        [Label("收货中")]
        OnReceiving = 90,
        /// <summary>
        /// None sits between OnReceiving and Adjust but is an alias of Created (10).
        /// </summary>
        None = Created,
        [Label("调整")]
        Adjust = 100,
        [Label("待移动")]
        WaitMove = 110,
        [Label("移动中")]
        InMove = 120,
        [Label("待审核")]
        Audit = 130,
        [Label("货主已转移")]
        OwnerTransfered = 140,
        [Label("作废")]
        Cancel = 150,
        /// <summary>
        /// Disabled is an alias of Cancel (150).
        /// </summary>
        Disabled = Cancel,
        [Label("隐藏")]
        Hided = 160,
        [Label("已发货待复核")]
        已发货待复核 = 170,
        [Label("提仓")]
        提仓 = 180,
        /// <summary>
        /// These trailing aliases map onto scattered states. For example, WaitForPutaway is
        /// InStorage (20), NoqualitySN is Frozen (60) and WaitAssemble is Returned (50).
        /// </summary>
        FreightBit = InStorage, WaitForPutaway = InStorage, NoqualitySN = Frozen, WaitAssemble = Returned,
        /// <summary>
        /// InTransit is Queue (70), InAsn is OnReceiving (90), Moving is InMove (120), Empty is
        /// Created (10) and Unavailable is Assign (40).
        /// </summary>
        OutAdjust = Returned, InTransit = Queue, InAsn = OnReceiving, InspectNow = Frozen, Inspection = Frozen, InvProcessed = OutStorage, InOrder = Assign, 移动 = InStorage, Unavailable = Assign, Assembled = InStorage, Empty = Created, Confirmed = Assign, HasFinish = OutStorage, Moving = InMove, TransferCar = InMove, ReceivedToWaitPlace = OnReceiving, Finished = InStorage,
    }

    /// <summary>
    /// 时间单位
    /// </summary>
    public enum TimeUnitType
    {
        /// <summary>
        /// Minute, Hour and Day are 0, 1 and 2. The enum carries no conversion factors between
        /// them.
        /// </summary>
        [Label("分")]
        Minute = 0,
        [Label("时")]
        Hour = 1,
        [Label("天")]
        Day = 2,
    }
}
