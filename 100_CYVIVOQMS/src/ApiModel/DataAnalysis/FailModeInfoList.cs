using System;
using System.Collections.Generic;

namespace CYVIVO.QMS.ApiModel.DataAnalysis
{
    /// <summary>
    /// 不合格制程分布列表
    /// </summary>
    [Serializable]
    public class FailModeInfoList
    {
        /// <summary>
        /// 制程分布列表
        /// </summary>
        public List<FailModeInfo> FailModeList { get; set; }
    }
}
