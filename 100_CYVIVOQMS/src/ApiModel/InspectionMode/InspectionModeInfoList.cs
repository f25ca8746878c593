using System;
using System.Collections.Generic;

namespace CYVIVO.QMS.ApiModel.InspectionMode
{
    /// <summary>
    /// 检验方式列表
    /// </summary>
    [Serializable]
    public class InspectionModeInfoList
    {
        /// <summary>
        /// 检验方式列表
        /// </summary>
        public List<InspectionModeInfo> InspectionModeList { get; set; }
    }
}
