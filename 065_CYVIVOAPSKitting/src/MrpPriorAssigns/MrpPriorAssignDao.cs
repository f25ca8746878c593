/*
 * Reads and updates MrpPriorAssign rows through the base DAO's Query() and DB members.
 * GetMrpPriorAssignInfo and GetPriorsByProdOrders are plain reads. GetPriorIdsToClear asks the
 * IProductOrder service which sale orders and product orders are to be cleared, then returns the
 * ids of rows whose demand points at one of them. UpdateSourceFromAdviceToOrder relabels rows
 * whose demand or supply source is ProductAdvice as ProductOrder. It works through the given codes
 * in slices, with a size argument of 1000.
 */
using CYVIVO.APS.Kitting.MrpAssignReports;
using CYVIVO.APS.Kitting.MrpPriorAssigns.Models;
using CYVIVO.Domain;
using CYVIVO.EventMessages.APS.ProductOrders;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.Kitting.MrpPriorAssigns
{
    public class MrpPriorAssignDao : CYVIVO.Core.Common.Dao.BaseDao<MrpPriorAssign>
    {
        public virtual List<MrpPriorAssignInfo> GetMrpPriorAssignInfo()
        {
            // Only the listed columns are selected, and ToList<MrpPriorAssignInfo> materialises
            // each projected row as an info object.
            var objects = Query().Select(p => new
            {
                p.SaleOrderCode,
                p.ProductOrderCode,
                p.ProcessOrderCode,
                p.PlanCode,
                p.DemandSourceType,
                p.DemandItemId,
                p.ItemExtProp,
                p.ItemExtPropName,
                p.SupplyOrderCode,
                p.SupplyLineNo,
                p.SupplySourceType,
                p.SupplyItemId,
                p.SupplyItemExtProp,
                p.SupplyItemExtPropName,
                p.SupplyDate,
                p.DemandQty,
                p.SupplyQty,
                p.WarehouseId,
                p.WorkShopId
            })
                 .ToList<MrpPriorAssignInfo>();

            var ret = objects.ToList();
            return ret;
        }

        public virtual EntityList<MrpPriorAssign> GetPriorsByProdOrders(List<string> productAdviceCodes)
        {
            // The codes are matched against ProductOrderCode whatever the row's DemandSourceType
            // is.
            return Query().Where(p => productAdviceCodes.Contains(p.ProductOrderCode))
                .ToList();
        }

        public virtual List<double> GetPriorIdsToClear()
        {
            var toDeleteSaleOrders = AppRuntime.Service.Resolve<IProductOrder>().GetSaleOrdersToClear();
            var toDeleteProOrders = AppRuntime.Service.Resolve<IProductOrder>().GetProOrderCodesToClear();
            // && binds tighter than ||, so each code list applies only to its own demand type. A
            // ProductOrder-sourced row whose SaleOrderCode is in the sale-order list is not
            // picked.
            return Query().Where(p => p.DemandSourceType == DemandSourceType.SaleOrder && toDeleteSaleOrders.Contains(p.SaleOrderCode) ||
                                      p.DemandSourceType == DemandSourceType.ProductOrder && toDeleteProOrders.Contains(p.ProductOrderCode)
            )
                .Select(p => p.Id)
                .Distinct()
                .ToList<double>()
                .ToList();
        }

        public virtual void UpdateSourceFromAdviceToOrder(List<string> adviceCodes)
        {
            // Each call receives one slice, acs, of adviceCodes, which keeps the Contains list in
            // each update bounded.
            adviceCodes.SplitDataExecute(acs =>
            {
                // Demand side: the advice code is matched on ProductOrderCode and only
                // ProductAdvice demand is retyped.
                DB.Update<MrpPriorAssign>()
                    .Where(p => p.DemandSourceType == DemandSourceType.ProductAdvice && acs.Contains(p.ProductOrderCode))
                    .Set(p => p.DemandSourceType, DemandSourceType.ProductOrder)
                    .Execute();
                // Supply side: the code is matched on SupplyOrderCode instead. The two updates are
                // independent, so one row can have both sides retyped.
                DB.Update<MrpPriorAssign>()
                    .Where(p => p.SupplySourceType == SupplySourceType.ProductAdvice && acs.Contains(p.SupplyOrderCode))
                    .Set(p => p.SupplySourceType, SupplySourceType.ProductOrder)
                    .Execute();
            }, 1000);
        }
    }
}
