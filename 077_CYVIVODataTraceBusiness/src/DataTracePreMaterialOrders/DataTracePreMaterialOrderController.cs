/*
 * Builds, checks and lists the traced requisition records. SynDataTrace loads the WorkFeedSO bill
 * named in a push message and, inside one transaction, creates the record and its details from the
 * bill, its work order and its shipping assignments, then marks the trace detail for this entity
 * type as finished. IsSyncFinished is the activity's completion test, and
 * GetDataTracePreMaterialOrder feeds the list view by trace main data id.
 */
using CYVIVO.CSM.Customers;
using CYVIVO.DataTrace.Business.Common;
using CYVIVO.DataTrace.Business.DataTracePreMaterialOrders;
using CYVIVO.DataTrace.TraceMainDatas;
using CYVIVO.Domain;
using CYVIVO.EventMessages.DataTrace.PushMsg.WorkFeedSO;
using CYVIVO.WMS.Shipment;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.Core.WorkOrders;
using CYVIVO.DataTrace.TraceMainDtls;
using CYVIVO.Services;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Common.Catalogs;

namespace CYVIVO.DataTrace.Business.DataTracePreMaterialOrders
{
    /// <summary>
    /// 追溯领料单域控制器
    /// </summary>
    public class DataTracePreMaterialOrderController : DomainController
    {
        public virtual void SynDataTrace(WorkFeedSOMsg msg, TraceMainData mainData)
        {
            // View properties are eager-loaded with the bill; a missing bill ends the call
            // quietly, with no record and no trace detail update.
            var bill = RF.GetById<WorkFeedSO>(msg.WorkFeedSOId, new EagerLoadOptions().LoadWithViewProperty());
            if (bill == null)
            {
                return;
            }

            // Record creation and the trace detail update share one scope on the data-trace
            // connection, so if either step throws, Complete is skipped and neither is committed.
            using (var scope = DbAccesserFactory.TransactionScope(DataTraceBusinessEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                //生成数据
                CreateDataTracePreMaterialOrder(bill, mainData, msg);

                //更新追溯明细
                var msgTemp = new TraceMainDtlMsg()
                {
                    TraceMainDataId = mainData.Id,
                    EntityType = typeof(DataTracePreMaterialOrder).FullName,
                    IsFinish = false
                };

                // The message is built with IsFinish false and set to true before the sync call,
                // so the trace detail is always reported as finished here.
                msgTemp.IsFinish = true;

                AppRuntime.Service.Resolve<TraceMainDtlController>().SyncTraceMainDtl(msgTemp);

                scope.Complete();
            }
        }

        /// <summary>
        /// 判断是否结束
        /// </summary>
        /// <param name="woId"></param>
        /// <returns></returns>
        public virtual bool IsSyncFinished(double woId, double traceMainDataId)
        {

            // Returns true only when a work order with this id exists and is in the InProgress
            // state; any other state or an unknown id gives false.
            var wo = Query<CYVIVO.Core.WorkOrders.WorkOrder>()
                .Where(p => p.State == WorkOrderState.InProgress && p.Id == woId).FirstOrDefault();
            if (wo == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 生成数据
        /// </summary>
        /// <param name="bill"></param>
        /// <param name="mainData"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        private DataTracePreMaterialOrder CreateDataTracePreMaterialOrder(WorkFeedSO bill, TraceMainData mainData, WorkFeedSOMsg msg)
        {
            //工单数据
            var wo = AppRuntime.Service.Resolve<DataTraceBusinessController>().GetWorkOrderByIdIgnoreFilter(bill.WorkOrderId);

            var data = new DataTracePreMaterialOrder()
            {
                TraceMainDataId = mainData.Id,
                DocumentNo = AppRuntime.Service.Resolve<CatalogController>().GetCatalog("EAPPROVAL_DOCUMENT", "生产领料单")?.Name ?? "",
                No = bill.No,
                ProdOrderNo = bill.ProdOrderNo,
                ProOrderLineNo = bill.ErpLineNo,
                CustomerName = wo.CustomerName,
                CustomerId = wo.CustomerId,
                ReceiveResourceName = wo.ResourceName,
                ReceiveDate = bill.CreateDate,
                BillCreateName = bill.CreateByName,
                SpecificationModel = wo.Product.SpecificationModel,
                ReceiveSignById = msg.ReceiveSignById,
                AuditState = Base.Common.DataTraceAuditState.NotPushed
            };
            // The id is generated before the details are built, because each detail copies data.Id
            // into its DataTraceId.
            data.GenerateId();

            //发料时间和发料人
            var assign = Query<WorkFeedSOAssign>().Where(p=>p.ShippingOrderId== bill.Id && p.ShipperId!=null).FirstOrDefault();
            if(assign!=null)
            {
                data.ShipSignById = assign.ShipperId;
                data.ShipDate = assign.ShippingDate;
            }

            // Keeps just the bill's assignments whose AssignId appears in msg.AssignIds, so an
            // empty id list yields a record with no detail rows.
            var assigns = Query<WorkFeedSOAssign>().Where(p => p.ShippingOrderId == bill.Id && msg.AssignIds.Contains(p.AssignId)).ToList(new EagerLoadOptions().LoadWithViewProperty());
            // Line numbers are strings counted from 1 in query order, so three assignments give
            // "1", "2" and "3".
            var lineNo = 1;
            foreach (var item in assigns)
            {
                var newItem = new DataTracePreMaterialOrderDetail()
                {
                    DataTraceId = data.Id,
                    LineNo = lineNo.ToString(),
                    ItemCode = item.ItemCode,
                    ItemName = item.ItemName,
                    ItemSpecification = item.ItemSpecificationModel,
                    LotCode = item.PickingLot?.LotAtt04,
                    UnitName = item.ItemUnitName,
                    RequestQty = item.AssignQty,
                    ShippingQty = item.ShippingQty.GetValueOrDefault(),
                    ErpWarehouseName = item.ShippingOrderDetail?.SourceErpWarehouse?.Name,
                    Remark = item.Remark,
                };

                lineNo++;
                data.DetailList.Add(newItem);
            }

            // Saving happens last, after the shipper fields and every detail row are in place on
            // the record.
            RepositoryFactory.Save(data);
            return data;
        }

        /// <summary>
        /// Returns the records linked to one trace main data id with view properties eager-loaded;
        /// the activity list queryer calls it to fill the list view.
        /// </summary>
        public virtual EntityList<DataTracePreMaterialOrder> GetDataTracePreMaterialOrder(double traceMainDataId)
        {
            var query = Query<DataTracePreMaterialOrder>();
            query.Where(p => p.TraceMainDataId == traceMainDataId);
            return query.ToList(options: new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
