using CYVIVO.ObjectModel;

namespace CYVIVO.MES.Recipes
{
    /// <summary>
    /// 配方产品类型
    /// </summary>
    public enum RecipeProductType
    {
        /// <summary>
        /// 未启用
        /// </summary>
        [Label("未启用")]
        NotEnabled = 0,

        /// <summary>
        /// REG
        /// </summary>
        [Label("REG")]
        REG = 1,

        /// <summary>
        /// NAT
        /// </summary>
        [Label("NAT")]
        NAT = 2,

        /// <summary>
        /// ADD
        /// </summary>
        [Label("ADD")]
        ADD = 3,
    }
}
