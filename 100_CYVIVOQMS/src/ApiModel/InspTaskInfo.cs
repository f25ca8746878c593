using System;

namespace CYVIVO.QMS.ApiModel
{
    /// <summary>
    /// 检验任务Api模型
    /// </summary>
    [Serializable]
    public class InspTaskInfo
    {
        /// <summary>
        /// 加急任务单数量
        /// </summary>
        public int UrgentTaskCount { get; set; }

        /// <summary>
        /// 未处理任务单数
        /// </summary>
        public int WaitingTaskCount { get; set; }

        /// <summary>
        /// 超时任务单数
        /// </summary>
        public int OtTaskCount { get; set; }
    }
}
