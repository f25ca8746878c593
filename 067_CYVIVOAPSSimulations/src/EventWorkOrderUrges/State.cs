/*
 * Defines a yes/no finished state: 0 means no and 1 means yes, and each value carries a display
 * label.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Simulations.EventWorkOrderUrges
{
    /// <summary>  
    /// 是否
    /// </summary>
    public enum State
    {
        [Label("否")]
        UnFinished = 0,
        [Label("是")]
        Finished = 1
    }
}
