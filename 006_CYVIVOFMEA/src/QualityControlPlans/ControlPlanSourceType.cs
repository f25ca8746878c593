/*
 * Enumerates where a control plan item originates: added by hand or taken from FMEA.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.FMEA.QualityControlPlans
{
    public enum ControlPlanSourceType
    {
        [Label("手工添加")]
        Manual,
        [Label("FMEA")]
        FMEA
    }
}
