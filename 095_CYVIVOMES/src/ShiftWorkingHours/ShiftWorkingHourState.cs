using CYVIVO.ObjectModel;

namespace CYVIVO.MES.ShiftWorkingHours
{
    /// <summary>
    /// 班次工时状态
    /// </summary>
    public enum ShiftWorkingHourState
    {
        /// <summary>
        /// 已审核
        /// </summary>
        [Label("已审核")]
        Audit = 1,
    }
}
