using CYVIVO.ObjectModel;

namespace CYVIVO.Elec.Items.CAD
{
    /// <summary>
    /// CAD导入记录的操作类型
    /// </summary>
    [Label("CAD操作类型")]
    public enum CadOperationType
    {
        /// <summary>
        /// 导入
        /// </summary>
        [Label("导入")]
        Import = 0,

        /// <summary>
        /// 合并（拼板子产品的CAD合并到组合物料）
        /// </summary>
        [Label("合并")]
        Merge = 1,
    }
}
