/*
 * How overdue stock is handled: send the onhand stock for inspection (0) or freeze it (1).
 */
using CYVIVO.LES;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.INV.OverDueRules
{
    public enum LoseProcessMode
    {
        /// <summary>
        /// 库存报检
        /// </summary>
        [Label("库存报检")]
        OnhandInsp = 0,

        /// <summary>
        /// 库存冻结
        /// </summary>
        [Label("库存冻结")]
        OnhandFreeze = 1,
    }
}
