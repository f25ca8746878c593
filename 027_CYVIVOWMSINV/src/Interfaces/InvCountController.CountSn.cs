/*
 * Closes out count tasks that end without a scan and records count serial-number rows.
 * UpdateOtherTasks finishes each affected task, sets its count detail to a zero count, and
 * recomputes the difference quantity, using current onhand stock when the range is dynamic. It
 * then mirrors the result onto the matching StockCountDetail entries of stockCount. Any label
 * serial numbers of that detail missing from scanSns go to AddToCountSn as lost. AddToCountSn
 * saves one StockCountSn per label, numbering lines from maxSnLineNo and flagging abnormalities.
 */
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
        /// 更新其它任务
        /// </summary>
        private void UpdateOtherTasks(EntityList<TaskManagement> effectTasks, EntityList<StockCountDetail> countDetail, StockCountRange range,StockCount stockCount, int maxSnLineNo, List<string> scanSns)
        {

            // One timestamp is shared by all tasks closed in this call, so their end dates match.
            var dt = DateTime.Now;
            effectTasks.ForEach(p =>
            {
                p.State = TaskState.Finished;
                p.EndDate = dt;
                // Duration in minutes rounded to one decimal, e.g. a 12.34-minute task gives 12.3.
                p.LengthTime = Convert.ToDecimal(Math.Round((p.EndDate.Value - p.BeginDate.Value).TotalMinutes, 1));
                p.ActualOperatorList.Add(new ActualOperator()
                {
                    EmployeeId = AppRuntime.IdentityId,
                    TaskManagementId = p.Id
                });
                // The task is linked to its count detail through BillDtlId.
                var dtl = countDetail.FirstOrDefault(f => f.Id == p.BillDtlId);

                dtl.ActualCountQty = 0;
                dtl.State = CountState.FinishCount;
                // 动态库存，差异数量以盘点当时库存为准
                if (range != null && range.IsDynamicOnhand)
                {
                    var onhand = GetInvLpnOnhand(dtl);
                    if (onhand != null)
                        dtl.Qty = onhand.Qty;
                    else
                        dtl.Qty = 0;
                }
                // A second count, when present, takes precedence over the actual count, e.g. Qty 5
                // and no second count gives 0 - 5 = -5.
                dtl.DiffCountQty = dtl.SecondCountQty.HasValue ? dtl.SecondCountQty - dtl.Qty : dtl.ActualCountQty - dtl.Qty;
                dtl.CountById = AppRuntime.IdentityId;
                dtl.CountDate = DateTime.Now;

                // 根据盘点明细获取对应标签条码信息
                var packingLabelSns = GetPackingLabelSnsForReelIdScan(dtl);
                // Labels of this detail that were never scanned are treated as lost.
                var labelSns = packingLabelSns.Where(n => !scanSns.Contains(n.Sn)).ToList();
                if (labelSns.Count > 0)
                {
                    AddToCountSn(null, stockCount.Id, dtl.Id, labelSns, maxSnLineNo, true); //不存在盘点的标签
                }

                // Copies the results onto the detail objects held by stockCount, so that aggregate
                // agrees with the countDetail list saved below.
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

            // Details and tasks are saved once after the loop, while the serial-number rows are
            // saved one by one inside AddToCountSn.
            RepositoryFactory.Save(countDetail);
            RepositoryFactory.Save(effectTasks);
        }

        public virtual void AddToCountSn(SubmmitData submmitDatas, double stockCountId, double detailId, IList<LabelSnLocationData> packSnList, int maxSnLineNo, bool isLost = false)
        {
            packSnList.ForEach(p =>
            {
                // Lost labels get a confirmed quantity of 0. Otherwise it is the ConfirmQty of the
                // submitted entry with the same Sn, or null if there is none.
                decimal? confirmQty = 0;
                if (!isLost)
                    confirmQty = submmitDatas.Sns.FirstOrDefault(q => q.Sn == p.Sn)?.ConfirmQty;
                // The captured parameter is incremented per label, so rows in one call are
                // numbered maxSnLineNo+1, +2, and so on.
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
                    // For labels that are in order or on total hold, any mismatch is flagged as
                    // short, e.g. Qty 10 confirmed as 8 gives Less. Other states get no
                    // abnormality set here.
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
