/*
 * Route connector kinds: a straight line (0) or a curve (1).
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.ProcessTechRoutes
{
    public enum ProcessRuleType
    {
        [Label("直线")]
        Line,
        [Label("曲线")]
        Curve,
    }
}
