/*
 * Ends ageing for scanned items and reports them as passed down, with one method for records
 * tracked by serial number and one for records tracked only by work order. Both methods follow the
 * same order: reject the batch if any item is paused, load the matching open ageing records, then
 * check and report each running item inside one "MES" transaction. Inside that transaction each
 * record is marked finished and qualified, and the whole list is saved together. Only after the
 * commit do they push a data-sync message and call the sampling-inspection hook once per work
 * order and process pair.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using CYVIVO.Common;
using CYVIVO.Core.WorkOrders;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.DataSync.DataSyncPush;
using CYVIVO.Defects;
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.Domain.Validation;
using CYVIVO.Equipments;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.DataTrace.PushMsg;
using CYVIVO.EventMessages.DataTrace.PushMsg.AgeingRecord;
using CYVIVO.MES.ProcessEquipParams;
using CYVIVO.MES.WIP;
using CYVIVO.MES.WIP.ApiModels;
using CYVIVO.Packages;
using CYVIVO.Resources.Employees;
using CYVIVO.Services;
using CYVIVO.Elec.Items;
using CYVIVO.MES.WIP.TaskExtensions;

namespace CYVIVO.Elec.MES.Wip.AgeingManages
{
    public partial class AgeingController : WipController
    {
        /// <summary>
        /// SN类型下架
        /// </summary>
        /// <param name="wipQueryInfos"></param>
        public virtual void SnPassDown(List<WipQueryInfo> wipQueryInfos)
        {
            // One paused item blocks the whole batch, even if the other items are running.
            if (wipQueryInfos.Any(p => p.ExecutionStatus == (int)ExecutionStatus.Pending)) throw new ValidationException("当前扫描产品条码已暂停，重启后再执行下架".L10N());
            //所有执行中的条码
            var wipSns = wipQueryInfos.Where(p => p.ExecutionStatus == (int)ExecutionStatus.Execute).Select(p => p.Sn).ToList();
            // Items in any status other than running are filtered out here; if none are left,
            // nothing can be passed down.
            if (wipSns.Count() <= 0) throw new ValidationException("当前扫描产品条码不存在进行中的老化记录，禁止下架".L10N());
            //当前的老化记录
            var drList = this.Query<AgeingRecord>().Where(p => wipSns.Contains(p.Sn) && p.IsFinish == false && p.ExecutionStatus == ExecutionStatus.Execute && p.IsNoSn == false).ToList(null, new EagerLoadOptions().LoadWith(AgeingRecord.WorkOrderProperty)); //执行条码的老化记录
            // Grouping by Sn and taking the first entry keeps ToDictionary from throwing if one
            // serial number has several open records; only that first record is finished.
            var DrDic = drList.GroupBy(p => p.Sn).ToDictionary(p => p.Key, s => s.FirstOrDefault());
            // The process and equipment parameters come only from the first loaded record and are
            // used for every item in the batch; with no records, a null is passed in.
            var processEquipParams = GetProcessEquipParam(drList.FirstOrDefault());//工艺设备参数维护
            EntityList<AgeingRecord> entityList = new EntityList<AgeingRecord>();

            // Any exception before Complete leaves the scope uncompleted, so nothing in the batch
            // is committed.
            using (var uow = DbAccesserFactory.TransactionScope("MES"))
            {
                foreach (var wipQueryInfo in wipQueryInfos)
                {
                    // This skip matches the filter on wipSns, so every item that reaches the
                    // lookup below has a serial number that was queried.
                    if (wipQueryInfo.ExecutionStatus != (int)ExecutionStatus.Execute) continue;//进行中的，才可以进行过站
                    // A running item can still miss here if its record is already finished, is a
                    // work-order record, or is not in the running state in the database.
                    if (!DrDic.TryGetValue(wipQueryInfo.Sn, out var dr)) throw new ValidationException($"不存在产品条码为【{wipQueryInfo.Sn}】的老化记录，禁止下架".L10nFormat());

                    // Only the exact text "0小时0分0秒" counts as done. For example, "0小时5分0秒" is
                    // rejected here, and an empty value falls through to the next check.
                    if (wipQueryInfo.RemainTime != "0小时0分0秒" && !string.IsNullOrEmpty(wipQueryInfo.RemainTime))
                    {
                        //当剩余秒数还存在的时候，需要报未到老化时间
                        throw new ValidationException($"产品【{wipQueryInfo.Sn}】未到老化时间，禁止下架".L10nFormat());
                    }

                    if (string.IsNullOrEmpty(wipQueryInfo.RemainTime))
                    {
                        //为空的控制时禁止下架
                        throw new ValidationException($"产品【{wipQueryInfo.Sn}】未维护老化时间，禁止下架".L10nFormat());

                    }

                    // The record's work order was eager-loaded with the query, so this null check
                    // needs no extra round trip.
                    if (dr.WorkOrder == null)
                    {
                        throw new ValidationException("找不到相应的工单信息".L10N());
                    }

                    // The report passes the item's serial number and the work order number, with a
                    // quantity of 1 per serial number.
                    Resolve<IWipTaskReport>().BarocdeTaskReport(wipQueryInfo.Sn, dr.WorkOrder.No, wipQueryInfo.ProcessId, wipQueryInfo.EmployeeId, wipQueryInfo.StationId, IsCalculateWorkTime: true, 0, processEquipParams,1);
                    dr.IsFinish = true;
                    dr.Result = RecordState.Qualified;
                    dr.ExecutionStatus = ExecutionStatus.Finish;
                    entityList.Add(dr);
                }
                // The records are saved only after every item has passed its checks and been
                // reported.
                RepositoryFactory.Save(entityList);//实体保存
                uow.Complete();
            }

            // Each finished record becomes one pair message carrying its work order, serial number
            // and record Id.
            var msgList = new List<AgeingRecordPairMsg>();
            foreach (var e in entityList)
            {
                msgList.Add(new AgeingRecordPairMsg
                {
                    WorkOrderId = e.WorkOrderId,
                    Sn = e.Sn,
                    RecordId = e.Id
                });
            }
            // This push runs outside the transaction, so a failure here does not undo the commit.
            Resolve<DataSyncPushController>().SendDataSyncPushMsg(new AgeingRecordMsg
            {
                Msg = msgList
            });
            // Records that share a work order and process collapse into one key. For example,
            // three records on one work order and process lead to a single hook call.
            var samplingInspBillCenterDic = entityList.GroupBy(p => new { p.WorkOrderId, p.ProcessId }).ToDictionary(p => p.Key, s => s.ToList());
            foreach (var sampling in samplingInspBillCenterDic)
            {
                Resolve<ISamplingInspBill>().SamplingSendFeiShu(sampling.Key.WorkOrderId,sampling.Key.ProcessId);
            }
        }
        /// <summary>
        /// 工单类型下架
        /// </summary>
        /// <param name="wipQueryInfos"></param>
        public virtual void NoSnPassDown(List<WipQueryInfo> wipQueryInfos)
        {
            // As in the serial-number path, one paused work-order item rejects the whole request.
            if (wipQueryInfos.Any(p => p.ExecutionStatus == (int)ExecutionStatus.Pending)) throw new ValidationException("当前扫描工单已暂停，重启后再执行下架".L10N());
            //所有执行中的Id
            var recordIds = wipQueryInfos.Where(p => p.ExecutionStatus == (int)ExecutionStatus.Execute).Select(p => p.RecordId).ToList();
            if (recordIds.Count() <= 0) throw new ValidationException("当前扫描工单不存在进行中的老化记录，禁止下架".L10N());
            //当前的老化记录
            var drList = this.Query<AgeingRecord>()
                             .Where(p => recordIds.Contains(p.Id) && p.IsFinish == false && p.ExecutionStatus == ExecutionStatus.Execute && p.IsNoSn == true)
                             .ToList(null, new EagerLoadOptions().LoadWith(AgeingRecord.WorkOrderProperty)); //执行条码的老化记录
            // Ids are unique, so unlike the serial-number path, no grouping is needed before
            // ToDictionary.
            var DrDic = drList.ToDictionary(p => p.Id);
            var processEquipParams = GetProcessEquipParam(drList.FirstOrDefault());//工艺设备参数维护
            EntityList<AgeingRecord> entityList = new EntityList<AgeingRecord>();

            using (var uow = DbAccesserFactory.TransactionScope("MES"))
            {
                foreach (var wipQueryInfo in wipQueryInfos)
                {
                    if (wipQueryInfo.ExecutionStatus != (int)ExecutionStatus.Execute) continue;//进行中的，才可以进行过站
                    // The lookup fails for Ids whose record is finished, not running, or tracked
                    // by serial number rather than by work order.
                    if (!DrDic.TryGetValue(wipQueryInfo.RecordId, out var dr)) throw new ValidationException($"不存在Id为【{wipQueryInfo.RecordId}】的老化记录，禁止下架".L10nFormat());

                    // The same exact-text rule applies, but the error message names the work order
                    // number instead of a serial number.
                    if (wipQueryInfo.RemainTime != "0小时0分0秒" && !string.IsNullOrEmpty(wipQueryInfo.RemainTime))
                    {
                        //当剩余秒数还存在的时候，需要报未到老化时间
                        throw new ValidationException($"工单【{wipQueryInfo.WoNo}】未到老化时间，禁止下架".L10nFormat());
                    }

                    if (string.IsNullOrEmpty(wipQueryInfo.RemainTime))
                    {
                        //为空的控制时禁止下架
                        throw new ValidationException($"工单【{wipQueryInfo.WoNo}】未维护老化时间，禁止下架".L10nFormat());

                    }

                    if (dr.WorkOrder == null)
                    {
                        throw new ValidationException("找不到相应的工单信息".L10N());
                    }

                    // The serial-number argument is an empty string here, and the item's own Qty
                    // is reported, not 1.
                    Resolve<IWipTaskReport>().BarocdeTaskReport("", wipQueryInfo.WoNo, wipQueryInfo.ProcessId, wipQueryInfo.EmployeeId, wipQueryInfo.StationId, IsCalculateWorkTime: true, 0, processEquipParams, wipQueryInfo.Qty);
                    dr.IsFinish = true;
                    dr.Result = RecordState.Qualified;
                    dr.ExecutionStatus = ExecutionStatus.Finish;
                    entityList.Add(dr);
                }
                // All records in the batch are saved and committed together.
                RepositoryFactory.Save(entityList);//实体保存
                uow.Complete();
            }

            var msgList = new List<AgeingRecordPairMsg>();
            foreach (var e in entityList)
            {
                msgList.Add(new AgeingRecordPairMsg
                {
                    WorkOrderId = e.WorkOrderId,
                    Sn = e.Sn,
                    RecordId = e.Id
                });
            }
            // The message carries each record's Sn as stored; work-order records were queried with
            // IsNoSn set to true.
            Resolve<DataSyncPushController>().SendDataSyncPushMsg(new AgeingRecordMsg
            {
                Msg = msgList
            });
            // Notification is grouped by work order and process, exactly as in the serial-number
            // path.
            var samplingInspBillCenterDic = entityList.GroupBy(p => new { p.WorkOrderId, p.ProcessId }).ToDictionary(p => p.Key, s => s.ToList());
            foreach (var sampling in samplingInspBillCenterDic)
            {
                Resolve<ISamplingInspBill>().SamplingSendFeiShu(sampling.Key.WorkOrderId,sampling.Key.ProcessId);
            }
        }
    }
}
