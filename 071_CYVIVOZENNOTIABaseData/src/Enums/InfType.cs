using CYVIVO.ObjectModel;
using System.ComponentModel;

namespace CYVIVO.ZENNOTIA.BaseData.Enums
{
    /// <summary>
    /// Kinds of data exchanged with outside systems. Values are explicit and not in declaration
    /// order: PurchaseOrder (7) through CostCenter (9) sit after ProductBom (10) and Employee (11),
    /// and the SCADA group starts at 101, so the declaration position says nothing about the
    /// number. Because each member carries a fixed number, a new kind needs an unused value, and an
    /// existing number must not be changed or reused, or any stored or exchanged value would map to
    /// a different kind. The Category attribute splits members into the BaseData, WMS and SCADA
    /// groups; members with no Category, such as ProductDesign (15) through EquipMove (40),
    /// SaleOrderCustomer (105) and OtherOutSO (106), belong to none of these groups, so any code
    /// that filters by category will never include them. The Label attribute gives the display
    /// label, and its Chinese text matches the summary above each member.
    /// </summary>
    public enum InfType
    {
        /// <summary>
        /// 客户
        /// </summary>
        [Label("客户"), Category("BaseData")]
        Customer = 0,

        /// <summary>
        /// 供应商
        /// </summary>
        [Label("供应商"), Category("BaseData")]
        Supplier = 1,

        /// <summary>
        /// 物料分类
        /// </summary>
        [Label("物料分类"), Category("BaseData")]
        ItemCategory = 2,

        /// <summary>
        /// 物料
        /// </summary>
        [Label("物料"), Category("BaseData")]
        Item = 3,

        /// <summary>
        /// 单位
        /// </summary>
        [Label("单位"), Category("BaseData")]
        Unit = 4,

        /// <summary>
        /// 工单
        /// </summary>
        [Label("工单"), Category("BaseData")]
        WorkOrder = 5,

        /// <summary>
        /// 工艺路线
        /// </summary>
        [Label("工艺路线"), Category("BaseData")]
        Route = 6,

        /// <summary>
        /// 产品BOM
        /// </summary>
        [Label("产品BOM"), Category("BaseData")]
        ProductBom = 10,

        /// <summary>
        /// 员工
        /// </summary>
        [Label("员工"), Category("BaseData")]
        Employee = 11,

        /// <summary>
        /// 采购订单
        /// </summary>
        [Label("采购订单"),Category("WMS")]
        PurchaseOrder = 7,

        /// <summary>
        /// ERP子库
        /// </summary>
        [Label("ERP子库"), Category("WMS")]
        ErpWarehouse = 8,

        /// <summary>
        /// 成本中心
        /// </summary>
        [Label("成本中心"), Category("WMS")]
        CostCenter = 9,

        /// <summary>
        /// 发运单
        /// </summary>
        [Label("发运单"), Category("WMS")]
        ShippingOrder = 12,

        /// <summary>
        /// 入库单
        /// </summary>
        [Label("入库单"), Category("WMS")]
        Asn = 13,

        /// <summary>
        /// 销售订单
        /// </summary>
        [Label("销售订单"), Category("WMS")]
        SaleOrder = 14,

        /// <summary>
        /// 生产设计
        /// </summary>
        [Label("生产设计")]
        ProductDesign = 15,

        /// <summary>
        /// 库存冻结
        /// </summary>
        [Label("库存冻结")]
        InventoryFrozen = 16,

        /// <summary>
        /// 客户验货检验单
        /// </summary>
        [Label("客户验货检验单")]
        CustomerBill = 17,

        /// <summary>
        /// 固定资产台帐
        /// </summary>
        [Label("固定资产台帐")]
        FixedAssetsAccount = 18,

        /// <summary>
        /// 库存报检
        /// </summary>
        [Label("库存报检")]
        InventoryInspection = 19,

        /// <summary>
        /// 来料检验
        /// </summary>
        [Label("来料检验")]
        IqcBill = 20,

