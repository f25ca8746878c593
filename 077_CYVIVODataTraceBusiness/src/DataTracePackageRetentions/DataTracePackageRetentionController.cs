/*
 * Creates and reads DataTracePackageRetention records. SynDataTrace is the write path and runs
 * inside one transaction scope. It saves a new record for the message's work order, then passes
 * IsFinish false for this entity type to TraceMainDtlController.
 */
using System.Linq;
using CYVIVO.Common.Catalogs;
using CYVIVO.Core.Common;
using CYVIVO.Data;
using CYVIVO.DataSync.DataSyncPush;
using CYVIVO.DataTrace.Business.Common;
using CYVIVO.DataTrace.Business.DataTracePreMaterialOrders;
using CYVIVO.DataTrace.TraceMainDatas;
using CYVIVO.DataTrace.TraceMainDtls;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.DataTrace.PushMsg.PackageRetention;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Services;

namespace CYVIVO.DataTrace.Business.DataTracePackageRetentions
{
    public class DataTracePackageRetentionController : DomainController
    {
        /// <summary>
        /// Returns the first record with this trace main data id, or null, with view properties
        /// such as ItemName loaded.
        /// </summary>
        public virtual DataTracePackageRetention GetDataTracePackageRetention(double traceMainDataId)
        {
            return Query<DataTracePackageRetention>()
                .Where(p => p.TraceMainDataId == traceMainDataId)
                .FirstOrDefault(new EagerLoadOptions()
                    .LoadWithViewProperty()
                     );
        }


        public virtual void SynDataTrace(PackageRetentionMsg msg, TraceMainData mainData)
        {
            // Both the save and the detail sync run under this scope; Complete is reached only
            // when neither throws.
            using var txScope = DbAccesserFactory.TransactionScope(DataTraceBusinessEntityDataProvider.ConnectionStringName);

            // When the work order is not found no record is saved, yet the detail sync below still
            // runs.
            CreateDataTracePackageRetention(msg, mainData);
            AppRuntime.Service.Resolve<TraceMainDtlController>().SyncTraceMainDtl(new TraceMainDtlMsg()
            {
                TraceMainDataId = mainData.Id,
                EntityType = typeof(DataTracePackageRetention).FullName,
                IsFinish = false
            });
            txScope.Complete();
        }

        private void CreateDataTracePackageRetention(PackageRetentionMsg msg, TraceMainData mainData)
        {
            var workOrder = AppRuntime.Service.Resolve<DataTraceBusinessController>().GetWorkOrderByIdIgnoreFilter(msg.WorkOrderId);
            if(workOrder == null)
            {
                return;
            }

            // DocumentNo comes from the EAPPROVAL_DOCUMENT catalog entry, and a missing entry or
            // name gives an empty string; ItemId is the work order's ProductId.
            RepositoryFactory.Save(new DataTracePackageRetention()
            {
                TraceMainDataId = mainData.Id,
                DocumentNo = AppRuntime.Service.Resolve<CatalogController>().GetCatalog("EAPPROVAL_DOCUMENT", "包装留样单")?.Name ?? "",
                WorkOrderId = msg.WorkOrderId,
                ItemId = workOrder.ProductId,
            });

        }
    }
}
