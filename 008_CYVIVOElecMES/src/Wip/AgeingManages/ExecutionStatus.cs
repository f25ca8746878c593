using CYVIVO.ObjectModel;

namespace CYVIVO.Elec.MES.Wip.AgeingManages
{ 
    /// <summary>
    /// 执行状态
    /// </summary>
    public enum ExecutionStatus
    {
        /// <summary>
        /// 进行中
        /// </summary>
        [Label("进行中")]
        Execute = 0,

        /// <summary>
        /// 暂停
        /// </summary>
        [Label("暂停")]
        Stop = 1,

        /// <summary>
        /// 完成
        /// </summary>
        [Label("完成")]
        Finish = 2,
        Pending = Stop,
        Pause = Stop,
       
    }
}
