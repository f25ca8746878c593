/*
 * Event message raised after a workshop switch; the constructor stores the new workshop's id,
 * which stays settable afterwards.
 */
namespace CYVIVO.WorkBenchChartBase
{
    /// <summary>
    ///     通知车间切换后产生此事件
    /// </summary>
    public class WorkShopChangedEvent
    {
        public WorkShopChangedEvent(double workShopId)
        {
            WorkShopId = workShopId;
        }

        /// <summary>
        ///     车间Id
        /// </summary>
        public double WorkShopId { get; set; }
    }
}
