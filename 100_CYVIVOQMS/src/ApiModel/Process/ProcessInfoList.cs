using System;
using System.Collections.Generic;

namespace CYVIVO.QMS.ApiModel.Process
{
    /// <summary>
    /// 工序列表
    /// </summary>
    [Serializable]
    public class ProcessInfoList
    {
        /// <summary>
        /// 工序列表
        /// </summary>
        public List<ProcessInfo> ProcessList { get; set; }
    }
}
