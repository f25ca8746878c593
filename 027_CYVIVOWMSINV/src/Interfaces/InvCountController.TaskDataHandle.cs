/*
 * Records tail-quantity stock count results from scanned packing label serial numbers.
 * HandleTaskData groups the scanned labels by item, extended property, lot, location and LPN. For
 * each group it either closes the single matching count task and fills in its count detail, or
 * creates a new count detail when no task matches; any other number of matches is rejected. It
 * then writes the group's scanned serials, followed by the system's serials for that detail that
 * were not scanned. GetInvLpnOnhand supplies the refreshed on-hand quantity for dynamic ranges,
 * and SetCountDetail stamps new details as counted.
 */
namespace CYVIVO.WMS.INV.Interfaces
{
    using CYVIVO.Domain;
    using CYVIVO.Domain.Validation;
    using CYVIVO.Inventory.Commom;
    using CYVIVO.Inventory.Onhands;
    using CYVIVO.Inventory.Task;
    using CYVIVO.Inventory.TransactionProcessing;
    using CYVIVO.Items;
    using CYVIVO.LES;
    using CYVIVO.WMS.Labels;
    using CYVIVO.WMS.INV.Count;
    using CYVIVO.Services;
    using CYVIVO.WMS.INV.Interfaces.Datas;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using CYVIVO.WMS.Common;

