using CYVIVO.ObjectModel;

namespace CYVIVO.PO.PurchaseOrders
{
    /// <summary>
    /// ERP订单关闭状态. The ERP sends "A" for a line that is not closed (ByeClose) and any other
    /// code for a closed one (NonByeClose).
    /// </summary>
    public enum FMRPCloseStatus
    {
        [Label("打开")]
        OPEN,
        [Label("未关闭")]
        ByeClose,
        [Label("已关闭")]
        NonByeClose,
        [Label("已关闭")]
        已关闭 = NonByeClose,
        [Label("无关联")]
        NoAssociation
    }
}
