using CYVIVO.ObjectModel;

namespace CYVIVO.Warehouses
{
    /// <summary>
    /// 原因类型。别名与正名取同一个值。
    /// </summary>
    public enum ReasonType
    {
        /// <summary>
        /// 库存调整原因
        /// </summary>
        [Label("库存调整")]
        AdjustReason = 0,
        KCTZ = 0,

        /// <summary>
        /// 库存属性调整原因
        /// </summary>
        [Label("库存属性调整")]
        InventoryProperty = 1,

        /// <summary>
        /// 库存移动异常原因
        /// </summary>
        [Label("库存移动")]
        WmsInv = 2,

        /// <summary>
        /// 冻结原因
        /// </summary>
        [Label("冻结")]
        Frozen = 3,
        库存冻结 = 3,

        /// <summary>
        /// 解冻原因
        /// </summary>
        [Label("解冻")]
        FrozenRelease = 4,
        库存解冻 = 4,

        /// <summary>
        /// 报检原因
        /// </summary>
        [Label("报检")]
        QualityInspection = 5,
        Inspection = 5,

        /// <summary>
        /// 品质复检
        /// </summary>
        [Label("品质复检")]
        QcRecheck = 6,

        /// <summary>
        /// 来料复检
        /// </summary>
        [Label("来料复检")]
        QiRecheck = 7,

        /// <summary>
        /// 客户库存冻结
        /// </summary>
        [Label("客户库存冻结")]
        CustomerInventoryFreeze = 8,

        /// <summary>
        /// 客户库存解冻
        /// </summary>
        [Label("客户库存解冻")]
        CustomerInventoryUnfreeze = 9,

        /// <summary>
        /// 缺货原因
        /// </summary>
        [Label("缺货")]
        SHORTAGE = 10,
    }
}
