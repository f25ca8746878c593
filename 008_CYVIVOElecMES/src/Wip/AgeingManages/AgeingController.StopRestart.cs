/*
 * Pausing and restarting ageing records, checking reported defect quantities against a work
 * order's stock, and supplying the lookups the ageing-unload screen needs. Stop and restart each
 * run one "MES" transaction. Stop moves records from Execute to Stop and opens an AgeingStopRecord
 * stamped with database time. Restart moves them back, closes the open pause with its duration,
 * and recomputes each row's remaining time. Both return the caller's list with ExecutionStatus
 * (and on restart RemainTime) updated in place, so the client can redraw without querying again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using CYVIVO.Api;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.DataAuth;
using CYVIVO.Defects;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Equipments;
using CYVIVO.Items;
using CYVIVO.MES.FailProcess;
using CYVIVO.MES.ProcessEquipParams;
using CYVIVO.MES.WIP;
using CYVIVO.MES.WIP.ApiModels;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Elec.Items;

namespace CYVIVO.Elec.MES.Wip.AgeingManages
{
    public partial class AgeingController : WipController
    {
        /// <summary>
        /// 验证工单失败列表
        /// </summary>
        /// <param name="failList"></param>
        /// <param name="woId"></param>
        /// <returns></returns>
        public virtual bool ValidateWorkOrderFailList(List<ProcessEquipParamFailViewModel> failList, double woId)
        {
            // Defect rows are grouped by an "itemId,batchNo" string key, and both database totals
            // below are keyed the same way. Rows for the same item and batch are added together
            // before the check.
            var groupFailList = failList.GroupBy(p => p.ItemId + "," + p.ProductBatch.ProductBatch)
                .ToDictionary(p => p.Key, s => s.ToList());

            // These keys restrict both queries to the item/batch pairs being reported, so
            // unrelated batches of the work order are never loaded.
            var keys = groupFailList.Select(p => p.Key).ToList();
            using (DataAuths.LoadAll())
            {
                //库存数量
                var packageLabels = Query<ItemLabel>().LeftJoin<PackingLabel>((a, b) => a.Label == b.No)
                    .Where((p, b) => p.WorkOrderId == woId && keys.Contains(p.ItemId + "," + b.ProductBatch))
                    .Select((p, b) => new
                    {
                        Item_Id = p.ItemId,
                        Product_Batch = b.ProductBatch,
                        Qty = p.Qty
                    }).ToList();

                //报工数量
                var failProcessRecords = Query<FailProcessRecord>().Join<FailProcessBill>((a, b) => a.FailProcessBillId == b.Id)
                    .Where((a, b) => b.WorkOrderId == woId && keys.Contains(a.ItemId + "," + a.ProductBatch))
                    .Select(p => new
                    {
                        Item_Id = p.ItemId,
                        Product_Batch =p.ProductBatch,
                        Fail_Qty = p.FailQty
                    }).ToList();

                // Label quantities and already-processed defect quantities are each summed per
                // key, giving one stock total and one used total for each item/batch pair.
                var dictPackageLabels = packageLabels.GroupBy(p => (p.ItemId + "," + p.ProductBatch))
                    .ToDictionary(p => p.Key, s => s.Sum(q => q.Qty));
                var dictFailProcessRecords = failProcessRecords.GroupBy(p => p.ItemId + "," + p.ProductBatch)
                    .ToDictionary(p => p.Key, s => s.Sum(q => q.FailQty));

                var validateMsg = "";

                foreach (var failDetail in groupFailList)
                {
                    // TryGetValue leaves the out value at 0 when a key has no rows. A pair with no
                    // labels therefore has 0 stock, and a pair with no earlier defect records has
                    // 0 used.
                    dictPackageLabels.TryGetValue(failDetail.Key, out decimal packQty);
                    dictFailProcessRecords.TryGetValue(failDetail.Key, out int failQty);
                    var totalQty = failDetail.Value.Sum(p => p.PoorQty);
                    // Worked example: labels total 100 and earlier records total 30, so canSubQty
                    // is 70. Reporting 80 now gives canSubRes of -10 and a message. Reporting
                    // exactly 70 passes.
                    var canSubQty = packQty - failQty;
                    var canSubRes = canSubQty - totalQty;
                    //当前物料批次扣减数超过了
                    if (canSubRes < 0)
                    {
                        var first = failDetail.Value.First();
                        // The quoted batch comes from the group's first row, which is valid
                        // because all rows in a group share one key. The limit shown is the
                        // remaining quantity, not the raw stock.
                        validateMsg += "填写的物料批次{0}不良数量{1}超过可退数料{2};".L10nFormat(first.ProductBatch.ProductBatch, totalQty, packQty - failQty);
                    }
                }

                // Every over-limit pair is collected first and thrown as one ValidationException,
                // so the user sees all failing batches at once. The method never returns false.
                if (validateMsg.IsNotEmpty())
                {
                    throw new ValidationException(validateMsg);
                }
            }

            return true;
        }
        /// <summary>
        /// 暂停上架信息列表
        /// </summary>
        /// <param name="wipQueryInfos"></param>
        /// <returns></returns>
        [ApiService("老化下架-暂停")]
        [return: ApiReturn("")]
        public virtual List<WipQueryInfo> StopWipQueryInfo([ApiParameter("上架信息列表")] List<WipQueryInfo> wipQueryInfos)
        {
            // Only rows the client shows as Execute are considered. Other rows are returned
            // unchanged.
            var recordIds = wipQueryInfos.Where(p => p.ExecutionStatus == (int)ExecutionStatus.Execute).Select(p => p.RecordId).ToList();

            // The timestamp comes from the database clock, so pause and restart times share one
            // time source.
            var now = RepositoryFactory.Find<AgeingRecord>().GetDbTime();

            using (var ts = DbAccesserFactory.TransactionScope("MES"))
            {
                //更新主记录
                DB.Update<AgeingRecord>().Set(p => p.ExecutionStatus, ExecutionStatus.Stop)
                    .Where(p => recordIds.Contains(p.Id) && (p.IsFinish == false) && p.ExecutionStatus == ExecutionStatus.Execute)
                    .Execute();


                //添加暂停记录
                var stopRecords = new EntityList<AgeingStopRecord>();
                // The records are reloaded in Stop state to decide which rows get a pause record.
                // Their Ids are matched against each row's RecordId.
                var records = Query<AgeingRecord>()
                    .Where(p => recordIds.Contains(p.Id) && !p.IsFinish && p.ExecutionStatus == ExecutionStatus.Stop)
                    .ToList().ToDictionary(p => p.Id);
                foreach (var w in wipQueryInfos)
                {
                    if (!records.TryGetValue(w.RecordId, out var record))
                        continue;

                    var stopRecord = new AgeingStopRecord
                    {
                        AgeingRecordId = record.Id,
                        StopAtTime = now,
                        IsOver = false
                    };

                    stopRecords.Add(stopRecord);
                    // The returned list is the input list, updated to match the database.
                    w.ExecutionStatus = (int)ExecutionStatus.Stop;
                }

                RepositoryFactory.Save(stopRecords);

                // Without Complete, the status update and the new pause records roll back
                // together.
                ts.Complete();
            }

            return wipQueryInfos;
        }
        /// <summary>
        /// 重启
        /// </summary>
        /// <param name="wipQueryInfos"></param>
        /// <returns></returns>
        /// <exception cref="ValidationException"></exception>
        [ApiService("老化下架-重启")]
        [return: ApiReturn("")]
        public virtual List<WipQueryInfo> ReStartWipQueryInfo([ApiParameter("上架信息列表")] List<WipQueryInfo> wipQueryInfos)
        {
            // Only rows the client shows as Stop are considered for restart.
            var recordIds = wipQueryInfos.Where(p => p.ExecutionStatus == (int)ExecutionStatus.Stop).Select(p => p.RecordId).ToList();
            var now = RepositoryFactory.Find<AgeingRecord>().GetDbTime();
            using (var ts = DbAccesserFactory.TransactionScope("MES"))
            {
                //更新主记录
                DB.Update<AgeingRecord>().Set(p => p.ExecutionStatus, ExecutionStatus.Execute)
                    .Where(p => recordIds.Contains(p.Id) && !p.IsFinish && p.ExecutionStatus == ExecutionStatus.Stop)
                    .Execute();

                var records = Query<AgeingRecord>()
                    .Where(p => recordIds.Contains(p.Id) && !p.IsFinish && p.ExecutionStatus == ExecutionStatus.Execute)
                    .ToList();

                // The Id list is narrowed to records that actually moved to Execute, so only their
                // pause history is loaded.
                recordIds = records.Select(p => p.Id).Distinct().ToList();
                //添加暂停记录
                var stopRecords = Query<AgeingStopRecord>()
                    .Where(p => recordIds.Contains( p.AgeingRecordId))
                    .ToList();
                var dictStopRecords = stopRecords.GroupBy(p => p.AgeingRecordId).ToDictionary(p => p.Key, s => s.ToList());
                // Records are indexed by Sn, because restart rows are matched by barcode rather
                // than by RecordId. If a barcode repeats, the first record is used.
                var dictRecords = records.GroupBy(p => p.Sn).ToDictionary(p => p.Key, s => s.FirstOrDefault());

                var saveStopRecords = new EntityList<AgeingStopRecord>();
                foreach (var w in wipQueryInfos)
                {
                    if (!dictRecords.TryGetValue(w.Sn, out var record))
                        continue;

                    // A record with no pause history at all is skipped silently. A record whose
                    // pauses are all closed throws.
                    if (dictStopRecords.TryGetValue(record.Id, out var recordDetail))
                    {
                        var stopRecordDetail = recordDetail.Where(p => p.IsOver == false).FirstOrDefault();
                        // Throwing here leaves the scope before Complete, which rolls back the
                        // status update for every row in the call.
                        if (stopRecordDetail == null)
                            throw new ValidationException("条码【{0}】没有暂停记录，无需重启，请检查条码状态".L10nFormat(record.Sn));

                        stopRecordDetail.RestartAtTime = now;
                        // Worked example: stopped at 10:00:00 and restarted at 11:30:15 gives 5415
                        // seconds and "1小时30分15秒". TimeSpan.Hours drops whole days, which count
                        // only in SecondDuration.
                        var timesapn = stopRecordDetail.RestartAtTime - stopRecordDetail.StopAtTime;
                        stopRecordDetail.SecondDuration = timesapn.TotalSeconds;
                        stopRecordDetail.StringDuration = timesapn.Hours + "小时" + timesapn.Minutes + "分" + timesapn.Seconds + "秒";
                        stopRecordDetail.IsOver = true;
                        saveStopRecords.Add(stopRecordDetail);
                    }
                }

                // The closed pauses are saved before remaining times are computed, inside the same
                // transaction.
                RepositoryFactory.Save(saveStopRecords);

                //更新
                foreach (var w in wipQueryInfos)
                {
                    if (!dictRecords.TryGetValue(w.Sn, out var record))
                        continue;

                    // RemainTime is recalculated from the record and the restart time, replacing
                    // the client's stale value.
                    w.RemainTime = ComputeAgeingRecordEndTime(record, now);
                    w.ExecutionStatus = (int)ExecutionStatus.Execute;
                }

                ts.Complete();
            }

            return wipQueryInfos;
        }
        /// <summary>
        /// 工单不良物料
        /// </summary>
        /// <param name="woNo"></param>
        /// <returns></returns>
        [ApiService("老化下架-获取不良物料信息")]
        [return: ApiReturn("")]
        public virtual List<ItemData> GetWoSelectBomPushItems(string woNo)
        {
            // The query returns BOM lines of the work order with this number whose item is
            // consumed in Push mode. The view-property eager load is what fills the ItemCode and
            // ItemName read below.
            var woBoms = Query<WorkOrderBom>()
                .Join<WorkOrder>((a, b) => a.WorkOrderId == b.Id)
                .Join<Item>((c, d) => c.ItemId == d.Id)
                .Where((a, b, c) => b.No == woNo && c.ConsumeMode == ConsumeMode.Push)
                .ToList(new EagerLoadOptions().LoadWithViewProperty());
            return woBoms.Select(p => new ItemData()
            {
                ItemId = p.ItemId,
                ItemCode = p.ItemCode,
                ItemName = p.ItemName
            }).ToList();
        }
        /// <summary>
        /// 获取工单下不良批次信息
        /// </summary>
        /// <param name="itemId"></param>
        /// <param name="woNo"></param>
        /// <returns></returns>
        [ApiService("老化下架-获取不良批次信息")]
        [return: ApiReturn("")]
        public virtual List<ProductBatchData> GetWoItemFailProductBatchs(double itemId, string woNo)
        {
            // The batch lookup is handed to FailProcessBillController with a null third argument.
            // Each result's Id is exposed as ProductBatchId.
            var res = AppRuntime.Service.Resolve<FailProcessBillController>().GetFailProcessProductBatchViewModel(itemId, woNo, (string)null);
            return res.Select(p => new ProductBatchData()
            {
                ProductBatch = p.ProductBatch,
                ProductBatchId = p.Id
            }).ToList();
        }
    }
}
