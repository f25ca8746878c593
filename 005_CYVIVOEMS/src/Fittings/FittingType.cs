/*
 * Fitting kinds, stored as 0 for MachineRepair and 1 for Knife, each with a display label.
 */
using CYVIVO.EMS.Fittings.Changes;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.EMS.Fittings
{
    /// <summary>
    /// [自定义]配件类型
    /// </summary>
    public enum FittingType
    {
        [Label("机修配件")]
        MachineRepair = 0,
        [Label("配件")]
        Knife =1
    }
}
