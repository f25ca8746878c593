/*
 * Keeps a process-wide set of work order ids in a ConcurrentDictionary used as a thread-safe set,
 * so TryAdd returns true only for the first caller to add a given id; no member removes ids.
 */
using System.Collections.Concurrent;

namespace CYVIVO.MES.EnergyRecords
{
    /// <summary>
    /// 待处理的工单Id（草丝通知单结单时记下其工单，每个工单一次）
    /// </summary>
    public class WoIdCaches
    {
        public static WoIdCaches Instance { get; } = new WoIdCaches();

        private readonly ConcurrentDictionary<double, byte> ids = new ConcurrentDictionary<double, byte>();

        /// <summary>
        /// 记下工单Id，已有时返回 false
        /// </summary>
        public bool TryAdd(double workOrderId) => ids.TryAdd(workOrderId, 0);
    }
}
