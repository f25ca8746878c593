using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using CYVIVO.APS.Scheduling.TargetProjects.Enums;
using System;
using System.Collections.Generic;

namespace CYVIVO.APS.Scheduling.TargetProjects.Models
{
    /// <summary>
    /// 目标方案信息
    /// </summary>
    [Serializable]
    public class TargetProjectInfo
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
        /// 备注
        /// </summary>
        public string Remark { get; set; }
        /// <summary>
        /// 是否默认
        /// </summary>
        public bool IsDefault { get; set; }       
        /// <summary>
        /// 目标方案明细
        /// </summary>
        public List<TargetProjectDetailInfo> DetailList { get; set; }

        /// <summary>
        /// Starts with an empty detail list so callers can add details without checking for null.
        /// </summary>
        public TargetProjectInfo()
        {
            this.DetailList = new List<TargetProjectDetailInfo>();
        }
    }

}
