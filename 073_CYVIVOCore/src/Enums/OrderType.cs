using CYVIVO.ObjectModel;

namespace CYVIVO.Core.Enums
{
    /// <summary>
    /// 单据类型（收货、发货、库存作业等单据共用）
    /// 数值存入库存事务、单据表及接口消息，已有的值不可改动；新增类型往后追加。
    /// </summary>
    public enum OrderType
    {
        /// <summary>
        /// 调拨单
        /// </summary>
        [Label("调拨单")]
        AO = 1000,

        /// <summary>
        /// ASN
        /// </summary>
        [Label("ASN")]
        ASN = 1001,

        /// <summary>
        /// ASN收货
        /// </summary>
        [Label("ASN收货")]
        ASNRECEIPT = 1002,

        /// <summary>
        /// 异常退料
        /// </summary>
        [Label("异常退料")]
        AbnormalMaterialReturn = 1003,

        /// <summary>
        /// 调整
        /// </summary>
        [Label("调整")]
        Adjust = 1004,

        /// <summary>
        /// 调拨出库
        /// </summary>
        [Label("调拨出库")]
        AllocateSO = 1005,

        /// <summary>
        /// 调拨收货
        /// </summary>
        [Label("调拨收货")]
        Allocate_Receipt = 1006,

        /// <summary>
        /// 调拨出库
        /// </summary>
        [Label("调拨出库")]
        AllocationOut = 1007,

        /// <summary>
        /// 到货
        /// </summary>
        [Label("到货")]
        Arrival = 1008,

        /// <summary>
        /// 收货通知
        /// </summary>
        [Label("收货通知")]
        Asn = 1009,

        /// <summary>
        /// 退料
        /// </summary>
        [Label("退料")]
        BackOfFeed = 1010,

        /// <summary>
        /// 批量投料
        /// </summary>
        [Label("批量投料")]
        BatchWorkFeed = 1011,

        /// <summary>
        /// BOM发料
        /// </summary>
        [Label("BOM发料")]
        BomShippingOrder = 1012,

        /// <summary>
        /// 采购
        /// </summary>
        [Label("采购")]
        Buy = 1013,

        /// <summary>
        /// 采购退货
        /// </summary>
        [Label("采购退货")]
        BuyReturnNew = 1014,

        /// <summary>
        /// 借用
        /// </summary>
        [Label("借用")]
        C_BarewWith = 1015,

        /// <summary>
        /// 库存扣账
        /// </summary>
        [Label("库存扣账")]
        ChargeInv = 1016,

        /// <summary>
        /// 客户需求
        /// </summary>
        [Label("客户需求")]
        ClientRequire = 1017,

        /// <summary>
        /// 寄售收货
        /// </summary>
        [Label("寄售收货")]
        ConsignAsn = 1018,

        /// <summary>
        /// 寄售发货
        /// </summary>
        [Label("寄售发货")]
        ConsignDelivery = 1019,

        /// <summary>
        /// 成本中心收货
        /// </summary>
        [Label("成本中心收货")]
        CostCenterAsn = 1020,

        /// <summary>
        /// 成本中心领料
        /// </summary>
        [Label("成本中心领料")]
        CostcenterPicking = 1021,

        /// <summary>
        /// 跨组织初始调拨
        /// </summary>
        [Label("跨组织初始调拨")]
        CrossOrgInitTransferAllocate = 1022,

        /// <summary>
        /// 跨组织调拨
        /// </summary>
        [Label("跨组织调拨")]
        CrossOrgTransferAllocate = 1023,

        /// <summary>
        /// 客户
        /// </summary>
        [Label("客户")]
        Customer = 1024,

        /// <summary>
        /// 客户来料入库
        /// </summary>
        [Label("客户来料入库")]
        CustomerIn = 1025,

        /// <summary>
        /// 捐赠出库
        /// </summary>
        [Label("捐赠出库")]
        DONationSo = 1026,

        /// <summary>
        /// 交货
        /// </summary>
        [Label("交货")]
        Delivery = 1027,

        /// <summary>
        /// 拆解分配
        /// </summary>
        [Label("拆解分配")]
        DemolitionAssign = 1028,

        /// <summary>
        /// 检验
        /// </summary>
        [Label("检验")]
        Detection = 1029,

        /// <summary>
        /// 直接调拨
        /// </summary>
        [Label("直接调拨")]
        DiretTransfer = 1030,

        /// <summary>
        /// 配送移库
        /// </summary>
        [Label("配送移库")]
        DistributionMove = 1031,

        /// <summary>
        /// 检验冻结
        /// </summary>
        [Label("检验冻结")]
        ED = 190,

        /// <summary>
        /// ERP出库退料
        /// </summary>
        [Label("ERP出库退料")]
        ErpOutMaterialReturn = 1032,

        /// <summary>
        /// 整单冻结
        /// </summary>
        [Label("整单冻结")]
        FD = 180,

        /// <summary>
        /// 成品入库
        /// </summary>
        [Label("成品入库")]
        FinishProductIn = 1033,

        /// <summary>
        /// 完工入库
        /// </summary>
        [Label("完工入库")]
        FinishedInStock = 1034,

