/*
 * Moves aging records off the line as unqualified, in two variants: one closes a record per
 * scanned serial number and the other closes all or part of a single serial-less batch record.
 * Both work the same way. They check the scanned entries, load the matching open records and mark
 * them finished and unqualified inside one MES transaction. They then rebuild the work order's
 * process-step equipment parameters, attach the fail list and report the task. Only after the
 * scope closes do they push a data-sync message and call the sampling notification once per work
 * order and process pair.
 */
using CYVIVO.DataSync.DataSyncPush;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MES;
using CYVIVO.MES.ProcessEquipParams;
using CYVIVO.MES.WIP;
using CYVIVO.MES.WIP.ApiModels;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Common;
using Newtonsoft.Json;
using CYVIVO.EventMessages.DataTrace.PushMsg.AgeingRecord;
using CYVIVO.EventMessages;
using CYVIVO.MES.WIP.TaskExtensions;

namespace CYVIVO.Elec.MES.Wip.AgeingManages
{
    public partial class AgeingController : WipController
    {
        /// <summary>
        /// 有序列号不合格下架
        /// </summary>
        /// <param name="wipQueryInfos"></param>
        public virtual void SnUnQualifiedDown(List<WipQueryInfo> wipQueryInfos, List<FailInfo> failList)
        {
            // One paused entry blocks the whole scan, even when other entries are still executing.
            if (wipQueryInfos.Any(p => p.ExecutionStatus == (int)ExecutionStatus.Pause)) throw new ValidationException("当前扫描产品条码已暂停，重启后再执行下架".L10N());
            // Only executing entries count toward the closure; all other entries are skipped later
            // in the loop.
            var wipSns = wipQueryInfos.Where(p => p.ExecutionStatus == (int)ExecutionStatus.Execute).Select(p => p.Sn).ToList();
            if (wipSns.Count() <= 0) throw new ValidationException("当前扫描产品条码不存在进行中的老化记录，禁止下架".L10N());

            // Only open, executing, serial-number-based records qualify, and the work order is
            // loaded eagerly because the step lookup and the report both read it.
            var ageingRecords = Query<AgeingRecord>().Where(p => wipSns.Contains(p.Sn) && p.IsFinish == false && p.ExecutionStatus == ExecutionStatus.Execute && p.IsNoSn == false).ToList(null,
                  new EagerLoadOptions().LoadWith(AgeingRecord.WorkOrderProperty));
            // Grouping by serial number before building the dictionary means duplicate open
            // records for one serial do not throw; only the first one of each group is closed.
            var ageingRecordDict = ageingRecords.GroupBy(p => p.Sn).ToDictionary(p => p.Key, s => s.FirstOrDefault());
            EntityList<AgeingRecord> records = new EntityList<AgeingRecord>();
            // Everything up to the task report shares this transaction, so a validation failure
            // after the save below still rolls the closed records back.
            using (var scope = DbAccesserFactory.TransactionScope("MES", System.Data.IsolationLevel.Unspecified))
            {
                // The key takes work order, process and station from every scanned entry,
                // including non-executing ones, so a single mismatch rejects the batch.
                var woDict = wipQueryInfos.GroupBy(p => new { p.WoNo, p.ProcessId, p.StationId }).ToDictionary(p => p.Key, s => s.ToList());
                if (woDict.Count > 1) throw new ValidationException("不合格下架的序列号，工单+工序+工位不一致，禁止一起下架".L10N());

                foreach (var item in wipQueryInfos)
                {
                    //非进行中的单据不执行下架，不合格处理
                    if (item.ExecutionStatus != (int)ExecutionStatus.Execute) { continue; }

                    // A scanned executing serial with no qualifying record fails the whole batch,
                    // for example when its record is already finished or is marked as serial-less.
                    if (!ageingRecordDict.TryGetValue(item.Sn, out var ageingRecord)) throw new ValidationException("不存在产品条码为【{0}】的老化记录，禁止下架".L10nFormat(item.Sn));
                    if (ageingRecord.WorkOrder == null) { throw new ValidationException("找不到相应的工单信息".L10N()); }

                    ageingRecord.IsFinish = true;
                    ageingRecord.Result = RecordState.UnQualified;
                    ageingRecord.ExecutionStatus = ExecutionStatus.Finish;
                    // Each serial number stands for one unit, so its fail quantity is fixed at 1.
                    ageingRecord.FailQty = 1;
                    records.Add(ageingRecord);
                }

                // The save comes first so the records are closed within the transaction before the
                // report runs.
                RepositoryFactory.Save(records);

                // Taking the process from the first entry is sound because the grouping check
                // above forces all entries to share it.
                var processId = wipQueryInfos[0].ProcessId;
                // records always holds at least one element here, because there was at least one
                // executing serial and each one was either added or caused a throw.
                var wo = records[0].WorkOrder;
                var modelId = wo.Product.ModelId;
                //获取工序工步，带出设备参数
                EntityList<ProcessEquipParamViewModel> processEquipParams = new EntityList<ProcessEquipParamViewModel>();
                if (wo != null && wo.Product.ModelId != null)
                {
                    // Fetches the work order's step relations for this process; they drive which
                    // equipment parameters are reported.
                    var WoProcessSteps = AppRuntime.Service.Resolve<WorkOrderController>().GetWorkOrderProcessStepRelations(wo.Id, processId, null);
                    // Relations sharing order, step, process and resource collapse into one view
                    // model, and each relation in the group becomes one parameter detail row.
                    WoProcessSteps.GroupBy(t => new { t.Order, t.ProcessStepId, t.ProcessId, t.ResourceId })
                                                .ForEach(t =>
                                                {
                                                    ProcessEquipParamViewModel viewModel = new ProcessEquipParamViewModel
                                                    {
                                                        ProcessIndex = t.Key.Order.GetValueOrDefault(),
                                                        Index = t.Key.Order,
                                                        IsSelect = true,
                                                        ProcessStepId = t.Key.ProcessStepId,
                                                        ProductModelId = wo.Product.ModelId.Value,
                                                        ProcessId = t.Key.ProcessId,
                                                        ResourceId = t.Key.ResourceId,
                                                        WorkOrderNo = wo.No
                                                    };
                                                    viewModel.ParamList.AddRange(t.Select(
                                                        x => new ProcessEquipParamDtlViewModel
                                                        {
                                                            EquipAccountId = x.EquipAccountId ?? 0,
                                                            EquipAccount = x.EquipAccount,
                                                            ProcessStepId = x.ProcessStepId,
                                                            WipResourceId = x.ResourceId,
                                                            EquipModelId = x.EquipModelId ?? 0,
                                                            EquipModelParamId = x.EquipModelParamId,
                                                            IsShow = x.EquipModelParam?.IsShow ?? false,
                                                            EquipModelParamName = x.EquipModelParam?.Name,
                                                            IsPreload = x.Resource?.IsPreload ?? false
                                                        }).AsEntityList()
                                                        );

                                                    processEquipParams.Add(viewModel);
                                                });
                }
                // An empty parameter list means the product model has no steps set up for this
                // process, and the throw undoes the save above.
                if (!(processEquipParams.Count() > 0)) { throw new ValidationException("工单产品机型未维护下架的工序工步，不允许不合格下架".L10N()); }

                //不良记录
                List<ProcessEquipParamFailViewModel> failModels = new List<ProcessEquipParamFailViewModel>();
                // Fail entries are copied field by field into the parameter fail model, and the
                // same list is attached to every step below.
                foreach (var item in failList)
                {
                    failModels.Add(new ProcessEquipParamFailViewModel
                    {
                        ItemId = item.ItemId,
                        PoorQty = item.PoorQty,
                        PoorDesc = item.PoorDesc,
                        FailReason = item.FailReason,
                        ProductBatchId = item.ProductBatchId
                    });
                }

                // The resource set per group above is overwritten with the first scanned entry's
                // resource, so every step is reported against the scanning resource and flagged as
                // defective.
                processEquipParams.ForEach(p =>
                {
                    p.WorkOrderNo = wo.No;
                    p.ResourceId = wipQueryInfos[0].ResourceId;
                    p.IsPoor = true;
                    p.FailList.AddRange(failModels);
                });

                // Both quantities passed are the count of closed records. The report runs
                // inside the scope, so its failure also rolls back the records.
                AppRuntime.Service.Resolve<IWipTaskReport>().BarocdeTaskReport("", wipQueryInfos[0].WoNo, wipQueryInfos[0].ProcessId, wipQueryInfos[0].EmployeeId, wipQueryInfos[0].StationId, true, records.Count(), processEquipParams.ToList(), records.Count());
                scope.Complete();
            }

            // Built only after the transaction block, so nothing is pushed when any earlier step
            // threw.
            var messages11 = new List<AgeingRecordPairMsg>();
            foreach (var item in records)
            {
                messages11.Add(new AgeingRecordPairMsg { WorkOrderId = item.WorkOrderId, Sn = item.Sn, RecordId = item.Id });
            }
            AppRuntime.Service.Resolve<DataSyncPushController>().SendDataSyncPushMsg(new AgeingRecordMsg { Msg = messages11 });
            // One sampling call is made per distinct work order and process pair among the closed
            // records, and the work order id is passed as a double.
            var woDictRD = records.GroupBy(p => new { p.WorkOrderId, p.ProcessId }).ToDictionary(p => p.Key, s => s.ToList());
            foreach (var wo2RD in woDictRD)
            {
                //飞书抽检单/出货检验
                AppRuntime.Service.Resolve<ISamplingInspBill>().SamplingSendFeiShu((double)wo2RD.Key.WorkOrderId, wo2RD.Key.ProcessId);
            }
        }

