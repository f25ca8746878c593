/*
 * Lists the inventory transaction kinds as an enum whose members all have explicit numbers from 1
 * to 129, so the order of the lines does not decide any value. Most members carry a Label
 * attribute with their Chinese display text, but several labels repeat across members, and two
 * members have no label at all. Members are named in a mix of English and Chinese identifiers, and
 * one of them aliases another's number.
 */
using System;
using CYVIVO.ObjectModel;

namespace CYVIVO.Inventory.Transactions
{
    /// <summary>
    /// 库存交易类型
    /// </summary>
    public enum TransactionType
    {
        /// <summary>
        /// Receive is value 1, and RCV further down is declared as Receive, so both names stand for
        /// 1. Turning the number 1 back into a name may give either identifier.
        /// </summary>
        [Label("收货")]
        Receive = 1,

        /// <summary>
        /// Receipt, StockIn and Inbound all show the label 入库, so the display text alone cannot
        /// tell these three apart. Code that needs the exact kind must compare the enum value.
        /// </summary>
        [Label("入库")]
        Receipt = 2,

        [Label("收货登记")]
        ReceiptRegHu = 3,

        [Label("收货上架")]
        ReceiveGrounding = 4,

        [Label("ASN上架")]
        ASN_Grounding = 5,

        [Label("ASN采购入库")]
        ASN采购入库 = 6,

        [Label("ASN采集免检")]
        ASNCollectNoIQC = 7,

        [Label("ASN采集送检")]
        ASNCollectToIQC = 8,

        [Label("ASN送货取消")]
        ASNDeliveryCancel = 9,

        [Label("ASN收货完成")]
        AsnReceiveComplete = 10,

        [Label("采购入库")]
        PurchaseIn = 11,

        [Label("采购入库上架")]
        PurchaseStock = 12,

        [Label("生产")]
        Production = 13,

        [Label("生产入库")]
        生产入库 = 14,

        [Label("成品入库")]
        InvFinishedIn = 15,

        [Label("成品出库入库")]
        成品出库入库 = 16,

        [Label("入库")]
        StockIn = 17,

        [Label("待入库")]
        WaitInStock = 18,

        [Label("入库")]
        Inbound = 19,

        [Label("入库质检")]
        InboundQC = 20,

        [Label("入库确认")]
        入库确认 = 21,

        [Label("入库取消")]
        入库取消 = 22,

        [Label("质检")]
        Inspection = 23,

        [Label("IQC合格")]
        IQCPass = 24,

        [Label("IQC判退")]
        IQCReject = 25,

        [Label("取消质检")]
        CancelInspection = 26,

        [Label("取消数量质检")]
        CancelQuanInspection = 27,

        [Label("复检")]
        Reexamination = 28,

        [Label("验收")]
        验收 = 29,

        [Label("拒收")]
        Disavow = 30,

        [Label("退货")]
        Return = 31,

        [Label("ERP退库")]
        ErpReturnStock = 32,

        [Label("重新采集")]
        reCollect = 33,

        [Label("核对记账")]
        CW_CheckingAndBooking = 34,

        [Label("仓库上架")]
        WarehouseGrounding = 35,

        [Label("上架")]
        上架 = 36,

        [Label("下架")]
        下架 = 37,

        [Label("出库")]
        Outbound = 38,

        [Label("出库分配")]
        OutboundAllocate = 39,

        [Label("发运")]
        Shipment = 40,

        [Label("发货")]
        Shipping = 41,

        [Label("出库单")]
        ShippingOrder = 42,

        [Label("出库单发运")]
        ShipShipmentOrder = 43,

        [Label("发运移动")]
        ShipGoMove = 44,

        [Label("波次发运")]
        WaveShip = 45,

        [Label("波次播种")]
        WAVESOW = 46,

        [Label("销售出库拣货")]
        SaleOutPick = 47,

        [Label("集货出库")]
        StageOut = 48,

        [Label("分配")]
        Allot = 49,

        [Label("分配（接口）")]
        ALLOT = 50,

        [Label("分配（接口）")]
        ALLOCATE = 51,

        [Label("取消分配（接口）")]
        ALLOT_UNDO = 52,

        [Label("增加分配")]
        AllotAdd = 53,

        [Label("移除分配")]
        AllotRemove = 54,

        /// <summary>
        /// 分配 repeats the label of Allot (49) under the value 55.
        /// </summary>
        [Label("分配")]
        分配 = 55,

        [Label("扣减分配")]
        扣减分配 = 56,

        [Label("强制关闭分配")]
        强制关闭分配 = 57,

        [Label("库存分配")]
        InvAssign = 58,

        [Label("取消库存分配")]
        CanceInvlAssign = 59,

        [Label("取消分配")]
        CancelAssign = 60,

        [Label("调整分配")]
        AdjustAssign = 61,

        [Label("出库单手工分配")]
        SoManualAlloc = 62,

        [Label("库存分配分析")]
        InventoryAllocateAnalyze = 63,

        [Label("波次计划分配拣货")]
        WavePlanAssignPicking = 64,

        [Label("取消波次计划分配")]
        CancelWavePlanAssign = 65,

