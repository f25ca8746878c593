/*
 * Serializable carrier of an item id, a product batch text and id, an integer quantity, a
 * description and a FailReasonType.
 */
using System;
using CYVIVO.MES.FailProcess;

namespace CYVIVO.MES.WIP.ApiModels
{
    [Serializable]
    public class FailInfo
    {
        public double ItemId { get; set; }

        public string ProductBatch { get; set; }

        public double ProductBatchId { get; set; }

        public int PoorQty { get; set; }

        public string PoorDesc { get; set; }

        public FailReasonType FailReason { get; set; }
    }
}
