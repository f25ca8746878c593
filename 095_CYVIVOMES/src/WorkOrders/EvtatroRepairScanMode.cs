using CYVIVO.ObjectModel;

namespace CYVIVO.MES.WorkOrders
{
    /// <summary>
    /// No explicit values, so members take 0, 1 and 2 in declaration order; reordering changes
    /// stored values.
    /// </summary>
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
        Task = 4,
    }
}
