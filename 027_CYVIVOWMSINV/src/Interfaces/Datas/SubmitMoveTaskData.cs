/*
 * Extends a task submission with the on-hand record id and two barcode lists for a move task.
 */
using CYVIVO.Inventory.Task;
using CYVIVO.WMS.INV.Interfaces.Datas;
using System.Collections.Generic;

namespace CYVIVO.WMS.INV.Interfaces.Datas
{
    public class SubmitMoveTaskData: SubmitTaskData
    {
        public SubmitMoveTaskData()
        {
            // Only BarcodeList is created here; ScanNoList stays null unless a caller sets it.
            BarcodeList = new List<string>();
        }
        
        /// <summary>
        /// 扫描条码
        /// </summary>
        public List<string> BarcodeList { get; set; }
        /// <summary>
        /// 扫描的条码(包含非SN的条码)
        /// </summary>
        public List<string> ScanNoList { get;set; }
        /// <summary>
        /// 库存记录ID
        /// </summary>
        public double LotLpnOnhandId { get; set; }
    }
}
