using System;
using CYVIVO.Tech.Processs;

namespace CYVIVO.MES.WIP
{
    /// <summary>
    /// 采集查询信息：工作单元与扫描的产品条码、工单及记录状态
    /// </summary>
    [Serializable]
    public class WipQueryInfo
    {
        /// <summary>
        /// 员工Id
        /// </summary>
        public double EmployeeId { get; set; }

        /// <summary>
        /// 资源Id
        /// </summary>
        public double ResourceId { get; set; }

        /// <summary>
        /// 工序Id
        /// </summary>
        public double ProcessId { get; set; }

        /// <summary>
        /// 工序类型
        /// </summary>
        public ProcessType? ProcessType { get; set; }

        /// <summary>
        /// 工位Id
        /// </summary>
        public double StationId { get; set; }

        /// <summary>
        /// 产品条码
        /// </summary>
        public string Sn { get; set; }

        /// <summary>
        /// 是否无码
        /// </summary>
        public bool IsNoSn { get; set; }

        /// <summary>
        /// 工单号
        /// </summary>
        public string WoNo { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 记录Id
        /// </summary>
        public double RecordId { get; set; }

        /// <summary>
        /// 执行状态（记录状态的数值）
        /// </summary>
        public int ExecutionStatus { get; set; }

        /// <summary>
        /// 剩余时间
        /// </summary>
        public string RemainTime { get; set; }
    }
}