        /// <summary>
        /// 普通交货单
        /// </summary>
        [Label("普通交货单")]
        GNRLDLVORD = 1035,

        /// <summary>
        /// 收货单
        /// </summary>
        [Label("收货单")]
        GRSNORDER = 1036,

        /// <summary>
        /// 普通工单
        /// </summary>
        [Label("普通工单")]
        GeneralWorkOrder = 1037,

        /// <summary>
        /// 领料依据
        /// </summary>
        [Label("领料依据")]
        GroundsForIssue = 1038,

        /// <summary>
        /// 委外依据
        /// </summary>
        [Label("委外依据")]
        GroundsForOutsourcing = 1039,

        /// <summary>
        /// 红字发票依据
        /// </summary>
        [Label("红字发票依据")]
        GroundsForRedInvoice = 1040,

        /// <summary>
        /// 退货依据
        /// </summary>
        [Label("退货依据")]
        GroundsForReturnOfGoods = 1041,

        /// <summary>
        /// 退料依据
        /// </summary>
        [Label("退料依据")]
        GroundsForReturnOfMaterials = 1042,

        /// <summary>
        /// 半成品入库
        /// </summary>
        [Label("半成品入库")]
        HalfProductIn = 1043,

        /// <summary>
        /// 库存调整
        /// </summary>
        [Label("库存调整")]
        IA = 1044,

        /// <summary>
        /// 进口交货退回
        /// </summary>
        [Label("进口交货退回")]
        ImpDeliverReturn = 1045,

        /// <summary>
        /// 调拨入库
        /// </summary>
        [Label("调拨入库")]
        InAllocate = 1046,

        /// <summary>
        /// 入库库存更正
        /// </summary>
        [Label("入库库存更正")]
        InInventoryCorrection = 1047,

        /// <summary>
        /// 期初入库
        /// </summary>
        [Label("期初入库")]
        InStart = 1048,

        /// <summary>
        /// 入库
        /// </summary>
        [Label("入库")]
        Inbound = 1049,

        /// <summary>
        /// 入库调拨
        /// </summary>
        [Label("入库调拨")]
        InstockAllocate = 1050,

        /// <summary>
        /// 库存
        /// </summary>
        [Label("库存")]
        Inv = 1051,

        /// <summary>
        /// 库存调整
        /// </summary>
        [Label("库存调整")]
        InventoryAdjust = 1052,

        /// <summary>
        /// 库存调拨入库
        /// </summary>
        [Label("库存调拨入库")]
        InventoryAllocateIn = 1053,

        /// <summary>
        /// 库存调拨出库
        /// </summary>
        [Label("库存调拨出库")]
        InventoryAllocateOut = 1054,

        /// <summary>
        /// 库存调拨转移
        /// </summary>
        [Label("库存调拨转移")]
        InventoryAllocateTransfer = 1055,

        /// <summary>
        /// 调拨需求
        /// </summary>
        [Label("调拨需求")]
        InventoryAllocationRequire = 1056,

        /// <summary>
        /// 调拨转移
        /// </summary>
        [Label("调拨转移")]
        InventoryAllocationTransfer = 1057,

        /// <summary>
        /// 库存更正
        /// </summary>
        [Label("库存更正")]
        InventoryCorrection = 1058,

        /// <summary>
        /// 库存检验记录
        /// </summary>
        [Label("库存检验记录")]
        InventoryInspectionRecord = 1059,

        /// <summary>
        /// 库存移动
        /// </summary>
        [Label("库存移动")]
        InventoryMove = 1060,

        /// <summary>
        /// 库存加工
        /// </summary>
        [Label("库存加工")]
        InventoryProcess = 1061,

        /// <summary>
        /// 库存退货
        /// </summary>
        [Label("库存退货")]
        InventoryReturn = 1062,

        /// <summary>
        /// 库存转移
        /// </summary>
        [Label("库存转移")]
        InventoryTransfer = 1063,

        /// <summary>
        /// 反向采购
        /// </summary>
        [Label("反向采购")]
        InverseBuy = 1064,

        /// <summary>
        /// 物料收货出库
        /// </summary>
        [Label("物料收货出库")]
        ItemsReceiptSO = 1065,

        /// <summary>
        /// 库存调整
        /// </summary>
        [Label("库存调整")]
        KCTZ1 = 1066,

        /// <summary>
        /// 库存收货
        /// </summary>
        [Label("库存收货")]
        KR = 1067,

        /// <summary>
        /// 库存退货
        /// </summary>
        [Label("库存退货")]
        KT = 1068,

        /// <summary>
        /// 乐商发货单
        /// </summary>
        [Label("乐商发货单")]
        LeShangShipOrder = 1069,

        /// <summary>
        /// 乐商退货单
        /// </summary>
        [Label("乐商退货单")]
        LeShangWithdrawalOrder = 1070,

        /// <summary>
        /// MES工单入库
        /// </summary>
        [Label("MES工单入库")]
        MES工单入库 = 1071,

        /// <summary>
        /// 杂项入库
        /// </summary>
        [Label("杂项入库")]
        MI = 1072,

        /// <summary>
        /// 生产订单
        /// </summary>
        [Label("生产订单")]
        MO = 1073,

