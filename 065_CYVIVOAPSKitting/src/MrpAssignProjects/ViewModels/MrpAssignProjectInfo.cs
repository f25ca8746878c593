using System;

namespace CYVIVO.APS.Kitting.MrpAssignProjects.ViewModels
{
    /// <summary>
    /// Plain data carrier, not a managed entity, so it has no property registration or change
    /// tracking.
    /// </summary>
    [Serializable]
    public class MrpAssignProjectInfo
    {
        /// <summary>
        /// Id
        /// </summary>
        public double Id { get; set; }
        /// <summary>
        /// 编码
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 业务分类
        /// </summary>
        public Enums.ProjectType ProjectType { get; set; }

        /// <summary>
        /// 业务分类标签
        /// </summary>
        public string ProjectTypeLabel { get; set; }

    }
}
