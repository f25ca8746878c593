using System;

namespace CYVIVO.MES.TaskManagement.Dispatchs.ViewModels
{
    /// <summary>
    /// 拆分任务单参数
    /// </summary>
    [Serializable]
    public class SplitTaskViewModel
    {
        /// <summary>
        /// 被拆分的任务单Id
        /// </summary>
        public double DispatchTaskId { get; set; }

        /// <summary>
        /// 拆出数量
        /// </summary>
        public decimal Qty { get; set; }
    }
}
