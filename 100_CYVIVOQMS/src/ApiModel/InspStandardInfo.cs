using System;

namespace CYVIVO.QMS.ApiModel
{
    /// <summary>
    /// 检验标准Api模型
    /// </summary>
    [Serializable]
    public class InspStandardInfo
    {
        /// <summary>
        /// 检验标准Id
        /// </summary>
        public double Id { get; set; }

        /// <summary>
        /// 版本
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }
    }
}
