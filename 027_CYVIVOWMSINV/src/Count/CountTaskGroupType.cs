using CYVIVO.ObjectModel;
using CYVIVO.LES;
using CYVIVO.Resources;

namespace CYVIVO.WMS.INV.Count
{
    /// <summary>
    /// 盘点任务分组类型。
    /// </summary>
    public enum CountTaskGroupType
    {
        /// <summary>
        /// 仓库
        /// </summary>
        [Label("仓库")]
        Warehouse = 0,

        /// <summary>
        /// 库区
        /// </summary>
        [Label("库区")]
        Area = 10,

        /// <summary>
        /// 库位
        /// </summary>
        [Label("库位")]
        Location = 20
    }
}
