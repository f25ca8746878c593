/*
 * Keeps one static ConcurrenceChecker shared by every ShipmentController instance and exposes it
 * to derived classes through a protected property.
 */
using CYVIVO.Threading;

namespace CYVIVO.WMS.Shipment.Interfaces
{
    public partial class ShipmentController
    {
        private static readonly ConcurrenceChecker _concurrenceChecker = new ConcurrenceChecker();

        /// <summary>
        /// 按键加锁执行（同一出货单的提交串行）
        /// </summary>
        protected ConcurrenceChecker ConcurrenceChecker => _concurrenceChecker;
    }
}