        /// <summary>
        /// 发货计划
        /// </summary>
        [Label("发货计划")]
        DeliveryPlan = 21,

        /// <summary>
        /// 生产通知单
        /// </summary>
        [Label("生产通知单")]
        ProductionNote = 22,

        /// <summary>
        /// 特殊合同评审
        /// </summary>
        [Label("特殊合同评审")]
        SpecialContract = 23,

        /// <summary>
        /// 排产
        /// </summary>
        [Label("排产")]
        Scheduling = 24,

        /// <summary>
        /// 设备保养记录
        /// </summary>
        [Label("设备保养记录")]
        MaintainRecord = 25,

        /// <summary>
        /// 设备履历/资产履历
        /// </summary>
        [Label("设备履历/资产履历")]
        EquipAccountResume = 26,

        /// <summary>
        /// 备件领用
        /// </summary>
        [Label("备件领用")]
        SparePartApp=27,

        /// <summary>
        /// 备件退库
        /// </summary>
        [Label("备件退库")]
        SparePartStore=28,

        /// <summary>
        /// ECEMS异常消息
        /// </summary>
        [Label("ECEMS异常消息")]
        EcemsAbnormal=29,

        /// <summary>
        /// 设备技改
        /// </summary>
        [Label("设备技改")]
        EquipChange=30,

        /// <summary>
        /// 固定资产申请
        /// </summary>
        [Label("固定资产申请")]
        FixedAssetsApply=31,

        /// <summary>
        /// 到货计划
        /// </summary>
        [Label("到货计划")]
        ArrivalPlan = 32,

        /// <summary>
        /// 备件外协维修
        /// </summary>
        [Label("备件外协维修")]
        OutEquipRepair = 33,

        /// <summary>
        /// 到货计划车辆状态
        /// </summary>
        [Label("到货计划车辆状态")]
        ArrivalPlanCarState = 34,

        /// <summary>
        /// 发货计划车辆状态
        /// </summary>
        [Label("发货计划车辆状态")]
        DeliveryPlanCarState = 35,

        /// <summary>
        /// 感应门入库回传
        /// </summary>
        [Label("感应门入库回传")]
        InductionGateIn = 36,

        /// <summary>
        /// 感应门出库回传
        /// </summary>
        [Label("感应门出库回传")]
        InductionGateOut = 37,
        /// <summary>
        /// 安灯管理
        /// </summary>
        [Label("安灯管理")]
        AndonInfo = 38,

        /// <summary>
        /// 特殊业务数据
        /// </summary>
        [Label("特殊业务数据")]
        SpecialBusiness = 39,
        /// <summary>
        /// 设备移动
        /// </summary>
        [Label("设备移动")]
        EquipMove = 40,
        /// <summary>
        /// 计米器
        /// </summary>
        [Label("计米器"),Category("SCADA")]
        MeterCounter=101,

        /// <summary>
        /// 地磅称重
        /// </summary>
        [Label("地磅称重"), Category("SCADA")]
        Weighbridge = 102,

        /// <summary>
        /// 设备数采扣料
        /// </summary>
        [Label("设备数采扣料"), Category("SCADA")]
        ScadaDeductItem = 103,

        /// <summary>
        /// 配方下发
        /// </summary>
        [Label("配方下发"), Category("SCADA")]
        RecipeDistribute = 104,

        /// <summary>
        /// OA获取销售订单客户
        /// </summary>
        [Label("OA获取销售订单客户")]
        SaleOrderCustomer = 105,

        /// <summary>
        /// 外贸软件其他出库
        /// </summary>
        [Label("外贸软件其他出库")]
        OtherOutSO =106,
        // 调用方的别名
        EAltimeCounter = MeterCounter, Formation = Weighbridge, 天平称重 = Weighbridge, _103_扣料 = ScadaDeductItem, 配方下发 = RecipeDistribute,
    }
}
