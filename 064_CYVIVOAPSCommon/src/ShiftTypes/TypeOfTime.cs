using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Common.ShiftTypes
{
    /// <summary>
    /// LastDay is 1 and Today is 0.
    /// </summary>
    public enum TypeOfTime
    {
        /// <summary>
        /// 当天
        /// </summary>
        [Label("当天")]
        Today = 0,

        /// <summary>
        /// 上一天
        /// </summary>
        [Label("上一天")]
        LastDay = 1
    }
}
