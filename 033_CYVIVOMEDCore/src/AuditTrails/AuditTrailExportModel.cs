using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.MED.Core.AuditTrails
{
    /// <summary>
    /// 审计追踪导出模型
    /// </summary>
    [Serializable]
    public class AuditTrailExportModel
    {
        /// <summary>
        /// 模块选择
        /// </summary>
        public string ModuleLabel { get; set; }

        /// <summary>
        /// 操作关键字
        /// </summary>
        public string OperationKey { get; set; }

        /// <summary>
        /// 操作人
        /// </summary>
        public string Operater { get; set; }

        /// <summary>
        /// 操作时间
        /// </summary>
        public DateRange OperationDate { get; set; }
    }
}
