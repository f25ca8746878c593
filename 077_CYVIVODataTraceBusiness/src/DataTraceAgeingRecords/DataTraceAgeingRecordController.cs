/*
 * Copies finished ageing records of a work order into a data-trace ageing header and its detail
 * rows, and supports reading, checking and signing those rows. SynDataTrace keeps the newest
 * finished record per serial number, separates records that have completed stop records, and
 * inside one transaction creates the header if missing, adds details, saves and reports the entity
 * type as finished for the trace main data. The stop-detail builder rewrites the begin and end
 * times of stopped records, and the following grouping relies on that. The other methods attach
 * the last auditor, compare qualified totals with plan quantity and send a Feishu message, stamp
 * the inspector on header and details, or re-queue workflow messages.
 */
using CYVIVO.Core.FeiShu;
using Elsa.Activities.ControlFlow;
using Newtonsoft.Json;
using CYVIVO.Api;
using CYVIVO.Data;
using CYVIVO.DataTrace.Activities.MessageQueue;
using CYVIVO.DataTrace.Base.Common;
using CYVIVO.DataTrace.Business.Common;
using CYVIVO.DataTrace.Business.DataTraceWorkFlows.WorkOrder;
using CYVIVO.DataTrace.DataTraceAudits;
using CYVIVO.DataTrace.TraceMainDatas;
using CYVIVO.DataTrace.TraceMainDtls;
using CYVIVO.Domain;
using CYVIVO.EventMessages.DataTrace.PushMsg.AgeingRecord;
using CYVIVO.EventMessages.ErpUpdaLoad;
using CYVIVO.EventMessages.OQC;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using CYVIVO.Common.Employees;
using System.Data;
using System.Linq;
using System.Net.Mail;
using CYVIVO.Common.Configs;
using CYVIVO.Elec.MES.Wip.AgeingManages;

