/*
 * Records the last operation on a count document as created (0) or closed (1).
 */
using CYVIVO.Common.Configs;
using CYVIVO.ObjectModel;
using CYVIVO.LES;

namespace CYVIVO.WMS.INV.Count
{
    public enum LastOperate
    {
        /// <summary>
        /// 创建
        /// </summary>
        [Label("创建")]
        Created = 0,

        

        /// <summary>
        /// 关闭
        /// </summary>
        [Label("关闭")]
        Closed =1
    }
}
