/*
 * Lists the operation types a task can have. Many members are aliases that share a primary
 * member's value, so every alias of one type compares equal in queries and switches. Stored and
 * queried values are the numbers, so changing an assigned number changes which existing rows
 * match.
 */
using System;
using CYVIVO.ObjectModel;

namespace CYVIVO.Inventory.Task
{
    /// <summary>
    /// 任务的作业类型
    /// 各模块叫法不一，别名与主值取同一个数值。
    /// </summary>
    public enum OperationType
    {
        [Label("拣货")]
        Pick = 1,
        /// <summary>
        /// Picking, 拣选 and the later 领取 all equal Pick (1), so a query on any of them matches the
        /// same rows.
        /// </summary>
        Picking = Pick,
        拣选 = Pick,

        [Label("移动")]
        Move = 2,
        移动 = Move,
        MoveTask = Move,
        TaskSourceType2 = Move,
        /// <summary>
        /// Move has five aliases, all equal to 2.
        /// </summary>
        移位入库 = Move,

        [Label("上架")]
        Putaway = 3,
        PutOn = Putaway,
        上架 = Putaway,
        Grounding = Putaway,
        // 收货（046 的 ASN 收货、托盘采集，029 的小车回库）建的上架任务：046 的上架清单、扫描上架与越库关闭、
        // 032 的库位容量都按上架或入库取它们，029 按 Create/Finish 加上名称找 PutOn 的指令类
        Normal = Putaway,
        /// <summary>
        /// Normal, CollectGroundTask, Inbound and 入库 all equal Putaway (3), together with PutOn, 上架
        /// and Grounding.
        /// </summary>
        CollectGroundTask = Putaway,
        Inbound = Putaway,
        入库 = Putaway,

        [Label("盘点")]
        StockCount = 4,
        Count = StockCount,
        StorageCount = StockCount,
        盘点 = StockCount,

        /// <summary>
        /// No member has the value 6, so casting 6 to OperationType gives an unnamed value and
        /// Enum.IsDefined returns false for it.
        /// </summary>
        [Label("循环盘点扫描")]
        WMS_CYCLE_COUNT_SCAN = 5,

        [Label("出库")]
        OUTBOUND = 7,
        Out = OUTBOUND,

        [Label("集货")]
        集货 = 8,

        [Label("调拨集货")]
        调拨集货 = 9,

        [Label("箱拣")]
        箱拣 = 10,

        [Label("理货")]
        Tally = 11,

        [Label("包装")]
        Package = 12,

        [Label("出库拣货")]
        FromStorage = 13,

        [Label("复核")]
        Check = 14,

        [Label("回库复核")]
        CheckBack = 15,
        BackCheck = CheckBack,

        [Label("搬运")]
        Carry = 16,

        [Label("分配出库")]
        AllocateOut = 17,

        [Label("预分配")]
        预分配 = 18,

        [Label("移入")]
        移入 = 19,

        [Label("物料移动作业")]
        物料移动作业 = 20,

        [Label("回原库位拣货")]
        回原库位拣货 = 21,
        PickBack = 回原库位拣货,

        [Label("下架")]
        pullOff = 22,

        [Label("WMS指令")]
        WmsInstructed = 23,

        [Label("装箱")]
        ToContainer = 24,

        [Label("发货拣货")]
        ShipPick = 25,
        Transaction = ShipPick,

        [Label("补货上架")]
        ReplenishOnShel = 26,

        [Label("收货上架")]
        ReceiptOnShelf = 27,

        [Label("巷道拣货")]
        Pickway = 28,

        [Label("提货")]
        Pickup = 29,

        [Label("出仓三方移动")]
        OutWhThirdMove = 30,

        [Label("入仓三方移动")]
        InWhThirdMove = 31,

        [Label("上移")]
        MoveUp = 32,

        [Label("移动拣货")]
        MOVE_PICK_TASK = 33,

        [Label("KPL")]
        Kpl = 34,

        /// <summary>
        /// The numbering also skips 36 and 42 to 44 here.
        /// </summary>
        [Label("投料托盘")]
        IFeedPallet = 35,

        [Label("箱播种")]
        BoxSow = 37,

        [Label("单据")]
        BillBase = 38,

        [Label("分配")]
        Allot = 39,
        分配 = Allot,

        [Label("AGV移动")]
        AgvMove = 40,

        [Label("配货")]
        配货 = 41,

        // WCS 领取/执行的任务：即拣货与 WMS 下指令的任务
        领取 = Pick,
        /// <summary>
        /// 执行 equals WmsInstructed (23), and 领取 above equals Pick (1), so neither alias adds a new
        /// value.
        /// </summary>
        执行 = WmsInstructed,

        /// <summary>
        /// Values 45 and 46 follow 41 directly. Because their numbers are explicit, new members
        /// must also take explicit numbers.
        /// </summary>
        [Label("移库计划确认")]
        移库计划确认 = 45,

        [Label("出库计划确认")]
        出库计划确认 = 46,
    }
}
