using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Kitting.MrpAssignProjects.Enums
{
    /// <summary>
    /// 齐套方案类型
    /// </summary>
    public enum ProjectType
    {
        /// <summary>
        /// 净需求
        /// </summary>
        [Label("净需求")]
        NetDemand = 0,

        /// <summary>
        /// 信息齐套
        /// </summary>
        [Label("信息齐套")]
        InfoSet = 1,

        /// <summary>
        /// 实物齐套
        /// </summary>
        [Label("实物齐套")]
        RealSet = 2
    }
}
