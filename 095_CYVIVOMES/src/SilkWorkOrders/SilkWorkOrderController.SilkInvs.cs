/*
 * Lists the on-hand lot inventory that can be loaded onto a silk work order, for both the twisting
 * and the ring/KDK weaving notes, which share one helper. The helper takes the distinct item ids
 * from the work order's BOM and pages through on-hand rows of those items that have a positive
 * available quantity. It maps each row to a view model and returns the page together with the
 * total row count.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.WorkOrders;
using CYVIVO.Domain;
using CYVIVO.Inventory.Onhands;
using CYVIVO.MES.ProductionNotes.Silks.ViewModels;

namespace CYVIVO.MES.SilkWorkOrders
{
    public partial class SilkWorkOrderController
    {
        /// <summary>
        /// 加捻通知单的待上料库存：工单BOM物料在库可用的批次库存，分页
        /// </summary>
        /// <returns>（本页库存，库存总行数）</returns>
        public virtual (List<SilkInventoryViewModel>, int) GetTwistingSilkInvs(double workOrderId, PagingInfo pagingInfo)
        {
            return GetWorkOrderBomSilkInvs(workOrderId, pagingInfo);
        }

        /// <summary>
        /// 环锭/KDK编织通知单的待上料库存：工单BOM物料在库可用的批次库存，分页
        /// </summary>
        /// <returns>（本页库存，库存总行数）</returns>
        public virtual (List<SilkInventoryViewModel>, int) GetRingKdkWeaveSilkInvs(double workOrderId, PagingInfo pagingInfo)
        {
            return GetWorkOrderBomSilkInvs(workOrderId, pagingInfo);
        }

        private (List<SilkInventoryViewModel>, int) GetWorkOrderBomSilkInvs(double workOrderId, PagingInfo pagingInfo)
        {
            var list = new List<SilkInventoryViewModel>();
            var itemIds = Query<WorkOrderBom>().Where(p => p.WorkOrderId == workOrderId).ToList().Select(p => p.ItemId).Distinct().ToList();
            // A work order with no BOM rows returns an empty page and a count of zero without
            // querying inventory.
            if (itemIds.Count == 0) return (list, 0);
            // Ordering by Id keeps the row order fixed, so consecutive pages neither repeat nor
            // skip rows.
            var onhands = Query<LotLpnOnhand>().Where(p => itemIds.Contains(p.ItemId) && p.AvailableQty > 0)
                .OrderBy(p => p.Id).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
            foreach (var onhand in onhands)
            {
                list.Add(new SilkInventoryViewModel
                {
                    ItemCode = onhand.ItemCode,
                    ItemName = onhand.ItemName,
                    ItemGroup = onhand.Item?.ItemGroupName,
                    QualityState = onhand.State.ToLabel(),
                    ColorMasterBatch = onhand.ColorMasterBatch,
                    ProductBatch = onhand.LotAtt04,
                    Qty = onhand.AvailableQty,
                    OnhandState = onhand.State,
                    OnhandId = onhand.Id,
                });
            }
            // The total is read from pagingInfo after the paged query has run, so it counts all
            // matching rows and not just the size of this page.
            return (list, (int)pagingInfo.TotalCount);
        }
    }
}
