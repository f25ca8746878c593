/*
 * Two entry points act on shipping orders through their detail lines. One follows each detail's
 * source number to outsourced stock records and then to their outsourced item bills. It has each
 * bill's quantities recalculated from its picking-type BOM lines and saves all bills together. The
 * other stamps a project number on details that have none, then runs the ordinary assignment.
 */
using System.Linq;
using System.Collections.Generic;

using CYVIVO.Domain;
using CYVIVO.MES.OutSourceStocks;
using CYVIVO.MES.OutSourceItemBills;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Common;

namespace CYVIVO.WMS.Shipment
{
    public partial class ShippingOrderController
    {
        /// <summary>
        /// 出库回写外协订单：按发运单明细的来源单号找到外协备料单，重算其外协订单的可生产套数
        /// </summary>
        /// <param name="ids">发运单Id</param>
        public virtual void UpdateOutSourceItemBillByShipment(List<double> ids)
        {
            // Returns at once on null or empty input, and each later step stops as soon as its own
            // list comes out empty, so nothing is saved.
            if (ids == null || ids.Count == 0) return;
            var dtls = Resolve<ShippingOrderService>().GetShippingOrderDetailListBySoIds(ids, new EagerLoadOptions().LoadWithViewProperty());
            var orderNos = dtls.Where(p => !string.IsNullOrEmpty(p.OrderNo)).Select(p => p.OrderNo).Distinct().ToList();
            if (orderNos.Count == 0) return;
            var stocks = Resolve<OutSourceStockController>().GetOutSourceStockByNos(orderNos, new EagerLoadOptions());
            // Stock records with a bill id of 0 or less are dropped, and duplicates collapse so
            // each bill is loaded and recalculated once.
            var billIds = stocks.Select(p => p.OutSourceItemBillId).Where(p => p > 0).Distinct().ToList();
            if (billIds.Count == 0) return;
            var bills = Query<OutSourceItemBill>().Where(p => billIds.Contains(p.Id))
                .ToList(null, new EagerLoadOptions().LoadWith(OutSourceItemBill.BomListProperty));
            var itemBillService = Resolve<OutSourceItemBillController>();
            foreach (var itemBill in bills)
            {
                // Only PickingItem and NoLimit lines go into the recalculation; back-flushed lines
                // are left out.
                var bomDtls = itemBill.BomList.Where(p => p.FIssueTypeEnum == FIssueTypeEnum.PickingItem || p.FIssueTypeEnum == FIssueTypeEnum.NoLimit).AsEntityList();
                itemBillService.UpdateOutSourceItemBillQty(itemBill, bomDtls);
            }
            RepositoryFactory.Save(bills);
        }

        /// <summary>
        /// 单据分配，并指定项目号：未指定项目的明细按该项目号分配
        /// </summary>
        public virtual void AssignShippingOrder(List<double> shippingOrderIdList, bool allowLess, bool allowMore, bool? isNotCreateTask, string projectNo)
        {
            if (!string.IsNullOrEmpty(projectNo))
            {
                // Details that already carry an appointed project keep it; only blank ones take
                // projectNo.
                var details = Resolve<ShippingOrderService>().GetShippingOrderDetailListBySoIds(shippingOrderIdList)
                    .Where(p => string.IsNullOrEmpty(p.AppointProject)).AsEntityList();
                details.ForEach(p => p.AppointProject = projectNo);
                if (details.Count > 0) RepositoryFactory.Save(details);
            }
            // With a null or empty projectNo the details are untouched and assignment runs as is.
            AssignShippingOrder(shippingOrderIdList, allowLess, allowMore, isNotCreateTask);
        }
    }
}
