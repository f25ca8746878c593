/*
 * Turns a warehouse return receipt (RetAsn) into a trace record attached to a running trace main
 * data entry, and later marks that record audited. SynDataTrace loads the receipt by msg.AsnId and
 * builds one DataTraceRetAsn through CreateDataTraceRetAsn, with one DataTraceRetAsnDetail per
 * receipt detail. It then saves the record and reports the step to TraceMainDtlController, all
 * inside one transaction on the data-trace connection. AuditSyncDataTrace later stamps audit
 * fields on the records matched by BillId, and GetDataTraceRetAsn reads records back by trace main
 * data id.
 */
using System;
using System.Linq;
using CYVIVO.Services;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Common.Catalogs;
using CYVIVO.Data;
using System.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.WMS.Receipt;
using CYVIVO.WorkFlow;
using Newtonsoft.Json;
using CYVIVO.DataSync;
using CYVIVO.DataTrace.Business.DataTraceWorkFlows.WorkOrder;
using CYVIVO.ProductIntfc;



using CYVIVO.DataTrace.Business.Common;
using CYVIVO.DataTrace.Activities.MessageQueue;
using CYVIVO.EventMessages.DataTrace.PushMsg.RetAsn;
using CYVIVO.DataTrace.TraceMainDtls;
using CYVIVO.DataTrace.TraceMainDatas;

