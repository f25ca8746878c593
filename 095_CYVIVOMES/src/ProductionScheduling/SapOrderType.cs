/*
 * Enumerates SAP order types for scheduling; each label repeats the member's own name.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.ProductionScheduling
{
    /// <summary>
    /// SAP 订单类型(排产类型)
    /// </summary>
    public enum SapOrderType
    {
        [Label("ZP01")]
        ZP01 = 1,

        [Label("ZP02")]
        ZP02 = 2,

        [Label("ZP03")]
        ZP03 = 3,

        [Label("ZP04")]
        ZP04 = 4,

        [Label("ZP05")]
        ZP05 = 5,

        [Label("ZP06")]
        ZP06 = 6,

        [Label("ZP07")]
        ZP07 = 7,

        /// <summary>
        /// The numbering skips 8, so ZP09 keeps value 9.
        /// </summary>
        [Label("ZP09")]
        ZP09 = 9,

        /// <summary>
        /// ZC01 uses 101, outside the 1–9 range of the ZP members.
        /// </summary>
        [Label("ZC01")]
        ZC01 = 101,
    }
}
