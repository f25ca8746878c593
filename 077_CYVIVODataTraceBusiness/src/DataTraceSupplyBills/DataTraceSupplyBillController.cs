/*
 * Keeps trace copies of production supply bills for a trace main data record, driven by two pushed
 * messages. SynDataTrace loads the WorkFeedSO named in the message. Inside one transaction it
 * creates or rebuilds the DataTraceSupplyBill and its detail lines from the shipped assignment
 * rows, then reports an open supply-bill entry to TraceMainDtlController. ReceiveDataTrace later
 * finds that trace bill by bill number, marks it signed once every shipping serial row is
 * received, and records the receiver. When the work order is executed and every trace bill of the
 * main data is signed, it reports the entry as finished. ReceiveDataTrace changes nothing unless
 * SynDataTrace has already saved a trace bill with the same number.
 */
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.DataTrace.Activities.MessageQueue;
using CYVIVO.DataTrace.TraceMainDatas;
using CYVIVO.DataTrace.TraceMainDtls;
using CYVIVO.EventMessages.DataTrace.PushMsg.SupplyBill;
using CYVIVO.Services;
using CYVIVO.WMS.Shipment;
using System;
using System.Linq;
using CYVIVO.Common.Catalogs;
using CYVIVO.DataTrace.Base.Common;
using CYVIVO.DataTrace.Business.Common;
using CYVIVO.DataTrace.Business.DataTraceWorkFlows.WorkOrder;
using CYVIVO.Domain.Validation;
using CYVIVO.MES.WorkOrders;

namespace CYVIVO.DataTrace.Business.DataTraceSupplyBills
{
    public class DataTraceSupplyBillController : DomainController
    {
        /// <summary>
        /// 通过追溯主数据查询追溯补料单
        /// </summary>
        /// <param name="traceMainDataId"></param>
        /// <returns></returns>
        public virtual EntityList<DataTraceSupplyBill> GetDataTraceSupplyBill(Double traceMainDataId)
        {
            IEntityQueryer<DataTraceSupplyBill> query = Query<DataTraceSupplyBill>();
            query.Where(p => p.TraceMainDataId == traceMainDataId);
            // Returns every trace supply bill linked to the given main data id, with view
            // properties loaded along with them.
            EntityList<DataTraceSupplyBill> lists = query.ToList(loadOption: new EagerLoadOptions().LoadWithViewProperty());
            return lists;
        }

        /// <summary>
        /// 判断是否可以完成追溯主数据
        /// </summary>
        /// <param name="woId">工单ID</param>
        /// <param name="traceMainDataId">追溯数据ID</param>
        /// <returns></returns>
        public virtual Boolean IsSyncFinished(double woId, double traceMainDataId)
        {
            // 查询已完工的工单
            CYVIVO.Core.WorkOrders.WorkOrder query = Query<CYVIVO.Core.WorkOrders.WorkOrder>().Where(p => p.State == CYVIVO.Core.WorkOrders.WorkOrderState.Executed && p.Id == woId).FirstOrDefault();
            // The result depends only on whether the work order with woId exists and is in the
            // Executed state. A missing order or any other state gives false.
            if (query == null)
            {
                return false;
            }
            return true;
        }

        // 补料单推送数据
        public virtual void SynDataTrace(SupplyBillMsg msg, TraceMainData mainData)
        {
            //补料单
            WorkFeedSO bill = RF.GetById<WorkFeedSO>(msg.SupplyBillId, new  EagerLoadOptions().LoadWithViewProperty());
            // An unknown supply bill ends the call before any transaction is opened, so no trace
            // data is written.
            if (bill == null)
            {
                return;
            }

            // The trace bill save and the main-detail sync share one transaction on the data-trace
            // connection. If either throws before Complete, neither is committed.
            using (SingleTransactionScope tran =
                   DbAccesserFactory.TransactionScope(DataTraceBusinessEntityDataProvider.ConnectionStringName))
            {
                // 生成追溯补料单
                CreateDataTraceSupplyBill(bill, mainData, msg);
                // IsFinish false marks the supply-bill entry of the main data as still open.
                // ReceiveDataTrace sends the matching message with true once all bills of the main
                // data are signed.
                TraceMainDtlMsg traceMainDtlMsg = new TraceMainDtlMsg()
                {
                    TraceMainDataId = mainData.Id,
                    EntityType = typeof(DataTraceSupplyBill).FullName,
                    IsFinish = false
                };
                AppRuntime.Service.Resolve<TraceMainDtlController>().SyncTraceMainDtl(traceMainDtlMsg);
                tran.Complete();
            }
        }

