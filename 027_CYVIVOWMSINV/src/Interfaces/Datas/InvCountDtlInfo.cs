namespace CYVIVO.WMS.INV.Interfaces.Datas
{
    /// <summary>
    /// Count bill line shown on the terminal; the stock quantity is text because it is shown as is,
    /// while the counted quantity is numeric.
    /// </summary>
    public class InvCountDtlInfo
    {
        /// <summary>
        /// 盘点单编号
        /// </summary>
        public string BillNo { get; set; }
        /// <summary>
        /// 行号
        /// </summary>
        public string LineNo { get; set; }
        /// <summary>
        /// 任务单号
        /// </summary>
        public string TaskNo { get; set; }
        /// <summary>
        /// 库存数量
        /// </summary>
        public string Qty { get; set; }
        /// <summary>
        /// 盘点数量
        /// </summary>
        public decimal ActQty { get; set; }
        /// <summary>
        /// 物品Lot
        /// </summary>
        public string LotCode { get; set; }
        /// <summary>
        /// 是否已盘点
        /// </summary>
        public bool IsCount { get; set; }
        /// <summary>
        /// 物品编码
        /// </summary>
        public string ItemCode { get; set; }
        /// <summary>
        /// 物品名称
        /// </summary>
        public string ItemName { get; set; }
    }
}
