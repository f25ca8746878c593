/*
 * List filter choice: hide finished and closed documents (0) or show all (1).
 */
using CYVIVO.LES;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.INV.Process
{
    public enum FilterType
    {
        /// <summary>
        /// 过滤掉完工的单据
        /// </summary>
        [Label("过滤完工关闭单据")]
        NoFinish = 0,

        /// <summary>
        /// 显示全部
        /// </summary>
        [Label("显示全部")]
        All = 1


    }
}
