/*
 * How a repair affects work: keep running while faulty (1) or stop the machine (2).
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.EMS.Repairs.Manages
{
    /// <summary>
    /// 维修停顿类型
    /// </summary>
    public enum RepairStopType
    {
        [Label("带病作业")]
        WorkWithSick = 1,
        [Label("停机")]
        Stop = 2
    }
}
