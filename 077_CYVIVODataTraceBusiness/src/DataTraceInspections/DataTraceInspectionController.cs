/*
 * Keeps inspection records, each a header with child detail rows, for a trace main data record,
 * driven by pushed messages. A message with a ProcessId finds or creates the header for that main
 * data and process, adds one detail per item and reports the inspection entry to
 * TraceMainDtlController as not finished, all in one transaction. A message without a ProcessId
 * instead confirms every record of the main data, and reports the entry finished if any row
 * changed. Recheck messages stamp the rechecker and date on records matched by work order and
 * process.
 */
using MESWorkOrderState = CYVIVO.Core.WorkOrders.WorkOrderState;
using System;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Core.Warehouses;
using CYVIVO.DataTrace.Business.Common;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.DataTrace.PushMsg.Inspection;
using CYVIVO.MES.TaskManagement;
using CYVIVO.Services;
using CYVIVO.DataTrace.TraceMainDtls;
using CYVIVO.DataTrace.Base.Common;
using CYVIVO.DataTrace.Activities.MessageQueue;
using CYVIVO.DataTrace.TraceMainDatas;
using CYVIVO.DataTrace.Business.DataTraceWorkFlows.WorkOrder;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;

namespace CYVIVO.DataTrace.Business.DataTraceInspections
{
    public class DataTraceInspectionController : DomainController
    {
        /// <summary>
        /// 根据追溯主数据Id获取终检质量明细
        /// </summary>
        /// <param name="traceMainDataId"></param>
        /// <returns></returns>
        public virtual EntityList<DataTraceInspection> GetDataTraceInspection(double traceMainDataId)
        {
            var query = this.Query<DataTraceInspection>();
            query.Where(p => p.TraceMainDataId == traceMainDataId);
            // Eager loading of view properties lets callers read them straight from the returned
            // list.
            return query.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 工序同步是否已经完成
        /// </summary>
        /// <param name="woId"></param>
        /// <returns></returns>
        public virtual bool IsSyncFinished(double woId, double traceMainDataId)
        {
            //判断工单是否为完工状态
            var wo = this.Query<CYVIVO.Core.WorkOrders.WorkOrder>().Where(p => p.State == MESWorkOrderState.Finished && p.Id == woId).FirstOrDefault();
            // A work order that does not exist and one that has not reached Finished both give
            // false.
            if (wo == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 同步检测记录
        /// </summary>
        /// <param name="msg"></param>
        public virtual void SynDataTrace(InspectionMsg msg, TraceMainData mainData)
        {
            // A message without ProcessId acts as a completion signal: no details are added, and
            // every inspection record of this trace main data is set to Confirmed.
            if (!msg.ProcessId.HasValue)
            {
                // Execute returns the number of rows changed, so zero means the main data had no
                // inspection records.
                int confirmedCount = DB.Update<DataTraceInspection>()
                    .Set(p => p.AuditState, DataTraceAuditState.Confirmed)
                    .Where(p => p.TraceMainDataId == mainData.Id)
                    .Execute();
                // The entry is reported finished only when at least one record was confirmed, so a
                // main data with no inspection records is not marked finished here.
                if (confirmedCount > 0)
                {
                    CYVIVO.DataTrace.TraceMainDtls.TraceMainDtlMsg traceMainDtlMsg = new TraceMainDtls.TraceMainDtlMsg()
                    {
                        TraceMainDataId = mainData.Id,
                        EntityType = typeof(DataTraceInspection).FullName,
                        IsFinish = true
                    };

                    var traceMainDtlController = Resolver.Resolve<TraceMainDtlController>();
                    traceMainDtlController.SyncTraceMainDtl(traceMainDtlMsg);
                }
                
                // Returning here keeps the completion path from reaching
                // CreateDataTraceInspection, which needs a process.
                return;
            }
            // Saving the record and syncing the trace detail share one scope, and Complete is
            // reached only if both steps succeed without an exception.
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope(DataTraceBusinessEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                var dataTrace = this.CreateDataTraceInspection(mainData, msg);

                // IsFinish false reports the inspection entry as still open while process messages
                // keep arriving.
                CYVIVO.DataTrace.TraceMainDtls.TraceMainDtlMsg traceMainDtlMsg = new TraceMainDtls.TraceMainDtlMsg()
                {
                    TraceMainDataId = mainData.Id,
                    EntityType = typeof(DataTraceInspection).FullName,
                    IsFinish = false
                };

                var traceMainDtlController = Resolver.Resolve<TraceMainDtlController>();
                traceMainDtlController.SyncTraceMainDtl(traceMainDtlMsg);

                scope.Complete();
            }
        }



        /// <summary>
        /// Reuses the header for this main data and process, or builds one from the work order and
        /// process, then adds one detail per message item and saves. Header fields are filled only
        /// when the header is created.
        /// </summary>
        private DataTraceInspection CreateDataTraceInspection(CYVIVO.DataTrace.TraceMainDatas.TraceMainData mainData, InspectionMsg msg)
        {
            var wo = Resolver.Resolve<DataTraceBusinessController>().GetWorkOrderByIdIgnoreFilter(msg.WorkOrderId);
            var process = RF.GetById<CYVIVO.Tech.Processs.Process>(msg.ProcessId);
            // Every detail from this message gets the same test time, taken from the database
            // rather than the local clock.
            DateTime ts = RepositoryFactory.Find<CYVIVO.Tech.Processs.Process>().GetDbTime();

            // Looking up by main data and process makes a repeated message for the same process
            // extend the existing header.
            var entity = this.Query<DataTraceInspection>()
                .Where(p => p.TraceMainDataId == mainData.Id && p.ProcessId == msg.ProcessId).FirstOrDefault();
            if (entity == null)
            {
                entity = new DataTraceInspection()
                {
                    TraceMainDataId = mainData.Id,
                    DocumentNo = Resolver.Resolve<CYVIVO.Common.Catalogs.CatalogController>().GetCatalog("EAPPROVAL_DOCUMENT", "检测记录表")?.Name ?? "",
                    ProdOrderNo = wo.ErpWorkOrderNo,
                    ProOrderLineNo = wo.ErpWorkOrderLineNo,
                    WorkOrderId = msg.WorkOrderId,
                    SpecificationModel = wo.Product.SpecificationModel,
                    ResourceName = wo.Resource?.Name,
                    ItemName = wo.Product.Name,
                    ItemModelName = wo.Product.Model?.Name,
                    Qty = wo.PlanQty,

                    ProcessId = process.Id,
                    ProcessName = process.Name,

                    AuditState = DataTraceAuditState.Unconfirmed,
                };
                // Called before the loop because each detail takes its DataTraceId from entity.Id.
                entity.GenerateId();
            }
            
            // Each call adds these items on top of any details the header already holds, and
            // nothing is replaced.
            foreach (var item in msg.DetailList)
            {
                var detail = new DataTraceInspectionDetail()
                {
                    DataTraceId = entity.Id,
                    InspectName = item.InspectName,
                    CheckEquipCodes = item.CheckEquipCodes,
                    CheckEquipNames = item.CheckEquipNames,
                    Sn = item.Sn,
                    LinkSn = item.LinkSn,
                    InspectionBasis = item.InspectionBasis,
                    Value = item.Value,
                    InspectionResult = item.InspectionResult,
                    TestDate = ts,
                    TestById = msg.OperaterId,
                    UnitCode = item.UnitCode,
                };
                entity.DetailList.Add(detail);
            }
            // The header is saved once, after all new details are in its DetailList.
            RepositoryFactory.Save(entity);

            return entity;
        }

        /// <summary>
        /// 同步复核检测记录
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        public virtual void SyncReCheckDataTrace(InspectionReCheckMsg msg)
        {
            // The rechecker and date go onto every record that matches the work order and process.
            // With no match nothing changes and no error is raised.
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope(DataTraceBusinessEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                DB.Update<DataTraceInspection>()
                    .Set(p => p.ReCheckerId, msg.OperaterId)
                    .Set(p => p.ReCheckDate, msg.Date)
                    .Where(p => p.WorkOrderId == msg.WorkOrderId && p.ProcessId == msg.ProcessId)
                    .Execute();

                scope.Complete();
            }
        }
    }
}