        /// <summary>
        /// MPS工单
        /// </summary>
        [Label("MPS工单")]
        MPSWorkOrder = 1074,

        /// <summary>
        /// 杂项入库
        /// </summary>
        [Label("杂项入库")]
        M_I = 1075,

        /// <summary>
        /// 生产物料调拨
        /// </summary>
        [Label("生产物料调拨")]
        MakeAndItemAllocat = 1076,

        /// <summary>
        /// 生产订单
        /// </summary>
        [Label("生产订单")]
        MakeOrder = 1077,

        /// <summary>
        /// 发料
        /// </summary>
        [Label("发料")]
        MaterialIssue = 1078,

        /// <summary>
        /// 物料领用
        /// </summary>
        [Label("物料领用")]
        MaterialPick = 1079,

        /// <summary>
        /// 退料
        /// </summary>
        [Label("退料")]
        MaterialReturn = 1080,

        /// <summary>
        /// 杂项出库
        /// </summary>
        [Label("杂项出库")]
        MiscOutSO = 1081,

        /// <summary>
        /// 移库库存更正
        /// </summary>
        [Label("移库库存更正")]
        MoveOrderInventoryCorrection = 1082,

        /// <summary>
        /// 无单
        /// </summary>
        [Label("无单")]
        NoOrder = 1083,

        /// <summary>
        /// 普通
        /// </summary>
        [Label("普通")]
        Normal = 1084,

        /// <summary>
        /// 其他入库
        /// </summary>
        [Label("其他入库")]
        OI = 1085,

        /// <summary>
        /// 其他
        /// </summary>
        [Label("其他")]
        OT = 1086,

        /// <summary>
        /// 订单移库
        /// </summary>
        [Label("订单移库")]
        OrderMove = 1087,

        /// <summary>
        /// 委外退回
        /// </summary>
        [Label("委外退回")]
        OsReturned = 1088,

        /// <summary>
        /// 其他发货
        /// </summary>
        [Label("其他发货")]
        OtherDispatch = 1089,

        /// <summary>
        /// 其他入库调整
        /// </summary>
        [Label("其他入库调整")]
        OtherInAdjustNo = 1090,

        /// <summary>
        /// 其他入库
        /// </summary>
        [Label("其他入库")]
        OtherInBound = 1091,

        /// <summary>
        /// 其他出库
        /// </summary>
        [Label("其他出库")]
        OtherOut = 1092,

        /// <summary>
        /// 其他出库调整
        /// </summary>
        [Label("其他出库调整")]
        OtherOutAdjustNo = 1093,

        /// <summary>
        /// 其他出库单
        /// </summary>
        [Label("其他出库单")]
        OtherOutboundOrder = 1094,

        /// <summary>
        /// 其他领料
        /// </summary>
        [Label("其他领料")]
        OtherPickingType = 1095,

        /// <summary>
        /// 其他收货
        /// </summary>
        [Label("其他收货")]
        OtherReceipt = 1096,

        /// <summary>
        /// 其他出库
        /// </summary>
        [Label("其他出库")]
        OtherSO = 1097,

        /// <summary>
        /// 调拨出库
        /// </summary>
        [Label("调拨出库")]
        OutAllocate = 1098,

        /// <summary>
        /// 调拨出库计划
        /// </summary>
        [Label("调拨出库计划")]
        OutAllotPlan = 1099,

        /// <summary>
        /// 调拨出库发货
        /// </summary>
        [Label("调拨出库发货")]
        OutAllotShip = 1100,

        /// <summary>
        /// 客退出库
        /// </summary>
        [Label("客退出库")]
        OutByCustomerReturn = 1101,

        /// <summary>
        /// 外协出库
        /// </summary>
        [Label("外协出库")]
        OutProcessSO = 1102,

        /// <summary>
        /// 外协收货
        /// </summary>
        [Label("外协收货")]
        OutReceipt = 1103,

        /// <summary>
        /// 投料出库
        /// </summary>
        [Label("投料出库")]
        OutSOByWorkFeed = 1104,

        /// <summary>
        /// 工单出库
        /// </summary>
        [Label("工单出库")]
        OutSOByWorkOrder = 1105,
        WO = OutSOByWorkOrder,

        /// <summary>
        /// 委外创建
        /// </summary>
        [Label("委外创建")]
        OutSourceCreate = 1106,

        /// <summary>
        /// 委外
        /// </summary>
        [Label("委外")]
        OutSourcing = 1107,

        /// <summary>
        /// 委外订单
        /// </summary>
        [Label("委外订单")]
        OutSourcingOrder = 1108,

        /// <summary>
        /// 上架出库
        /// </summary>
        [Label("上架出库")]
        OutUp = 1109,

        /// <summary>
        /// 出库
        /// </summary>
        [Label("出库")]
        Outbound = 1110,

        /// <summary>
        /// 条码出库
        /// </summary>
        [Label("条码出库")]
        OutboundBarcode = 1111,

        /// <summary>
        /// 出库单
        /// </summary>
        [Label("出库单")]
        OutboundOrder = 1112,

