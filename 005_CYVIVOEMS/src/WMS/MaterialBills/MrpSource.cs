/*
 * Source of a requisition: ordinary (0, the default value) or for machine repair (1).
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.EMS.WMS.MaterialBills
{
    /// <summary>
    /// 领料单-领料来源
    /// </summary>
    public enum MrpSource
    {
        [Label("普通")]
        Generic =0,
        [Label("机修")]
        MachineRepair = 1
    }
}
