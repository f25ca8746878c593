using System;

namespace CYVIVO.EMS.Repairs.ApiModels
{
    ///<summary>
    /// 故障报告-状态判断
    ///</summary>
    [Serializable]
    public class RepairDetailInfo
    {
        /// <summary>
        /// 维修单Id
        /// </summary>
        public double RepairId { get; set; }

        /// <summary>
        /// 报修人Id
        /// </summary>
        public double ApplyById { get; set; }

        /// <summary>
        /// 接修人
        /// </summary>
        public string TakeBy { get; set; }

        /// <summary>
        /// 接修时间
        /// </summary>
        public string TakeTime { get; set; }

        /// <summary>
        /// 单据号码
        /// </summary>
        public string RepairNo { get; set; }

        /// <summary>
        /// 状态类型
        /// </summary>
        public int State { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public string StrState { get; set; }

        /// <summary>
        /// 维修级别
        /// </summary>
        public string UrgencyLevel { get; set; }

        /// <summary>
        /// 发生时间
        /// </summary>
        public string HappenTime { get; set; }

        /// <summary>
        /// 故障描述
        /// </summary>
        public string ErrorReport { get; set; }

        /// <summary>
        /// 图片
        /// </summary>
        public string PhotoPath { get; set; }

        /// <summary>
        /// 报修人
        /// </summary>
        public string ApplyBy { get; set; }

        /// <summary>
        /// 报修时间
        /// </summary>
        public string ApplyTime { get; set; }
    }
}
