using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Kitting.ForecastReports.Enums
{
    /// <summary>
    /// 报表数量类型
    /// </summary>
    public enum ReportQtyType
    {
        /// <summary>
        /// 预测数量
        /// </summary>
        [Label("预测数量")]
        ForecastQty = 0,

        /// <summary>
        /// 已冲数量
        /// </summary>
        [Label("已冲数量")]
        ForeDoneQty = 1,

        /// <summary>
        /// 剩余数量
        /// </summary>
        [Label("剩余数量")]
        LeftQty = 2,
    }
}
