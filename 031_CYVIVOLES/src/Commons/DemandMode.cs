/*
 * Enumerates the ways a material pull demand can be derived, numbered 0 to 8, each with a display
 * label. Fixed is an alias with the same value as FixedQuantity, so the two compare equal and
 * cannot be told apart once stored.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.LES.Commons
{
    /// <summary>
    /// 需求（拉动）类型
    /// </summary>
    public enum DemandMode
    {
        [Label("固定数量")]
        FixedQuantity = 0,
        [Label("最大库存")]
        MaxStock = 1,
        [Label("BOM需求")]
        BomDemand = 2,
        [Label("工单剩余数量")]
        WoSurplusQty = 3,
        [Label("智能相机")]
        SmartCamera = 4,
        [Label("备料时间")]
        ReadyTime = 5,
        [Label("欠料")]
        Owe = 6,
        [Label("定额")]
        Quota = 7,
        [Label("百分比")]
        Percentage = 8,
        // 固定数量的另一写法
        Fixed = FixedQuantity
    }
}