        /// <summary>
        /// 销售退货出库
        /// </summary>
        [Label("销售退货出库")]
        OutboundReturnSalesOrder = 1113,

        /// <summary>
        /// 产出
        /// </summary>
        [Label("产出")]
        Output = 1114,

        /// <summary>
        /// 委外采购
        /// </summary>
        [Label("委外采购")]
        OutsourcePO = 1115,

        /// <summary>
        /// 委外加工
        /// </summary>
        [Label("委外加工")]
        Outsourcing = 1116,

        /// <summary>
        /// 超期检验
        /// </summary>
        [Label("超期检验")]
        OverdueInspection = 1117,

        /// <summary>
        /// 超期领料
        /// </summary>
        [Label("超期领料")]
        OverduePick = 1118,

        /// <summary>
        /// 采购调整
        /// </summary>
        [Label("采购调整")]
        PA = 1119,

        /// <summary>
        /// 采购入库
        /// </summary>
        [Label("采购入库")]
        PI = 1120,

        /// <summary>
        /// 采购订单
        /// </summary>
        [Label("采购订单")]
        PO = 1121,

        /// <summary>
        /// 采购退货
        /// </summary>
        [Label("采购退货")]
        PORT = 1122,

        /// <summary>
        /// 采购收货
        /// </summary>
        [Label("采购收货")]
        POReceive = 1123,

        /// <summary>
        /// 采购退货发货单
        /// </summary>
        [Label("采购退货发货单")]
        PORtnShippingOrder = 1124,

        /// <summary>
        /// 生产退料
        /// </summary>
        [Label("生产退料")]
        P_MaterialReturn = 1125,

        /// <summary>
        /// 生产入库
        /// </summary>
        [Label("生产入库")]
        P_ProductIn = 1126,

        /// <summary>
        /// 包装入库
        /// </summary>
        [Label("包装入库")]
        PackInside = 1127,

        /// <summary>
        /// 包装收货
        /// </summary>
        [Label("包装收货")]
        PackingReceipt = 1128,

        /// <summary>
        /// 领料
        /// </summary>
        [Label("领料")]
        Pick = 1129,

        /// <summary>
        /// 领料调拨
        /// </summary>
        [Label("领料调拨")]
        PickAllocate = 1130,

        /// <summary>
        /// 采购单
        /// </summary>
        [Label("采购单")]
        Po = 1131,

        /// <summary>
        /// 采购收货通知
        /// </summary>
        [Label("采购收货通知")]
        PoAsn = 1132,

        /// <summary>
        /// 预库存更正
        /// </summary>
        [Label("预库存更正")]
        PreInventoryCorrection = 1133,

        /// <summary>
        /// 生产收货
        /// </summary>
        [Label("生产收货")]
        ProReceipt = 1134,

        /// <summary>
        /// 生产
        /// </summary>
        [Label("生产")]
        Produce = 1135,

        /// <summary>
        /// 生产领料
        /// </summary>
        [Label("生产领料")]
        ProduceGet = 1136,

        /// <summary>
        /// 生产领料退回
        /// </summary>
        [Label("生产领料退回")]
        ProduceGetReturn = 1137,

        /// <summary>
        /// 产品入库（MES 发起，无供应商：046 建收货单时 30 免供应商）
        /// </summary>
        [Label("产品入库")]
        ProductIn = 30,

        /// <summary>
        /// 产品入库单
        /// </summary>
        [Label("产品入库单")]
        ProductStorageOrder = 1139,

        /// <summary>
        /// 生产
        /// </summary>
        [Label("生产")]
        Production = 1140,

        /// <summary>
        /// 生产入库
        /// </summary>
        [Label("生产入库")]
        ProductionIn = 1141,

        /// <summary>
        /// 生产发料
        /// </summary>
        [Label("生产发料")]
        ProductionIssue = 1142,

        /// <summary>
        /// 生产订单
        /// </summary>
        [Label("生产订单")]
        ProductionOrder = 1143,

        /// <summary>
        /// 采购到货
        /// </summary>
        [Label("采购到货")]
        PurAsn = 1144,

        /// <summary>
        /// 采购
        /// </summary>
        [Label("采购")]
        Purchase = 1145,

        /// <summary>
        /// 采购到货
        /// </summary>
        [Label("采购到货")]
        PurchaseArrival = 1146,

        /// <summary>
        /// 采购入库
        /// </summary>
        [Label("采购入库")]
        PurchaseIn = 1147,

        /// <summary>
        /// 采购订单
        /// </summary>
        [Label("采购订单")]
        PurchaseOrder = 1148,

        /// <summary>
        /// 采购生产
        /// </summary>
        [Label("采购生产")]
        PurchaseProduction = 1149,

        /// <summary>
        /// 采购收货
        /// </summary>
        [Label("采购收货")]
        PurchaseReceipt = 1150,

        /// <summary>
        /// 采购退货
        /// </summary>
        [Label("采购退货")]
        PurchaseReturn = 1151,

        /// <summary>
        /// 采购退货单
        /// </summary>
        [Label("采购退货单")]
        PurchaseReturnOrder = 1152,

        /// <summary>
        /// 外购收货
        /// </summary>
        [Label("外购收货")]
        PurchasedReceipt = 1153,

