using CYVIVO.ObjectModel;

namespace CYVIVO.Tech.Processs.Enums
{
    /// <summary>
    /// 材料成本库中领料类型
    /// </summary>
    public enum TransactionTypeEnum
    {
        /// <summary>
        /// 通用
        /// </summary>
        [Label("通用")]
        Common,

        /// <summary>
        /// 倒冲领料
        /// </summary>
        [Label("倒冲领料")]
        BackMaterialApply,

        /// <summary>
        /// 数采领用
        /// </summary>
        [Label("数采领用")]
        DataCollMaterialApply
    }
}
