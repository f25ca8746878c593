/*
 * Transfers a requested quantity of an item to another warehouse by picking existing item labels
 * for it. It pages through the item's labels in the source warehouse until their remaining
 * quantities cover the request, then takes the oldest ones. Any label holding more than it should
 * give is split, and one allocation record is built per label. The records are submitted together,
 * the labels are closed out, and their numbers are returned for printing.
 */
using CYVIVO.Api;
using CYVIVO.Domain;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Piles;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.WMS.INV.Interfaces.Datas;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.WMS.INV.Interfaces
{
    public partial class InvAllocateController : DomainController
    {

        [ApiService("无标签调拨：提交数据")]
        public virtual NoLabelAllocateRet SubmitNoLabelAllocate(NoLabelAllocateData input)
        {
            var todoList = new List<ItemLabel>();
            var pageIndex = 1;
            var pageSize = 10;
            // Fetches labels ten at a time until their summed remaining quantity covers the
            // request. A page shorter than ten means no more labels exist, so a remaining
            // shortfall raises a validation error.
            while (input.Qty > todoList.Sum(t => t.RemainQty))
            {
                var temps = Service.Resolve<ItemLabelController>().GetPagerByItem(input.WarehouseId, input.ItemId, pageIndex, pageSize, new Domain.EagerLoadOptions().LoadWith(ItemLabel.StorageLocationProperty));
                todoList.AddRange(temps);
                pageIndex++;
                if (temps.Count < pageSize && input.Qty > todoList.Sum(x => x.RemainQty))
                {
                    throw new Domain.Validation.ValidationException("调拨数量不能大于可用量");
                }
            }
            // Orders labels oldest first, then keeps only up to the one whose running remainder
            // reaches the quantity. The last one in that order absorbs whatever
            // quantity is still left.
            var filterList = ReduceList(todoList.OrderBy(t => t.CreateDate).ToList(), input.Qty);
            var newDatas = new List<SubmitInvAllocateData>();
            for (var i = 0; i < filterList.Count; i++)
            {
                var allocatedData = new SubmitInvAllocateData();
                var item = filterList[i];
                if (i != filterList.Count - 1)
                {
                    // Every label but the last gives its whole remainder. A partly used label is
                    // split first, so the label that moves carries just that remainder.
                    if (item.Qty > item.RemainQty) item.Label = SplitLabel(item, item.RemainQty)[0].No;
                    allocatedData.Qty = item.RemainQty;
                }
                else
                {
                    // input.Qty has already been reduced by earlier labels. With 7 requested and
                    // remainders 3 then 5, the last label sees 4, so 4 is split off.
                    if (item.RemainQty != input.Qty) item.Label = SplitLabel(item, input.Qty)[0].No;
                    allocatedData.Qty = input.Qty;
                }
                input.Qty -= allocatedData.Qty;
                allocatedData.BarcodeList.Add(item.Label);
                allocatedData.ScanNoList.Add(item.Label);
                allocatedData.TargetLpn = "*";
                allocatedData.IsTwoAllocate = true;
                allocatedData.TargetLocCode = "PICKTO";
                allocatedData.TargetErpLocId = input.TargetErpWarehouseId;
                allocatedData.TargetWarehouseId = input.TargetWarehouseId;
                allocatedData.Lpn = "*";
                var onhandId = GetOnhandId(item, input);
                allocatedData.LotLpnOnhandId = onhandId;
                allocatedData.LocCode = item.StorageLocation.Code;
                allocatedData.WarehouseId = input.WarehouseId;
                newDatas.Add(allocatedData);
            }
            SubmitRidInvAllocateDatas(newDatas, true);
            var labels = filterList.Select(t => t.Label).ToList();
            // Uses the reassigned numbers, so where a label was split the split-off label is the
            // one closed with zero remainder.
            DB.Update<ItemLabel>().Where(x => labels.Contains(x.Label)).Set(x => x.LabelStatus, LabelStatus.OperateFinished).Set(x => x.RemainQty, 0).Execute();
            return new NoLabelAllocateRet() { PrintLabels = labels };
        }
    }
}
