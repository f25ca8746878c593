using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.QMS.ApiModel.Enum
{
    /// <summary>
    /// 任务类型
    /// </summary>
    [Label("任务类型")]
    public enum BillTaskType
    {
        /// <summary>
        /// 检验任务
        /// </summary>
        [Label("检验任务")]
        InspectionTask,
        /// <summary>
        /// 审核任务
        /// </summary>
        [Label("审核任务")]
        CheckTask,
        /// <summary>
        /// PDCA任务
        /// </summary>
        [Label("PDCA任务")]
        PDCATask,
        Normal = InspectionTask, InspectionBill = InspectionTask,
    }
}
