using System;
using System.Collections.Generic;

namespace CYVIVO.EMS.Repairs.ApiModels
{
    /// <summary>
    /// Repair method sent from the app for one repair request.
    /// </summary>
    [Serializable]
    public class RepairMethodInfo
    {
        /// <summary>
        /// 维修单
        /// </summary>
        public double RepairId { get; set; }

        /// <summary>
        /// 维修过程
        /// </summary>
        public string RepairSolutionStep { get; set; }

        /// <summary>
        /// 预防措施
        /// </summary>
        public string PreventSolution { get; set; }

        /// <summary>
        /// 其他建议
        /// </summary>
        public string OtherSuggest { get; set; }

        /// <summary>
        /// 关联单据
        /// </summary>
        public List<LinkBillInfo> LinkBills { get; } = new List<LinkBillInfo>();
    }
}
