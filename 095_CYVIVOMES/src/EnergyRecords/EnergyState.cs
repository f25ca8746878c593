using CYVIVO.ObjectModel;

namespace CYVIVO.MES.EnergyRecords
{
    /// <summary>
    /// 能源记录状态
    /// </summary>
    public enum EnergyState
    {
        /// <summary>
        /// 进行中
        /// </summary>
        [Label("进行中")]
        Running = 0,
        /// <summary>
        /// 完结
        /// </summary>
        [Label("完结")]
        Finish = 1,
    }
}