        /// <summary>
        /// 上架需求
        /// </summary>
        [Label("上架需求")]
        PutawayRequirement = 1154,

        /// <summary>
        /// 质检冻结
        /// </summary>
        [Label("质检冻结")]
        QCCFUN = 1155,

        /// <summary>
        /// 质检入库
        /// </summary>
        [Label("质检入库")]
        QI = 1156,

        /// <summary>
        /// 质检单
        /// </summary>
        [Label("质检单")]
        QualityOrder = 1157,

        /// <summary>
        /// 退货调整
        /// </summary>
        [Label("退货调整")]
        RA = 1158,

        /// <summary>
        /// 拒收
        /// </summary>
        [Label("拒收")]
        REJECTRECEIVING = 1159,

        /// <summary>
        /// 退料
        /// </summary>
        [Label("退料")]
        RP = 1160,

        /// <summary>
        /// 退货出库
        /// </summary>
        [Label("退货出库")]
        RS = 1161,

        /// <summary>
        /// 退货
        /// </summary>
        [Label("退货")]
        RT = 1162,

        /// <summary>
        /// 收货
        /// </summary>
        [Label("收货")]
        Receipt = 1163,

        /// <summary>
        /// VMI收货
        /// </summary>
        [Label("VMI收货")]
        ReceiptVMI = 1164,

        /// <summary>
        /// 回收收货
        /// </summary>
        [Label("回收收货")]
        RecorveredASN = 1165,

        /// <summary>
        /// 红字发货单
        /// </summary>
        [Label("红字发货单")]
        RedLetterShippingOrder = 1166,

        /// <summary>
        /// 报检
        /// </summary>
        [Label("报检")]
        ReportInspection = 1167,

        /// <summary>
        /// 退料
        /// </summary>
        [Label("退料")]
        RetreatItem = 1168,

        /// <summary>
        /// 退货
        /// </summary>
        [Label("退货")]
        Return = 1169,

        /// <summary>
        /// 退货检验
        /// </summary>
        [Label("退货检验")]
        ReturnExamine = 1170,

        /// <summary>
        /// 退货入库
        /// </summary>
        [Label("退货入库")]
        ReturnIn = 1171,

        /// <summary>
        /// 退料收货
        /// </summary>
        [Label("退料收货")]
        ReturnMaterialASN = 1172,

        /// <summary>
        /// 生产退回
        /// </summary>
        [Label("生产退回")]
        ReturnProduction = 1173,

        /// <summary>
        /// 退库
        /// </summary>
        [Label("退库")]
        ReturnStock = 1174,

        /// <summary>
        /// 退货简单单
        /// </summary>
        [Label("退货简单单")]
        ReturnedSimpleSheet = 1175,

        /// <summary>
        /// 退货
        /// </summary>
        [Label("退货")]
        Returns = 1176,

        /// <summary>
        /// RMA退货
        /// </summary>
        [Label("RMA退货")]
        RmaReturn = 1177,

        /// <summary>
        /// 销售调整
        /// </summary>
        [Label("销售调整")]
        SA = 1178,

        /// <summary>
        /// 销售出库
        /// </summary>
        [Label("销售出库")]
        SI = 1179,

        /// <summary>
        /// 出库单
        /// </summary>
        [Label("出库单")]
        SO = 1180,

        /// <summary>
        /// 出库分配
        /// </summary>
        [Label("出库分配")]
        SOAllocation = 1181,

        /// <summary>
        /// 成品发货
        /// </summary>
        [Label("成品发货")]
        SOInvFinishedGoodsIssue = 1182,

        /// <summary>
        /// 普通出库单
        /// </summary>
        [Label("普通出库单")]
        SONormalOrder = 1183,

        /// <summary>
        /// 退货单
        /// </summary>
        [Label("退货单")]
        SO_GC_ASN_RETURN_BILL = 1184,

        /// <summary>
        /// 销售退回
        /// </summary>
        [Label("销售退回")]
        SR = 1185,

        /// <summary>
        /// 销售
        /// </summary>
        [Label("销售")]
        Sale = 1186,

        /// <summary>
        /// 销售出库
        /// </summary>
        [Label("销售出库")]
        SaleOut = 1187,

        /// <summary>
        /// 销售退货
        /// </summary>
        [Label("销售退货")]
        SaleReturn = 1188,

        /// <summary>
        /// 销售退货单
        /// </summary>
        [Label("销售退货单")]
        SaleReturnOrder = 1189,

        /// <summary>
        /// 销售发货
        /// </summary>
        [Label("销售发货")]
        SalesShipment = 1190,

        /// <summary>
        /// 销售发货单
        /// </summary>
        [Label("销售发货单")]
        SalesShippingOrder = 1191,

        /// <summary>
        /// 抽盘
        /// </summary>
        [Label("抽盘")]
        Sample = 1192,

        /// <summary>
        /// 退回
        /// </summary>
        [Label("退回")]
        SendBack = 1193,

        /// <summary>
        /// 移库
        /// </summary>
        [Label("移库")]
        Shifting = 1194,