    public partial class InvCountController : DomainController
    {
        #region 尾数盘点
        public virtual void HandleTaskData(IList<LabelSnLocationData> packingLabelSns
            , StockCount stockCount
            , TaskGroup taskGroup
            , SubmmitData submmitDatas
            , EntityList<TaskManagement> effectTasks
            , List<double> handleTaskId
            , StockCountRange range
            , EntityList<StockCountDetail> countDetail
            , int maxLineNo
            , int maxSnLineNo)
        {
            var labelSnService = AppRuntime.Service.Resolve<PackingLabelSnService>();
            var lots = packingLabelSns.Where(p=>p.Lot.IsNotEmpty())
                .Select(p => p.Lot).ToList();
            var lotDic = AppRuntime.Service.Resolve<LotController>().GetLot(lots).ToDictionary(p => p.Code);
            packingLabelSns.GroupBy(f => new { f.ItemId, f.ItemExtProp, f.ItemExtPropName, f.Lot, f.StorageLocationId ,f.Lpn }).ForEach(f =>
            {
                // The group's counted quantity is the sum of ConfirmQty over the submitted serials
                // whose Sn appears in the group, so submitted serials outside packingLabelSns add
                // nothing.
                var qty = submmitDatas.Sns.Where(p => f.Select(q => q.Sn).ToList().Contains(p.Sn)).Sum(p => p.ConfirmQty);
                var lotId = lotDic.GetValue(f.Key.Lot)?.Id;
                // Tasks are matched on ItemExtPropName rather than ItemExtProp, together with lot
                // id, source location and source LPN; the branches below require exactly one match
                // or none.
                var effectTaskList = effectTasks.Where(p => p.ItemId == f.Key.ItemId && p.ItemExtPropName == f.Key.ItemExtPropName && p.SuggestLotId == lotId && p.SuggestFromLocId == f.Key.StorageLocationId && p.SuggestFromLpn == f.Key.Lpn).ToList();
                var countDetailItem = new StockCountDetail();
                var lotCode = string.Empty;
                if (effectTaskList.Count == 1)
                {
                    //执行已有尾数盘点任务
                    var itemTask = effectTaskList.FirstOrDefault();
                    countDetailItem = countDetail.FirstOrDefault(p => p.Id == itemTask.BillDtlId);
                    if (countDetailItem == null) throw new ValidationException("找不到任务对应盘点明细！[任务号：{0}]".L10nFormat(itemTask.No));

                    itemTask.State = TaskState.Closed;
                    // For dynamic on-hand ranges, the expected quantity is refreshed from current
                    // LPN on-hand before the difference is computed. If no on-hand row is found,
                    // the task keeps its quantity, and the detail's Qty is overwritten with the
                    // task quantity either way.
                    if (range != null && range.IsDynamicOnhand)
                    {
                        if (countDetailItem.StorageLocationId.HasValue)
                        {
                            var lpnOnhand = this.GetInvLpnOnhand(countDetailItem);
                            if (lpnOnhand != null)
                                itemTask.Qty = lpnOnhand.Qty;
                        }
                        countDetailItem.Qty = itemTask.Qty;           //需修改任务表数量
                    }
                    itemTask.ActualQty = qty;
                    itemTask.EndDate = DateTime.Now;
                    // Task duration in minutes, rounded to one decimal: a begin time of 10:00:00
                    // and an end time of 10:07:30 give 7.5.
                    itemTask.LengthTime = Convert.ToDecimal(Math.Round((itemTask.EndDate.Value - itemTask.BeginDate.Value).TotalMinutes, 1));
                    itemTask.ActualOperatorList.Add(new ActualOperator { EmployeeId = AppRuntime.IdentityId, TaskManagementId = itemTask.Id });
                    RepositoryFactory.Save(itemTask);
                    //更新计数明细
                    countDetailItem.ActualCountQty = itemTask.ActualQty;
                    // A second count, when present, takes precedence over the actual count. With
                    // Qty 100, ActualCountQty 95 and no second count, the difference is -5; with
                    // SecondCountQty 98 it is -2.
                    countDetailItem.DiffCountQty = countDetailItem.SecondCountQty.HasValue
                        ? countDetailItem.SecondCountQty - countDetailItem.Qty
                        : countDetailItem.ActualCountQty - countDetailItem.Qty;
                    //盘点盘亏差异量存储需求变更为盘亏量计数-盘亏量库存
                    countDetailItem.CountById = AppRuntime.IdentityId;
                    countDetailItem.CountDate = DateTime.Now;
                    countDetailItem.State = CountState.FinishCount;
                    lotCode = countDetailItem.LotCode;
                    RepositoryFactory.Save(countDetailItem);
                    // Collects the ids of the tasks closed by this call, for the caller.
                    handleTaskId.Add(itemTask.Id);
                }
                else if (effectTaskList == null || effectTaskList.Count == 0)
                {
                    //仓库账中不存在该物料、批次、库位、LPN的明细
                    //生成新的盘点明细
                    var existData = stockCount.StockCountDetailList.FirstOrDefault(p => p.IsNewInventory && p.ItemId == f.Key.ItemId && p.ItemExtProp == f.Key.ItemExtProp
                                                                 && p.LotId == lotId && p.StorageLocationId == f.Key.StorageLocationId && p.Lpn == f.Key.Lpn);
                    // A new-inventory detail with the same key means this combination was already
                    // added, so it is rejected rather than duplicated. Each new detail is appended
                    // to StockCountDetailList below, so later groups in the same call see it.
                    if (existData != null) throw new ValidationException(NoExistUniqueTaskMsg.L10N());
                    // maxLineNo is a value parameter captured by the lambda, so increments carry
                    // across groups in this call but do not reach the caller.
                    maxLineNo++;
                    countDetailItem.StockCountId = stockCount.Id;
                    countDetailItem.LineNo = maxLineNo.ToString();
                    countDetailItem.ItemId = f.Key.ItemId;
                    countDetailItem.ItemExtProp = f.Key.ItemExtProp;
                    countDetailItem.ItemExtPropName = f.Key.ItemExtPropName;
                    countDetailItem.WarehouseId = submmitDatas.WarehouseId;
                    // The location and area come from the task group, not from the group key used
                    // for matching.
                    countDetailItem.StorageLocationId = taskGroup.StorageLocationId;
                    countDetailItem.StorageAreaId = taskGroup.StorageAreaId;
                    countDetailItem.LotId = lotId;
                    countDetailItem.Lpn = f.Key.Lpn;
                    countDetailItem.GenerateId();
                    lotCode = f.Key.Lot;
                    countDetailItem.Qty = 0;
                    // Qty is zero, so the difference starts at zero; it is replaced once the
                    // unscanned serials are known.
                    countDetailItem.DiffCountQty = -countDetailItem.Qty;
                    this.SetCountDetail(countDetailItem, qty);
                    RepositoryFactory.Save(countDetailItem);
                }
                else
                {
                    throw new ValidationException(NoExistUniqueTaskMsg.L10N());
                }

                #region 生成盘点明细
                // Writes the group's scanned serials against the detail with the final flag false,
                // unlike the unscanned serials added below with true.
                AddToCountSn(submmitDatas, stockCount.Id, countDetailItem.Id, f.ToList(), maxSnLineNo, false);
                #endregion
                #region 查找系统中存在但未被本次扫描的料卡为零数量属性的快照

                // Fetches every serial the system holds for the detail's warehouse, item, lot
                // code, location, LPN and extended property. Those whose Id is not in the group
                // were not scanned.
                var packingLabelSnList = labelSnService.GetLabelSnLocationDatas(countDetailItem.WarehouseId,
                                                                        countDetailItem.ItemId, lotCode,
                                                                        countDetailItem.StorageLocationId,
                                                                        countDetailItem.Lpn, null, null, null,
                                                                        countDetailItem.ItemExtProp);
                var scanSns = packingLabelSnList.Where(m => !f.Select(p => p.Id).ToList().Contains(m.Id)).ToList();
                if (scanSns.Count > 0)
                {
                    // Serial line numbers for the unscanned set start after the group's size: 10
                    // plus a group of 3 gives 13. Because the parameter is captured, this value
                    // carries to later groups.
                    maxSnLineNo = maxSnLineNo + f.ToList().Count;
                    AddToCountSn(null, stockCount.Id, countDetailItem.Id, scanSns, maxSnLineNo, true);
                }
                if (effectTaskList.Count == 0)
                {
                    // For new details, the difference becomes the total label Qty of scanned and
                    // unscanned serials, replacing the zero set earlier. For example, scanned 30
                    // plus unscanned 20 gives 50.
                    var sum = f.Sum(p => p.Qty) + scanSns.Sum(p => p.Qty);
                    countDetailItem.DiffCountQty = sum;
                    RepositoryFactory.Save(countDetailItem);
                    stockCount.StockCountDetailList.Add(countDetailItem);
                }

                #endregion
            });
        }

