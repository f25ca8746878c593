/*
 * Carries a count scan request, which adds the count bill number and task group id to the
 * inherited scan fields, and the item, lot, location and pallet details returned for that scan.
 */
using CYVIVO.Inventory.Task;

namespace CYVIVO.WMS.INV.Interfaces.Datas
{
   /// <summary>
   /// Adds the bill number and task group id to the inherited scan fields, so a scan can be matched
   /// to one count task group.
   /// </summary>
   public class CountScanData:ScanData
    {
        /// <summary>
        /// 单据编号
        /// </summary>
        public string BillNo { get; set; }
        /// <summary>
        /// 任务组ID
        /// </summary>
        public double TaskGroupId { get; set; }

    }

    /// <summary>
    /// 扫描任务相关信息
    /// </summary>
    public class CountScanReturnData
    {
        /// <summary>
        /// 是否要填数量
        /// </summary>
        public bool IsConfirmQty { get; set; }
        public string ScanNo { get; set; }
        public string Sn { get; set; }
        public decimal Qty { get; set; }
        public string LotCode { get; set; }
        public double ItemId { get; set; }
        public string ItemCode { get; set; }
        public string ItemName { get; set; }
        public string ItemUnit { get; set; }
        public string ItemExtProp { get; set; }
        public string ItemExtPropName { get; set; }
        public string LocationCode { get; set; }
        /// <summary>
        /// Lpn is a plain property. StorerCode and ProjectNo below are also plain, with no "*"
        /// fallback as in the count task types, so a null or empty value stays as it is.
        /// </summary>
        public string Lpn { get; set; }
        /// <summary>
        /// 货主编码
        /// </summary>
        public string StorerCode { get; set; }
        /// <summary>
        /// 项目代码
        /// </summary>
        public string ProjectNo { get; set; }
        /// <summary>
        /// 任务单号
        /// </summary>
        public string TaskNo { get; set; }
        /// <summary>
        /// 状态值
        /// </summary>
        public int? OnhandState { get; set; }
        /// <summary>
        /// 是否根据序列号逐个扫描
        /// </summary>
        public bool IsSeq { get; set; }
    }
}
