using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.Permission;
using CYVIVO.Portal;
using CYVIVO.Enums;
using CYVIVO.Service.Remoting;
using System.Linq;
using CYVIVO.Service;
using CYVIVO.WMS.Inventory;
using CYVIVO.WMS.Receipt;
using CYVIVO.ItemInformation.Brands;
using CYVIVO.ItemInformation.Items;
using CYVIVO.PO.PurchaseOrders;
using CYVIVO.ServiceInterface;
using CYVIVO.WMS.BasicSettings;
using CYVIVO.CSM.Customers;
using CYVIVO.Warehouses.Basic;

namespace CYVIVO.WMS.Portal.Receipt
{
    /// <summary>
    /// ASN控制器
    /// </summary>
    public class PtAsnController : DomainController
    {

        /// <summary>
        /// 获取ASN清单
        /// </summary>
        /// <param name="asnIdList"></param>
        /// <returns></returns>
        public virtual EntityList<PtAsn> GetAsnList(List<double> asnIdList, EagerLoadOptions elo = null)
        {
            // A default is applied only when the caller passes nothing, and it eager-loads the
            // receipt lines only. A caller's own options replace it completely, so they must
            // include AsnDetailList if it is needed.
            if (elo == null)
            {
                elo = new EagerLoadOptions();
                elo.LoadWith(PtAsn.AsnDetailListProperty);
            }
            // An empty id list gives an empty result.
            var result = this.Query<PtAsn>()
                .Where(p => asnIdList.Contains(p.Id)).ToList(null,elo);
            return result;
        }
        
        /// <summary>
        /// Loads one notice with its view properties. Returns null if no notice has this id.
        /// </summary>
        public virtual PtAsn GetPtAsnData(double ptAsnId)
        {
            return
                this.Query<PtAsn>()
                    .Where(p => p.Id==ptAsnId)
                    .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// Returns only the first schedule of the notice, or null if it has none.
        /// </summary>
        public virtual PtAsnSchedule GetAsnSchedule(double asnId)
        {
            return
                this.Query<PtAsnSchedule>()
                    .Where(p => p.AsnId == asnId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// Takes cancelled delivery quantities back off purchase order lines. Each line's
        /// DeliveredQty drops by the delivery's ExpectQty, and UnDeliveredQty is then recalculated.
        /// </summary>
        public virtual void UpdatePoDetailData(EntityList<PtAsnDeliveryDetail> asnDeliverys, GoodsPrepareState? goodsPrepareState)
        {
            // Only deliveries linked to a purchase order line are used. A null id fails the > 0
            // test, so it is skipped as well.
            List<double> ids = asnDeliverys
                .Where(p => p.PurchaseOrderDetailId > 0)
                .Select(p => p.PurchaseOrderDetailId.Value).ToList();

            //查询对应的采购订单明细
            var pods = AppRuntime.Service.Resolve<PurchaseOrderController>()
                .GetPurchaseOrderDetailListOrderBy(ids);
            // Nothing is saved when no purchase order lines were found.
            if (pods.Count > 0)
            {
                pods.ForEach(p =>
                {
                    // If several deliveries point to the same purchase order line, only the first
                    // one is subtracted.
                    var asnDelivery = asnDeliverys.FirstOrDefault(f => f.PurchaseOrderDetailId == p.Id);
                    if (asnDelivery != null)
                    {
                        // Example: DeliveredQty 60 with ExpectQty 20 gives 40. With NotReceiveQty
                        // 100, UnDeliveredQty becomes 60. The subtraction order matters, because
                        // UnDeliveredQty uses the new DeliveredQty.
                        p.DeliveredQty -= asnDelivery.ExpectQty;
                        p.UnDeliveredQty = p.NotReceiveQty - p.DeliveredQty;
                    }
                });
                // All changed lines are saved in one call.
                RepositoryFactory.Save(pods);

            }
        }
    }
}
