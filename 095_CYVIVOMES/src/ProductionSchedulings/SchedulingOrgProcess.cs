using System;

namespace CYVIVO.MES.ProductionSchedulings
{
    /// <summary>
    /// 排产单的组织工序（工序Id与工序编码）
    /// </summary>
    [Serializable]
    public class SchedulingOrgProcess
    {
        /// <summary>
        /// 组织工序Id
        /// </summary>
        public double OrgProcessId { get; set; }

        /// <summary>
        /// 工序编码
        /// </summary>
        public string ProcessCode { get; set; }
    }
}
