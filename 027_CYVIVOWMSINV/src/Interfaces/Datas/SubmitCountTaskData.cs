using System.Collections.Generic;

namespace CYVIVO.WMS.INV.Interfaces.Datas
{
   /// <summary>
   /// Result of counting one task, sent from the terminal; it carries the scanned location, LPN,
   /// lot and quantities together with any serial barcodes.
   /// </summary>
   public class SubmitCountTaskData
    {
        /// <summary>
        /// The barcode list is created here, so callers can add scans without a null check; a JSON
        /// body that sends null can still replace it.
        /// </summary>
        public SubmitCountTaskData()
        {
            // An empty list means no serials were scanned and only the quantity fields count.
            BarcodeList = new List<ScanSnData>();
        }
        /// <summary>
        /// 是否新增
        /// </summary>
        public bool IsNewAdd { get; set; }
       
        /// <summary>
        /// 任务Id
        /// </summary>
        public double TaskId { get; set; }
        /// <summary>
        /// 任务组Id
        /// </summary>
        public double TaskGroupId { get; set; }
        /// <summary>
        /// 仓库Id
        /// </summary>
        public double WarehouseId { get; set; }
        /// <summary>
        /// 盘点单据id
        /// </summary>
        public double BillId { get; set; }
        /// <summary>
        /// 盘点单据明细BillDtlId
        /// </summary>
        public double BillDtlId { get; set; }
        /// <summary>
        /// 库存物品id
        /// </summary>
        public double ItemId { get; set; }
        /// <summary>
        /// 库存物品编码
        /// </summary>
        public string ItemCode { get; set; }
        /// <summary>
        /// 库存lot
        /// </summary>
        public string LotCode { get; set; }
        /// <summary>
        /// 库存储位编码
        /// </summary>
        public string LocationCode { get; set; }
        /// <summary>
        /// 库存lpn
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
        /// 储区编码
        /// </summary>
        public string AreaCode { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public decimal? Qty { get; set; }
        /// <summary>
        /// 状态值
        /// </summary>
        public int? OnhandState { get; set; }
        /// <summary>
        /// 盘点实际数量
        /// </summary>
        public decimal? ActualCountQty { get; set; }
        /// <summary>
        /// 复盘数量
        /// </summary>
        public decimal? SecondCountQty { get; set; }
        /// <summary>
        /// 物品扩展属性
        /// </summary>
        public string ItemExtProp { get; set; }
        /// <summary>
        /// 物品扩展属性名称
        /// </summary>
        public string ItemExtPropName { get; set; }
        /// <summary>
        /// sn条码
        /// </summary>
        public List<ScanSnData> BarcodeList { get; set; }
    }

    /// <summary>
    /// 扫描的sn数据
    /// </summary>
    public class ScanSnData
    {
        /// <summary>
        /// 扫描数据
        /// </summary>
        public string Sn { get; set; }
        /// <summary>
        /// 确认的数量
        /// </summary>
        public decimal ConfirmQty { get; set; }
    }
}
