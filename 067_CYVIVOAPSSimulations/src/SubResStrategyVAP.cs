/*
 * Pairs a sub-resource strategy with the shared facility, priority and type fields.
 */
using CYVIVO.APS.SubResStrategys;

namespace CYVIVO.APS.Simulations
{
    public class SubResStrategyVAP: ValueAndPriorityBase
    {
        public SubResStrategy Value { get; set; }
    }
}
