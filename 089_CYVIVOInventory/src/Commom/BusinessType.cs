/*
 * Enumerates inventory-transaction business scenarios, each named member carrying a display Label.
 * Several members are aliases that share a number (Normal, ASN收货, Shipping and those at the end).
 * Code that compares values therefore treats aliases as one scenario, and a stored number cannot
 * show which name was used. The numbers skip 13–19 and 49.
 */
using System;
using CYVIVO.ObjectModel;

namespace CYVIVO.Inventory.Commom
{
    /// <summary>
    /// 库存交易的业务场景（用于交易处理时的特殊校验与标记）
    /// </summary>
    public enum BusinessType
    {
        [Label("普通")]
        None = 0,
        /// <summary>
        /// Same value 0 as None, which is also the default of an unset field.
        /// </summary>
        Normal = None,

        [Label("收货")]
        Receipt = 1,
        ASN收货 = Receipt,

        [Label("发运")]
        Ship = 2,
        Shipping = Ship,

        [Label("出库")]
        Outbound = 3,

        [Label("出库单明细")]
        ShippingOrderDetail = 4,

        [Label("ERP退库")]
        ErpReturnStock = 5,

        [Label("执行库存移动")]
        ExcuteInvMoveMoveInventory = 6,

        [Label("库存更正")]
        InventoryCorrection = 7,

        [Label("移库单")]
        MoveBill = 8,

        [Label("虚拟仓发货")]
        VirtualWhDlv = 9,

        [Label("波次播种")]
        WaveSow = 10,

        [Label("宽松分配")]
        宽松分配 = 11,

        [Label("成品装配出")]
        成品装配出 = 12,

        [Label("收货上架")]
        Receive = 20,

        [Label("ASN收货装垛")]
        FromAsn = 21,

        [Label("收货装箱")]
        ReceiptPacked = 22,

        [Label("分配")]
        Allocate = 23,

        [Label("配货")]
        Allocation = 24,

        [Label("库存调拨单")]
        InventoryAllocate = 25,

        [Label("调拨出库")]
        OutAllocate = 26,

        [Label("库存分配")]
        库存分配 = 27,

        [Label("库存调拨")]
        库存调拨 = 28,

        [Label("库存移动")]
        InventoryMove = 29,

        [Label("库存移动单")]
        库存移动单 = 30,

        [Label("搬运")]
        Carry = 31,

        [Label("自动化库存")]
        AutoStorageInventory = 32,

        [Label("盘点")]
        Count = 33,

        [Label("盘点单")]
        StockCount = 34,

        [Label("盘点回库")]
        PDRW = 35,

        [Label("差异调整")]
        DiffAdjust = 36,

        [Label("库存调整")]
        OnhandAdjust = 37,

        [Label("检验作业")]
        InspectionOperation = 38,

        [Label("加工")]
        InvProcess = 39,

        [Label("加工退回")]
        InvProcessRe = 40,

        [Label("库存冻结")]
        库存冻结 = 41,

        [Label("销售")]
        Sales = 42,

        [Label("发货")]
        Shipment = 43,

        [Label("出库单")]
        ShippingOrder = 44,

        [Label("出库单拣货")]
        ShippingOrderPick = 45,

        [Label("整车发运")]
        整车发运 = 46,

        [Label("出库完成")]
        Outstock = 47,

        [Label("调拨")]
        Transfer = 48,

        /// <summary>
        /// Numbered 50 after the gap at 49.
        /// </summary>
        [Label("当前业务")]
        This = 50,
        /// <summary>
        /// These aliases have no Label of their own. They reuse Allocation 24, PDRW 35, MoveBill 8,
        /// Count 33 and Outstock 47 (not Outbound 3), and 指定ASN收货 reuses FromAsn 21.
        /// </summary>
        配货 = Allocation, 盘点回库 = PDRW, 移库 = MoveBill, 盘点 = Count, 出库 = Outstock,
        指定ASN收货 = FromAsn,
    }
}
