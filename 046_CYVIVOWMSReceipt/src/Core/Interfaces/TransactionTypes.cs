/*
 * Two inspection transaction types whose numeric values, 23 and 25, are fixed explicitly.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.Core.Interfaces
{
    /// <summary>
    /// 质检事务类型（数值与库存事务类型 TransactionType 对应）
    /// </summary>
    public enum TransactionTypes
    {
        [Label("质检")]
        Inspection = 23,

        [Label("质检不合格")]
        InspectionFail = 25
    }
}
