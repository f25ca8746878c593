using CYVIVO.ObjectModel;

namespace CYVIVO.PO.PurchaseOrders
{
    /// <summary>
    /// 采购订单类型
    /// </summary>
    public enum PoOrderType
    {
    }
}
