/*
 * Describes the item found for a count scan, with flags that show whether it is tracked by serial
 * number or by batch.
 */
namespace CYVIVO.WMS.INV.Interfaces.Datas
{
    /// <summary>
    /// 扫描物品信息
    /// </summary>
    public class ScanCountItemData
    {
        public double ItemId { get; set; }
        public string ItemCode { get; set; }
        public string ItemName { get; set; }
        public string SpecificationModel { get; set; }
        public string ItemUnit { get; set; }
        public bool IsSerialNumber { get; set; }
        public decimal SerialQty { get; set; }
        public bool IsBatch { get; set; }
    }


   
}
