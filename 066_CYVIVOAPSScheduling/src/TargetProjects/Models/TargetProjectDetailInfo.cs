using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using CYVIVO.APS.Scheduling.TargetProjects.Enums;
using System;
using System.Collections.Generic;

namespace CYVIVO.APS.Scheduling.TargetProjects.Models
{
    /// <summary>
    /// 目标方案明细信息
    /// </summary>
    [Serializable]
    public class TargetProjectDetailInfo
    {

        /// <summary>
        /// 参与计算
        /// </summary>
        public bool DoJoinCal { get; set; }
        /// <summary>
        /// 目标项
        /// </summary>
        public string TargetName { get; set; }                        
        /// <summary>
        /// 系数(%)
        /// </summary>
        public decimal Coefficient { get; set; }
        /// <summary>
        /// 目标项
        /// </summary>
        public TargetType OptimizeTargetType { get; set; }
        /// <summary>
        /// 目标方案
        /// </summary>
        public Double OptimizeTargetProjectId { get; set; }

        /// <summary>
        /// 当前目标项的分值设置列表
        /// </summary>
        public List<ScoreParamDetailInfo> ScoreDetailList { get; set; }
    }

}