        /// <summary>
        /// 发货单
        /// </summary>
        [Label("发货单")]
        ShipOrder = 1195,

        /// <summary>
        /// 发运
        /// </summary>
        [Label("发运")]
        Shipment = 1196,

        /// <summary>
        /// 发货通知计划
        /// </summary>
        [Label("发货通知计划")]
        ShippingNoticePlan = 1197,

        /// <summary>
        /// 发货单
        /// </summary>
        [Label("发货单")]
        ShippingOrder = 1198,
        Shipping = ShippingOrder,

        /// <summary>
        /// 发货单5
        /// </summary>
        [Label("发货单5")]
        ShippingOrder_5 = 1199,

        /// <summary>
        /// 发货单6
        /// </summary>
        [Label("发货单6")]
        ShippingOrder_6 = 1200,

        /// <summary>
        /// 发货出库
        /// </summary>
        [Label("发货出库")]
        ShippingSOEntry = 1201,

        /// <summary>
        /// 线边库退回
        /// </summary>
        [Label("线边库退回")]
        SideStorageBack = 1202,

        /// <summary>
        /// 单步调入
        /// </summary>
        [Label("单步调入")]
        SingleTransferIn = 1203,

        /// <summary>
        /// 拆分调拨
        /// </summary>
        [Label("拆分调拨")]
        SplitTransferAllocate = 1204,

        /// <summary>
        /// 分阶段调拨
        /// </summary>
        [Label("分阶段调拨")]
        StageAllocate = 1205,

        /// <summary>
        /// 盘点
        /// </summary>
        [Label("盘点")]
        Staking = 1206,

        /// <summary>
        /// 库存调拨
        /// </summary>
        [Label("库存调拨")]
        StockAllocate = 1207,

        /// <summary>
        /// 盘点
        /// </summary>
        [Label("盘点")]
        StockCheck = 1208,

        /// <summary>
        /// 库存转储
        /// </summary>
        [Label("库存转储")]
        StockTransfer = 1209,

        /// <summary>
        /// 转储单
        /// </summary>
        [Label("转储单")]
        StockTransferOrder = 1210,

        /// <summary>
        /// 提交收货
        /// </summary>
        [Label("提交收货")]
        SubmitReceipt = 1211,

        /// <summary>
        /// 补料
        /// </summary>
        [Label("补料")]
        Subreq = 1212,

        /// <summary>
        /// 供应商来料入库
        /// </summary>
        [Label("供应商来料入库")]
        SupplierMaterialIn = 1213,

        /// <summary>
        /// 退供应商
        /// </summary>
        [Label("退供应商")]
        SupplierReturn = 1214,

        /// <summary>
        /// 任务采集
        /// </summary>
        [Label("任务采集")]
        TaskCollect = 1215,

        /// <summary>
        /// 临时库位调整
        /// </summary>
        [Label("临时库位调整")]
        TemporaryQuancePositionAdjust = 1216,

        /// <summary>
        /// 事务工单收货
        /// </summary>
        [Label("事务工单收货")]
        TransactionWorkReceipt = 1217,

        /// <summary>
        /// 转移
        /// </summary>
        [Label("转移")]
        Transfer = 1218,

        /// <summary>
        /// 转调整
        /// </summary>
        [Label("转调整")]
        TransferToAdj = 1219,

        /// <summary>
        /// VMI
        /// </summary>
        [Label("VMI")]
        VMI = 1220,

        /// <summary>
        /// VMI收货通知
        /// </summary>
        [Label("VMI收货通知")]
        VMIAsn = 1221,

        /// <summary>
        /// VMI接收
        /// </summary>
        [Label("VMI接收")]
        VMIReceive = 1222,

        /// <summary>
        /// VMI收货
        /// </summary>
        [Label("VMI收货")]
        VMI_Receipt = 1223,

        /// <summary>
        /// VMI入库
        /// </summary>
        [Label("VMI入库")]
        VMI入库 = 20,

        /// <summary>
        /// 委外
        /// </summary>
        [Label("委外")]
        VO = 1224,

        /// <summary>
        /// 供应商需求
        /// </summary>
        [Label("供应商需求")]
        VendorRequire = 1225,

        /// <summary>
        /// VMI到货
        /// </summary>
        [Label("VMI到货")]
        VmiAsn = 1226,

        /// <summary>
        /// VMI入库
        /// </summary>
        [Label("VMI入库")]
        VmiIn = 1227,

        /// <summary>
        /// VMI调拨
        /// </summary>
        [Label("VMI调拨")]
        VmiWmsAllocation = 1228,

        /// <summary>
        /// 销售订单波次
        /// </summary>
        [Label("销售订单波次")]
        WavePlanForSalesOrder = 1229,

        /// <summary>
        /// 运输服务波次
        /// </summary>
        [Label("运输服务波次")]
        WavePlanForTransportationService = 1230,

        /// <summary>
        /// 增值服务波次
        /// </summary>
        [Label("增值服务波次")]
        WavePlanForValueAddedService = 1231,

        /// <summary>
        /// 工单退库
        /// </summary>
        [Label("工单退库")]
        WoBackToWarehouse = 1232,

