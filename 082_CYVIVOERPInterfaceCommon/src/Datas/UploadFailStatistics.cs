/*
 * Pairs an OrderType and a TransactionType with an int FailCount, which starts at zero until set.
 */
using System;
using CYVIVO.Core.Enums;
using CYVIVO.Inventory.Transactions;

namespace CYVIVO.ERPInterface.Common.Datas
{
    [Serializable]
    public class UploadFailStatistics
    {
        public OrderType OrderType { get; set; }

        public TransactionType TransactionType { get; set; }

        public int FailCount { get; set; }
    }
}
