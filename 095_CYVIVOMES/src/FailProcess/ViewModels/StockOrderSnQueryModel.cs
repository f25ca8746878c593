/*
 * A plain data holder for an item, a batch, a number and a quantity.
 */
namespace CYVIVO.MES.FailProcess.ViewModels
{
    public class StockOrderSnQueryModel
    {
        public double ItemId { get; set; }
        public string ItemName { get; set; }
        public string ProductBatch { get; set; }
        public string No { get; set; }
        public decimal Qty { get; set; }
    }
}