        /// <summary>
        /// 生成追溯补料单数据
        /// </summary>
        /// <param name="bill"></param>
        /// <param name="mainData"></param>
        /// <param name="msg"></param>
        private DataTraceSupplyBill CreateDataTraceSupplyBill(WorkFeedSO bill, TraceMainData mainData, SupplyBillMsg msg)
        {
            // 获取已经发货的补料单分配明细
            var workFeedSO = this.Query<WorkFeedSOAssign>()
                .Where(p => p.ShippingOrderId == bill.Id && p.ShipperId != null)
                .ToList(loadOption: new EagerLoadOptions().LoadWithViewProperty());
            // Only assignment rows that have a shipper set are read, and the first one supplies
            // the shipper and ship date for the header. If none has shipped, firstData is null,
            // the header keeps its current shipper fields and the detail list ends up empty.
            var firstData = workFeedSO.FirstOrDefault();
            // The work order supplies the customer, resource and specification values, which are
            // only used when a new trace bill is built.
            WorkOrder wo = AppRuntime.Service.Resolve<DataTraceBusinessController>().GetWorkOrderByIdIgnoreFilter(bill.WorkOrderId);
            // An existing trace bill is matched by bill number rather than by main data. A
            // repeated message for the same supply bill therefore updates one record, and that
            // record keeps the TraceMainDataId it was created with.
            DataTraceSupplyBill supply =
                Query<DataTraceSupplyBill>().Where(p => p.No == bill.No).FirstOrDefault();
            if (supply == null)
            {
                supply = new DataTraceSupplyBill()
                {
                    TraceMainDataId = mainData.Id,
                    DocumentNo = AppRuntime.Service.Resolve<CatalogController>().GetCatalog("EAPPROVAL_DOCUMENT", "生产补料单")?.Name ?? "",
                    No = bill.No,
                    ProdOrderNo = bill.ProdOrderNo,
                    ProOrderLineNo = bill.ErpLineNo,
                    CustomerName = wo.CustomerName,
                    CustomerId = wo.CustomerId,
                    ReceiveResourceName = wo.ResourceName,
                    ReceiveDate = bill.CreateDate,
                    BillCreateName = bill.CreateByName,
                    SpecificationModel = wo.Product.SpecificationModel,
                    AuditState = DataTraceAuditState.未签收
                };
                // The id is assigned before the details are built so that each detail's
                // DataTraceId can point at it.
                supply.GenerateId();
            }
            else
            {
                // Clearing the existing details means the list is always rebuilt from the current
                // shipped assignments, so line numbers restart at 1.
                supply.DetailList.Clear();
            }
            if (firstData != null)
            {
                supply.ShipSignById = firstData.ShipperId;
                supply.ShipDate = firstData.ShippingDate;
            }
            // Line numbers are strings counted in query order: three shipped assignments give
            // lines "1", "2" and "3".
            Int32 index = 1;
            foreach (WorkFeedSOAssign assign in workFeedSO)
            {
                // A null shipped quantity is stored as 0. A missing picking lot, shipping detail
                // or warehouse leaves the matching field null instead of throwing.
                DataTraceSupplyBillDetail detail = new DataTraceSupplyBillDetail()
                {
                    DataTraceId = supply.Id,
                    LineNo = index.ToString(),
                    ItemCode = assign.ItemCode,
                    ItemName = assign.ItemName,
                    ItemSpecification = assign.ItemSpecificationModel,
                    LotCode = assign.PickingLot?.LotAtt04,
                    UnitName = assign.ItemUnitName,
                    RequestQty = assign.AssignQty,
                    ShippingQty = assign.ShippingQty ?? 0,
                    ErpWarehouseName = assign.ShippingOrderDetail?.SourceErpWarehouse?.Name,
                    Remark = assign.Remark
                };
                index++;
                supply.DetailList.Add(detail);
            }
            // The header and its rebuilt detail list are saved in one call inside the caller's
            // transaction.
            RepositoryFactory.Save(supply);
            return supply;
        }


