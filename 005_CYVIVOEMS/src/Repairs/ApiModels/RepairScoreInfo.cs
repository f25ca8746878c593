using System;

namespace CYVIVO.EMS.Repairs.ApiModels
{
    /// <summary>
    /// 维修评分 Model
    /// </summary>
    [Serializable]
    public class RepairScoreInfo
    {
        /// <summary>
        /// 维修申请Id
        /// </summary>
        public double RepairId { get; set; }

        /// <summary>
        /// 维修申请单号
        /// </summary>
        public string RepairNo { get; set; }

        /// <summary>
        /// 报修人
        /// </summary>
        public string ApplyBy { get; set; }

        /// <summary>
        /// 报修日期
        /// </summary>
        public string ApplyDate { get; set; }

        /// <summary>
        /// 接修人
        /// </summary>
        public string TakeBy { get; set; }

        /// <summary>
        /// 接修日期
        /// </summary>
        public string TakeDate { get; set; }

        /// <summary>
        /// 维修完工日期
        /// </summary>
        public string RepairEndDate { get; set; }

        /// <summary>
        /// 紧急程度
        /// </summary>
        public string UrgencyLevel { get; set; }

        /// <summary>
        /// 故障描述
        /// </summary>
        public string ErrorReport { get; set; }

        /// <summary>
        /// 维修结果
        /// </summary>
        public int RepairResult { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 响应分钟数
        /// </summary>
        public int ResponseMinutes { get; set; }

        /// <summary>
        /// 维修分钟数
        /// </summary>
        public int RepairMinutes { get; set; }

        /// <summary>
        /// 标准响应评分
        /// </summary>
        public decimal StandardResponseScore { get; set; }

        /// <summary>
        /// 服务跟进评分
        /// </summary>
        public decimal ServiceFollowScore { get; set; }
    }
}
