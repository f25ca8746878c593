using System;

namespace CYVIVO.QMS.ApiModel.InspectionMode
{
    /// <summary>
    /// 检验方式信息
    /// </summary>
    [Serializable]
    public class InspectionModeInfo
    {
        /// <summary>
        /// 检验方式ID
        /// </summary>
        public double Id { get; set; }

        /// <summary>
        /// 检验方式Name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 检验方式Code
        /// </summary>
        public string Code { get; set; }
    }
}