        /// <summary>
        /// 处理收货推送同步
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="mainData"></param>
        public virtual void ReceiveDataTrace(SupplyBillReceiveMsg msg, TraceMainData mainData)
        {
            //发货单
            WorkFeedSO workFeedSO = RF.GetById<WorkFeedSO>(msg.SupplyBillId,new EagerLoadOptions().LoadWithViewProperty());
            // An unknown supply bill returns before any transaction is opened.
            if (workFeedSO == null)
            {
                return;
            }
            using (SingleTransactionScope tran =
                   DbAccesserFactory.TransactionScope(DataTraceBusinessEntityDataProvider.ConnectionStringName))
            {
                //查询是否生成追溯补料单
                DataTraceSupplyBill supply =
                    Query<DataTraceSupplyBill>().Where(p => p.No == workFeedSO.No).FirstOrDefault();
                // If no trace bill has been created yet, returning leaves the using block without
                // Complete, so the receive message has no effect.
                if (supply == null)
                {
                    return;
                }
                //明细数据 如果明细行都收货 追溯补料单为完成
                var signOrder = Query<ShippingOrderSn>().Where(p => p.ShippingOrderId == workFeedSO.Id).ToList();
                // The signed state is only set when at least one shipping serial row exists and
                // all of them are received. With no rows, or with some rows not received, the
                // state is left as it was. It is never set back to unsigned here.
                if (signOrder.Any())
                {
                    if (signOrder.All(p => p.IsReceive))
                    {
                        supply.AuditState = DataTraceAuditState.已签收;
                    }
                }
                //收货人
                supply.ReceiveSignById = msg.ReceiveBy;
                // The receiver is recorded on every receive message, even when not all rows are
                // received, so the most recent message's receiver is kept.
                RepositoryFactory.Save(supply);
                WorkOrder workOrder =
                    AppRuntime.Service.Resolve<DataTraceBusinessController>()
                        .GetWorkOrderByIdIgnoreFilter(workFeedSO.WorkOrderId);
                // Finishing the main-data entry requires the work order to be executed. Otherwise
                // only the bill's own state and receiver are saved.
                if (workOrder.State == CYVIVO.Core.WorkOrders.WorkOrderState.Executed)
                {
                    EntityList<DataTraceSupplyBill> supplyBill =
                        Query<DataTraceSupplyBill>().Where(p => p.TraceMainDataId == mainData.Id).ToList();
                    if (supplyBill.Any())
                    {
                        // The finish message goes out only when the main data has at least one
                        // trace bill and every one is signed. For example, with two bills of which
                        // one is signed, nothing is sent.
                        if (supplyBill.All(p => p.AuditState == DataTraceAuditState.已签收))
                        {
                            TraceMainDtlMsg traceMainDtlMsg = new TraceMainDtlMsg()
                            {
                                TraceMainDataId = mainData.Id,
                                EntityType = typeof(DataTraceSupplyBill).FullName,
                                IsFinish = true
                            };
                            AppRuntime.Service.Resolve<TraceMainDtlController>().SyncTraceMainDtl(traceMainDtlMsg);
                        }
                    }
                }
                // Complete is reached on every path past the null check, so the save and any
                // finish sync are committed together.
                tran.Complete();
            }
        }
    }
}
