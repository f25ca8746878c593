/*
 * Cancels audited shipping order details whose SourceKey is among the given keys, looked up
 * through SplitContains and passed to CancelShippingOrderDetails.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;

namespace CYVIVO.WMS.Shipment.Interfaces
{
    public partial class IShippingOrderDetailController
    {
        /// <summary>
        /// 委外备货作废：来源主键为这些ERP行主键的已审核发运单明细一并取消
        /// </summary>
        public virtual void OutSourceStockCancelSo(List<string> erpKeys)
        {
            // A null list counts as empty, and blank or repeated keys are removed.
            var keys = (erpKeys ?? new List<string>()).Where(p => !string.IsNullOrEmpty(p)).Distinct().ToList();
            if (keys.Count == 0) return;
            // Details in any state other than Audited are left unchanged.
            var soDtlIds = keys.SplitContains(ks => Query<ShippingOrderDetail>()
                    .Where(p => ks.Contains(p.SourceKey) && p.OrderState == ShippingOrderState.Audited).ToList())
                .Select(p => p.Id).Distinct().ToList();
            if (soDtlIds.Count == 0) return;
            AppRuntime.Service.Resolve<ShippingOrderService>().CancelShippingOrderDetails(soDtlIds);
        }
    }
}
