/*
 * Carries a factory id together with optional daily upper and lower load-hour limits, both stored
 * as nullable decimals.
 */
namespace CYVIVO.APS.AdvancePlan.Simulations.Assign
{
    /// <summary>
    /// 产能限制对象
    /// </summary>
    public class CapacityLimit
    {
        public decimal? LoadDailyUpperHours { get; set; }
        public decimal? LoadDailyLowerHours { get; set; }
        public double FactoryId { get; set; }
    }
}
