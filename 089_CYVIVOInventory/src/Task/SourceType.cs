/*
 * Lists where an inventory operation came from, such as manual entry, devices, documents, external
 * systems or internal jobs. Named values run without gaps from 0 to 89, and several aliases share
 * a value with a primary member. The aliases are spread through the list instead of grouped, and
 * one alias comes after the last member. None is 0, so it is also the value of an unset field.
 */
using System;
using CYVIVO.ObjectModel;

namespace CYVIVO.Inventory.Task
{
    /// <summary>
    /// 库存作业（序列号、调拨、移动、出入库单据）的来源类型
    /// 各模块叫法不一，别名与主值取同一个数值。
    /// </summary>
    public enum SourceType
    {
        /// <summary>
        /// Zero is the default of an enum field, so an uninitialised SourceType reads as None.
        /// </summary>
        [Label("无")]
        None = 0,

        [Label("手工")]
        Manual = 1,
        /// <summary>
        /// Manu is an alias of Manual (1). Code comparing with either name matches the same stored
        /// value.
        /// </summary>
        Manu = Manual,

        [Label("采集")]
        Collect = 2,

        [Label("分配")]
        Allocate = 3,
        分配 = Allocate,

        [Label("拣货")]
        Pick = 4,

        [Label("现存量")]
        Onhand = 5,

        [Label("ASN")]
        ASN = 6,
        /// <summary>
        /// Asn equals ASN (6), but MESASN (7) is a separate value and does not match ASN.
        /// </summary>
        Asn = ASN,

        [Label("MES ASN")]
        MESASN = 7,

        [Label("入库")]
        Receipt = 8,
        入库 = Receipt,

        [Label("收货任务")]
        ReceiveTask = 9,

        [Label("任务")]
        Task = 10,

        [Label("MES任务")]
        MesTask = 11,

        [Label("物料变更")]
        ItemChange = 12,

        [Label("系统")]
        SYSTEM = 13,

        [Label("委外发料单")]
        OutSourceItemBillSource = 14,

        [Label("委外退料单")]
        OutSourceReturnBillSource = 15,

        [Label("委外备料计划")]
        OutSourceStockPlan = 16,

        [Label("盘点")]
        StockCount = 17,
        /// <summary>
        /// 盘点 equals StockCount (17). InventoryCount (18) is a different value even though it is
        /// also a count.
        /// </summary>
        盘点 = StockCount,

        [Label("库存盘点")]
        InventoryCount = 18,

        [Label("盘盈盘亏")]
        InventoryProfitLoss = 19,

        [Label("调拨单创建")]
        InventoryAllocateCreate = 20,

        [Label("调拨申请分配")]
        ApplyAllocate = 21,

        [Label("SC")]
        SC = 22,

        [Label("预标签")]
        PreLabel = 23,

        [Label("来自出库单")]
        From_SO = 24,

        [Label("请检")]
        Request = 25,

        [Label("临时")]
        Adhoc = 26,

        [Label("WMS信息投送")]
        WMS信息投送 = 27,

        [Label("发运计划")]
        ShipPlan = 28,

        [Label("单据")]
        Order = 29,

        [Label("其他入库单质检")]
        OtherReceiptBillQC = 30,

        [Label("采购入库单质检")]
        PurchasReceiptBillQC = 31,

        [Label("采购到货质检通知")]
        PurchaseArrivalQCNoticeNoQty = 32,

        [Label("收货库存对象单")]
        ReceiveInventoryObjBill = 33,

        [Label("销售退货单质检")]
        SalesReturnBillQC = 34,

        [Label("单据来源")]
        Bill = 35,

        [Label("库存冻结")]
        库存冻结 = 36,

        [Label("仓库")]
        WH = 37,

        [Label("QMS")]
        QMS = 38,

        [Label("质量异常")]
        QualityException = 39,

        [Label("质量异常让步")]
        QualityExceptionConcession = 40,

        [Label("质量异常草坪")]
        QualityExceptionLawn = 41,

        [Label("热处理调整不合格")]
        KDKHeatTreatAdjustFail = 42,

        [Label("包装检验")]
        PackageInspection = 43,

        [Label("包装标签")]
        PackingLabel = 44,

        [Label("ERP")]
        Erp = 45,

        [Label("PC端")]
        PC = 46,
        /// <summary>
        /// Pc equals PC (46), and 手持 below equals PDA (47), so these case or language variants add
        /// no values.
        /// </summary>
        Pc = PC,

        [Label("PDA")]
        PDA = 47,
        手持 = PDA,

        [Label("接口")]
        Interface = 48,

        [Label("WebService")]
        WebService = 49,

        [Label("HD")]
        HD = 50,

        [Label("出库单")]
        SO = 51,

        [Label("其他出库")]
        OtherOut = 52,

        [Label("工单")]
        WorkOrder = 53,

        [Label("调拨扫描")]
        TransferScan = 54,

        [Label("数量分配")]
        AmountAssign = 55,

        [Label("DellSn")]
        DellSn = 56,

        [Label("委外")]
        Outsourcing = 57,

        [Label("调拨")]
        Transfer = 58,

        [Label("调入")]
        TransferIn = 59,

        [Label("调拨申请")]
        调拨申请 = 60,

        [Label("WMS创建")]
        WmsCreate = 61,

        [Label("手工创建")]
        ManualCreate = 62,

        [Label("SAP")]
        SAP = 63,
        /// <summary>
        /// Sap equals SAP (63).
        /// </summary>
        Sap = SAP,

        [Label("工单投料拣货")]
        WorkOrderFeedingPicking = 64,

        [Label("WLP")]
        WLP = 65,

        [Label("发运")]
        Shipment = 66,

        [Label("VMI")]
        VMI = 67,

        [Label("订单排程")]
        OrderScheduling = 68,

        [Label("WMS调度")]
        WmsScheduler = 69,

        [Label("工单完工入库")]
        工单完工入库 = 70,

        [Label("工单生产任务")]
        工单生产任务 = 71,

        [Label("物料交接任务")]
        物料交接任务 = 72,

        [Label("手动")]
        ByHand = 73,

        [Label("投料出库单")]
        FeedSO = 74,

        [Label("波次")]
        Wave = 75,

        [Label("波次分配")]
        WaveAssign = 76,

        [Label("出库单明细")]
        ShippingOrderDetail = 77,

        [Label("原始单据")]
        ORIGINORDER = 78,

        [Label("委外交接")]
        OutsourceHandover = 79,

        [Label("出库")]
        Out = 80,

        [Label("送货单")]
        DeliveryNote = 81,

        [Label("入库单")]
        EntryOrder = 82,

        [Label("退货接收")]
        ReturnReceive = 83,

        /// <summary>
        /// Auto (84) and ByHand (73) are separate from Manual (1) and ManualCreate (62). Code
        /// checking for manual sources must list each value it means.
        /// </summary>
        [Label("自动")]
        Auto = 84,

        [Label("库存移动")]
        InventoryMove = 85,

        [Label("装箱移动")]
        BoxToMove = 86,

        [Label("成品入库")]
        FinishProductIn = 87,

        [Label("配方领料")]
        RecipeReceive = 88,

        [Label("草丝质量异常单")]
        草丝质量异常单 = 89,
        /// <summary>
        /// 生产入库 is an alias of FinishProductIn (87), not a new value. A member added after it
        /// without an explicit number would get 88 and collide with RecipeReceive, so new members
        /// need explicit numbers.
        /// </summary>
        生产入库 = FinishProductIn,
    }
}
