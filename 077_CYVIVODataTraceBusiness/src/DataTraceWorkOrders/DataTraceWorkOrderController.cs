/*
 * Copies a work order's production details into a trace work-order record linked to a trace
 * main-data row, and reads those records back. SynDataTrace loads the work order while ignoring
 * filters. Inside one transaction it then saves the new record and syncs a finished detail entry
 * for the DataTraceWorkOrder entity type on the same main data. GetDataTraceWorkOrder returns
 * every record for a main-data id, with view properties eagerly loaded.
 */
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MES.WorkOrders;
using CYVIVO.DataTrace.Base.Common;
using CYVIVO.DataSync.DataSyncPush;
using CYVIVO.DataTrace.Business.Common;
using CYVIVO.DataTrace.TraceMainDatas;
using CYVIVO.EventMessages.DataTrace.PushMsg.WorkOrder;
using CYVIVO.DataTrace.Activities.MessageQueue;
using CYVIVO.DataTrace.TraceMainDtls;
using CYVIVO.Data;
using System.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Services;
using CYVIVO.Common.Catalogs;

namespace CYVIVO.DataTrace.Business.DataTraceWorkOrders
{
    public class DataTraceWorkOrderController : DomainController
    {
        public virtual void SynDataTrace(WorkOrderMsg msg, TraceMainData mainData)
        {
            var er = AppRuntime.Service.Resolve<DataTraceBusinessController>();
            var wo = er.GetWorkOrderByIdIgnoreFilter(msg.WorkOrderId);
            // If the work order is missing, no record and no detail entry are written; the sync
            // handler still sends its queue message afterwards.
            if(wo == null)
            {
                return;
            }

            // Complete is reached only if both the save and the detail sync return without
            // throwing; an exception leaves the block before it.
            using (var tran = DbAccesserFactory.TransactionScope(DataTraceBusinessEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                CreateDataTraceWorkOrder(wo, mainData);

                // The full type name marks which trace section this detail entry covers, and
                // IsFinish true records that section as done.
                AppRuntime.Service.Resolve<TraceMainDtlController>().SyncTraceMainDtl(new TraceMainDtlMsg()
                {
                    TraceMainDataId = mainData.Id,
                    EntityType = typeof(DataTraceWorkOrder).FullName,
                    IsFinish = true,
                });

                // completes the transaction.
                tran.Complete();
            }
        }

        /// <summary>
        /// 生成追溯工单
        /// </summary>
        /// <param name="wo"></param>
        /// <param name="mainData"></param>
        /// <returns></returns>
        private DataTraceWorkOrder CreateDataTraceWorkOrder(WorkOrder wo, TraceMainData mainData)
        {
            var entity = new DataTraceWorkOrder();
            entity.TraceMainDataId =mainData.Id;
            // If the catalog entry is missing, the null-conditional and ?? leave DocumentNo as an
            // empty string rather than null.
            entity.DocumentNo = AppRuntime.Service.Resolve<CatalogController>().GetCatalog("EAPPROVAL_DOCUMENT", "订单生产任务单")?.Name ?? "";
            entity.ErpWorkOrderNo = wo.ErpWorkOrderNo;
            entity.ErpWorkOrderLineNo = wo.ErpWorkOrderLineNo;
            entity.PlanQty = wo.PlanQty;
            // Some fields are renamed in transit, for example ProductCode to ItemCode, FConveyDate
            // to PostDate and ReleaseId to PostUserId.
            entity.ItemCode = wo.ProductCode;
            entity.ItemName = wo.ProductName;
            entity.SpecificationModel = wo.SpecificationModel;
            entity.WorkShopName = wo.WorkShopName;
            entity.ResourceName = wo.ResourceName;
            entity.PostDate = wo.FConveyDate;
            entity.PlanStartDate = wo.PlanBeginDate;
            entity.PlanEndDate = wo.PlanEndDate;
            entity.SoCode = wo.SaleOrderNo;
            entity.CustomerName = wo.CustomerName;
            entity.WorkOrderTypeEnum = wo.WorkOrderTypeEnum;
            entity.PostUserId = wo.ReleaseId;
            entity.PostUserName = wo.ReleaseName;
            // Every new record starts in Pending audit state.
            entity.AuditState = DataTraceAuditState.Pending;
            // The save runs inside the transaction opened by SynDataTrace, so it persists only if
            // that scope completes.
            RepositoryFactory.Save(entity);
            return entity;
        }

        public virtual EntityList<DataTraceWorkOrder> GetDataTraceWorkOrder(double traceMainDataId)
        {
            var query = this.Query<DataTraceWorkOrder>();
            query.Where(p => p.TraceMainDataId == traceMainDataId);
            // With no matching rows this returns an empty list.
            return query.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

    }


}
