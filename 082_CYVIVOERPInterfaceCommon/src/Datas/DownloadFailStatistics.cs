/*
 * Serializable holder pairing a JobType and a JobDirection with a failure count; it has no logic.
 */
using System;
using CYVIVO.ERPInterface.Common.Enums;

namespace CYVIVO.ERPInterface.Common.Datas
{
    /// <summary>
    /// 下载失败统计：按任务类型与方向汇总的失败条数
    /// </summary>
    [Serializable]
    public class DownloadFailStatistics
    {
        public JobType JobType { get; set; }

        public JobDirection JobDirection { get; set; }

        public int FailCount { get; set; }
    }
}
