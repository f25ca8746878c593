/*
 * Recurring inspection period unit: Day (0) or Batch (1). InspTime aliases Day, and InspTimes and
 * Times alias Batch.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.QMS.ItemInspCharacteristicses
{
    /// <summary>
    /// 周期检验类型
    /// </summary>
    [Label("周期类型")]
    public enum PeriodType
    {
        [Label("天")]
        Day=0,
        [Label("批")]
        Batch=1,
        // 检验时间周期 / 检验次数周期
        InspTime = Day, InspTimes = Batch, Times = Batch

    }
}
