/*
 * Status codes for stock-preparation bills and their detail lines, plus where a bill came from:
 * manual entry or an issued production note.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.MaterialStocks
{
    /// <summary>
    /// 备料单状态
    /// </summary>
    public enum MaterialBillState
    {
        [Label("新建")]
        Save = 0,

        [Label("审核")]
        Audit = 1,

        [Label("作废")]
        Cancel = 2,
    }

    /// <summary>
    /// 备料单明细状态
    /// </summary>
    public enum MaterialStockState
    {
        /// <summary>
        /// Detail states are ordered 0 to 2 from waiting to complete, so an unset field reads as
        /// Wait.
        /// </summary>
        [Label("待备料")]
        Wait = 0,

        [Label("备料中")]
        Stocking = 1,

        [Label("已备料")]
        Complete = 2
    }

    /// <summary>
    /// 数据来源
    /// </summary>
    public enum MaterialBillSource
    {
        [Label("手动创建")]
        Manual = 0,

        [Label("通知单下发")]
        ProductionNote = 1,
    }
}
