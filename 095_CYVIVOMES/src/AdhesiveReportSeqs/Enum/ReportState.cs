using CYVIVO.ObjectModel;

namespace CYVIVO.MES.AdhesiveReportSeqs.Enum
{
    /// <summary>
    /// 报工状态
    /// </summary>
    public enum ReportState
    {

        /// <summary>
        /// 待报工
        /// </summary>
        [Label("待报工")]
        ToBeReport = 0,
        /// <summary>
        /// 完成
        /// </summary>
        [Label("已报工")]
        Finish = 1,

    }
}
