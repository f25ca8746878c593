using System;

namespace CYVIVO.EMS.Maintains.ApiModels
{
    /// <summary>
    /// 保养项目信息
    /// </summary>
    [Serializable]
    public class MaintainProjectInfo
    {
        public double Id { get; set; }

        /// <summary>
        /// 保养计划Id
        /// </summary>
        public double MaintainPlanId { get; set; }

        /// <summary>
        /// 保养结果（0 为 NG）
        /// </summary>
        public int? MaintainResult { get; set; }

        /// <summary>
        /// 是否拍照
        /// </summary>
        public int IsPhoto { get; set; }

        public decimal? MaxValue { get; set; }

        public decimal? MinValue { get; set; }

        public string Unit { get; set; }

        public string Remark { get; set; }

        public string ProjectName { get; set; }

        public string AccountName { get; set; }

        /// <summary>
        /// 实际值
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// 周期
        /// </summary>
        public string Cycle { get; set; }

        /// <summary>
        /// 距上次保养天数
        /// </summary>
        public int? LastTime { get; set; }

        /// <summary>
        /// 照片
        /// </summary>
        public string Photo { get; set; }
    }
}
