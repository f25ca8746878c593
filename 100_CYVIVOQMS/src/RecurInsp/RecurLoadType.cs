/*
 * Why a recurring inspection is loaded: on its period (0) or after failures (1). The remaining
 * members alias these two.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.QMS.RecurInsp
{
    /// <summary>
    /// 周期加载类型
    /// </summary>
    [Label("周期加载类型")]
    public enum RecurLoadType
    {
        [Label("周期检验")]
        PeriodLoad,
        [Label("不合格连续加载检验")]
        FailLoad,
        Successed = PeriodLoad, Failed = FailLoad,
        CycleItemInspection = PeriodLoad, InspFailedItemInspection = FailLoad


    }
}