        [Label("取消波次计划分配拣货")]
        CancelWavePlanAssignPicking = 66,

        [Label("拣货")]
        Pick = 67,

        [Label("拣货")]
        Picking = 68,

        [Label("拣货")]
        拣货 = 69,

        [Label("拣取")]
        PickUp = 70,

        [Label("拣货移动")]
        PickMove = 71,

        [Label("拣货库位")]
        PickingLocation = 72,

        [Label("拣货清理")]
        PickingClear = 73,

        [Label("超拣")]
        OverPicking = 74,

        [Label("取消拣货")]
        UnPicking = 75,

        [Label("反拣")]
        ReversePick = 76,

        [Label("出库单拣货出库")]
        SoPickingOut = 77,

        [Label("出库单拣货取消")]
        SoPickingCancel = 78,

        [Label("拣货到库存")]
        揀貨到庫存 = 79,

        [Label("拣货到库存取消")]
        揀貨到庫存取消 = 80,

        [Label("拣货到库存完工")]
        揀貨到庫存完工 = 81,

        [Label("拣货到库存完工（未完重）")]
        揀貨到庫存完工_未完重 = 82,

        [Label("拣货到库存完工（超量）")]
        揀貨到庫存完工_超量 = 83,

        [Label("布局取消")]
        LaoutCancel = 84,

        [Label("库存移动")]
        InvMove = 85,

        /// <summary>
        /// This member shares the label 库存移动 with InvMove (85), so the two differ only by value.
        /// </summary>
        [Label("库存移动")]
        InvMove_OnInvMove = 86,

        [Label("库存移动冲销")]
        InvMove_OnInvMoveReverse = 87,

        [Label("调拨")]
        Transfer = 88,

        [Label("调出库位")]
        TransferFromLocation = 89,

        [Label("调入库位")]
        TransferToLocation = 90,

        [Label("移走")]
        移走 = 91,

        [Label("WCS移动")]
        WCSMove = 92,

        [Label("在途入库")]
        STORAGEINTRANSACTION = 93,

        [Label("VMI库存发放")]
        VmiInventoryIssue = 94,

        [Label("VMI子库移动")]
        VmiSubinventoryMove = 95,

        [Label("补货入")]
        ReplenishIn = 96,

        [Label("补货出")]
        ReplenishOut = 97,

        [Label("实物盘点补货完工")]
        实物盘点补货完工 = 98,

        [Label("实物盘点补货完工取消")]
        实物盘点补货完工取消 = 99,

        [Label("库存调整")]
        InvAdjust = 100,

        [Label("库存调整分配锁定")]
        InvAdjustAllotLock = 101,

        [Label("库存调整分配解锁")]
        InvAdjustAllotUnlock = 102,

        [Label("现有量调整")]
        OnhandAdjust = 103,

        [Label("库存初始化")]
        OnhandInit = 104,

        [Label("更新现有量")]
        UpdateOnhand = 105,

        [Label("库存更正")]
        InventoryCorrection = 106,

        [Label("预库存更正")]
        PreInventoryCorrection = 107,

        [Label("移出平账更正")]
        OutMoveSmoothInventoryCorrection = 108,

        [Label("盘盈")]
        Overage = 109,

        [Label("盘点")]
        StockCount = 110,

        [Label("盘点回冲")]
        StockCountBalck = 111,

        [Label("调整关闭")]
        IAClose = 112,

        [Label("采购关闭")]
        POClose = 113,

        /// <summary>
        /// INV1015 and INV1016 use their own identifiers as label text, so they display as those
        /// codes and not as Chinese wording.
        /// </summary>
        [Label("INV1015")]
        INV1015 = 114,

        [Label("INV1016")]
        INV1016 = 115,

        [Label("库存借出")]
        InvLend = 116,

        [Label("加工消耗")]
        InvProcessConsume = 117,

        [Label("加工产出")]
        InvProcessPut = 118,

        [Label("拆解")]
        拆解 = 119,

        [Label("单改指")]
        单改指 = 120,

        [Label("物料变更")]
        ItemChange = 121,

        [Label("MES换料")]
        MesExChangeStock = 122,

        [Label("修正")]
        Fix = 123,

        [Label("HI")]
        HI = 124,

        [Label("任务")]
        TASK = 125,

        /// <summary>
        /// Generic is the last labelled value before two unlabelled members: AsnReceive takes 127,
        /// and RCV aliases Receive. Anything that reads the Label attribute finds none on either of
        /// them.
        /// </summary>
        [Label("通用")]
        Generic = 126,
        // 调用方使用的值
        AsnReceive = 127,
        /// <summary>同 Receive</summary>
        RCV = Receive,
        /// <summary>
        /// 领料 and Tran_UnShippingOrder continue the numbering at 128 and 129, after the unlabelled
        /// 127.
        /// </summary>
        [Label("领料")]
        领料 = 128,

        /// <summary>
        /// 129 is the largest value. A new member given a number already in use would become an
        /// alias of that member, as RCV is of Receive, so new values have to start at 130.
        /// </summary>
        [Label("取消发运")]
        Tran_UnShippingOrder = 129,
    }
}
