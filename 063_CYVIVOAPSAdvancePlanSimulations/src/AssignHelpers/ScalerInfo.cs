/*
 * Keeps one ScalerType's start tick, its count of finished measurements and their summed elapsed
 * ticks.
 */
namespace CYVIVO.APS.AdvancePlan.Simulations.AssignHelpers
{
    namespace infos
    {
        public class ScalerInfo
        {
           public double ConsumingStartTime { get; set; }
           public double Count { get; set; }
           public double Time { get; set; }
        }
    }
}