namespace CYVIVO.DataTrace.Business.DataTraceAgeingRecords
{
    /// <summary>
    /// 数据追溯老化记录
    /// </summary>
    public class DataTraceAgeingRecordController : DomainController
    {
        /// <summary>
        /// 数据追溯老化记录
        /// </summary>
        public virtual void SynDataTrace(double woId, List<AgeingRecordPairMsg> msgList, TraceMainData mainData)
        {
            #region
            // Records are sorted newest first by UpdateDate and grouped on work order plus SN, so
            // FirstOrDefault keeps one record per SN. For example, two finished records for the
            // same SN reduce to the one updated last.
            var recordIdList = msgList.Select(p => p.RecordId).Distinct().ToList();
            //工单号+批次SN组合对应老化批次数据记录
            var records = Query<AgeingRecord>().Where(p => p.WorkOrderId == woId && recordIdList.Contains(p.Id) && p.IsFinish)
                .OrderByDescending(p => p.UpdateDate).ToList(eager: new EagerLoadOptions().LoadWithViewProperty())
                .GroupBy(p => p.WorkOrderId + p.Sn).ToDictionary(p => p.Key, s => s.FirstOrDefault()).Select(p => p.Value).ToList();
            //查询数据追溯全表，主要用于判断是否已存在数据，如果已存在则更新，不存在则插入    
            var dataTrace = Query<DataTraceAgeingRecord>().Where(p => p.TraceMainDataId == mainData.Id).FirstOrDefault();

            #region 老化批次存在中断停机情况，需要拆分批次

            // Only stop records marked IsOver are used, so a stop that has not yet restarted
            // leaves its record in the plain batch path.
            var recordIds = records.Select(p => p.Id).Distinct().ToList();
            var ageingStopRecords = Query<AgeingStopRecord>().Where(p => recordIds.Contains(p.AgeingRecordId) && p.IsOver == true)
                                                             .ToList(eager: new EagerLoadOptions().LoadWithViewProperty());
            // Stops with the same batch, stop time and restart time become one detail row covering
            // all their records.
            var ageingStopRecordGroups = ageingStopRecords.GroupBy(p => p.Batch + p.StopAtTime.ToString() + p.RestartAtTime.ToString()).ToDictionary(p => p.Key, s => s.ToList());
            var stopRecordIds = ageingStopRecords.Select(p => p.AgeingRecordId).Distinct().ToList();
            //关联中断停机记录
            var stopRecords = records.Where(p => stopRecordIds.Contains(p.Id)).ToList();
            // Records without a finished stop are grouped by batch alone, one detail row per
            // batch.
            var ageingRecordGroups = records.Where(p => !stopRecordIds.Contains(p.Id)).ToList().GroupBy(p => p.Batch).ToDictionary(p => p.Key, s => s.ToList());

            #endregion

            // Header creation, detail building, save and the main-detail sync share one
            // transaction, so a failure in any step leaves nothing committed.
            using (var scope = DbAccesserFactory.TransactionScope(DataTraceBusinessEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                // An existing header is reused and the new detail rows are appended to its
                // DetailList.
                if (dataTrace == null)
                {
                    dataTrace = CreateDataTraceAgeingRecord(woId, mainData);
                }
                //老化批次
                foreach (var item in ageingRecordGroups)
                {
                    CreateDataTraceAgeingRecordDtl(item, dataTrace);
                }

                //存在中断停机情况时，需要拆分批次插入数据
                foreach (var item in ageingStopRecordGroups)
                {
                    // This loop must run before the grouping below, because it moves each stopped
                    // record's BeginTime and EndTime to the period after restart.
                    CreateStopDataTraceAgeingRecordDtl(item, stopRecords, dataTrace);
                }
                //中断停机恢复后的批次
                var groups = stopRecords.GroupBy(p => p.Batch + p.BeginTime.ToString() + p.EndTime.ToString()).ToDictionary(p => p.Key, s => s.ToList());
                // Each group here is a stopped record's after-restart period. Example: a run from
                // 08:00 to 20:00, stopped at 12:00 and restarted at 14:00, gives the rows
                // 08:00–12:00 and 14:00–22:00.
                foreach (var item in groups)
                {
                    CreateDataTraceAgeingRecordDtl(item, dataTrace);
                }
                // Saving the header also carries the detail rows held in its DetailList.
                RepositoryFactory.Save(dataTrace);

                var msg = new TraceMainDtlMsg { TraceMainDataId = mainData.Id, EntityType = typeof(DataTraceAgeingRecord).FullName, IsFinish = false };
                msg.IsFinish = true;
                // Reports to the main-detail controller that the ageing entity type is complete
                // for this trace main data, before the transaction commits.
                AppRuntime.Service.Resolve<TraceMainDtlController>().SyncTraceMainDtl(msg);
                scope.Complete();
            }

            #endregion
        }

        #region 同步数据使用的方法

        /// <summary>
        /// 创建老化数据追溯记录
        /// </summary>
        /// <param name="woId">工单ID</param>
        /// <param name="mainData">数据追溯主表</param>
        /// <returns></returns>
        private DataTraceAgeingRecord CreateDataTraceAgeingRecord(double woId, TraceMainData mainData)
        {
            // The work order is read with filters ignored and supplies the product, quantity and
            // resource fields copied below.
            var workOrder = AppRuntime.Service.Resolve<DataTraceBusinessController>().GetWorkOrderByIdIgnoreFilter(woId);
            var dataTrace = new DataTraceAgeingRecord
            {
                TraceMainDataId = mainData.Id,
                DocumentNo = AppRuntime.Service.Resolve<CYVIVO.Common.Catalogs.CatalogController>().GetCatalog("EAPPROVAL_DOCUMENT", "超声洁牙机稳定性测试记录表")?.Name ?? "",
                EsopNo = AppRuntime.Service.Resolve<DataTraceBusinessController>().GetDocumentCollection(workOrder.ProductId)?.Code,
                WorkOrderId = woId,
                ErpWorkOrderNo = workOrder.ErpWorkOrderNo,
                ErpWorkOrderLineNo = workOrder.ErpWorkOrderLineNo,
                ItemId = workOrder.ProductId,
                ItemCode = workOrder.ProductCode,
                ItemName = workOrder.ProductName,
                ProductModelCode = workOrder.ProductModelCode,
                ProductModelName = workOrder.ProductModelName,
                SpecificationModel = workOrder.SpecificationModel,
                PlanQty = workOrder.PlanQty,
                ResourceId = workOrder.ResourceId,
                ResourceName = workOrder.ResourceName,
                AgingSetting = workOrder.Product?.Model?.AgingSetting,
                AuditState = DataTraceAuditState.UnAudit
            };
            // The Id is assigned here because the detail builders store dataTrace.Id on each
            // detail before anything is saved.
            dataTrace.GenerateId();
            return dataTrace;
        }

        /// <summary>
        /// 创建老化数据追溯记录明细
        /// </summary>
        /// <param name="item"></param>
        /// <param name="dataTrace"></param>
        /// <returns></returns>
        private DataTraceAgeingRecord CreateDataTraceAgeingRecordDtl(KeyValuePair<string, List<AgeingRecord>> item, DataTraceAgeingRecord dataTrace)
        {
            // Batch, equipment, times and operator come from the group's first record, while
            // quantities are totalled over the group. Example: Qty 10, 10 and 5 with results OK,
            // OK, NG and FailQty 2 on the NG record give AgingQty 25, QualifiedQty 20 and
            // RejectQty 2.
            var ageingRecord = item.Value.FirstOrDefault();
            var dataTraceDtl = new DataTraceAgeingRecordDetail
            {
                AgeingRecordId = dataTrace.Id,
                Batch = ageingRecord.Batch,
                EquipAccountId = ageingRecord.EquipAccountId,
                EquipAccountCode = ageingRecord.EquipAccountCode,
                AgingQty = item.Value.Sum(p => p.Qty),
                BeginDate1 = ageingRecord.BeginTime,
                EndDate1 = ageingRecord.EndTime,
                OperatorId = ageingRecord.UpdateBy,
                RejectQty = item.Value.Where(p => p.Result == RecordState.NG).Sum(p => p.FailQty),
                QualifiedQty = item.Value.Where(p => p.Result == RecordState.OK).Sum(p => p.Qty),
            };

            // The detail's AgeingRecordId holds the header Id, not the source ageing record's Id.
            dataTrace.DetailList.Add(dataTraceDtl);
            return dataTrace;
        }

        /// <summary>
        /// 创建老化数据追溯记录明细
        /// </summary>
        /// <param name="item"></param>
        /// <param name="records"></param>
        /// <param name="dataTrace"></param>
        private DataTraceAgeingRecord CreateStopDataTraceAgeingRecordDtl(KeyValuePair<string, List<AgeingStopRecord>> item, List<AgeingRecord> records, DataTraceAgeingRecord dataTrace)
        {
            // The first stop of the group supplies batch, stop time and operator, and its ageing
            // record supplies equipment and begin time.
            var stopRecord = item.Value.FirstOrDefault();
            var ageingRecord = records.FirstOrDefault(p => p.Id == stopRecord.AgeingRecordId);
            // This row covers only the run up to the stop, so it ends at StopAtTime and both
            // result quantities are zero.
            var dataTraceDtl = new DataTraceAgeingRecordDetail
            {
                AgeingRecordId = dataTrace.Id,
                Batch = stopRecord.Batch,
                EquipAccountId = ageingRecord.EquipAccountId,
                EquipAccountCode = ageingRecord.EquipAccountCode,
                AgingQty = item.Value.Sum(p => p.Qty),
                BeginDate1 = ageingRecord.BeginTime,
                EndDate1 = stopRecord.StopAtTime,
                OperatorId = stopRecord.UpdateBy,
                RejectQty = 0,
                QualifiedQty = 0
            };
            dataTrace.DetailList.Add(dataTraceDtl);
            // The time left at the stop moves to after the restart: end = restart + (old end −
            // stop time). The shared record objects change in place, so callers see the new times.
            foreach (var stopRecord1 in item.Value)
            {
                var record = records.FirstOrDefault(p => p.Id == stopRecord1.AgeingRecordId);
                var beginTime = stopRecord1.RestartAtTime;
                var endTime = stopRecord1.RestartAtTime.Add(record.EndTime - stopRecord1.StopAtTime);
                records.FirstOrDefault(p => p.Id == stopRecord1.AgeingRecordId).EndTime = endTime;
                records.FirstOrDefault(p => p.Id == stopRecord1.AgeingRecordId).BeginTime = beginTime;
            }
            return dataTrace;
        }

        #endregion

        //根据主表ID查询数据
        public virtual EntityList<DataTraceAgeingRecord> GetDataTraceAgeingRecord(double traceMainDataId)
        {
            // Headers are loaded with view properties for the given trace main data.
            var resultTask = Query<DataTraceAgeingRecord>()
                .Where(p => p.TraceMainDataId == traceMainDataId)
                .ToList(eager: new EagerLoadOptions().LoadWithViewProperty());

            //查找最后审核人
            var inspectorId = AppRuntime.Service.Resolve<DataTraceAuditController>().GetDataTraceAuditSignId(traceMainDataId, typeof(DataTraceAgeingRecord).FullName);
            // The employee id comes from the last audit signature for this entity type and is set
            // as Inspector on every returned header.
            var inspector = RF.GetById<Employee>(inspectorId);
            resultTask.ForEach(p => p.Inspector = inspector);
            return resultTask;
        }

        /// <summary>
        /// 根据工单和追溯单ID查询数据追溯老化记录是否同步完毕
        /// </summary>
        /// <param name="woId">工单ID</param>
        /// <param name="traceMainDataId">追溯主表数据ID</param>
        /// <returns>bool</returns>
        public virtual bool IsSyncFinished(double woId, double traceMainDataId)
        {
            // Without a work order there is no plan quantity to compare against, so the result is
            // false.
            var workOrder = Query<CYVIVO.Core.WorkOrders.WorkOrder>().Where(p => p.Id == woId).FirstOrDefault();
            if (workOrder == null)
            {
                return false;
            }
            //汇总明细的合格数，批次
            var list = Query<DataTraceAgeingRecordDetail>()
            .Join<DataTraceAgeingRecord>((a, b) => a.AgeingRecordId == b.Id)
            .Where<DataTraceAgeingRecord>((a, b) => b.TraceMainDataId == traceMainDataId)
            .Select(p => new { Qualified_Qty = p.QualifiedQty, p.Batch }).ToList();
            //老化批次合格数是否大于等于工单计划数，大于等于则发送消息
            var isSyncFinished = list.Sum(p => p.QualifiedQty) >= workOrder.PlanQty;
            // The qualified quantities of all details under this trace main data are summed. A
            // message goes out only when that total reaches the plan quantity.
            if (isSyncFinished)
            {
                // Recipients are the comma-separated entries of the Ageing setting in the
                // organization config.
                var Senders = CYVIVO.Common.Configs.ConfigService.GetConfig(new OrganizationConfig
                {
                }).Ageing.Split(',').ToList();
                // Batches are listed once each in the message text.
                var Batch = list.Select(p => p.Batch).ToList().Distinct().ToList();
                var msg = "工单：{0}，老化批次：{1}，签名任务已经推送，请检查签核".L10nFormat(workOrder.No, String.Join(",", Batch));
                AppRuntime.Service.Resolve<IErpUpload>().FeiShuBatchSendMsgByOrg(Senders, msg, nameof(DataTraceAgeingRecordController) + "." + nameof(IsSyncFinished));
            }
            return isSyncFinished;
        }

        /// <summary>
        /// Sets the signing employee as inspector on every header of the trace main data and on all
        /// of their details.
        /// </summary>
        public virtual void FinishDataTrace(AgeingRecordFinishMsg msg)
        {
            var records = Query<DataTraceAgeingRecord>().Where(p => p.TraceMainDataId == msg.TraceMainDataId).ToList();
            // Nothing is updated when the trace main data has no ageing headers.
            if (records.Count() <= 0)
            {
                return;
            }
            using (var scope = DbAccesserFactory.TransactionScope(DataTraceBusinessEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                var ids = records.Select(p => p.Id).ToList();
                // Headers and details are updated in one transaction, so the inspector is written
                // to both or to neither.
                DB.Update<DataTraceAgeingRecord>()
                .Set(p => p.InspectorId, msg.EmployeeId)
                .Where(p => p.TraceMainDataId == msg.TraceMainDataId)
                .Execute();
                DB.Update<DataTraceAgeingRecordDetail>()
              .Set(p => p.InspectorId, msg.EmployeeId)
              .Where(p => ids.Contains(p.AgeingRecordId))
              .Execute();
                scope.Complete();
            }
        }

        /// <summary>
        /// Exposed as an API service to requeue ageing data-trace processing for the listed work
        /// order numbers.
        /// </summary>
        [CYVIVO.Api.ApiService]
        public virtual void RePushDataTraceAgeingRecord(List<string> woNoList)
        {
            var workOrders = Query<WorkOrder>().Where(p => woNoList.Contains(p.No)).ToList();
            foreach (var item in workOrders)
            {
                // Work orders with no running trace main data are skipped.
                var mainData = AppRuntime.Service.Resolve<WorkOrderDataTraceWorkFlowController>().GetRunningTraceMainDataByWorkOrder(item.Id);
                if (mainData != null)
                {
                    // A queue message can only be sent when the main data has a workflow instance.
                    if (mainData.FlowInstanceId.HasValue)
                    {
                        AppRuntime.Service.Resolve<DataTraceMqController>().SendDataTraceWorkFlowQueueByEntityType(mainData.FlowInstanceId.Value, typeof(DataTraceAgeingRecord).FullName, mainData.Id);
                    }
                }
            }
        }
    }
}
