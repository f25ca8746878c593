using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using CYVIVO.APS.Scheduling.TargetProjects.Enums;
using System;

namespace CYVIVO.APS.Scheduling.TargetProjects.Models
{
    /// <summary>
    /// 连续生产控制信息
    /// </summary>
    [Serializable]
    public class ContinuousProduceInfo
    {
        /// <summary>
        /// 编号
        /// </summary>
        public double Id { get; set; }
        /// <summary>
        /// 工艺路线编号
        /// </summary>
        public double ProcessTechId { get; set; }
        /// <summary>
        /// 所在工厂编号
        /// </summary>
        public double? FactoryId { get; set; }
        /// <summary>
        /// 连续生产参数
        /// </summary>
        public ContinueParam ContinueParam { get; set; }
    }

}
