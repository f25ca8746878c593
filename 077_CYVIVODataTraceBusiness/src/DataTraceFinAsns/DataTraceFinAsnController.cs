/*
 * Turns a finished-goods receipt message into trace records for a running trace. SynDataTrace
 * loads the receipt and skips anything that is not a product storage order. It saves a
 * DataTraceFinAsn built by CreateDataTraceFinAsn, with one detail per receipt line, then syncs the
 * trace main detail entry and creates the product release bill. The release bill step copies every
 * TraceMainDtl of the same trace into its own detail rows, then syncs a release-bill entry. All
 * writes in SynDataTrace happen after the transaction scope opens, and Complete is called only at
 * the end.
 */
using CYVIVO.Common.Catalogs;
using CYVIVO.Core.Enums;
using CYVIVO.CSM;
using CYVIVO.Data;
using CYVIVO.DataSync;
using CYVIVO.DataSync.DataSyncPush;
using CYVIVO.DataTrace.Activities.MessageQueue;
using CYVIVO.DataTrace.Base.Common;
using CYVIVO.DataTrace.Business.Common;
using CYVIVO.DataTrace.Business.DataTraceWorkFlows.WorkOrder;
using CYVIVO.DataTrace.Business.ProductAllowPass;
using CYVIVO.DataTrace.TraceMainDatas;
using CYVIVO.DataTrace.TraceMainDtls;
using CYVIVO.Domain;
using CYVIVO.EventMessages.DataTrace.PushMsg.FinAsn;
using CYVIVO.MES.WorkOrders;
using CYVIVO.PQC.FinInspBills;
using CYVIVO.ProductIntfc.ProductStorages;
using CYVIVO.WMS.Receipt;
using System.Linq;

namespace CYVIVO.DataTrace.Business.DataTraceFinAsns
{
    /// <summary>
    /// 追溯成品入库单控制器
    /// </summary>
    public partial class DataTraceFinAsnController : DomainController
    {
        #region 查询

        public virtual EntityList<DataTraceFinAsn> GetDataTraceFinAsn(double traceMainDataId)
        {
            // Filters on the trace main data id and eager-loads view properties with the rows.
            var query = Query<DataTraceFinAsn>();
            query.Where(p => p.TraceMainDataId == traceMainDataId);
            var eagerLoadOptions = new EagerLoadOptions().LoadWithViewProperty();
            var result = query.ToList(null, eagerLoadOptions);
            return result;
        }
        #endregion


        /// <summary>
        /// 推送成品入库单
        /// </summary>
        public virtual void SynDataTrace(FinAsnMsg msg, TraceMainData mainData)
        {
            // Every save below, including those inside CreateProductAllowPassBill, happens between
            // opening this scope and tran.Complete. An early return or an exception leaves
            // Complete uncalled.
            using var tran = DbAccesserFactory.TransactionScope(DataTraceBusinessEntityDataProvider.ConnectionStringName);
            //成品入库单
            var asn = RF.GetById<Asn>(msg.AsnId, new EagerLoadOptions().LoadWithViewProperty());
            // A receipt id that does not resolve, or a receipt of any other order type, ends the
            // method before anything is saved.
            if (asn == null || asn.OrderType != OrderType.ProductStorageOrder)
            {
                return;
            }


            //保存追溯成品入库单
            var list = new EntityList<DataTraceFinAsn>();
            var finAsn = CreateDataTraceFinAsn(asn, mainData);
            list.Add(finAsn);
            // The receipt is saved first. The release bill created later refers to finAsn.Id and
            // sums finAsn.DetailList.
            RepositoryFactory.Save(list);

            //推送追溯记录主表成品入库单明细
            var dtlMsg = new TraceMainDtlMsg
            {
                TraceMainDataId = mainData.Id,
                EntityType = typeof(DataTraceFinAsn).FullName,
                IsFinish = false
            };
            //如果工单入库数量等于成品入库单入库数量，即为生产完成
            if (ValidateWorkOrderAllInstorage(msg.WorkOrderId))
            {
                dtlMsg.IsFinish = true;
            }
            AppRuntime.Service.Resolve<TraceMainDtlController>().SyncTraceMainDtl(dtlMsg);
            // Runs after the receipt entry has been synced, so the TraceMainDtl rows it copies are
            // read after that sync.
            CreateProductAllowPassBill(finAsn);
            tran.Complete();
        }




