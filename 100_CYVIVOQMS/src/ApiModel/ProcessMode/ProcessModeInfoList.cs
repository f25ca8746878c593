using System;
using System.Collections.Generic;

namespace CYVIVO.QMS.ApiModel.ProcessMode
{
    /// <summary>
    /// 制程阶段列表
    /// </summary>
    [Serializable]
    public class ProcessModeInfoList
    {
        /// <summary>
        /// 制程阶段列表
        /// </summary>
        public List<ProcessModeInfo> ProcessModeList { get; set; }
    }
}