        /// <summary>
        /// 工单收货
        /// </summary>
        [Label("工单收货")]
        WoReceipt = 1233,

        /// <summary>
        /// 投料
        /// </summary>
        [Label("投料")]
        WorkFeed = 1234,

        /// <summary>
        /// 投料单
        /// </summary>
        [Label("投料单")]
        WorkFeedOrder = 1235,

        /// <summary>
        /// 投料出库
        /// </summary>
        [Label("投料出库")]
        WorkFeedSO = 1236,

        /// <summary>
        /// 投料发货单
        /// </summary>
        [Label("投料发货单")]
        WorkFeedShippingOrder = 1237,

        /// <summary>
        /// 工单入库
        /// </summary>
        [Label("工单入库")]
        WorkOrderInbound = 1238,

        /// <summary>
        /// 工单物料
        /// </summary>
        [Label("工单物料")]
        WorkOrderMaterial = 1239,

        /// <summary>
        /// 应收款单
        /// </summary>
        [Label("应收款单")]
        YSKSD = 1240,

        /// <summary>
        /// LP
        /// </summary>
        [Label("LP")]
        lp = 1241,

        /// <summary>
        /// 出库单
        /// </summary>
        [Label("出库单")]
        outBoundOrder = 1242,

        /// <summary>
        /// 退料
        /// </summary>
        [Label("退料")]
        returnMaterial = 1243,

        /// <summary>
        /// 两步调拨
        /// </summary>
        [Label("两步调拨")]
        两步调拨 = 1244,

        /// <summary>
        /// 仓间补货
        /// </summary>
        [Label("仓间补货")]
        仓间补货 = 1245,

        /// <summary>
        /// 任务号变更
        /// </summary>
        [Label("任务号变更")]
        任务号变更 = 1246,

        /// <summary>
        /// 其他入库
        /// </summary>
        [Label("其他入库")]
        其他入库 = 60,

        /// <summary>
        /// 其他出库
        /// </summary>
        [Label("其他出库")]
        其他出库 = 1247,

        /// <summary>
        /// 其他开单接收单
        /// </summary>
        [Label("其他开单接收单")]
        其他开单接收单 = 1248,

        /// <summary>
        /// 其他调整单
        /// </summary>
        [Label("其他调整单")]
        其他调整单 = 1249,

        /// <summary>
        /// 利乐
        /// </summary>
        [Label("利乐")]
        利乐 = 1250,

        /// <summary>
        /// 发货补货
        /// </summary>
        [Label("发货补货")]
        发货补货 = 1251,

        /// <summary>
        /// 外部委外
        /// </summary>
        [Label("外部委外")]
        外部委外 = 1252,

        /// <summary>
        /// 委外订单
        /// </summary>
        [Label("委外订单")]
        委外订单 = 1253,

        /// <summary>
        /// 委外退料
        /// </summary>
        [Label("委外退料")]
        委外退料 = 1254,

        /// <summary>
        /// 委外领料出库单
        /// </summary>
        [Label("委外领料出库单")]
        委外领料出库单 = 81,

        /// <summary>
        /// 实物盘点补货
        /// </summary>
        [Label("实物盘点补货")]
        实物盘点补货 = 1255,

        /// <summary>
        /// 实物盘点补货完工入库
        /// </summary>
        [Label("实物盘点补货完工入库")]
        实物盘点补货完工入库 = 1256,

        /// <summary>
        /// 客户订单
        /// </summary>
        [Label("客户订单")]
        客户订单 = 1257,

        /// <summary>
        /// 工单投料单
        /// </summary>
        [Label("工单投料单")]
        工单投料单 = 1258,

        /// <summary>
        /// 库存冻结
        /// </summary>
        [Label("库存冻结")]
        库存冻结 = 1259,

        /// <summary>
        /// 库存分配
        /// </summary>
        [Label("库存分配")]
        库存分配 = 1260,

        /// <summary>
        /// 库存状态变更
        /// </summary>
        [Label("库存状态变更")]
        库存状态变更 = 221,

        /// <summary>
        /// 库存移动
        /// </summary>
        [Label("库存移动")]
        库存移动 = 1261,

        /// <summary>
        /// 库存解冻
        /// </summary>
        [Label("库存解冻")]
        库存解冻 = 1262,

        /// <summary>
        /// 库存调整
        /// </summary>
        [Label("库存调整")]
        库存调整 = 220,

        /// <summary>
        /// 库存转换
        /// </summary>
        [Label("库存转换")]
        库存转换 = 1263,

        /// <summary>
        /// 成品入库单
        /// </summary>
        [Label("成品入库单")]
        成品入库单 = 1264,

        /// <summary>
        /// 投料出库
        /// </summary>
        [Label("投料出库")]
        投料出库 = 1265,

        /// <summary>
        /// 报关入库
        /// </summary>
        [Label("报关入库")]
        报关入库 = 1266,

        /// <summary>
        /// 收货补货
        /// </summary>
        [Label("收货补货")]
        收货补货 = 1267,

        /// <summary>
        /// 来料加工入库单
        /// </summary>
        [Label("来料加工入库单")]
        来料加工入库单 = 1268,

