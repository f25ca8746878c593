/*
 * Moves shipping orders through audit, audit reversal and cancellation, and derives a header's
 * state and weight from its details. JustAuditSO checks that the orders exist, are New and have
 * details, then marks headers and details Audited in one WMS transaction, saves them and passes
 * them to AtuoReleaseShippingOrder. CancelAuditShippingOrder checks that headers and details are
 * Audited and that no assignments, requirement rows or ASN supplier returns exist, then sets them
 * back to New with bulk updates. CancelShippingOrder cancels the Audited details, recomputes
 * header states through UpdateShippingOrderState, and then rolls back linked SNs, return,
 * purchase, kit and plan quantities inside the same transaction. The ERP close request is started
 * only after that transaction block ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.Common.Service;
using CYVIVO.Core.Enums;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Threading;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Transactions;
using CYVIVO.WMS.Inspections;
using CYVIVO.MES.OutSourceStockPlans;
using CYVIVO.ShipPlan;
using CYVIVO.ShipPlan.DeliveryPlans;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;

namespace CYVIVO.WMS.Shipment
{
    public partial class ShippingOrderService : DomainService
    {
        /// <summary>
        /// 审核销售出库单
        /// </summary>
        /// <param name="shippingOrderIdList"></param>
        public virtual void JustAuditSO(List<double> shippingOrderIdList)
        {
            // Orders are read before the transaction opens, and their detail lists are used below.
            // If fewer orders come back than ids were passed, at least one id has no order, and
            // the whole request is rejected.
            var shippingOrderList = AppService.Resolve<ShippingOrderService>().GetShippingOrders(shippingOrderIdList, null);
            //判断shippingOrderIdList的长度
            if (shippingOrderList.Count < shippingOrderIdList.Count)
            {
                throw new ValidationException(("您想审核的单据不存在于系统！").L10N());
            }

            //判断shippingOrderList的状态
            var outState = shippingOrderList.Where(p => p.OrderState != ShippingOrderState.New).Select(p => p.No).ToList();
            // Only New orders may be audited. Every offending order number goes into one
            // comma-joined message, so nothing is saved unless the whole batch qualifies.
            if (outState.Count > 0)
            {
                throw new ValidationException("单据号为:{0}已经被审核！".L10nFormat(string.Join(",", outState.ToArray())));
            }

            //判断shippingOrderList是否有明细
            var stateOutDtlNo = shippingOrderList.Where(p => p.ShippingOrderDetailList.Count == 0).Select(p => p.No).ToList();
            // An order with zero detail rows cannot be audited.
            if (stateOutDtlNo.Count > 0)
            {
                throw new ValidationException("单据号为:{0}没有明细，不能审核！".L10nFormat(string.Join(",", stateOutDtlNo.ToArray())));
            }
            // If an exception escapes before Complete is called, the save and the auto-release
            // below are not committed.
            using (var tx = DbAccesserFactory.TransactionScope("WMS"))
            {
                var controller = AppService.Resolve<CYVIVO.Inventory.Transactions.TransactionController>();
                // The flag is declared outside the loop but reassigned for each order, so every
                // order uses the OQC setting of its own order type.
                bool isOqc = false;
                var functionCodes = shippingOrderList.Select(p => p.OrderType.ToString()).Distinct().ToList();
                // Functions are fetched once, keyed by the distinct order-type codes. An order
                // type with no matching function gives null, and its details are not flagged for
                // inspection.
                var funDict = controller.GetFunctions(functionCodes).ToDictionary(p => p.Code, p => p);
                shippingOrderList.ForEach(p =>
                {
                    Function function = null;
                    funDict.TryGetValue(p.OrderType.ToString(), out function);
                    isOqc = function != null && function.IsOqc;
                    p.OrderState = ShippingOrderState.Audited;
                    p.ShippingOrderDetailList.ForEach(q =>
                    {
                        q.OrderState = ShippingOrderState.Audited;
                        // Only details of OQC order types get the Waiting inspection state. For
                        // the others, the existing inspection state is left as it is.
                        if (isOqc) q.QuaInspectionState = QuaInspectionState.Waiting;
                    });
                });
                // The save happens before auto-release, inside the same transaction.
                RepositoryFactory.Save(shippingOrderList);
                //审核完成自动发布发运单
                AtuoReleaseShippingOrder(shippingOrderList);
                tx.Complete();
            }
        }

        /// <summary>
        /// 执行撤销审核销售出库单
        /// </summary>
        /// <param name="soIds"></param>
        public virtual void CancelAuditShippingOrder(List<double> soIds)
        {
            var shippingOrderList = GetShippingOrders(soIds, null);
            //判断shippingOrderIdList长度
            if (shippingOrderList.Count < soIds.Count)
            {
                throw new ValidationException("您想撤销审核的单据不存在于系统！".L10N());
            }
            //发运单的状态
            var noAuditList = shippingOrderList.Where(p => p.OrderState != ShippingOrderState.Audited).Select(p => p.No).ToList();

            if (noAuditList.Count > 0)
            {
                throw new ValidationException("单据号为:{0}不是审核状态！".L10nFormat(string.Join(",", noAuditList.ToArray())));
            }
            // Each detail must also be Audited, not just its header. This message does not list
            // order numbers.
            var dtlNoAuditAny = shippingOrderList.SelectMany(p => p.ShippingOrderDetailList.Where(t => t.OrderState != ShippingOrderState.Audited)).ToList();
            if (dtlNoAuditAny.Any())
            {
                throw new ValidationException("单据下的明细的状态存在不是审核状态数据".L10N());
            }
            // An order with any assignment rows cannot go back to New.
            var checkAssignSo = shippingOrderList.Where(p => p.ShippingOrderAssignList.Count > 0).Select(p => p.No).ToList();
            if (checkAssignSo.Count > 0)
            {
                throw new ValidationException("单据号为:{0}的订单分配明细页签存在数据！".L10nFormat(string.Join(",", checkAssignSo.ToArray())));
            }
            // Requirement detail rows are looked up by order id. Any row at all blocks the
            // reversal for the whole batch.
            var soReqDatas = GetShippingOrderRequireDetails(soIds, new EagerLoadOptions().LoadWithViewProperty());
            if (soReqDatas.Any())
            {
                throw new ValidationException("单据下的需求明细页签存在数据,请查看后台数据!".L10N());
            }
            // A supplier return order (Return type) that comes from an ASN blocks the batch.
            var isNot = shippingOrderList.Any(p => p.OrderType == OrderType.Return && p.SourceType == Inventory.Task.SourceType.ASN);
            if (isNot)
            {
                throw new ValidationException("单据下存在订单类型为【供应商退货】且来源为【ASN】时，不能撤销审核!".L10N());
            }
            using (var tx = DbAccesserFactory.TransactionScope("WMS"))
            {
                //处理明细
                soIds.SplitDataExecute(tmpIds =>
                {
                    // Bulk updates write straight to the table without loading entities. The 1000
                    // argument is the group size that SplitDataExecute uses for the id list.
                    DB.Update<ShippingOrderDetail>().Set(p => p.OrderState, ShippingOrderState.New).Where(p => tmpIds.Contains(p.ShippingOrderId)).Execute();
                }, 1000);
                //处理主表
                double? releaserId = null;
                DateTime? releaseDate = null;
                soIds.SplitDataExecute(tmpIds =>
                {
                    // Each header returns to New and unreleased, with no releaser or release date.
                    // Headers and details are set in the same transaction, so they stay
                    // consistent.
                    DB.Update<ShippingOrder>().Set(p => p.ReleaserId, releaserId)
                                              .Set(p => p.ReleaseDate, releaseDate)
                                              .Set(p => p.IsRelease, false)
                                              .Set(p => p.OrderState, ShippingOrderState.New)
                                              .Where(p => tmpIds.Contains(p.Id)).Execute();
                }, 1000);
                tx.Complete();
            }
        }

        /// <summary>
        /// 发运单状态
        /// </summary>
        /// <param name="shippingOrderList"></param>
        public virtual void UpdateShippingOrderState(List<ShippingOrder> shippingOrderList)
        {
            // The header state is derived only from details that are not cancelled. It is meant to
            // be called after detail states change and before the orders are saved, as
            // CancelShippingOrder does.
            shippingOrderList.ForEach(p =>
           {
               //如果发运单下的发运单明细的状态只有一个取消状态时，更新发运单的状态时取消
               var dtlList = p.ShippingOrderDetailList.Where(q => q.OrderState != ShippingOrderState.Cancel).ToList();
               // If every detail is cancelled, or the order has no details, the header becomes
               // Cancel.
               if (dtlList.Count == 0)
               {
                   p.OrderState = ShippingOrderState.Cancel;
               }
               else
               {
                   // Max relies on the enum's numeric order, so the most advanced detail state
                   // decides. countState tells whether the remaining details share one state. For
                   // example, if Picking is the highest and another state is also present, the
                   // header becomes PartPicking; if all are Picking, it becomes Picking. A highest
                   // state matched by no branch leaves the header unchanged.
                   var curOrderState = dtlList.Max(t => t.OrderState);
                   var countState = dtlList.Select(t => t.OrderState).Distinct().Count();
                   if (curOrderState == ShippingOrderState.Audited)
                   {
                       p.OrderState = ShippingOrderState.Audited;
                   }
                   else if (curOrderState == ShippingOrderState.PartAssign)
                   {
                       p.OrderState = ShippingOrderState.PartAssign;
                   }

                   else if (countState > 1 && curOrderState == ShippingOrderState.Assign)
                   {
                       p.OrderState = ShippingOrderState.PartAssign;
                   }
                   else if (countState == 1 && curOrderState == ShippingOrderState.Assign)
                   {
                       p.OrderState = ShippingOrderState.Assign;
                   }

                   else if (curOrderState == ShippingOrderState.PartPicking)
                   {
                       p.OrderState = ShippingOrderState.PartPicking;
                   }
                   else if (countState > 1 && curOrderState == ShippingOrderState.Picking)
                   {
                       p.OrderState = ShippingOrderState.PartPicking;
                   }
                   else if (countState == 1 && curOrderState == ShippingOrderState.Picking)
                   {
                       p.OrderState = ShippingOrderState.Picking;
                   }

                   else if (curOrderState == ShippingOrderState.PartDelivery)
                   {
                       p.OrderState = ShippingOrderState.PartDelivery;
                   }
                   else if (countState > 1 && curOrderState == ShippingOrderState.Delivery)
                   {
                       p.OrderState = ShippingOrderState.PartDelivery;
                   }
                   else if (countState == 1 && curOrderState == ShippingOrderState.Delivery)
                   {
                       p.OrderState = ShippingOrderState.Delivery;

                       //委外出库发运单如果发运完成,则更新接收状态为待接收
                       var depIdList = AppService.Resolve<ShippingOrderDetailDao>().GetDepartMents();
                       // Only Outsourcing orders whose EnterpriseId appears in that list are set
                       // to ToReceive.
                       if (depIdList != null && depIdList.Count > 0
                        && p.EnterpriseId.HasValue && depIdList.Contains(p.EnterpriseId.Value)
                        && p.OrderType == OrderType.Outsourcing)
                       {
                           p.State = CYVIVO.WMS.Shipment.Shipment.WorkFeedSO.ReceiveState.ToReceive;
                       }
                   }
               }
           });
        }


        /// <summary>
        /// For a Standard mark, the header weight is the sum of all detail weights. Otherwise only
        /// presale product details count. An empty detail list gives a weight of 0.
        /// </summary>
        public virtual void UpdateShippingOrderWeight(List<ShippingOrder> shippingOrderList) {
            shippingOrderList.ForEach(p =>
            {
                if (p.MarkVal == Shipment.MarkVal.Standard)
                    p.Weight = p.ShippingOrderDetailList.Sum(TempN => TempN.Weight);
                else
                    p.Weight = p.ShippingOrderDetailList.Where(TempN => TempN.ProductType == ProductType.presale).Sum(TempN => TempN.Weight);
            });
        }

        /// <summary>
        /// 取消发运单
        /// </summary>
        /// <param name="shippingOrderIdList"></param>
        /// <param name="cancelReason"></param>
        public virtual void CancelShippingOrder(List<double> shippingOrderIdList, string cancelReason)
        {
            using (var tx = DbAccesserFactory.TransactionScope("WMS"))
            {
                // This runs inside the transaction before the orders are loaded and checked, so if
                // a check below throws, the date update is not committed.
                DB.Update<ShippingOrder>().Set(p => p.UpdateDate, DateTime.Now).Where(p => shippingOrderIdList.Contains(p.Id)).Execute();
                var loadOptions = new EagerLoadOptions();
                loadOptions.LoadWith(ShippingOrder.ShippingOrderDetailListProperty);
                var shippingOrderList = AppService.Resolve<ShippingOrderService>().GetShippingOrders(shippingOrderIdList, loadOptions);
                //处理明细
                var dtl = shippingOrderList.SelectMany(p => p.ShippingOrderDetailList).Where(p => p.OrderState != ShippingOrderState.Cancel).ToList();
                // The existence check comes after loading, because it compares the loaded count
                // with the requested ids.
                if (shippingOrderList.Count < shippingOrderIdList.Count)
                {
                    throw new ValidationException("您想释放的发运单不存在于系统！".L10N());
                }
                // A packing bill number that is neither null nor empty blocks the whole
                // cancellation.
                if (shippingOrderList.Any(p => p.PackingRequireBillNo != "" && p.PackingRequireBillNo != null))
                {
                    throw new ValidationException($"销售出库已关联装箱单，取消需要先关闭或者删除装箱单!");
                }

                // Only Audited headers can be cancelled.
                var noSoList = shippingOrderList.Where(p => p.OrderState != ShippingOrderState.Audited).Select(p => p.No).ToList();
                if (noSoList.Count > 0) //单据中只有审核状态才可以进行取消
                {
                    throw new ValidationException("发运单号为:{0}不能关闭，请重新检查数据！".L10nFormat(string.Join(",", noSoList.ToArray())));
                }
                //处理发运单明细需求表
                var soReqDatas = GetShippingOrderRequireDetails(shippingOrderIdList, new EagerLoadOptions().LoadWithViewProperty());
                //处理成功的发运明细ID
                List<double> effectDtlIds = new List<double>();
                shippingOrderList.ForEach(p =>
                {
                    p.CancelReason = cancelReason;
                    p.CloseById = AppRuntime.IdentityId;
                    p.CloseDate = DateTime.Now;
                    // Only Audited details are cancelled, and details in any other state are kept.
                    // CancelQty is the unshipped remainder; for example, 10 expected and 3 shipped
                    // gives 7.
                    p.ShippingOrderDetailList.Where(t => t.OrderState == ShippingOrderState.Audited).ForEach(q =>
                    {
                        q.OrderState = ShippingOrderState.Cancel;
                        q.CloseById = AppRuntime.IdentityId;
                        q.CloseDate = DateTime.Now;
                        q.CancelQty = q.ExpectQty - q.ShippingQty;
                        // effectDtlIds collects the cancelled detail ids. They decide which
                        // requirement rows feed plan quantities and which kit stock is closed.
                        effectDtlIds.Add(q.Id);
                        //更新需求表明细
                        if (soReqDatas.Any())
                        {
                            // Adjusts the requirement rows for this order and detail in memory.
                            // They are persisted at the save below.
                            UpdateCancelSoRequireData(soReqDatas, p, q);
                        }
                    });
                });
                // Recomputing the state before saving means a header whose details are all now
                // cancelled is stored as Cancel.
                UpdateShippingOrderState(shippingOrderList.ToList());

                // The order data must be saved before the follow-up steps, which read quantities
                // and ids that were just changed.
                RepositoryFactory.Save(shippingOrderList);

                //发运单上的sn回退为组装状态
                var sns = GetShippingOrderSnNos(shippingOrderIdList).ToList();

                AppService.Resolve<PackingLabelSnService>().UpdatePackingLabelSnState(sns, SNState.Assembled, null);
                //更新销售退货申请单,采购退货申请单的收货数量
                HandleAsnReturnQty(shippingOrderList, null, 2);
                //更新采购订单数量(委外订单也是取消销售,那么关联的采购订单数量也要回退)
                UpdatePurchaseOrderQty(shippingOrderList, new List<double>(), 1, true);
                // Passes 0, an empty string and nulls for the remaining parameters.
                ProcessShippingOrderSchedule(shippingOrderList.ToList(), 0, string.Empty, null, null);
                //处理KIT清单已备料量
                AppService.Resolve<ShippingOrderKitExtService>().CloseStockList(shippingOrderList, effectDtlIds);
                //反写销售需求跟踪表, 前面传进来的一定是由需求计划过来的发运单
                if (soReqDatas.Any())
                {
                    RepositoryFactory.Save(soReqDatas);
                    //如果需求是由需求计划生成的,则需要反写需求计划的"未生成数量"
                    var shipPlanIds = soReqDatas.Where(p => p.ShipPlanId.HasValue
                                                            && p.ShippingOrderDetailId.HasValue && effectDtlIds.Contains(p.ShippingOrderDetailId.Value)
                                                            && !(p.OrderType == OrderType.Delivery && p.SourceType == Inventory.Task.SourceType.OutSourceStockPlan))
                        .Select(p => p.ShipPlanId.Value).Distinct().ToList();
                    if (shipPlanIds.Any())
                    {
                        var dPlans = AppService.Resolve<DeliveryPlanController>().GetDeliveryPlans(shipPlanIds);
                        dPlans.ForEach(p =>
                        {
                            var currDetails = soReqDatas.Where(t => t.ShipPlanId == p.Id).ToList();
                            // Adds the CancelQty of every requirement row with this plan id, and
                            // CreateQty then takes the new NoCreateQty. For example, NoCreateQty 4
                            // with rows cancelling 3 and 2 becomes 9, and CreateQty becomes 9.
                            p.NoCreateQty += currDetails.Sum(t => t.CancelQty);
                            p.CreateQty = p.NoCreateQty;
                        });
                        //需求计划状态
                        AppService.Resolve<DeliveryPlanController>().UpdateDeliveryPlanState(dPlans);
                        RepositoryFactory.Save(dPlans);
                    }

                    //如果需求是由委外计划生成的发运单,则需要反写委外计划的"未生成数量"
                    var outPlanIds = soReqDatas.Where(p => p.ShipPlanId.HasValue
                                                           && p.ShippingOrderDetailId.HasValue && effectDtlIds.Contains(p.ShippingOrderDetailId.Value)
                                                           && p.OrderType == OrderType.Delivery && p.SourceType == Inventory.Task.SourceType.OutSourceStockPlan)
                        .Select(p => p.ShipPlanId.Value).Distinct().ToList();
                    if (outPlanIds.Any())
                    {
                        var outPlans = AppService.Resolve<OutSourceStockPlanController>().GetOutSourceStockPlans(outPlanIds);
                        outPlans.ForEach(p =>
                        {
                            var currDetails = soReqDatas.Where(t => t.ShipPlanId == p.Id).ToList();
                            // Follows the same arithmetic as the delivery-plan branch, applied to
                            // outsourcing stock plans.
                            p.NoCreateQty += currDetails.Sum(t => t.CancelQty);
                            p.CreateQty = p.NoCreateQty;
                        });
                        //需求计划状态
                        AppService.Resolve<OutSourceStockPlanController>().UpdateOutSourceStockPlanState(outPlans);
                        RepositoryFactory.Save(outPlans);
                    }
                }
                // All order, SN, quantity and plan changes are committed together here.
                tx.Complete();
            }
            //4 删除ERP对应的发运单

            AsyncHelper.InvokeSafe(() =>
            {
                // This runs after the transaction block has ended, so the cancellation is already
                // committed. The ERP close is requested only when ERP upload is enabled.
                if (AppService.Resolve<CYVIVO.EventMessages.ErpUpdaLoad.IErpUpload>().GetErpIsUpLoad())
                {
                    AppService.Resolve<ShippingOrderUploadController>().SOUploadBilClose(shippingOrderIdList);
                }
            });
        }
    }
}
