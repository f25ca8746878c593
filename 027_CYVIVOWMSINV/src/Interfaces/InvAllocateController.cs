/*
 * Handles inventory interface calls for line-side material requests and ReelID allocation, plus
 * helpers for picking item labels by remaining quantity, resolving a label to its lot/LPN on-hand
 * record and splitting a label. Line-side input becomes BOM-demand pull stock orders. ReelID
 * allocation checks the target containers with the pile controller before passing the data on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Api;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Piles;
using CYVIVO.LES.Commons;
using CYVIVO.LES.StockOrders.Service;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Services;
using CYVIVO.WMS.INV.Interfaces.Datas;
using CYVIVO.WMS.Interfaces;
using CYVIVO.WMS.Interfaces.Datas;
using CYVIVO.WMS.Labels;

namespace CYVIVO.WMS.INV.Interfaces
{
	public partial class InvAllocateController
	{

        /// <summary>
        /// Each input row becomes one BOM-demand pull order for the given warehouse, with
        /// RequireQty converted from double to decimal.
        /// </summary>
        [ApiService("线边叫料提交方法")]
        public virtual void SubmitLineSideData(LineSideInput[] input, double warehouseId)
        {
            var pullService = Service.Resolve<StockOrderPullService>();
            pullService.CreateStockOrderInfos =
                input.Select(t => new PullCreateStockOrderInfo()
                {
                    DemandType = DemandMode.BomDemand,
                    WarehouseId = warehouseId,
                    ItemId = t.ItemId,
                    Qty = (decimal)t.RequireQty,
                }).ToList();
            // Runs after the order list is assigned to the resolved service instance.
            pullService.CreateStockOrderData(true);
        }

        /// <summary>
        /// Walks labels in list order, adding RemainQty, and keeps each label up to and including
        /// the one where the running total first reaches qty. Example: remains 5, 3, 4 with qty 7
        /// give counts 5 then 8, so the first two labels are returned. If the total never reaches
        /// qty, every label is returned.
        /// </summary>
        private List<ItemLabel> ReduceList(List<ItemLabel> todoList, decimal qty)
        {
            decimal count = 0;
            var newList = new List<ItemLabel>();
            foreach (var itemLabel in todoList)
            {
                count = count + itemLabel.RemainQty;
                if (count >= qty)
                {
                    newList.Add(itemLabel);
                    break;
                }
                newList.Add(itemLabel);
            }
            return newList;
        }
        /// <summary>
        /// Looks up the label's location data by label number and uses the first entry's lot,
        /// extended property, quantity, project, task and storer to find the matching on-hand
        /// record.
        /// </summary>
        private double GetOnhandId(ItemLabel itemLabel, NoLabelAllocateData input)
        {
            //通过标签Sn查询出
            var labelSnService = Service.Resolve<PackingLabelSnService>();
            var packLabelDatas = labelSnService.GetLabelSnLocationDatas(new List<string>() { itemLabel.Label });
            if (!packLabelDatas.Any()) throw new ValidationException("找不到标签数据:{0}".L10nFormat(itemLabel.Label));
            var labelSnLocationData = packLabelDatas.First();

            // Item code and warehouse come from the request, and the location code comes from the
            // label's own StorageLocation.
            var lotLpnOnhands = this.SetGroupData(input.ItemCode, labelSnLocationData.Lot, labelSnLocationData.ItemExtPropName,input.WarehouseId, labelSnLocationData.Qty, itemLabel.StorageLocation.Code, labelSnLocationData.ProjectNo, labelSnLocationData.TaskNo, labelSnLocationData.StorerCode);

            return lotLpnOnhands.Id;
        }

        /// <summary>
        /// Builds an on-hand query and returns the first matching lot/LPN row. Throws a validation
        /// error when nothing matches. Omitted optional filters default to empty strings.
        /// </summary>
        private LotLpnOnhand SetGroupData(string itemCode, string lot, string itemExtPropName, double warehouseId, decimal qty, string locCode, string projectNo = "", string taskno = "", string storerCode ="", string lpn = "")
        {
            var data = new OnhandQueryData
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
                StorageLocationCode = locCode,
            };
            var result = Service.Resolve<InvFrozenController>().GetLotLpnOnhands(data);
            if (result.Count == 0) throw new ValidationException("当前没有可用数大于{0}而且不是未质检的库存".L10nFormat(qty));
            return result[0];
        }

        /// <summary>
        /// Splits one quantity off the label. A null qty uses the label's full RemainQty.
        /// </summary>
        private List<BarCodeBase> SplitLabel(ItemLabel item, decimal? qty)
        {
            // 填写库存标签拆分数据
            return Service.Resolve<IFPackingLabelController>().SubmitLabelSplitData2(new SubmitSplitData2
            {
                LabelNo = item.Label,
                QtyList = new List<decimal> { qty.HasValue ? qty.Value : item.RemainQty }
            });
        }

        /// <summary>
        /// 按ReelID调拨：提交数据
        /// </summary>
        /// <param name="datas">待调拨信息</param>
        /// <param name="isAutoUnBind">自动解绑,非空箱标签 默认自动解绑,否则投料过账时出现相同箱号</param>
        [ApiService("按ReelID调拨：确认提交数据")]
        public virtual void SubmitReelIdAllocateDatas([ApiParameter("确认调拨信息")]List<SubmitInvAllocateData> datas, [ApiParameter("自动解绑")]bool isAutoUnBind)
        {
            // Rejects a null or empty list before any service is resolved.
            if (datas == null || !datas.Any()) throw new ArgumentNullException(nameof(datas));

            //验证容器是不是objectitem
            var pileController = Service.Resolve<PileController>();
            // Targets that are empty or "*" are left out of the container check, and duplicates
            // are removed.
            var lpns = datas.Where(p => !string.IsNullOrEmpty(p.TargetLpn) && p.TargetLpn != "*").Select(p => p.TargetLpn).Distinct().ToList();
            pileController.ValidateBatchPileData(lpns);
            // The allocation itself runs only after the container check has been called.
            SubmitRidInvAllocateDatas(datas, isAutoUnBind);
        }
    }
}
