/*
 * Plain data row for one source of available quantity of an item at a warehouse, tagged by QtyFrom
 * as stock, transfer, purchase in transit or work in process.
 */
using System;

namespace CYVIVO.EventMessages
{
    /// <summary>
    /// 齐套分析用的可用量数据（库存、调拨、在途、在制）
    /// </summary>
    public class AnalysOnhandData
    {
        /// <summary>本次分析内的序号</summary>
        public int Id { get; set; }
        public double ItemId { get; set; }
        public string ItemExtPropName { get; set; }
        public double WarehouseId { get; set; }
        /// <summary>
        /// Area and location are optional, so a row may give a quantity at warehouse level only.
        /// </summary>
        public double? AreaId { get; set; }
        public double? LocationId { get; set; }
        public string Lpn { get; set; }
        public string LotCode { get; set; }
        public string LotCodeDesc { get; set; }
        public string StoreCode { get; set; }
        public string ProjectNo { get; set; }
        public string TaskNo { get; set; }
        public decimal AvailableQty { get; set; }
        /// <summary>现有数量</summary>
        public decimal NowQty { get; set; }
        /// <summary>预计完成日期（在途/在制）</summary>
        public DateTime? FinishDate { get; set; }
        /// <summary>数量来源：0 库存 1 调拨 2 采购在途 3 在制</summary>
        public int QtyFrom { get; set; }
    }
}
