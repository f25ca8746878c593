/*
 * Keeps one marking record per work order in step with material loading and unloading, and stores
 * each marked serial number. Loading at the configured process creates or updates a MarkRecord
 * with one MarkDetail per BOM row of that process, and unloading subtracts quantities. Both then
 * recompute CompleteQty through GetCompleteQty, which works out how many units the loaded material
 * covers. WriteToMarkSN counts a mark on the record and saves the serial. GetConfig reads the
 * process setting that gates loading, and the remaining methods are lookups.
 */
namespace CYVIVO.MES.Marks.Controllers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using CYVIVO.ObjectModel;
    using CYVIVO.Services;
    using CYVIVO.Domain;
    using CYVIVO.Data;
    using CYVIVO.Data.Transaction;
    using CYVIVO.Common;
    using CYVIVO.Common.Configs;
    using Newtonsoft.Json.Linq;
    using Newtonsoft.Json;
    using MES.WorkOrders;
    using MES.Marks.Configs;
    using System.Data;
    using CYVIVO.Core.Items;
    using MES.LoadItems;

    public class MarkController : DomainController
    {
        /// <summary>
        /// 写入SN表
        /// </summary>
        /// <param name="record"></param>
        /// <param name="label"></param>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public virtual MarkSN WriteToMarkSN(MarkRecord record, string label, string username, string password)
        {
            MarkSN marksn = null;
            // Raising MarkQty and inserting the serial row share one transaction scope on the MES
            // database, and Complete is reached only after both saves.
            using (var tras = DbAccesserFactory.TransactionScope("MES"))
            {
                record.MarkQty += 1;

                marksn = new MarkSN
                {
                    MarkRecordId = record.Id,
                    TaskReportState = TaskReportState.NonReport,
                    SN = label,
                    MarkDate = DateTime.Now,
                    Username = username,
                    Password = password,
                    TaskReportRemark="校验成功"
                };
                RepositoryFactory.Save(record);
                RepositoryFactory.Save(marksn);

                tras.Complete();
            }

            return marksn;
        }

        /// <summary>
        /// 找出完工数量
        /// </summary>
        /// <param name="boms"></param>
        /// <param name="details"></param>
        /// <returns></returns>
        private decimal GetCompleteQty(IEnumerable<CYVIVO.MES.WorkOrders.WorkOrderProcessBom> boms, EntityList<MarkDetail> details)
        {
            // Detail rows for alternative items are left out of the minimum, because their
            // quantity is added to the main item they stand in for.
            var altCodes = boms.SelectMany(t => t.AlternativeList.Select(x => x.ItemCode));
            var data = details.Where(t => !altCodes.Contains(t.ItemCode));

            // With no main-item rows, for example an empty detail list, the result is 0.
            if (!data.Any()) return 0;

            // Maps each main item code to its alternative codes. ToDictionary throws if two BOM
            // rows share an item code, and the lookup below throws if a main-item detail has no
            // row in boms.
            var dic = boms.ToDictionary(t => t.Item.Code, p => p.AlternativeList.Select(t => t.ItemCode).ToList());

            // Example: main A (alternative B) and main C; details A load 10 single 2, B load 3
            // single 1, C load 7 single 2. A gives floor(10/2)+floor(3/1)=8, C gives floor(7/2)=3,
            // so the minimum is 3.
            var qty = data.Min(t =>
            {
                var alts = dic[t.ItemCode];
                decimal altqty = 0;
                foreach (var code in alts)
                {
                    var alt = details.Where(x => x.ItemCode == code).FirstOrDefault();
                    if (alt != null)
                    {
                        // Only the first detail for each alternative code is counted, and
                        // SingleQty is a divisor, so a zero value throws DivideByZeroException.
                        altqty += Math.Floor(alt.LoadItemQty / alt.SingleQty);
                    }
                }

                var count = Math.Floor(t.LoadItemQty / t.SingleQty) + altqty;

                return count;
            });

            return qty;
        }

        /// <summary>
        /// 加载物料
        /// </summary>
        /// <param name="loadItem"></param>
        public virtual void InsertOrUpdateWhenLoadItem(LoadItem loadItem)
        {
            MarkRecord markRecord;
            var config = GetConfig();

            // A missing setting or ProcessId 0 means no process is tracked, so nothing is written.
            if (config == null || config.ProcessId == 0) return;

            if (loadItem.ProcessId != config.ProcessId) return;

            var boms = loadItem.WorkOrder.ProcessBomList.Where(t => t.ProcessId == config.ProcessId);
            // Loads of items that are not in the configured process's BOM are ignored.
            if (!boms.Any(t => t.ItemId == loadItem.ItemId)) return;

            var bom = boms.First(t => t.ItemId == loadItem.ItemId);
            var opt = new EagerLoadOptions().LoadWith(MarkRecord.MarkDetailListProperty);
            // Details are eager-loaded so the update branch can change their quantities before the
            // record is saved.
            markRecord = Query<MarkRecord>().Where(t => t.WorkOrderId == loadItem.WorkOrderId).FirstOrDefault(opt);

            using (SingleTransactionScope tran = DbAccesserFactory.TransactionScope("MES"))
            {
                //已经有记录就更新记录，没有则插入一条
                if (markRecord != null)
                {
                    var dtl = markRecord.MarkDetailList;
                    dtl.ForEach(t =>
                    {
                        // Matching is by item code, so every detail with that code gets the loaded
                        // quantity.
                        if (t.ItemCode == loadItem.Item.Code)
                        {
                            t.LoadItemQty += loadItem.LoadQty;
                        }
                    });

                    //处理完工数量
                    markRecord.CompleteQty = GetCompleteQty(boms, dtl);

                    RepositoryFactory.Save(markRecord);
                }
                else
                {
                    markRecord = new MarkRecord
                    {
                        WorkOrderId = loadItem.WorkOrderId,
                        ErpWorkOrderNo = loadItem.WorkOrder.ErpWorkOrderNo,
                        OrderLineNo = loadItem.WorkOrder.ErpWorkOrderLineNo,
                        CompleteQty = loadItem.WorkOrder.PlanQty,
                        StationId = loadItem.StationId,
                        MarkQty = 0,
                    };
                    // The id is generated before saving so each new MarkDetail can carry it as
                    // MarkRecordId.
                    markRecord.GenerateId();

                    // Creates one detail per BOM row of the configured process; only the row for
                    // the loaded item starts with the loaded quantity, and the rest start at 0.
                    var data = boms.Select(t => new MarkDetail
                    {
                        ItemCode = t.ItemCode,
                        ItemName = t.ItemName,
                        SingleQty = t.SingleQty,
                        LoadItemQty = t.ItemCode == loadItem.Item.Code ? loadItem.LoadQty : 0,
                        ProcessBomId = t.Id,
                        MarkRecordId = markRecord.Id,
                    }).AsEntityList();

                    //处理完工数量
                    markRecord.CompleteQty = GetCompleteQty(boms, data);

                    // The parent record is saved before its details are batch-inserted, and both
                    // run inside the same scope.
                    RepositoryFactory.Save(markRecord);
                    RepositoryFactory.BatchInsert(data);
                }

                tran.Complete();
            }
        }

        /// <summary>
        /// 卸载物料
        /// </summary>
        /// <param name="unloadItem"></param>
        public virtual void UpdateWhenUnLoadItem(UnloadItem unloadItem)
        {
            // Unlike loading, no process setting is checked here, and a work order without a
            // MarkRecord is left untouched.
            var opt = new EagerLoadOptions().LoadWith(MarkRecord.MarkDetailListProperty);
            var markRecord = Query<MarkRecord>().Where(t => t.WorkOrderId == unloadItem.WorkOrderId).FirstOrDefault(opt);

            if (markRecord == null)
            {
                return;
            }

            markRecord.MarkDetailList.ForEach(t =>
            {
                if (t.ItemCode == unloadItem.Item.Code)
                {
                    // Every detail with the unloaded item's code is reduced by the unloaded
                    // quantity.
                    t.LoadItemQty -= unloadItem.Qty;
                }
            });

            //处理完工数量
            markRecord.CompleteQty = GetCompleteQty(unloadItem.WorkOrder.ProcessBomList, markRecord.MarkDetailList);

            // Here GetCompleteQty receives every BOM row of the work order, not only the
            // configured process's rows, and the save runs without a transaction scope of its own.
            RepositoryFactory.Save(markRecord);
        }

        /// <summary>
        /// 按工单获取刻标记录
        /// </summary>
        /// <param name="workOrderNo"></param>
        /// <returns></returns>
        public virtual MarkRecord GetByWorkOrderNo(string workOrderNo)
        {
            // Finds the record by the work order's No through a join, and returns null when
            // nothing matches.
            return Query<MarkRecord>().Join<WorkOrder>((a, b) => a.WorkOrderId == b.Id && b.No == workOrderNo).FirstOrDefault();
        }

        /// <summary>
        /// 获取刻标参数
        /// </summary>
        /// <returns></returns>
        public virtual ProcessConfigValue GetConfig()
        {
            // The setting is read for the MarkRecord entity type; a null result makes loading
            // updates return early.
            return ConfigService.GetConfig(new ProcessConfig(), typeof(MarkRecord));
        }

        /// <summary>
        /// 根据SN找到MarkSn
        /// </summary>
        /// <param name="sn"></param>
        /// <returns></returns>
        public virtual MarkSN GetMarkSnBySn(string sn)
        {
            // Contains gives a substring match, so the first serial that contains sn is returned,
            // not only an exact match.
            return Query<MarkSN>().Where(p => p.SN.Contains(sn)).FirstOrDefault();
        }

        /// <summary>
        /// 按刻标明细获取替代料
        /// </summary>
        /// <param name="id"></param>
        /// <param name="pagingInfo"></param>
        /// <returns></returns>
        public virtual EntityList<CYVIVO.MES.WorkOrders.WorkOrderProcessBomAlternative> GetProcessBomAlternativesByDtl(double id, PagingInfo pagingInfo)
        {
            var markDtl = Query<MarkDetail>().Where(t => t.Id == id).Select(t => new
            {
                Process_Bom_Id = t.ProcessBomId,
            }).FirstOrDefault();

            // With no matching detail, an empty list is returned instead of null.
            if (markDtl != null)
            {
                // Delegates the lookup and paging to WorkOrderBomController, resolved from the
                // service container.
                return AppRuntime.Service.Resolve<CYVIVO.MES.WorkOrders.WorkOrderBomController>().GetProcessBomAlternativesByProcessBomId(markDtl.ProcessBomId, pagingInfo);
            }
            return new EntityList<CYVIVO.MES.WorkOrders.WorkOrderProcessBomAlternative>();
        }
    }
}