        /// <summary>
        /// 无序列号不合格下架
        /// </summary>
        /// <param name="wipQueryInfos"></param>
        /// <param name="failList"></param>
        public virtual void NoSnUnQualifiedDown(List<WipQueryInfo> wipQueryInfos, List<FailInfo> failList, decimal failQty)
        {
            // As in the serial-number variant, one paused entry rejects the whole request.
            if (wipQueryInfos.Any(p => p.ExecutionStatus == (int)ExecutionStatus.Pause)) throw new ValidationException("当前扫描工单已暂停，重启后再执行下架".L10N());

            // Serial-less entries are identified by record id rather than by serial number.
            var recordIds = wipQueryInfos.Where(p => p.ExecutionStatus == (int)ExecutionStatus.Execute).Select(p => p.RecordId).ToList();
            if (recordIds.Count() <= 0) throw new ValidationException("当前扫描工单不存在进行中的老化记录，禁止下架".L10N());
            // Exactly one executing entry is allowed, so failQty always applies to a single batch
            // record.
            if (recordIds.Count() > 1) throw new ValidationException("无序列号采集，不合格下架，一次只允许下架单个工单老化记录".L10N());

            // Only open, executing, serial-less records match here, the inverse of the
            // serial-number query.
            var ageingRecords = Query<AgeingRecord>().Where(p => recordIds.Contains(p.Id) && p.IsFinish == false && p.ExecutionStatus == ExecutionStatus.Execute && p.IsNoSn == true).ToList(null,
                new EagerLoadOptions().LoadWith(AgeingRecord.WorkOrderProperty));
            // Ids are unique, so a plain dictionary is enough here with no grouping.
            var ageingRecordDict = ageingRecords.ToDictionary(p => p.Id);
            // records collects everything to be saved, while recordsCheck holds only the records
            // that end up closed and is used for the sync message.
            EntityList<AgeingRecord> records = new EntityList<AgeingRecord>();
            EntityList<AgeingRecord> recordsCheck = new EntityList<AgeingRecord>();

            using (var scope = DbAccesserFactory.TransactionScope("MES", System.Data.IsolationLevel.Unspecified))
            {
                foreach (var item in wipQueryInfos)
                {
                    //非进行中的单据不执行下架，不合格处理
                    if (item.ExecutionStatus != (int)ExecutionStatus.Execute) { continue; }

                    // The recorded batch quantity caps the fail quantity. Example: with Qty 10, a
                    // failQty of 12 throws.
                    if (!ageingRecordDict.TryGetValue(item.RecordId, out var ageingRecord)) throw new ValidationException("不存在Id为【{0}】的老化记录，禁止下架".L10nFormat(item.RecordId));
                    if (ageingRecord.Qty < failQty) throw new ValidationException("机器不良数量【{0}】不可以超过该工单在本批次未下架的数量【{1}】".L10nFormat(failQty, ageingRecord.Qty));
                    if (ageingRecord.WorkOrder == null) throw new ValidationException("找不到相应的工单信息".L10N());

                    // A partial failure splits the batch. With Qty 10 and failQty 3, a cloned
                    // record gets a new id and is closed with Qty 3 and FailQty 3, while the
                    // original stays open with Qty 7.
                    if (ageingRecord.Qty > failQty)
                    {
                        AgeingRecord newAgeingRecord = new AgeingRecord();
                        newAgeingRecord.Clone(ageingRecord);
                        // A new id keeps the clone from colliding with the original on save, since
                        // both are saved together.
                        newAgeingRecord.GenerateId();
                        newAgeingRecord.IsFinish = true;
                        newAgeingRecord.Result = RecordState.UnQualified;
                        newAgeingRecord.ExecutionStatus = ExecutionStatus.Finish;
                        newAgeingRecord.FailQty = failQty;
                        newAgeingRecord.Qty = failQty;
                        records.Add(newAgeingRecord);
                        recordsCheck.Add(newAgeingRecord);
                        ageingRecord.Qty -= failQty;
                    }
                    else
                    {
                        ageingRecord.IsFinish = true;
                        ageingRecord.Result = RecordState.UnQualified;
                        ageingRecord.ExecutionStatus = ExecutionStatus.Finish;
                        ageingRecord.FailQty = failQty;
                        recordsCheck.Add(ageingRecord);
                    }
                    // The original is saved in both branches, either reduced or closed, so after a
                    // split records holds two entries with the clone first.
                    records.Add(ageingRecord);
                }

                RepositoryFactory.Save(records);

                // The process comes from the first scanned entry, which is the only executing one
                // once the earlier count checks pass.
                var processId = wipQueryInfos[0].ProcessId;
                // records[0] is the split-off clone when a split happened, and the original record
                // otherwise.
                var wo = records[0].WorkOrder;
                var modelId = wo.Product.ModelId;
                //获取工序工步，带出设备参数
                EntityList<ProcessEquipParamViewModel> processEquipParams = new EntityList<ProcessEquipParamViewModel>();
                if (wo != null && wo.Product.ModelId != null)
                {
                    var WoProcessSteps = AppRuntime.Service.Resolve<WorkOrderController>().GetWorkOrderProcessStepRelations(wo.Id, processId, null);
                    // Same grouping as the serial-number variant: one view model per order, step,
                    // process and resource, with one detail row per relation.
                    WoProcessSteps.GroupBy(t => new { t.Order, t.ProcessStepId, t.ProcessId, t.ResourceId })
                                                .ForEach(t =>
                                                {
                                                    ProcessEquipParamViewModel viewModel = new ProcessEquipParamViewModel
                                                    {
                                                        ProcessIndex = t.Key.Order.GetValueOrDefault(),
                                                        Index = t.Key.Order,
                                                        IsSelect = true,
                                                        ProcessStepId = t.Key.ProcessStepId,
                                                        ProductModelId = wo.Product.ModelId.Value,
                                                        ProcessId = t.Key.ProcessId,
                                                        ResourceId = t.Key.ResourceId,
                                                        WorkOrderNo = wo.No
                                                    };
                                                    viewModel.ParamList.AddRange(t.Select(
                                                        x => new ProcessEquipParamDtlViewModel
                                                        {
                                                            EquipAccountId = x.EquipAccountId ?? 0,
                                                            ProcessStepId = x.ProcessStepId,
                                                            WipResourceId = x.ResourceId,
                                                            EquipModelId = x.EquipModelId ?? 0,
                                                            EquipModelParamId = x.EquipModelParamId,
                                                            IsShow = x.EquipModelParam?.IsShow ?? false,
                                                            EquipModelParamName = x.EquipModelParam?.Name,
                                                            IsPreload = x.Resource?.IsPreload ?? false
                                                        }).AsEntityList()
                                                        );

                                                    processEquipParams.Add(viewModel);
                                                });
                }
                // Throwing here rolls back both the split-off record and the reduced original
                // saved above.
                if (!(processEquipParams.Count() > 0)) { throw new ValidationException("工单产品机型未维护下架的工序工步，不允许不合格下架".L10N()); }

                //不良记录
                List<ProcessEquipParamFailViewModel> failModels = new List<ProcessEquipParamFailViewModel>();
                foreach (var item in failList)
                {
                    failModels.Add(new ProcessEquipParamFailViewModel
                    {
                        ItemId = item.ItemId,
                        PoorQty = item.PoorQty,
                        PoorDesc = item.PoorDesc,
                        FailReason = item.FailReason,
                        ProductBatchId = item.ProductBatchId
                    });
                }

                // Every step is reported against the first entry's resource, is marked defective
                // and carries the full fail list.
                processEquipParams.ForEach(p =>
                {
                    p.WorkOrderNo = wo.No;
                    p.ResourceId = wipQueryInfos[0].ResourceId;
                    p.IsPoor = true;
                    p.FailList.AddRange(failModels);
                });

                // Both quantity arguments are the requested failQty rather than a record count,
                // because one record can stand for many units.
                AppRuntime.Service.Resolve<IWipTaskReport>().BarocdeTaskReport("", wipQueryInfos[0].WoNo, wipQueryInfos[0].ProcessId, wipQueryInfos[0].EmployeeId, wipQueryInfos[0].StationId, true, failQty, processEquipParams.ToList(), failQty);
                scope.Complete();
            }

            var messages11 = new List<AgeingRecordPairMsg>();
            // Only the closed record is pushed; the reduced open remainder of a split is left out.
            foreach (var item in recordsCheck)
            {
                messages11.Add(new AgeingRecordPairMsg { WorkOrderId = item.WorkOrderId, Sn = item.Sn, RecordId = item.Id });
            }
            AppRuntime.Service.Resolve<DataSyncPushController>().SendDataSyncPushMsg(new AgeingRecordMsg { Msg = messages11 });
            // Unlike the message above, this grouping spans every saved record, including the
            // reduced remainder, with one sampling call per distinct work order and process pair.
            var woDictRD = records.GroupBy(p => new { p.WorkOrderId, p.ProcessId }).ToDictionary(p => p.Key, s => s.ToList());
            foreach (var wo2RD in woDictRD)
            {
                //飞书抽检单/出货检验
                AppRuntime.Service.Resolve<ISamplingInspBill>().SamplingSendFeiShu((double)wo2RD.Key.WorkOrderId, wo2RD.Key.ProcessId);
            }
        }
    }
}
