/*
 * Repair scan modes in which the first three members implicitly take 0, 1 and 2, and 3 and 4 are
 * set explicitly.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.WorkOrders
{
    public enum EvtatroRepairScanMode
    {
        [Label("生产中维修")]
        ProductRepair,
        [Label("完工报修")]
        FinishRepair,
        [Label("条码置换")]
        BarcodeChange,
        // 调用方使用的值
        ProductInspection = 3,
        /// <summary>
        /// Task is 4, and the alias groups after it reuse only 0, 1 and 2, so they never equal 3 or
        /// 4.
        /// </summary>
        Task = 4,
        // 030 维修采集的名称：生产中（按序列号）、完工（按工单）、条码置换
        Product = ProductRepair, SelectProduct = ProductRepair, SN = ProductRepair,
        PostProduct = FinishRepair, ScanFinishSN = FinishRepair, WorkOrder = FinishRepair,
        Replace = BarcodeChange, SelectWorkStation = BarcodeChange,
    }
}