        /// <summary>
        /// 创建追溯成品入库单
        /// </summary>
        private DataTraceFinAsn CreateDataTraceFinAsn(Asn asn, TraceMainData mainData)
        {
            // The work order is read ignoring filters. Its ERP order number, line number and
            // resource become header fields of the receipt.
            var workOrder = AppRuntime.Service.Resolve<DataTraceBusinessController>().GetWorkOrderByIdIgnoreFilter(asn.WorkOrderId);
            var asnDetails = AppRuntime.Service.Resolve<AsnService>().GetAsnDetails(asn.Id, new EagerLoadOptions().LoadWithViewProperty());
            var finInspBill = AppRuntime.Service.Resolve<DataTraceBusinessController>().GetFinInspBillByIdIgnoreFilter(workOrder.Id);

            // Delivery fields come from the receipt's creator and creation time, and consignee
            // fields from its last updater and update time. Inspection fields stay null when no
            // inspection bill is found. DocumentNo falls back to an empty string when the catalog
            // entry is missing.
            DataTraceFinAsn finAsn = new DataTraceFinAsn
            {
                TraceMainDataId = mainData.Id,
                DocumentNo = AppRuntime.Service.Resolve<CatalogController>().GetCatalog("EAPPROVAL_DOCUMENT", "成品入库单")?.Name ?? "",
                No = asn.No,
                WorkOrderId = workOrder.Id,
                Remark = asn.Remark,
                DeliveryById = asn.CreateBy,           //交货人
                DeliveryDate = asn.CreateDate,         //交货日期
                InspectorId = finInspBill?.InspectorId,          //品管员
                CheckDate = finInspBill?.UpdateDate,                   //检验日期
                ConsigneeId = asn.UpdateBy,           //收货人
                CollectDate = asn.UpdateDate,       //收货日期  
                ErpWorkOrderNo = workOrder.ErpWorkOrderNo,
                ErpWorkOrderLineNo = workOrder.ErpWorkOrderLineNo,
                EnterpriseId = workOrder.ResourceId,
                EnterpriseName = workOrder.ResourceName,
                BillCreateDate = asn.CreateDate,
                AuditState = DataTraceAuditState.待审核,
                AllowPassState = "否"
            };
            // The id is generated before saving so each detail below can carry it as
            // DataTraceFinAsnId.
            finAsn.GenerateId();

            foreach (var item in asnDetails)
            {
                // Each receipt line becomes one detail, with its quantity taken from ExpectQty.
                DataTraceFinAsnDetail finAsnDetail = new DataTraceFinAsnDetail
                {
                    DataTraceFinAsnId = finAsn.Id,
                    ItemId = item.ItemId,
                    ItemCode = item.ItemCode,
                    ItemName = item.ItemName,
                    SpecificationModel = item.ItemSpecificationModel,
                    UnitName = item.ItemUnitName,
                    Qty = item.ExpectQty,
                };
                finAsn.DetailList.Add(finAsnDetail);
            }

            return finAsn;
        }

        #region 维护产品放行记录表


        /// <summary>
        /// 维护产品放行记录表
        /// </summary>
        /// <param name="finAsn"></param>
        public virtual void CreateProductAllowPassBill(DataTraceFinAsn finAsn)
        {

            var workOrder = AppRuntime.Service.Resolve<DataTraceBusinessController>().GetWorkOrderByIdIgnoreFilter(finAsn.WorkOrderId);

            // Qty totals the detail quantities: lines of 40 and 60 give 100, and a receipt with no
            // lines gives 0. The bill starts as 未提交, while the receipt starts as 待审核.
            var bill = new ProductAllowPassBill()
            {
                TraceMainDataId = finAsn.TraceMainDataId,
                WorkOrderId = finAsn.WorkOrderId,
                DocumentNo = AppRuntime.Service.Resolve<CatalogController>().GetCatalog("EAPPROVAL_DOCUMENT", "成品放行记录表")?.Name ?? "",
                ProductName = workOrder.ProductName,
                ProductCode = workOrder.ProductCode,
                ProductModelCode = workOrder.ProductModelCode,
                ProductModelName = workOrder.ProductModelName,
                ProductSpecificationModel = workOrder.Product.SpecificationModel,
                ProdOrderNo = workOrder.ErpWorkOrderNo,
                ProOrderLineNo = workOrder.ErpWorkOrderLineNo,
                Qty = finAsn.DetailList.Sum(p => p.Qty),
                DataTraceFinAsnId = finAsn.Id,
                FinAsnNo = finAsn.No,
                AuditState = DataTraceAuditState.未提交
            };
            // The id is generated before saving so the detail rows below can point at bill.Id.
            bill.GenerateId();

            RepositoryFactory.Save(bill);

            // Copies each trace step of the same trace as it stands now. This code does not update
            // the copied state, finish flag or sort index later.
            var traceMainDtls = Query<TraceMainDtl>()
            .Where(p => p.TraceMainDataId == finAsn.TraceMainDataId).ToList();


            EntityList<ProductAllowPassBillDetail> list = new EntityList<ProductAllowPassBillDetail>();
            foreach (var item in traceMainDtls)
            {
                var detail = new ProductAllowPassBillDetail
                {
                    EntityType = item.EntityType,
                    SortIndex = item.SortIndex,
                    TraceMainDtlState = item.TraceMainDtlState,
                    RecordName = item.Name,
                    IsCompleted = item.IsFinish,
                    ProductAllowPassBillId = bill.Id
                };
                list.Add(detail);
            }
            RepositoryFactory.Save(list);

            // The release bill is registered as a trace step only after the copy above was read.
            AppRuntime.Service.Resolve<TraceMainDtlController>().SyncTraceMainDtl(new TraceMainDtlMsg()
            {
                TraceMainDataId = finAsn.TraceMainDataId,
                EntityType = typeof(ProductAllowPassBill).FullName,
                IsFinish = false
            });

        }

        #endregion
    }
}
