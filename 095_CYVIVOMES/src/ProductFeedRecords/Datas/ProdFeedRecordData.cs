/*
 * Two plain serializable data holders: one pairs a component Item with a numeric id, the other
 * holds a production lot, a lot number and a decimal quantity.
 */
using System;
using CYVIVO.Items;

namespace CYVIVO.MES.ProductFeedRecords.Datas
{
    [Serializable]
    public class ProdFeedRecordData
    {
        public Item Component { get; set; }
        public double Id { get; set; }
    }
    [Serializable]
    public class ProdFeedRecordDtlData
    {

        public string ProductLot { get; set; }
        public string LotNo { get; set; }
        public decimal Qty { get; set; }

    }
}
