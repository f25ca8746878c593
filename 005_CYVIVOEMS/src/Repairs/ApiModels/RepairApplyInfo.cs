using System;

namespace CYVIVO.EMS.Repairs.ApiModels
{
    /// <summary>
    /// 维修申请传值
    /// </summary>
    [Serializable]
    public class RepairApplyInfo
    {
        /// <summary>
        /// 维修类型:1故障维修,2预防性维修
        /// </summary>
        public int RepairType { get; set; }

        /// <summary>
        /// 维修级别:1急修,2非急修
        /// </summary>
        public int UrgencyLevel { get; set; }

        /// <summary>
        /// 故障时间
        /// </summary>
        public string HappenTime { get; set; }

        /// <summary>
        /// 设备类型
        /// </summary>
        public string MachineName { get; set; }

        /// <summary>
        /// 故障报告
        /// </summary>
        public string FaultReport { get; set; }

        /// <summary>
        /// 照片路径
        /// </summary>
        public string Photo { get; set; }

        /// <summary>
        /// Name of the uploaded file that goes with DataURL.
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// File content as a data URL string.
        /// </summary>
        public string DataURL { get; set; }

        /// <summary>
        /// Null when no work group is chosen.
        /// </summary>
        public double? WorkGroupId { get; set; }
    }
}