        /// <summary>
        /// 生产入库单
        /// </summary>
        [Label("生产入库单")]
        生产入库单 = 1269,

        /// <summary>
        /// 生产收货
        /// </summary>
        [Label("生产收货")]
        生产收货 = 1270,

        /// <summary>
        /// 生产退料
        /// </summary>
        [Label("生产退料")]
        生产退料 = 1271,

        /// <summary>
        /// 盘点分配
        /// </summary>
        [Label("盘点分配")]
        盘点分配 = 1272,

        /// <summary>
        /// 盘盈入库
        /// </summary>
        [Label("盘盈入库")]
        盘盈入库 = 1273,

        /// <summary>
        /// 直接调拨
        /// </summary>
        [Label("直接调拨")]
        直接调拨 = 1274,

        /// <summary>
        /// 移仓补货
        /// </summary>
        [Label("移仓补货")]
        移仓补货 = 1275,

        /// <summary>
        /// 自动补货
        /// </summary>
        [Label("自动补货")]
        自动补货 = 1276,

        /// <summary>
        /// 补货
        /// </summary>
        [Label("补货")]
        补货 = 240,

        /// <summary>
        /// 调拨入库
        /// </summary>
        [Label("调拨入库")]
        调拨入库 = 1277,

        /// <summary>
        /// 货主变更
        /// </summary>
        [Label("货主变更")]
        货主变更 = 1278,

        /// <summary>
        /// 转仓入库
        /// </summary>
        [Label("转仓入库")]
        转仓入库 = 1279,

        /// <summary>
        /// 返工工单
        /// </summary>
        [Label("返工工单")]
        返工工单 = 1280,

        /// <summary>
        /// 退料作业
        /// </summary>
        [Label("退料作业")]
        退料作业 = 1281,

        /// <summary>
        /// 采购入库
        /// </summary>
        [Label("采购入库")]
        采购入库 = 10,

        /// <summary>
        /// 采购出库
        /// </summary>
        [Label("采购出库")]
        采购出库 = 1282,

        /// <summary>
        /// 采购收货
        /// </summary>
        [Label("采购收货")]
        采购收货 = 1283,

        /// <summary>
        /// 采购订单
        /// </summary>
        [Label("采购订单")]
        采购订单 = 1284,

        /// <summary>
        /// 销售出库
        /// </summary>
        [Label("销售出库")]
        销售出库 = 80,

        /// <summary>
        /// 销售出货
        /// </summary>
        [Label("销售出货")]
        销售出货 = 1285,

        /// <summary>
        /// 销售退货
        /// </summary>
        销售退货 = SaleReturnOrder,

        /// <summary>
        /// 销售退货入库
        /// </summary>
        [Label("销售退货入库")]
        销售退货入库 = 1286,

        /// <summary>
        /// 项目号变更
        /// </summary>
        [Label("项目号变更")]
        项目号变更 = 1287,

        /// <summary>
        /// 预约入库
        /// </summary>
        [Label("预约入库")]
        预约入库 = 1288,

        /// <summary>
        /// 预约出库
        /// </summary>
        [Label("预约出库")]
        预约出库 = 1289,

        [Label("盘点差异复核")]
        STDiffInventoryReview = 1290,

        [Label("入库任务")]
        InStoreTask = 1291,

        [Label("越库收货")]
        DNDC = 1292,

        [Label("调拨收货(WMS)")]
        WmsTrsm = 1293,

        [Label("成品入库(WMS)")]
        WmsCpck = 1294,

        [Label("生产退料")]
        MRET = 1295,

        [Label("出库报关国际需求")]
        StockOutCustomsIntlRequire = 1296,

        [Label("不定时到货Asn")]
        不定时到货Asn = 1297,

        [Label("全部")]
        All = 1298,

        [Label("客户借货ASN")]
        CustomerLoanAsn = 1299,

        [Label("外协退料")]
        OutRet = 1300,

        [Label("销售退货ASN")]
        ReturnAsn = 1301,

        [Label("波次拣货")]
        WavePick = 1302,
        /// <summary>波次拣货-边拣边分（同波次拣货）</summary>
        WaveSidePick = WavePick,

        [Label("波次分配")]
        WaveAssign = 1303,

        [Label("发运波次")]
        ShippingWave = 1304,

        [Label("播种库存")]
        SowingInventory = 1305,

        [Label("调拨出库转投料")]
        TransferOut2WorkFeed = 1306,

        [Label("国际销售出库")]
        International = 1307,

        [Label("需求出库")]
        RequireOut = 1308,

        [Label("需求调拨出库")]
        RequireTransferOut = 1309,

        [Label("首饰拣货")]
        首饰拣货 = 1310,

        [Label("计划盘点")]
        Periodic = 1311,

        [Label("循环盘点")]
        Recurring = 1312,

        [Label("库位盘点")]
        OrderType_Loc = 1313,

        [Label("工单耗材")]
        WorkConsumables = 1314,

        [Label("非标准盘点")]
        NotStandard = 1315,
        RandomRange = Sample, OrderType_Random = Sample,
        SaleOrder = Sale,
        STORAGEA = 成品入库单, SHIPPING = 工单投料单, RETASN = 其他开单接收单,
    }
}
