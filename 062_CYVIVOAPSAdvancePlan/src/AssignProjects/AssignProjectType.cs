using CYVIVO.ObjectModel;

namespace CYVIVO.APS.AdvancePlan.AssignProjects
{
    /// <summary>
    /// 分派项目类型
    /// </summary>
    public enum AssignProjectType
    {
        /// <summary>
        /// AP项目
        /// </summary>
        [Label("AP")]
        AP = 1,

        /// <summary>
        /// AS项目
        /// </summary>
        [Label("AS")]
        AS = 2,

        /// <summary>
        /// CTP项目
        /// </summary>
        [Label("CTP")]
        CTP = 3,
    }
}
