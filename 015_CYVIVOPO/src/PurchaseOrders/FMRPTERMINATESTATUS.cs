using CYVIVO.ObjectModel;

namespace CYVIVO.PO.PurchaseOrders
{
    /// <summary>
    /// ERP终止状态. The ERP sends "A" for a line that is not terminated (ByeClose) and any other
    /// code for a terminated one (NonByeClose).
    /// </summary>
    public enum FMRPTERMINATESTATUS
    {
        [Label("打开")]
        OPEN,
        [Label("未终结")]
        ByeClose,
        [Label("强制终结")]
        NonByeClose,
        [Label("强制终结")]
        强制终结 = NonByeClose
    }
}
