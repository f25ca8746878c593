using CYVIVO.ObjectModel;

namespace CYVIVO.QMS.ItemInspCharacteristicses
{
    /// <summary>
    /// 周期检验类型
    /// </summary>
    [Label("周期类型")]
    public enum PeriodType
    {
        /// <summary>
        /// Stored values 0 and 1; keep them fixed.
        /// </summary>
        [Label("天")]
        Day=0,
        [Label("批")]
        Batch=1
    }
}
