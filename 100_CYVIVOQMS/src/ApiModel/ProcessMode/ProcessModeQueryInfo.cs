using System;

namespace CYVIVO.QMS.ApiModel.ProcessMode
{
    /// <summary>
    /// 制程阶段查询条件
    /// </summary>
    [Serializable]
    public class ProcessModeQueryInfo
    {
        /// <summary>
        /// 检验类型
        /// </summary>
        public Core.Inspections.InspectionType InspType { get; set; }
    }
}
