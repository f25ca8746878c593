using CYVIVO.ObjectModel;

namespace CYVIVO.MES.SilkWorkOrders.Enum
{
    /// <summary>
    /// 编织类型
    /// </summary>
    public enum WeaveType
    {
        /// <summary>
        /// 半成品
        /// </summary>
        [Label("半成品")]
        SemiFinished = 0,
    }
}
