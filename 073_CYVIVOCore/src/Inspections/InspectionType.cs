using System.ComponentModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Core.Inspections
{
    /// <summary>
    /// 检验类型（来料、制程、出货等各类检验单共用）
    /// 数值存入检验单、检验组及检验标准，已有的值不可改动；新增类型往后追加。
    /// 分类 IQC（按供应商记阶段，如来料、驻厂）与 OQC（按客户记阶段，如出货）由 100 的阶段记录读取。
    /// </summary>
    public enum InspectionType
    {
        /// <summary>
        /// 来料检验
        /// </summary>
        [Category("IQC")]
        [Label("来料检验")]
        IQC = 0,

        /// <summary>
        /// 第一检验单
        /// </summary>
        [Label("第一检验单")]
        DiYiJianYanDan = 1,

        /// <summary>
        /// 成品检验
        /// </summary>
        [Label("成品检验")]
        FQC = 3,

        /// <summary>
        /// FQC_SAMPLING
        /// </summary>
        [Label("FQC_SAMPLING")]
        FQC_SAMPLING = 4,

        /// <summary>
        /// 终检
        /// </summary>
        [Label("终检")]
        FinalInspection = 5,

        /// <summary>
        /// 首件检验
        /// </summary>
        [Label("首件检验")]
        First = 6,

        /// <summary>
        /// 胶水检验
        /// </summary>
        [Label("胶水检验")]
        Glue = 9,

        /// <summary>
        /// 草丝检验
        /// </summary>
        [Label("草丝检验")]
        GrassSilkBill = 10,

        /// <summary>
        /// 制程检验
        /// </summary>
        [Label("制程检验")]
        IPQC = 11,

        /// <summary>
        /// IPQC_FIRSTSAMPLE
        /// </summary>
        [Label("IPQC_FIRSTSAMPLE")]
        IPQC_FIRSTSAMPLE = 12,

        /// <summary>
        /// IPQC_PATROL
        /// </summary>
        [Label("IPQC_PATROL")]
        IPQC_PATROL = 13,

        /// <summary>
        /// IPQC_SAMPLING
        /// </summary>
        [Label("IPQC_SAMPLING")]
        IPQC_SAMPLING = 14,

        /// <summary>
        /// 入库批检
        /// </summary>
        [Label("入库批检")]
        InBatch = 15,

        /// <summary>
        /// 入库抽检
        /// </summary>
        [Label("入库抽检")]
        InSample = 16,

        /// <summary>
        /// 入库特检
        /// </summary>
        [Label("入库特检")]
        InSpecial = 17,

        /// <summary>
        /// 检验复核
        /// </summary>
        [Label("检验复核")]
        InspecCheck = 22,

        /// <summary>
        /// 物料检验
        /// </summary>
        [Label("物料检验")]
        ItemInspection = 25,

        /// <summary>
        /// 控产检验单
        /// </summary>
        [Label("控产检验单")]
        KongChanJianYanDan = 26,

        /// <summary>
        /// 物料检验
        /// </summary>
        [Label("物料检验")]
        MaterialsCheck = 27,

        /// <summary>
        /// 出库检验
        /// </summary>
        [Label("出库检验")]
        ODSORTIE = 28,

        /// <summary>
        /// 成品检验（045 的成品检验单；QMS 的检验类型清单把它与出货检验分列）
        /// </summary>
        [Label("成品检验")]
        OQC = 29,

        /// <summary>
        /// 出货检验单
        /// </summary>
        [Category("OQC")]
        [Label("出货检验单")]
        OQC_ShippingInspBill = 30,

        /// <summary>
        /// 出货检验
        /// </summary>
        [Category("OQC")]
        [Label("出货检验")]
        ShippingInsp = 31,

        /// <summary>
        /// 其他
        /// </summary>
        [Label("其他")]
        Other = 32,

        /// <summary>
        /// 出库批检
        /// </summary>
        [Label("出库批检")]
        OutBatch = 33,

        /// <summary>
        /// 出库特检
        /// </summary>
        [Label("出库特检")]
        OutSpecial = 34,

        /// <summary>
        /// 出库检验
        /// </summary>
        [Label("出库检验")]
        Outbound = 35,

        /// <summary>
        /// 生产入库批检
        /// </summary>
        [Label("生产入库批检")]
        PInBatch = 36,

        /// <summary>
        /// 生产入库抽检
        /// </summary>
        [Label("生产入库抽检")]
        PInSample = 37,

        /// <summary>
        /// 生产入库特检
        /// </summary>
        [Label("生产入库特检")]
        PInSpecial = 38,

        /// <summary>
        /// 制程检验
        /// </summary>
        [Label("制程检验")]
        PQC = 39,

        /// <summary>
        /// 巡检
        /// </summary>
        [Label("巡检")]
        Patrol = 40,

        /// <summary>
        /// 周期检验
        /// </summary>
        [Label("周期检验")]
        PeriodInsp = 43,

        /// <summary>
        /// 产前检验
        /// </summary>
        [Label("产前检验")]
        PreProduction = 45,

        /// <summary>
        /// 生产终检
        /// </summary>
        [Label("生产终检")]
        ProduceFinalInspect = 46,

        /// <summary>
        /// 生产中检
        /// </summary>
        [Label("生产中检")]
        ProduceMiddleInspect = 47,

        /// <summary>
        /// 生产自检
        /// </summary>
        [Label("生产自检")]
        ProduceSelfInspect = 48,

        /// <summary>
        /// 生产检验
        /// </summary>
        [Label("生产检验")]
        ProductionInspection = 49,

        /// <summary>
        /// 生产巡检申请
        /// </summary>
        [Label("生产巡检申请")]
        ProductionPatrolInspAppliType = 50,

        /// <summary>
        /// 外购检验
        /// </summary>
        [Label("外购检验")]
        Purchased = 51,

        /// <summary>
        /// 背胶上料检验
        /// </summary>
        [Label("背胶上料检验")]
        QCMIN_ADHESIVE_BACK_LOAD = 52,

        /// <summary>
        /// 驻厂检验
        /// </summary>
        [Category("IQC")]
        [Label("驻厂检验")]
        Resident = 53,

        /// <summary>
        /// 退货检验
        /// </summary>
        [Label("退货检验")]
        Returns = 55,

        /// <summary>
        /// 抽样检验
        /// </summary>
        [Label("抽样检验")]
        Sampl = 56,

        /// <summary>
        /// 库存检验
        /// </summary>
        [Label("库存检验")]
        StockInspection = 62,

        /// <summary>
        /// 簇绒检验
        /// </summary>
        [Label("簇绒检验")]
        Tuft = 63,

        /// <summary>
        /// 供应商检验
        /// </summary>
        [Label("供应商检验")]
        Vendor = 64,

        /// <summary>
        /// 虚拟检验
        /// </summary>
        [Label("虚拟检验")]
        Virtual = 65,

        /// <summary>
        /// 成品检验
        /// </summary>
        [Label("成品检验")]
        WP_FQC = 66,

        /// <summary>
        /// 出货检验
        /// </summary>
        [Label("出货检验")]
        WP_OQC = 67,

        /// <summary>
        /// 自动检验
        /// </summary>
        [Label("自动检验")]
        WQ_AutoCheck = 68,

        /// <summary>
        /// 过程检验
        /// </summary>
        [Label("过程检验")]
        WQ_ProcessCheck = 69,

        /// <summary>
        /// 维修检验
        /// </summary>
        [Label("维修检验")]
        WQ_RepairCheck = 70,

        /// <summary>
        /// 入库检验
        /// </summary>
        [Label("入库检验")]
        入库检验 = 71,

        /// <summary>
        /// 制程检验
        /// </summary>
        [Label("制程检验")]
        制程检验 = 73,

        /// <summary>
        /// 复检
        /// </summary>
        [Label("复检")]
        复检 = 74,

        /// <summary>
        /// 背胶巡检
        /// </summary>
        [Label("背胶巡检")]
        背胶巡检 = 78,

        /// <summary>
        /// 返工
        /// </summary>
        [Label("返工")]
        返工 = 79,

        /// <summary>
        /// 首件检验(FAI)
        /// </summary>
        [Label("首件检验(FAI)")]
        FAI = 81,

        /// <summary>
        /// 生产风险检验
        /// </summary>
        [Label("生产风险检验")]
        ProductionRiskInspection = 82,

        // 同一检验类型在各单据、标准、检验组和审核流程中的其他叫法（分类同主值：阶段记录按名称取分类）
        DrawInsp = Sampl, InspectionProcess = Sampl, 抽检 = Sampl,
        FirstInsp = First, FirstInspection = First, 首件检验 = First,
        [Category("IQC")] IncomeInspection = IQC, [Category("IQC")] Incoming = IQC, [Category("IQC")] IncomingCheck = IQC, [Category("IQC")] IncomingInspection = IQC, [Category("IQC")] Iqc = IQC,
        [Category("OQC")] OobInsp = ShippingInsp, [Category("OQC")] Ship = ShippingInsp, [Category("OQC")] ShipInspect = ShippingInsp, [Category("OQC")] ShipmentInspect = ShippingInsp, [Category("OQC")] 成品检验 = ShippingInsp,
        PatrolInspect = Patrol, PatrolInspection = Patrol, Pqc = Patrol, 巡检 = Patrol,
        [Category("IQC")] ResidentBill = Resident,
        [Category("OQC")] ShippingBill = OQC_ShippingInspBill, [Category("OQC")] 出库检验 = OQC_ShippingInspBill,
    }
}
