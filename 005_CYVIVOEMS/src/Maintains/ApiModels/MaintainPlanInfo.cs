using System;

namespace CYVIVO.EMS.Maintains.ApiModels
{
    /// <summary>
    /// 保养计划信息
    /// </summary>
    [Serializable]
    public class MaintainPlanInfo
    {
        public double Id { get; set; }

        /// <summary>
        /// 保养单号
        /// </summary>
        public string No { get; set; }

        /// <summary>
        /// 计划开始日期
        /// </summary>
        public string PlanBeginDate { get; set; }

        /// <summary>
        /// 计划结束日期
        /// </summary>
        public string PlanEndDate { get; set; }

        /// <summary>
        /// 项目数
        /// </summary>
        public int Qty { get; set; }
    }
}
