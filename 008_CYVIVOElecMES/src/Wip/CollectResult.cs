using CYVIVO.ObjectModel;

namespace CYVIVO.Elec.MES.Wip
{
    /// <summary>
    /// 采集结果
    /// </summary>
    public enum CollectResult
    {
        /// <summary>
        /// 通过
        /// </summary>
        [Label("通过")]
        Pass = 1,

        /// <summary>
        /// 失败
        /// </summary>
        [Label("失败")]
        Fail = 2,

        /// <summary>
        /// 报废
        /// </summary>
        [Label("报废")]
        Scrap = 3
    }
}
