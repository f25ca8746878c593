using CYVIVO.ObjectModel;

namespace CYVIVO.MES.StandardRecipes.Enums
{
    /// <summary>
    /// 标准配方状态
    /// </summary>
    public enum StandardRecipeState
    {
        /// <summary>
        /// 待审核
        /// </summary>
        [Label("待审核")]
        ToBeAudited = 0,

        /// <summary>
        /// 已审核
        /// </summary>
        [Label("已审核")]
        Audited = 1,
    }
}
