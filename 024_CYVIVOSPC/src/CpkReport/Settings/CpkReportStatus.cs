using CYVIVO.ObjectModel;

namespace CYVIVO.SPC.CpkReport.Settings
{
    /// <summary>
    /// Cpk报表状态
    /// </summary>
    public enum CpkReportStatus
    {
        /// <summary>
        /// 待执行
        /// </summary>
        [Label("待执行")]
        ToDo,     
        /// <summary>
        /// 执行中
        /// </summary>     
        [Label("执行中")]
        Doing,    
        /// <summary>
        /// 已完成
        /// </summary>
        
        [Label("已完成")]
        Done,     
    }
}
