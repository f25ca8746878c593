/*
 * Shipment transaction controller that inherits all its behaviour from the inventory transaction
 * controller and adds only an empty constructor.
 */
using CYVIVO.Domain;
using CYVIVO.Services;

namespace CYVIVO.WMS.Shipment.Trans
{
    /// <summary>
    /// 出货事务处理逻辑
    /// </summary>
    public class ShippmentTransactionController : CYVIVO.Inventory.Transactions.InvTransactionController
    {
        public ShippmentTransactionController()
        { }
    }
}
