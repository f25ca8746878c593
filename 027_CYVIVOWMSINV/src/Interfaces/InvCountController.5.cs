using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Services;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.INV.Count;
using CYVIVO.WMS.INV.Interfaces.Datas;
using CYVIVO.WMS.Labels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.WMS.INV.Interfaces
{
    /// <summary>
    /// 盘点指令接口控制器
    /// </summary>
    public partial class InvCountController : DomainController
    {
        /// <summary>
        /// 处理盘点任务数据
        /// </summary>
        public virtual void HandleTaskData(IList<LabelSnLocationData> packingLabelSns, StockCount stockCount, TaskGroup taskGroup, SubmmitData submmitDatas, EntityList<TaskManagement> effectTasks, List<double> handleTaskId, StockCountRange range,
            EntityList<StockCountDetail> countDetail, int maxLineNo, int maxSnLineNo)
        {
            var labelSnService = AppRuntime.Service.Resolve<PackingLabelSnService>();

            var lotCodeList = packingLabelSns.Where(p => !p.Lot.IsEmpty()).Select(p => p.Lot).ToList();
            var lotDic = AppRuntime.Service.Resolve<LotController>().GetLot(lotCodeList).ToDictionary(p => p.Code);

            // One count line is handled per item, property, lot, location and LPN combination.
            var packingLabelSnsGroup =  packingLabelSns.GroupBy(f => new { f.ItemId, f.ItemExtProp, f.ItemExtPropName, f.Lot, f.StorageLocationId, f.Lpn });

            packingLabelSnsGroup.ForEach(f =>
            {
                // Sums ConfirmQty of the submitted SNs that belong to this group; it is 0 when
                // none of them were submitted.
                decimal actualCountQty = submmitDatas.Sns.Where(p => f.Select(q => q.Sn).ToList().Contains(p.Sn)).Sum(p => p.ConfirmQty);
             
                // A lot code missing from lotDic gives a null lotId, so only tasks with no
                // suggested lot match.
                double? lotId = lotDic.GetValue(f.Key.Lot, null)?.Id;
                var effectTsakList = effectTasks.Where(p => p.ItemId == f.Key.ItemId
                    && p.ItemExtPropName == f.Key.ItemExtPropName
                    && p.SuggestLotId == lotId
                    && p.SuggestFromLocId == f.Key.StorageLocationId
                    && p.SuggestFromLpn == f.Key.Lpn).ToList();

                var detail = new StockCountDetail();
                string lotCode = String.Empty;
                // Exactly one task must match the group key. With none, a new-inventory line is
                // created. With more than one, the submission is rejected.
                if (effectTsakList.Count == 1)
                {
                    var itemTask = effectTsakList.FirstOrDefault();
                    detail = countDetail.FirstOrDefault(p => p.Id == itemTask.BillDtlId);
                    if (detail == null) throw new ValidationException("找不到任务对应盘点明细！[任务号：{0}]".L10nFormat(itemTask.No));

                    itemTask.State = TaskState.Finished;
                    // 动态库存，任务数量要以盘点当时库存为准
                    if (range != null && range.IsDynamicOnhand)
                    {
                        if (!detail.StorageLocationId.HasValue)
                        {
                            var onhand = GetInvLpnOnhand(detail);
                            if (onhand != null)
                                itemTask.Qty = onhand.Qty;
                        }
                        // In dynamic mode the line's book quantity follows the task quantity taken
                        // from stock at count time.
                        detail.Qty = itemTask.Qty;
                    }
                    itemTask.ActualQty = actualCountQty;
                    itemTask.EndDate = DateTime.Now;
                    itemTask.LengthTime = itemTask.EndDate.Value.Minute - itemTask.BeginDate.Value.Minute; // 作业时间
                    itemTask.ActualOperatorList.Add(new ActualOperator()
                    {
                        EmployeeId = AppRuntime.IdentityId,
                        TaskManagementId = itemTask.Id
                    });
                    RepositoryFactory.Save(itemTask);

                    detail.ActualCountQty = itemTask.ActualQty;
                    // A second count takes precedence over the first. With Qty 10 and
                    // ActualCountQty 8 the difference is -2, but with SecondCountQty 9 it is -1.
                    detail.DiffCountQty = detail.SecondCountQty.HasValue ? detail.SecondCountQty - detail.Qty : detail.ActualCountQty - detail.Qty;
                    detail.CountById = AppRuntime.IdentityId;
                    detail.CountDate = DateTime.Now;
                    detail.State = CountState.FinishCount;
                    lotCode = detail.LotCode;
                    RepositoryFactory.Save(detail);

                    // 记录已处理任务
                    handleTaskId.Add(itemTask.Id);
                }
                else if (effectTsakList.Count == 0)
                {
                    // 判断是否获取到已存在的盘点明细
                    var existStockCountDtl = stockCount.StockCountDetailList.FirstOrDefault
                        (p => p.IsNewInventory
                           && p.ItemId == f.Key.ItemId
                           && p.ItemExtProp == f.Key.ItemExtProp
                           && p.LotId == lotId
                           && p.StorageLocationId == f.Key.StorageLocationId
                           && p.Lpn == f.Key.Lpn);
                    // Rejects a second new-inventory line for the same item, property, lot,
                    // location and LPN within this count.
                    if (existStockCountDtl != null)
                        throw new ValidationException(NoExistUniqueTaskMsg.L10N());

                    //新增
                    maxLineNo++;
                    detail.StockCountId = stockCount.Id;
                    detail.LineNo = maxLineNo.ToString();
                    detail.ItemId = f.Key.ItemId;
                    detail.ItemExtProp = f.Key.ItemExtProp;
                    detail.ItemExtPropName = f.Key.ItemExtPropName;
                    detail.WarehouseId = submmitDatas.WarehouseId;
                    detail.StorageLocationId = taskGroup.StorageLocationId;
                    detail.StorageAreaId = taskGroup.StorageAreaId;
                    detail.LotId = lotId;
                    detail.Lpn = f.Key.Lpn;
                    detail.GenerateId();
                    lotCode = f.Key.Lot;
                    detail.Qty = 0;
                    detail.DiffCountQty = -detail.Qty;
                    SetCountDetail(detail, actualCountQty);
                    RepositoryFactory.Save(detail);
                }
                else
                {
                    throw new ValidationException(NoExistUniqueTaskMsg.L10N());
                }

                AddToCountSn(submmitDatas, stockCount.Id, detail.Id, f.ToList(), maxSnLineNo);

                /// 获取包材标签外的其余标签
                var packTaskSns = labelSnService.GetLabelSnLocationDatas(detail.WarehouseId, detail.ItemId, lotCode, detail.StorageLocationId, detail.Lpn, null, null, null, detail.ItemExtProp, null, null, null);

                // Labels at the same position that are not in this group are recorded as lost for
                // this line.
                var packingLabelSnsOthers = packTaskSns.Where(m => !f.Select(p => p.Id).ToList().Contains(m.Id)).ToList();
                if (packingLabelSnsOthers.Count > 0)
                {
                    // Moves the SN line numbering past the labels just written for this group.
                    maxSnLineNo += f.ToList().Count;
                    AddToCountSn(null, stockCount.Id, detail.Id, packingLabelSnsOthers, maxSnLineNo, true); //不存在盘点的标签
                }
                // For a new line the difference is rewritten after the lost labels are known, from
                // the label quantities of the group plus the unscanned ones.
                if (effectTsakList.Count == 0)
                {
                    detail.DiffCountQty = f.Sum(p => p.Qty) + packingLabelSnsOthers.Sum(p => p.Qty);
                    RepositoryFactory.Save(detail);
                    stockCount.StockCountDetailList.Add(detail);
                }
            });
        }

        /// <summary>
        /// 以盘点明细获取对应的所有标签条码列表
        /// </summary>
        /// <param name="dtl"></param>
        /// <returns></returns>
        public virtual IList<LabelSnLocationData> GetPackingLabelSnsForReelIdScan(StockCountDetail dtl)
        {
            var packingLabelSnService = AppRuntime.Service.Resolve<PackingLabelSnService>();
            var packingLabelSns = packingLabelSnService.GetLabelSnLocationDatas(dtl.WarehouseId, dtl.ItemId, dtl.LotCode, dtl.StorageLocationId, dtl.Lpn, null, null, null, dtl.ItemExtProp, null, null, null);
            return packingLabelSns;
        }

        /// <summary>
        /// 更新其它任务
        /// </summary>
        private void UpdateOtherTasks(EntityList<TaskManagement> effectTasks, EntityList<StockCountDetail> countDetail, StockCountRange range,StockCount stockCount, int maxSnLineNo, List<string> scanSns)
        {

            // One timestamp is shared by every task closed in this call.
            var dt = DateTime.Now;
            effectTasks.ForEach(p =>
            {
                p.State = TaskState.Finished;
                p.EndDate = dt;
                // Duration is in minutes rounded to one decimal; 9:00 to 9:12:30 gives 12.5.
                // BeginDate must be set.
                p.LengthTime = Convert.ToDecimal(Math.Round((p.EndDate.Value - p.BeginDate.Value).TotalMinutes, 1));
                p.ActualOperatorList.Add(new ActualOperator()
                {
                    EmployeeId = AppRuntime.IdentityId,
                    TaskManagementId = p.Id
                });
                // Every task's BillDtlId must be found in countDetail, since dtl is dereferenced
                // right after.
                var dtl = countDetail.FirstOrDefault(f => f.Id == p.BillDtlId);

                dtl.ActualCountQty = 0;
                dtl.State = CountState.FinishCount;
                // 动态库存，差异数量以盘点当时库存为准
                if (range != null && range.IsDynamicOnhand)
                {
                    // GetInvLpnOnhand reads StorageLocationId.Value, so the line needs a location
                    // here.
                    var onhand = GetInvLpnOnhand(dtl);
                    if (onhand != null)
                        dtl.Qty = onhand.Qty;
                    else
                        dtl.Qty = 0;
                }
                dtl.DiffCountQty = dtl.SecondCountQty.HasValue ? dtl.SecondCountQty - dtl.Qty : dtl.ActualCountQty - dtl.Qty;
                dtl.CountById = AppRuntime.IdentityId;
                dtl.CountDate = DateTime.Now;

                // 根据盘点明细获取对应标签条码信息
                var packingLabelSns = GetPackingLabelSnsForReelIdScan(dtl);
                // Every label at this line's position whose SN was not scanned is recorded as
                // lost.
                var labelSns = packingLabelSns.Where(n => !scanSns.Contains(n.Sn)).ToList();
                if (labelSns.Count > 0)
                {
                    AddToCountSn(null, stockCount.Id, dtl.Id, labelSns, maxSnLineNo, true); //不存在盘点的标签
                }

                // Mirrors the results onto the in-memory count so later reads of stockCount see
                // them without reloading.
                stockCount.StockCountDetailList.Where(q => q.Id == dtl.Id).ForEach(t =>
                   {
                       t.ActualCountQty = dtl.ActualCountQty;
                       t.State = dtl.State;
                       t.Qty = dtl.Qty;
                       t.DiffCountQty = dtl.DiffCountQty;
                       t.CountById = dtl.CountById;
                       t.CountDate = dtl.CountDate;
                   });
            });

            // Lines and tasks are saved in bulk once all of them are updated.
            RepositoryFactory.Save(countDetail);
            RepositoryFactory.Save(effectTasks);
        }

        /// <summary>
        /// 获取盘点明细对应的库存信息，按框获取
        /// </summary>
        public virtual LotLpnOnhand GetInvLpnOnhand(StockCountDetail detail, string lotCode = "")
        {
            var opt = new InvOptionalParam()
            {
                ItemExtProp = detail.ItemExtProp,
                Lpn = detail.Lpn,
                ProjectNo = detail.ProjectNo,
                StorerCode = detail.StorerCode,
                TaskNo = detail.TaskNo
            };
            // An empty lotCode means the line's own lot is used.
            if (lotCode == "")
                lotCode = detail.LotCode;
            if (detail.OnhandState.HasValue)
                opt.State = detail.OnhandState.Value;

            return AppRuntime.Service.Resolve<InvOnhandController>().GetLotLpnOnhand(detail.StorageLocationId.Value, detail.ItemId, lotCode, opt);
        }

        /// <summary>
        /// 设置盘点明细
        /// </summary>
        public virtual void SetCountDetail(StockCountDetail detail, decimal? qty)
        {
            detail.ActualCountQty = qty;
            detail.State = CountState.FinishCount;
            // New-inventory lines are always booked as available stock with "*" in storer, project
            // and task fields.
            detail.OnhandState = OnhandState.Available;
            detail.StorerCode = "*";
            detail.ProjectNo = "*";
            detail.TaskNo = "*";
            detail.IsNewInventory = true;
            detail.CountById = AppRuntime.IdentityId;
            detail.CountDate = DateTime.Now;
            detail.GenerateId();
        }

        /// <summary>
        /// Writes one StockCountSn per label, numbered from maxSnLineNo + 1. With isLost set,
        /// submmitDatas is not read and may be null, and the confirmed quantity is 0.
        /// </summary>
        public virtual void AddToCountSn(SubmmitData submmitDatas, double stockCountId, double detailId, IList<LabelSnLocationData> packSnList, int maxSnLineNo, bool isLost = false)
        {
            packSnList.ForEach(p =>
            {
                decimal? confirmQty = 0;
                if (!isLost)
                    confirmQty = submmitDatas.Sns.FirstOrDefault(q => q.Sn == p.Sn)?.ConfirmQty;
                maxSnLineNo++;
                var countSn = new StockCountSn()
                {
                    SnState = p.SNState,
                    SN = p.Sn,
                    ConfirmQty = confirmQty,
                    ItemId = p.ItemId,
                    LineNo = maxSnLineNo.ToString(),
                    Qty = p.Qty,
                    SourceType = SourceType.Bill,
                    StockCountDetailId = detailId,
                    StockCountId = stockCountId,
                    FinalQty = confirmQty,
                };
                if (isLost)
                {
                    countSn.Abnormality = Abnormality.SnLost.ToLabel(); // 流水号丢失
                }
                else
                {
                    // In-order and held labels are flagged short when the confirmed quantity
                    // differs from the label quantity; a label of 100 confirmed as 95 is flagged.
                    // Labels in other states keep no flag.
                    if (p.SNState == SNState.InOrder || p.SNState == SNState.TotalHold)
                    {
                        if (p.Qty == countSn.FinalQty)
                            countSn.Abnormality = null;
                        else
                            countSn.Abnormality = Abnormality.Less.ToLabel(); //"盘点不足"
                    }
                    else if(p.SNState == SNState.InvLocked)
                        countSn.Abnormality = Abnormality.DeadLineLocked.ToLabel(); // 过期锁定
                }
                RepositoryFactory.Save(countSn);

            });
        }
    }
}
