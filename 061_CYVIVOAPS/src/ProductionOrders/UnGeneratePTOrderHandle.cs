/*
 * Reverts production orders in state 已生产 to 未排 by deleting their process tech orders and the data
 * built from them. GetBaseData loads the orders and groups their tech orders by order id;
 * ValidateTechOrder keeps the orders that pass CheckCancelOrder and collects a message line for
 * each rejected one. The private UnGenerateTechOrder then resets the kept orders, marks their tech
 * orders and event schedules deleted, and saves everything in one transaction. The returned text
 * holds every failure line and, when orders were reverted, a success line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.Common.AdvancePlans;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Utils;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.APS.MRP.DemandManagements.Events;
using ProcessTechOrderStatus = CYVIVO.APS.Common.Schedulings.ProcessTechOrderState;

namespace CYVIVO.APS.ProductionOrders
{
    public class UnGeneratePTOrderHandle
    {
        protected List<ProductOrder> ProductOrderList { get; set; }

        /// <summary>
        /// Tech orders of the 已生产 orders keyed by product order id; an order without tech orders
        /// has no entry.
        /// </summary>
        protected Dictionary<double, List<ProcessTechOrder>> ProcessTechOrderDic { get; set; }

        /// <summary>
        /// Filled by ValidateTechOrder with the orders that passed, then reset and saved by the
        /// private UnGenerateTechOrder.
        /// </summary>
        public List<ProductOrder> ValidateProductOrderList { get; set; }

        public UnGeneratePTOrderHandle()
        {
            ValidateProductOrderList = new List<ProductOrder>();
        }


        public virtual string UnGenerateTechOrder(List<double> productOrderIds)
        {
            string msg = string.Empty;

            GetBaseData(productOrderIds);

            // Returns an empty message when no order is found or none has tech orders, e.g. when
            // none is in state 已生产, so no per-order failure lines are reported in that case.
            if (ProductOrderList.Count == 0 || ProcessTechOrderDic.Count == 0)
                return msg;
            msg = ValidateTechOrder();

            if (ValidateProductOrderList.Count > 0)
            {
                msg = UnGenerateTechOrder(msg);
            }
            return msg;
        }

        private void GetBaseData(List<double> productOrderIds)
        {
            ProductOrderList = AppRuntime.Service.Resolve<ProductOrderController>().GetProductOrders(productOrderIds).ToList();

            // Tech orders are loaded only for orders in state 已生产; the others fail
            // CheckCancelOrder anyway.
            var ords = ProductOrderList.Where(p => p.OrderState == ProductOrderState.已生产).Select(p => p.Id).Distinct().ToList();
            var processTechOrders = AppRuntime.Service.Resolve<ProcessTechOrderController>().GetTechOrderListByOrderIds(ords);

            ProcessTechOrderDic = processTechOrders.GroupBy(p => p.ProductOrderId).ToDictionary(p => p.Key,
                p => p.ToList());
        }


        /// <summary>
        ///     验证是否能释放制程单
        /// </summary>
        /// <returns></returns>
        private string ValidateTechOrder()
        {
            string msg = string.Empty;

            foreach (ProductOrder productOrder in ProductOrderList)
            {
                string orderMsg = CheckCancelOrder(string.Empty, productOrder);
                msg += orderMsg;
                // The message accumulates, so only this order's own message decides whether it is
                // skipped.
                if (orderMsg.Length > 0)
                    continue;
                ValidateProductOrderList.Add(productOrder);
            }
            return msg;
        }


        /// <summary>
        /// Appends one line to errMsg and returns at the first failing check; an order in state 已生产
        /// with no dictionary entry passes.
        /// </summary>
        private string CheckCancelOrder(string errMsg, ProductOrder productOrder)
        {
            if (productOrder.OrderState != ProductOrderState.已生产)
            {
                errMsg +=
                    "生产订单[{0}]的状态为：{1},撤销制程单失败！\n".L10N()
                        .FormatArgs(productOrder.Code, productOrder.OrderState.EnumToLabel());
                return errMsg;
            }
            List<ProcessTechOrder> processTechOrders = null;
            if (ProcessTechOrderDic.TryGetValue(productOrder.Id, out processTechOrders))
            {
                // A single tech order not in state 待排 blocks the whole product order.
                if (processTechOrders.Any(p => p.OrderState != ProcessTechOrderStatus.待排))
                {
                    errMsg +=
                        "生产订单[{0}]的制程单存在已排状态,撤销制程单失败！\n".L10N()
                            .FormatArgs(productOrder.Code);
                    return errMsg;
                }
            }
            return errMsg;
        }



        /// <summary>
        /// Tech orders and orders are only changed in memory here; nothing is written until the
        /// transaction below.
        /// </summary>
        private string UnGenerateTechOrder(string msg)
        {
            List<ProcessTechOrder> techOrderList = new List<ProcessTechOrder>();
            foreach (ProductOrder productOrder in ValidateProductOrderList)
            {
                List<ProcessTechOrder> lstTechOrder = null;
                if (ProcessTechOrderDic.TryGetValue(productOrder.Id, out lstTechOrder))
                {
                    lstTechOrder.ForEach(p => p.PersistenceStatus = PersistenceStatus.Deleted);
                    techOrderList.AddRange(lstTechOrder);
                }
                productOrder.TopOrderId = null;
                productOrder.TopOrder = null;
                productOrder.OrderState = ProductOrderState.未排;
                productOrder.SuggestStart = null;
                productOrder.SuggestEnd = null;
                productOrder.ReviewStatus = ReviewStatus.未审核;
                productOrder.AssignBasis = null;
                productOrder.MarkModifiedIfUnchanged();
            }
            msg += "撤销制程单成功！\n".L10N();

            var productOrderIds = ValidateProductOrderList.Select(p=>p.Id).ToList();

            var productBomHandle = new ProductOrderHandle.GenerateProcessTechOrderBomHandle();

            var calHandle = new UnGenerateCriticalEventHandle();
            var pd = calHandle.UnGenerateEventSchedule(techOrderList);

            List<ProductOrder> updateOrders = new List<ProductOrder>();
            updateOrders.AddRange(ValidateProductOrderList);
            var handle = new UpdateOrdersRelationHandle();
            // No relations are passed here; the handle works from the reset orders and the deleted
            // tech orders, and may replace either list through ref.
            handle.UpdateOrdersRelation(ref updateOrders, ref techOrderList, null);

            EntityList<ProductOrder> productOrdersToSave = new EntityList<ProductOrder>();
            productOrdersToSave.AddRange(updateOrders);

            EntityList<ProcessTechOrder> techOrdersToSave = new EntityList<ProcessTechOrder>();
            techOrdersToSave.AddRange(techOrderList);

            // Taken before the transaction and used both for the SAM row deletes and the published
            // event.
            var delTechOrderIds = techOrderList.Select(p => p.Id).ToList();

            using (SingleTransactionScope transactionScope = DbAccesserFactory.TransactionScope(ApsCoreEntityDataProvider.ConnectionStringName))
            {
                // The delete runs over parts of the id list with 1000 as the size argument,
                // keeping each Contains filter bounded.
                delTechOrderIds.SplitDataExecute(tmpIds =>
                {
                    DB.Delete<ProcessTechOrderSam>().Where(p => tmpIds.Contains(p.ProcessTechOrderId)).Execute();
                }, 1000);

                RepositoryFactory.Save(pd);
                productBomHandle.DeleteProcessTechOrderBom(productOrderIds);

                // Published inside the transaction, before the tech orders themselves are saved as
                // deleted.
                AppRuntime.EventBus.Publish(new RemoveLoadingEvent(){ProcessTechOrderIds = delTechOrderIds});

                RepositoryFactory.Save(techOrdersToSave);
                RepositoryFactory.Save(productOrdersToSave);
                transactionScope.Complete();
            }

            return msg;
        }
    }
}
