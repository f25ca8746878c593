using CYVIVO.ObjectModel;

namespace CYVIVO.Tech.Processs.Enums
{
    /// <summary>
    /// 材料成本库中默认库区类型
    /// </summary>
    public enum InStorageTypeEnum 
    {
        /// <summary>
        /// 通用
        /// </summary>
        [Label("通用")]
        Common,

        /// <summary>
        /// 报工入库
        /// </summary>
        [Label("报工入库")]
        Report,

        /// <summary>
        /// 计算入库
        /// </summary>
        [Label("计算入库")]
        Count,

        /// <summary>
        /// 汇总领料
        /// </summary>
        [Label("汇总领料")]
        Sum
    }
}
