using CYVIVO.Services;

namespace CYVIVO.EventMessages.MES.WorkOrders
{
    [Service(FallbackType = typeof(DefaultWorkOrderRelative))]
    public interface IWorkOrderRelative
    {
       /// <summary>
       /// Returns the BOM quantity of one item within one work order.
       /// </summary>
       decimal getWorkOrderBomQty(double workOrderId, double itemId);
    }
}
