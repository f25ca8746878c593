using CYVIVO.ObjectModel;

namespace CYVIVO.QMS.ApiModel.Enum
{
    /// <summary>
    /// 查询日期类型
    /// </summary>
    [Label("查询日期类型")]
    public enum QueryDateType
    {
        /// <summary>
        /// 当天
        /// </summary>
        [Label("当天")]
        Today,
        /// <summary>
        /// 最近三天
        /// </summary>
        [Label("最近三天")]
        LastThreeDays,
        /// <summary>
        /// 最近一周
        /// </summary>
        [Label("最近一周")]
        LastWeek,
    }
}
