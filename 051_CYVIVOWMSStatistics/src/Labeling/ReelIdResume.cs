using System;
using System.Collections.Generic;

namespace CYVIVO.WMS.Labeling
{
    /// <summary>
    /// 流程SN履历查询
    /// </summary>
    public interface IReelIdResume
    {
        /// <summary>
        /// 按料盘号取收货、库内、发运、报废履历，按时间排序
        /// </summary>
        List<ReelIdResumeData> GetReelIdResumeData(string reelId);
    }

    /// <summary>
    /// 流程SN履历的一条记录
    /// </summary>
    [Serializable]
    public class ReelIdResumeData
    {
        /// <summary>
        /// 场景（单据类型）
        /// </summary>
        public string Scene { get; set; }

        /// <summary>
        /// 作业人
        /// </summary>
        public string Worker { get; set; }

        /// <summary>
        /// 作业时间
        /// </summary>
        public DateTime WorkTime { get; set; }
    }
}
