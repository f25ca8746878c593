using System;

namespace CYVIVO.QMS.ApiModel
{
    /// <summary>
    /// 检验任务查询Api模型
    /// </summary>
    [Serializable]
    public class InspTaskQueryInfo
    {
        /// <summary>
        ///班组ID
        /// </summary>
        public double? InspGroupId { get; set; }
    }
}
