using System;

namespace CYVIVO.MES.TaskManagement.Dispatchs.ViewModels
{
    /// <summary>
    /// 工单能否共模比（合并）报工的判断结果
    /// </summary>
    [Serializable]
    public class RstTaskBillInfo
    {
        /// <summary>
        /// 是否合并报工（已有任务单时为 false）
        /// </summary>
        public bool IsSyntype { get; set; }

        /// <summary>
        /// 报工规则配置的是否合并报工
        /// </summary>
        public bool OrgIsSyntype { get; set; }

        /// <summary>
        /// 错误信息
        /// </summary>
        public string ErrMsg { get; set; }
    }
}
