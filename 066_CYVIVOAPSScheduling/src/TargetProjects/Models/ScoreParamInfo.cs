using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using CYVIVO.APS.Scheduling.TargetProjects.Enums;
using System;
using System.Collections.Generic;

namespace CYVIVO.APS.Scheduling.TargetProjects.Models
{
    /// <summary>
    /// 分值参数信息
    /// </summary>
    [Serializable]
    public class ScoreParamInfo
    {
       
        /// <summary>
        /// 编号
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
        /// 目标项
        /// </summary>
        public TargetType OptimizeTargetType { get; set; }
        /// <summary>
        /// 分值参数明细
        /// </summary>
        public List<ScoreParamDetailInfo> DetailList { get; set; }
    }

}