namespace CYVIVO.DataTrace.Business.DataTraceRetAsns
{
    public partial class DataTraceRetAsnController : DomainController
    {
        /// <summary>
        /// Returns every record linked to the given trace main data id, with view properties
        /// eagerly loaded; an id with no records gives an empty list.
        /// </summary>
        public virtual EntityList<DataTraceRetAsn> GetDataTraceRetAsn(double traceMainDataId)
        {
            var queryer = Query<DataTraceRetAsn>();
            queryer.Where(p => p.TraceMainDataId == traceMainDataId);
            var result = queryer.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            return result;
        }
        /// <summary>
        /// Called by DataTraceRetAsnSyncHandler with a main data entry that has already been
        /// checked to have a flow instance, so the record and the progress update belong to a live
        /// flow.
        /// </summary>
        public virtual void SynDataTrace(RetAsnMsg msg, TraceMainData mainData)
        {
            using (var transaction = DbAccesserFactory.TransactionScope(DataTraceBusinessEntityDataProvider.ConnectionStringName))
            {
                var asn = RF.GetById<WMS.Receipt.RetAsn>(msg.AsnId, new EagerLoadOptions().LoadWithViewProperty());
                // An unknown receipt id is ignored silently: leaving the using block without
                // Complete commits nothing, no progress update is sent, and the caller still goes
                // on as if the sync succeeded.
                if (asn == null)
                {
                    return;
                }



                // Each call adds a new record and nothing checks whether this receipt was traced
                // before, so a repeated message yields a second record with the same BillId.
                var entityList = new EntityList<DataTraceRetAsn>();

                // 构建退料单跟踪
                var dataTraceAsn = CreateDataTraceRetAsn(asn, mainData);

                entityList.Add(dataTraceAsn);

                // Save is given a list holding only the one parent; its lines travel in the
                // parent's DetailList.
                RepositoryFactory.Save(entityList);

                // 更新流程进度
                var traceDetailMsg = new TraceMainDtlMsg()
                {
                    TraceMainDataId = mainData.Id,
                    EntityType = typeof(DataTraceRetAsn).FullName,
                    IsFinish = false,
                };

                //跟踪生产退料业务不能被重置
                traceDetailMsg.IsFinish = true;

                // IsFinish is true by this point whatever the initializer set, so this step is
                // reported finished as soon as the record is saved.
                AppRuntime.Service.Resolve<TraceMainDtlController>().SyncTraceMainDtl(traceDetailMsg);

                // Commit point, reached only when the receipt was found and both the save and the
                // progress update returned.
                transaction.Complete();
            }
        }
        /// <summary>
        /// Builds the record in memory without saving it. The work order supplies the ERP order,
        /// line and workshop codes, the receipt header supplies the bill, transaction, enterprise
        /// and creator fields, and the details are loaded by receipt number rather than id.
        /// </summary>
        private DataTraceRetAsn CreateDataTraceRetAsn(WMS.Receipt.RetAsn asn, TraceMainData mainData)
        {
            // 工单
            var workOrder = AppRuntime.Service.Resolve<DataTraceBusinessController>().GetWorkOrderByIdIgnoreFilter(asn.WorkOrderId);

            // 加载退料单明细
            var allDetails = AppRuntime.Service.Resolve<AsnService>().GetAsnDetailByAsnNo(asn.No, new EagerLoadOptions().LoadWithViewProperty());

            // DocumentCode falls back to an empty string when the catalog entry is missing,
            // TranscationName is null when the receipt has no transaction, and AuditState starts
            // unaudited until AuditSyncDataTrace updates it.
            var assembleMaterial = new DataTraceRetAsn()
            {
                TraceMainDataId = mainData.Id,
                DocumentCode = AppRuntime.Service.Resolve<CatalogController>().GetCatalog("EAPPROVAL_DOCUMENT", "生产退料记录表")?.Name ?? "", // 编码： 8.4
                BillId = asn.Id,
                BillNo = asn.No,


                TranscationName = asn.Transaction?.Name,
                EnterpriseName = asn.EnterpriseName,
                ProductOrgName = "示例企业",
                ErpWorkOrderNo = workOrder.ErpWorkOrderNo,
                ErpWorkOrderLineNo = workOrder.ErpWorkOrderLineNo,
                WhopShopCode = workOrder.WorkShopCode,
                LineCode = asn.EnterpriseCode, // 产线取车间的即可，无需子车间
                BillCreateDate = asn.CreateDate,
                BillCreateUser = asn.CreateByName,
                ReturnById = asn.CreateBy,
                AuditState = Base.Common.DataTraceAuditState.未审核,
            };

            // The id must exist before the loop because every detail copies it into
            // DataTraceRetAsnId; without it the lines would not carry their parent's id.
            assembleMaterial.GenerateId();

            // One line per receipt detail, in the order returned; an empty detail list yields a
            // record with no lines.
            foreach (var detail in allDetails)
            {
                var assembleMaterialDetail = new DataTraceRetAsnDetail
                {
                    DataTraceRetAsnId = assembleMaterial.Id,
                    BillNo = asn.No,
                    LineNo = detail.LineNo,

                    ItemCode = detail.ItemCode,
                    ItemName = detail.ItemName,
                    ItemManagerName = detail.ItemManagerName,
                    ItemManagerId = detail.Item?.ItemManagerId,
                    FEvtatroBasecgzx = detail.Item?.FEvtatroBasecgzx?.Name,
                    SpecificationModel = detail.ItemSpecificationModel,
                    LotCode = detail.Lot,
                    UnitName = detail.ItemUnitName,

                    RequestQty = detail.ExpectQty,
                    ReturnQty = detail.GroundingQty,
                    WarehouseId = asn.WarehouseId,
                    WarehouseCode = asn.WarehouseCode,
                    WarehouseName = asn.WarehouseName,

                    Remark = detail.Remark
                };
                assembleMaterial.DetailList.Add(assembleMaterialDetail);
            }

            return assembleMaterial;
        }
        /// <summary>
        /// Marks every record whose BillId equals msg.AsnId as audited, with the message's employee
        /// and the local server time. It updates rows directly without loading entities, so no
        /// match changes nothing and raises no error, and duplicate records for one receipt are all
        /// updated.
        /// </summary>
        public virtual void AuditSyncDataTrace(RetAsnAuditMsg msg, TraceMainData mainData)
        {
            using (var transaction = DbAccesserFactory.TransactionScope(DataTraceBusinessEntityDataProvider.ConnectionStringName))
            {
                // 审核
                DB.Update<DataTraceRetAsn>()
                    .Set(p => p.AuditState, Base.Common.DataTraceAuditState.已审核)
                    .Set(p => p.AuditById, msg.EmployeeId)
                    .Set(p => p.AuditDate, DateTime.Now)
                    .Where(p => p.BillId == msg.AsnId)
                    .Execute();

                transaction.Complete();
            }
        }


    }
}
