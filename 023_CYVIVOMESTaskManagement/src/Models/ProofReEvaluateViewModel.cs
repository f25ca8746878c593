using System;

namespace CYVIVO.MES.TaskManagement.Models
{
    /// <summary>
    /// 打样单重新评分
    /// </summary>
    [Serializable]
    public class ProofReEvaluateViewModel
    {
        /// <summary>
        /// 打样单Id
        /// </summary>
        public double TaskId { get; set; }

        /// <summary>
        /// 评分
        /// </summary>
        public decimal? Score { get; set; }

        /// <summary>
        /// 原因
        /// </summary>
        public string Reason { get; set; }
    }
}
