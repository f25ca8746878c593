using CYVIVO.Api;
using CYVIVO.Domain;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Piles;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.WMS.INV.Interfaces.Datas;
using CYVIVO.WMS.TransferLocs.Interfaces;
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
            // Pages through the item's labels in the warehouse, ten at a time, until their
            // remaining quantities cover the requested quantity. A short page means no more labels
            // exist, so the request cannot be met and a validation error is thrown.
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
            // Keeps labels only up to the one whose running remainder reaches the quantity. Labels
            // are then ordered oldest first, and the last one in that order absorbs whatever
            // quantity is still left.
            var filterList = ReduceList(todoList, input.Qty).OrderBy(t => t.CreateDate).ToList();
            var newDatas = new List<SubmitInvAllocateData>();
            for (var i = 0; i < filterList.Count; i++)
            {
                var allocatedData = new SubmitInvAllocateData();
                var item = filterList[i];
                // Every label except the last one moves its whole remaining quantity. If part of a
                // label is already used (Qty above RemainQty), it is split first so the transfer
                // uses a label holding exactly the remainder.
                if (i != filterList.Count - 1)
                {
                    if (item.Qty > item.RemainQty) item.Label = SplitLabel(item, item.RemainQty)[0].No;
                    allocatedData.Qty = item.RemainQty;
                }
                else
                {
                    // By this point input.Qty holds only what the earlier labels left uncovered.
                    // For example, a request of 25 against remainders 10 and 20 leaves 15, so the
                    // second label is split into a 15 label.
                    if (item.RemainQty != input.Qty) item.Label = SplitLabel(item, input.Qty)[0].No;
                    allocatedData.Qty = input.Qty;
                }
                // This running decrement is what makes the last label take the leftover instead of
                // the original request.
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
            // Submits with automatic unbinding. The labels are closed only after the submission
            // call returns.
            SubmitRidInvAllocateDatas(newDatas, true);
            var labels = filterList.Select(t => t.Label).ToList();
            // Marks every used label, including the split ones, as finished with zero remaining so
            // later queries skip them. The same list is returned for printing.
            DB.Update<ItemLabel>().Where(x => labels.Contains(x.Label)).Set(x => x.LabelStatus, LabelStatus.OperateFinished).Set(x => x.RemainQty, 0).Execute();
            return new NoLabelAllocateRet() { PrintLabels = labels };
        }

        /// <summary>
        /// Returns the shortest prefix whose remaining quantities reach qty, always including the
        /// label that crosses the threshold. If the total never reaches qty, the whole list is
        /// returned.
        /// </summary>
        private List<ItemLabel> ReduceList(List<ItemLabel> todoList, decimal qty)
        {
            decimal sum = default(decimal);
            var reduceList = new List<ItemLabel>();
            foreach (var t in todoList)
            {
                sum += t.RemainQty;
                if (sum >= qty)
                {
                    reduceList.Add(t);
                    break;
                }
                reduceList.Add(t);
            }
            return reduceList;
        }

        private double GetOnhandId(ItemLabel itemLabel, NoLabelAllocateData input)
        {
            var labelSnService = Service.Resolve<Labels.PackingLabelSnService>();
            var labelSnLocationDatas= labelSnService.GetLabelSnLocationDatas(new List<string> { itemLabel.Label }, null);
            if (!labelSnLocationDatas.Any()) throw new Domain.Validation.ValidationException("找不到标签数据:{0}".L10nFormat(itemLabel.Label));
            var data = labelSnLocationDatas.First();
            // Uses the warehouse and item from the request, but the lot, project, task and storer
            // come from the label's first location record.
            var onhand = SetGroupData(input.ItemCode, data.Lot, data.ItemExtPropName, input.WarehouseId, data.Qty, itemLabel.StorageLocation.Code, data.ProjectNo, data.TaskNo, data.StorerCode);
            return onhand.Id;
        }

        private LotLpnOnhand SetGroupData(string itemCode, string lot, string itemExtPropName, double warehouseId, decimal qty, string locCode, string projectNo = "", string taskno = "", string storerCode = "", string lpn = "")
        {
            var dataObj = new OnhandQueryData()
            {
                ItemCode = itemCode,
                LotCode = lot,
                ItemExtPropName = itemExtPropName,
                WarehouseId = warehouseId,
                Qty = qty,
                Lpn = lpn,
                ProjectNo = projectNo,
                TaskNo = taskno,
                StorerCode = storerCode,
                StorageLocationCode = locCode
            };
            var onhands = Service.Resolve<InvFrozenController>().GetLotLpnOnhands(dataObj, false);
            if (onhands.Count == 0) throw new Domain.Validation.ValidationException("当前没有可用数大于{0}而且不是未质检的库存".L10nFormat(qty));
            return onhands[0];
        }

        private List<WMS.Interfaces.Datas.BarCodeBase> SplitLabel(ItemLabel item, decimal? qty)
        {
            return Service.Resolve<WMS.Interfaces.IFPackingLabelController>().SubmitLabelSplitData2(new WMS.Interfaces.Datas.SubmitSplitData2()
            {
                LabelNo = item.Label,
                QtyList = new List<decimal> { qty ?? item.RemainQty }
            });
        }

        [ApiService("按ReelID调拨：确认提交数据")]
        public virtual void SubmitReelIdAllocateDatas([ApiParameter("确认调拨信息")]List<SubmitInvAllocateData> datas, [ApiParameter("自动解绑")] bool isAutoUnBind)
        {
            if (datas == null || !datas.Any()) throw new ArgumentNullException("datas");
            var pileController = Service.Resolve<PileController>();
            // The "*" marker means no target pallet, so those rows are left out of pallet
            // validation. Duplicate pallets are checked once.
            var piles = datas.Where(p => p.TargetLpn.IsNotEmpty() && p.TargetLpn != "*").Select(p => p.TargetLpn).Distinct().ToList();
            pileController.ValidateBatchPileData(piles);
            SubmitRidInvAllocateDatas(datas, isAutoUnBind);
        }
    }
}