        /// <summary>
        /// Runs the same system serial query that HandleTaskData uses, keyed by the detail's
        /// warehouse, item, lot code, location, LPN and extended property.
        /// </summary>
        public virtual IList<LabelSnLocationData> GetPackingLabelSnsForReelIdScan(StockCountDetail dtl)
        {
            var labelSnService = AppRuntime.Service.Resolve<PackingLabelSnService>();
            IList<LabelSnLocationData> packingLabelSnList = labelSnService.GetLabelSnLocationDatas(dtl.WarehouseId, dtl.ItemId, dtl.LotCode,
                                                                            dtl.StorageLocationId, dtl.Lpn, null, null, null, dtl.ItemExtProp);
            return packingLabelSnList;
        }

        /// <summary>
        /// invonhand转invlponhand后直接在次方法中获取对应的lpnonhand
        /// </summary>
        public virtual LotLpnOnhand GetInvLpnOnhand(StockCountDetail detail, string lotCode = "")
        {
            // Optional on-hand filters are taken from the detail; OnhandState is applied only when
            // it has a value.
            var param = new InvOptionalParam()
            {
                ItemExtProp = detail.ItemExtProp,
                Lpn = detail.Lpn,
                ProjectNo = detail.ProjectNo,
                StorerCode = detail.StorerCode,
                TaskNo = detail.TaskNo
            };
            // When no lot code is passed, the detail's own lot code is used.
            if (lotCode == "")
                lotCode = detail.LotCode;
            if (detail.OnhandState.HasValue)
                param.State = detail.OnhandState.Value;
            // StorageLocationId must have a value here; HandleTaskData checks HasValue before
            // calling.
            var lpnOh = AppRuntime.Service.Resolve<InvOnhandController>().GetLotLpnOnhand(detail.StorageLocationId.Value, detail.ItemId, lotCode, param);
            return lpnOh;
        }
        #endregion

        #region IQC
        /// <summary>
        /// Marks a newly created detail as counted with the given quantity and in-stock state. It
        /// sets the storer, project and task numbers to "*", flags the detail as new inventory and
        /// records the current identity and time as the counter.
        /// </summary>
        public virtual void SetCountDetail(StockCountDetail detail, decimal? qty)
        {
            detail.ActualCountQty = qty;
            detail.State = CountState.FinishCount;
            detail.OnhandState = OnhandState.InStock;
            detail.StorerCode = "*";
            detail.ProjectNo = "*";
            detail.TaskNo = "*";
            detail.IsNewInventory = true;
            detail.CountById = AppRuntime.IdentityId;
            detail.CountDate = DateTime.Now;
            detail.GenerateId();
        }

        #endregion
    }
}
