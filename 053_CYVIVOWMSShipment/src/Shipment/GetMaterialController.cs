/*
 * Resolves a packing label to a shipping order. It loads the label's serial records and requires
 * each of them to be in Out state. It then finds the shipping-order serial of the first record,
 * with its order loaded, and returns that order's SourceNo together with the packing-label ids.
 */
using CYVIVO.Domain;
using CYVIVO.EventMessages.CallMaterials;
using System.Collections.Generic;
using CYVIVO.WMS.Labels;
using System.Linq;
using System.Collections;

namespace CYVIVO.WMS.Shipment.Shipment
{
    /// <summary>
    /// 拣货将领料单装箱扫描
    /// </summary>
    public  class GetMaterialController : DomainController, ICallMaterial
    {
        public virtual PacingLabelEvent GetPackingLabel(string labelNo)
        {
            var result = new PacingLabelEvent();

            var shippingOrderService = AppRuntime.Service.Resolve<ShippingOrderService>();
            IList<LabelSnBaseData> results = AppRuntime.Service.Resolve<PackingLabelSnService>().GetLabelSnBaseDatasByRootNo(labelNo);
            // A label with no serial records returns null, just as the later step does when no
            // shipping-order serial is found.
            if (!(results.Count > 0))
            {
                return null;
            }
            // One serial outside Out state fails the whole label with a validation error, even if
            // every other serial is Out.
            if(results.Any(s => s.SNState != Common.SNState.Out))
            {
                throw new Domain.Validation.ValidationException(("条码【{0}】存在不是出库状态序列号").L10nFormat(labelNo));
            }

            var queryOptionsSn = new EagerLoadOptions();
            queryOptionsSn.LoadWith(ShippingOrderSn.ShippingOrderProperty);
            // ShippingOrder is eager-loaded so that SourceNo can be read below. Only the first
            // serial is used to find the order.
            ShippingOrderSn shippingOrderSn = shippingOrderService.GetShippingOrderSn(results.FirstOrDefault().Sn, elo: queryOptionsSn);
            if (shippingOrderSn == null) return null;

            result.BillNo = shippingOrderSn.ShippingOrder.SourceNo;
            result.SnIdList.AddRange(results.Select(p => p.PackingLabelId).ToList());
           
            return result;
        }

    }
}
