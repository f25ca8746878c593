using CYVIVO.Domain;
using CYVIVO.Domain.ORM;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Receipt;
using CYVIVO.WMS.Shipment;
using CYVIVO.Items;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Warehouses;

namespace CYVIVO.WMS.Portal.Shipment
{
    /// <summary>
    /// 发运单控制器
    /// </summary>
    public class PtShippingOrderController : DomainController
    {
    }
}
