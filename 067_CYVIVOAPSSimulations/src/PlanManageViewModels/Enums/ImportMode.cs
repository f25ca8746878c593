using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Simulations.PlanManageViewModels.Enums
{
    /// <summary>  
    /// 生产计划导入方式
    /// </summary>
    public enum ImportMode
    {
        /// <summary>
        /// 全量式导入
        /// </summary>
        [Label("全量式导入")]
        ImportFull = 0,

        /// <summary>
        /// 差异式导入
        /// </summary>
        [Label("差异式导入")]
        ImportDifferently = 1
    }
}
