using System;
using System.Collections.Generic;

namespace CYVIVO.ZENNOTIA.BaseData.Datas
{
    /// <summary>
    /// Counts and messages from one interface run, with the run's start and end times. Both times
    /// read DateTime.MinValue until they are set.
    /// </summary>
    [Serializable]
    public class InfResult
    {
        /// <summary>
        /// 成功数
        /// </summary>
        public int SuccessCount { get; set; }

        /// <summary>
        /// 失败数
        /// </summary>
        public int FailureCount { get; set; }

        /// <summary>
        /// 错误信息
        /// </summary>
        public List<string> ErrorMessageList { get; set; }
        /// <summary>
        /// The constructor leaves ErrorMessageList null, so callers must assign a list before
        /// adding messages.
        /// </summary>
        public InfResult()
        {
            
        }

        /// <summary>
        /// 起始时间
        /// </summary>
        public DateTime StartTime { get; set; }

        /// <summary>
        /// 终止时间
        /// </summary>
        public DateTime EndTime { get; set; }
    }
}
