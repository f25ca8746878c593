using CYVIVO.ObjectModel;
using System.ComponentModel;

namespace CYVIVO.EventMessages
{
    /// <summary>
    /// 处理方式
    /// </summary>
    public enum ZENNOTIAProcessMode
    {
        /// <summary>
        /// 返工返修
        /// </summary>
        [Category("Normal")]
        [Label("返工返修")]
        ReworkRepair = 0,
        /// <summary>
        /// 让步
        /// </summary>
        [Category("Normal")]
        [Label("让步")]
        PQCConcession = 1,
        /// <summary>
        /// 呆滞
        /// </summary>
        [Label("呆滞")]
        Stop= 2,
        /// <summary>
        /// 报废
        /// </summary>
        [Label("报废")]
        Scrap = 3,
        /// <summary>
        /// 重跑
        /// </summary>
        [Label("重跑")]
        RepeatedRunning = 4,
        /// <summary>
        /// 全检
        /// </summary>
        [Label("全检")]
        FullInspection = 5
    }
}
