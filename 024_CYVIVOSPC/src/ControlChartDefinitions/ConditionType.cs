using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.SPC.ControlChartDefinitions
{
    /// <summary>
    /// Defines which kind of condition a filter is built on.
    /// </summary>
    [Serializable]
    public enum ConditionType
    {
        /// <summary>
        /// 编号
        /// </summary>
        [Label("编码")]
        Code = 0,

        /// <summary>
        /// 指定项目
        /// </summary>
        [Label("项目")]
        Project = 1,

        /// <summary>
        /// 其它
        /// </summary>
        [Label("其它")]
        Other = 2,
    }
}
