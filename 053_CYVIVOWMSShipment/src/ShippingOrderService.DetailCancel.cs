/*
 * Cancels audited shipping order details and carries the cancellation into the records that depend
 * on them. CancelShippingOrderDetails loads the orders behind the given detail ids and checks
 * them. It then marks the matching details cancelled and spreads each cancelled quantity over the
 * detail's require rows through UpdateCancelSoRequireData. Inside one WMS transaction it saves the
 * orders, label serial states, return data built by HandleAsnReturnQty, purchase quantities,
 * schedules, stock lists, shipping notice plans and outsourced stock plans. The two UnOqc methods
 * check inspection state and the QMS flag before resetting inspections, and DeletaShippingOrder
 * adjusts purchase quantities before marking orders deleted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.Common.Service;
using CYVIVO.Core.Enums;
using CYVIVO.CSM.Customers;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Task;
using CYVIVO.Resources;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Inspections;
using CYVIVO.WMS.Labels;
using CYVIVO.Data;
using CYVIVO.WMS.Warehouses;
using CYVIVO.WMS.Shipment;
using CYVIVO.ShipPlan;
using CYVIVO.MES.OutSourceStockPlans;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.ErpUpdaLoad;
using System.Data;
using CYVIVO.LogEvent;
using CYVIVO.MES;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Threading;
using CYVIVO.DataSync;
using CYVIVO.Services;
using CYVIVO.PO;
using SourceType = CYVIVO.Inventory.Task.SourceType;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// 出货通知单服务(出货单)
    /// </summary>
    public partial class ShippingOrderService : DomainService
    {
        /// <summary>
        /// 取消发运单明细
        /// </summary>
        public virtual void CancelShippingOrderDetails(List<double> soDtlIds)
        {
            // The transaction is eager loaded because the ERP step reads Transaction.Code, and the
            // detail list because every later step walks it.
            EagerLoadOptions options = new EagerLoadOptions();
            options.LoadWith(ShippingOrderBase.TransactionProperty);
            options.LoadWith(ShippingOrder.ShippingOrderDetailListProperty);
            // The orders returned carry all of their details, not just the requested ones, so the
            // next line keeps only requested ids that are still Audited.
            var shippingOrderList = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrdersByDetail(soDtlIds, options);
            List<ShippingOrderDetail> soDtls = shippingOrderList.SelectMany(p => p.ShippingOrderDetailList.Where(t => t.OrderState == ShippingOrderState.Audited && soDtlIds.Contains(t.Id))).ToList();
            // Requested ids in other states are skipped silently, and the call fails only when
            // none of them is Audited.
            if (!soDtls.Any())
            {
                throw new ValidationException("发运单不存在审核状态明细数据".L10N());
            }
            // One order with a packing bill number blocks the whole call, and the check comes
            // before anything is changed.
            if (shippingOrderList.Any(p => p.PackingRequireBillNo != "" && p.PackingRequireBillNo != null))
            {
                throw new ValidationException("销售出库已关联装箱单，取消需要先关闭或者删除装箱单!");
            }

            List<double> soIds = shippingOrderList.Select(p => p.Id).ToList();
            // Require rows are loaded for every loaded order, not only for the cancelled details,
            // so later filters must narrow them by detail id.
            EntityList<ShippingOrderRequireDetail> soReqDatas = GetShippingOrderRequireDetails(soIds, new EagerLoadOptions().LoadWithViewProperty());
            var effectDtlIds = new List<double>();
            // Every loaded order gets close fields, even when only some of its details are
            // cancelled.
            shippingOrderList.ForEach(p =>
            {
                p.CloseById = AppRuntime.IdentityId;
                p.CloseDate = DateTime.Now;
                p.ShippingOrderDetailList.Where(t => soDtlIds.Contains(t.Id) && t.OrderState == ShippingOrderState.Audited).ForEach(q =>
                                                          {
                                                              q.OrderState = ShippingOrderState.Cancel;
                                                              q.CloseById = AppRuntime.IdentityId;
                                                              q.CloseDate = DateTime.Now;
                                                              // CancelQty is the unshipped remainder: with
                                                              // ExpectQty 100 and ShippingQty 30, CancelQty
                                                              // becomes 70.
                                                              q.CancelQty = q.ExpectQty - q.ShippingQty;
                                                              // effectDtlIds collects exactly the details changed
                                                              // here, and the return, purchase, stock list and
                                                              // plan steps below use it to limit their work.
                                                              effectDtlIds.Add(q.Id);
                                                              //处理需求量数据
                                                              if (soReqDatas.Any())
                                                              {
                                                                  // This changes the in-memory require rows, which are
                                                                  // saved later together with the plans.
                                                                  UpdateCancelSoRequireData(soReqDatas, p, q);
                                                              }
                                                          });
            });

            // The header state is worked out from the cancelled details before the transaction
            // opens, and the Save below stores it.
            UpdateShippingOrderState(shippingOrderList.ToList()); //更新单据WMS状态
            // All writes from here share one WMS transaction, so an exception before Complete
            // leaves the scope uncommitted.
            using (var scope = DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
            {
                RepositoryFactory.Save(shippingOrderList);

                //处理包装标签打印数据
                List<string> snNos = GetShippingOrderSnNos(soIds).ToList();
                // The serial numbers cover every order in soIds, not only the cancelled details,
                // and all of them are set to HasFinish.
                AppRuntime.Service.Resolve<CYVIVO.WMS.Labels.PackingLabelSnService>().UpdatePackingLabelSnState(snNos, SNState.HasFinish, null);

                //处理退货数据
                HandleAsnReturnQty(shippingOrderList, effectDtlIds, 2);

                // Like the return handling above, this is limited to the details cancelled in this
                // call.
                UpdatePurchaseOrderQty(shippingOrderList, effectDtlIds, 1, true); //更新采购订单已通知量
                ProcessShippingOrderSchedule(shippingOrderList.ToList(), 0, string.Empty); //处理出货通知排程数据
                AppRuntime.Service.Resolve<ShippingOrderKitExtService>().CloseStockList(shippingOrderList, effectDtlIds);

                //处理发运计划需求数据
                if (soReqDatas.Any())
                {
                    // Stores the CancelQty values that UpdateCancelSoRequireData added.
                    RepositoryFactory.Save(soReqDatas);
                    // Plan ids come from require rows tied to a cancelled detail. The
                    // ShippingNoticePlan plus TransferScan combination is left out here because
                    // those ids are outsourced stock plans, handled below. Distinct loads each
                    // plan once.
                    List<double> shipPlanIds = soReqDatas.Where(p => p.ShipPlanId.HasValue && p.ShippingOrderDetailId.HasValue && effectDtlIds.Contains(p.ShippingOrderDetailId.Value) && !(p.OrderType == OrderType.ShippingNoticePlan && p.SourceType == SourceType.TransferScan)).Select(p => p.ShipPlanId.Value).Distinct().ToList();

                    #region 出货通知计划
                    if (shipPlanIds.Any())
                    {
                        EntityList<ShippingNoticePlan> shipPlans = AppRuntime.Service.Resolve<DeliveryPlanController>().GetShippingNoticePlans(shipPlanIds);
                        shipPlans.ForEach(p =>
                        {
                            // This sums only the require rows that point at the plan for details
                            // cancelled in this call.
                            List<ShippingOrderRequireDetail> requireDatas = soReqDatas.Where(t => t.ShipPlanId == p.Id && t.ShippingOrderDetailId.HasValue && effectDtlIds.Contains(t.ShippingOrderDetailId.Value)).ToList();

                            // Example: NoCreateQty 10, with matching rows cancelling 20 and 5,
                            // gives NoCreateQty 35, and CreateQty is then set to the same 35.
                            p.DeliveryQty += requireDatas.Sum(t => t.ShippingQty);
                            p.NoCreateQty += requireDatas.Sum(t => t.CancelQty);
                            p.CreateQty = p.NoCreateQty;
                            //更新出货通知计划创建量
                            var sodtlIds = requireDatas.Select(f => f.ShippingOrderDetailId.Value).Distinct().ToList();
                            var cancelSoDtlList = soDtls.Where(f => sodtlIds.Contains(f.Id)).ToList();
                            // New details add back their picked quantity, other details add back
                            // what was not yet picked. soDtls holds exactly the details in
                            // effectDtlIds, so every require row matched here finds its detail.
                            var invalidQty = cancelSoDtlList.Where(f => f.IsNewDetail.GetValueOrDefault()).Sum(s => s.PickingQty);
                            var pickingQty = cancelSoDtlList.Where(f => !f.IsNewDetail.GetValueOrDefault()).Sum(s => (s.ExpectQty - s.PickingQty));
                            p.CanBuildQty = p.CanBuildQty + invalidQty + pickingQty;
                            // The same sum is added and then taken away, so BuildBoxQty ends up
                            // equal to the old CanBuildQty. Example: CanBuildQty 50, a new detail
                            // with PickingQty 10 and an old one with 40 expected and 15 picked
                            // gives CanBuildQty 85 and BuildBoxQty 50.
                            p.BuildBoxQty = p.CanBuildQty - (invalidQty + pickingQty);
                        });
                        // Plan states are recalculated from the new quantities before the plans
                        // are saved.
                        AppRuntime.Service.Resolve<DeliveryPlanController>().UpdateDeliveryPlanState2(shipPlans);
                        RepositoryFactory.Save(shipPlans);
                    }
                    #endregion

                    #region 外协发货计划
                    // This is the complement of the exclusion above: only ShippingNoticePlan rows
                    // with TransferScan source, whose plan ids point at outsourced stock plans.
                    List<double> outSourceStockPlanIds = soReqDatas.Where(p => p.ShipPlanId.HasValue && p.ShippingOrderDetailId.HasValue && effectDtlIds.Contains(p.ShippingOrderDetailId.Value) && p.OrderType == OrderType.ShippingNoticePlan && p.SourceType == SourceType.TransferScan).Select(p => p.ShipPlanId.Value).Distinct().ToList();
                    if (outSourceStockPlanIds.Any())
                    {
                        EntityList<OutSourceStockPlan> outSourceStockPlans = AppRuntime.Service.Resolve<OutSourceStockPlanController>().GetOutSourceStockPlans(outSourceStockPlanIds);
                        outSourceStockPlans.ForEach(p =>
                        {
                            List<ShippingOrderRequireDetail> requireDatas = soReqDatas.Where(t => t.ShipPlanId == p.Id && t.ShippingOrderDetailId.HasValue && effectDtlIds.Contains(t.ShippingOrderDetailId.Value)).ToList();

                            // Outsourced plans get only the cancelled quantity back, with no
                            // delivery or build quantities.
                            p.NoCreateQty += requireDatas.Sum(t => t.CancelQty);
                            p.CreateQty = p.NoCreateQty;
                        });
                        AppRuntime.Service.Resolve<OutSourceStockPlanController>().UpdateOutSourceStockPlanState(outSourceStockPlans);
                        RepositoryFactory.Save(outSourceStockPlans);
                    }
                    #endregion
                }

                // The ERP calls go through AsyncHelper.InvokeSafe and run only when ERP upload is
                // switched on. The forced transfer release receives the full requested soDtlIds,
                // not just effectDtlIds.
                AsyncHelper.InvokeSafe(() =>
                {
                    if (AppRuntime.Service.Resolve<IErpUpload>().GetErpIsUpLoad())
                    {
                        #region 原厂退货取消出货单传ERP关闭预留
                        // This reads the order state set by UpdateShippingOrderState, so only
                        // orders still in Picking after cancellation qualify, together with the
                        // return, bill-return and transaction code conditions.
                        var returnStockList = shippingOrderList.Where(s => s.OrderState == ShippingOrderState.Picking && s.OrderType == OrderType.ReturnStock && s.IsRecBillReturn && s.Transaction?.Code == "库存退货").ToList();
                        AppRuntime.Service.Resolve<ShippingOrderUploadController>().ShippingOrderUploadErp(returnStockList, OrderType.ReturnStock, 1);
                        //发运单明细取消强制调拨释放
                        AppRuntime.Service.Resolve<ShippingOrderUploadController>().ForceSOTransferApply(soDtlIds);
                        #endregion
                    }
                });
                // Reached only when every step above has succeeded, so the orders, labels, plans
                // and require rows commit together.
                scope.Complete();
            }
        }

        /// <summary>
        /// C【更新单据下明细的需求量】
        /// </summary>
        /// <param name="soReqDatas"></param>
        /// <param name="so"></param>
        /// <param name="soDtl"></param>
        private void UpdateCancelSoRequireData(EntityList<ShippingOrderRequireDetail> soReqDatas, ShippingOrder so, ShippingOrderDetail soDtl)
        {
            // Spreads the detail's ExpectQty, not its CancelQty, over its require rows in Id
            // order, and each row takes at most RequireQty minus ShippingQty minus CancelQty.
            // Example: ExpectQty 100 with rows having 60 and 70 left gives +60 and +40. Anything
            // left after the last row is dropped.
            decimal exceptQty = soDtl.ExpectQty;
            foreach (var p in soReqDatas.Where(p => p.ShippingOrderId == so.Id && p.ShippingOrderDetailId == soDtl.Id).OrderBy(p => p.Id))
            {
                decimal canCancelQty = p.RequireQty - p.ShippingQty - p.CancelQty;
                // Rows already fully shipped or cancelled are skipped, so they never get a
                // negative addition.
                if (canCancelQty <= 0) continue;
                if (canCancelQty >= exceptQty)
                {
                    p.CancelQty += exceptQty;
                    exceptQty = 0;
                }
                else
                {
                    p.CancelQty += canCancelQty;
                    exceptQty -= canCancelQty;
                }
            }
        }

        /// <summary>
        /// 处理出货单退货数据
        /// </summary>
        /// <param name="shippingOrderList"></param>
        /// <param name="shippingOrderDtlIdList"></param>
        /// <param name="type"></param>
        public virtual void HandleAsnReturnQty(EntityList<ShippingOrder> shippingOrderList, List<double> shippingOrderDtlIdList = null, int type = 0)
        {
            // Only ReturnStock orders take part. A null id list means every detail with an order
            // number, and the type value is passed through unchanged to the receipt handler.
            List<SoReturnData> soReurnDatas = new List<SoReturnData>();
            //获取单据下的需求数据
            var requires = GetShippingOrderRequireDetails(shippingOrderList.Select(f => f.Id).ToList(), null);
            shippingOrderList.Where(f => f.OrderType == OrderType.ReturnStock).ForEach(f =>
            {
                f.ShippingOrderDetailList.Where(a => a.OrderNo.IsNotEmpty() && (shippingOrderDtlIdList == null || shippingOrderDtlIdList.Contains(a.Id))).ForEach(p =>
                {
                    // ActualQty carries what was shipped, so the receiver can compare it with
                    // ExceptQty.
                    SoReturnData item = new SoReturnData() { AsnNo = p.OrderNo, ExceptQty = p.ExpectQty, PoDtlId = p.PurchaseOrderDetailId, ActualQty = p.ShippingQty };

                    //来源退货计划的出货单
                    if (p.AsnDeliveryDetailId > 0)
                    {
                        // A detail from a return plan sends one require entry built from its own
                        // ExpectQty, without looking at its require rows.
                        SoReturnRequireData data = new SoReturnRequireData()
                        {
                            DeliveryId = p.AsnDeliveryDetailId,
                            RequireQty = p.ExpectQty,
                            PoDtlId = p.PurchaseOrderDetailId.GetValueOrDefault()
                        };
                        item.Requires.Add(data);
                        soReurnDatas.Add(item);
                    }
                    else
                    {
                        // Otherwise only require rows with a purchase order detail count, and a
                        // detail without such rows is not sent.
                        List<ShippingOrderRequireDetail> requirees = requires.Where(q => q.ShippingOrderDetailId == p.Id && q.PurchaseOrderDetailId != null).ToList();
                        if (requirees.Any())
                        {
                            requirees.ForEach(q =>
                            {
                                SoReturnRequireData se = new SoReturnRequireData()
                                {
                                    DeliveryId = q.AsnDeliveryDetailId,
                                    RequireQty = q.RequireQty,
                                    PoDtlId = q.PurchaseOrderDetailId.GetValueOrDefault()
                                };
                                item.Requires.Add(se);
                            });
                            soReurnDatas.Add(item);
                        }
                    }
                });
            });
            //调用切换ASN反馈差异数量消息
            if (soReurnDatas.Count > 0)
                AppRuntime.Service.Resolve<CYVIVO.EventMessages.IReceipt>().HandleAsnReturnQty(soReurnDatas, type);
        }

        /// <summary>
        /// A：Oqc检验流程取消出货通知单报检保存操作
        /// </summary>
        /// <param name="soIds"></param>
        public virtual void UnOqcInspectShippingOrder(List<double> soIds)
        {
            // A shortfall in the count of loaded orders against the requested ids is treated as
            // missing orders.
            EntityList<ShippingOrder> orderList = GetShippingOrders(soIds);
            if (orderList.Count < soIds.Count)
            {
                throw new ValidationException("您想取消报检的单据不存在于系统！".L10N());
            }
            // Every order must be in part picking, picking or part delivery state, and the error
            // lists all order numbers that fail.
            List<string> orderNoList = orderList.Where(p => p.OrderState != ShippingOrderState.PartPicking && p.OrderState != ShippingOrderState.Picking && p.OrderState != ShippingOrderState.PartDelivery).Select(p => p.No).ToList();
            if (orderNoList.Count > 0)
            {
                throw new ValidationException("单据号为:{0}不是部分拣货、拣货、部分发货状态！".L10nFormat(string.Join(",", orderNoList)));
            }

            List<ShippingOrderDetail> soDetailList = orderList.SelectMany(p => p.ShippingOrderDetailList).ToList();
            // It is enough for one detail across all the orders to be in the declaring state.
            if (!soDetailList.Any(p => p.QuaInspectionState.GetValueOrDefault() == QuaInspectionState.Delaring))
            {
                throw new ValidationException("单据下的明细的状态不存在已报检状态数据".L10N());
            }
            // Only declaring details are reset, and other details of the same orders stay
            // untouched.
            List<double> soDtlIds = soDetailList.Where(p => p.QuaInspectionState.GetValueOrDefault() == QuaInspectionState.Delaring).Select(p => p.Id).ToList();
            EntityList<ShippingOqcInspection> soOqcInspections = GetShippingOqcInspectionBySoDtlIds(soDtlIds, new EagerLoadOptions().LoadWithViewProperty());
            // A single inspection already sent to QMS blocks the whole batch.
            if (soOqcInspections.Any(t => t.IsToQms == true))
            {
                throw new ValidationException("单据下的存在OQC检验模块的检验数据的【是否传QMS=true】的明细".L10N());
            }
            using (var scope = DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
            {
                // The reset runs only after all checks have passed, inside the transaction.
                UpdateSoDetailOqcInspection(soDtlIds);
                scope.Complete();
            }
        }

        /// <summary>
        /// A：Oqc检验流程取消出货通知单明细保存操作
        /// </summary>
        /// <param name="soDtlIds"></param>
        public virtual void UnOqcInspectSoDetails(List<double> soDtlIds)
        {
            // Unlike the order-level version, this does not check order state, and ids that are
            // not found simply drop out of the list.
            EntityList<ShippingOrderDetail> soDetailList = GetShippingOrderDetailList(soDtlIds, new EagerLoadOptions().LoadWithViewProperty());
            if (!soDetailList.Any(p => p.QuaInspectionState.GetValueOrDefault() == QuaInspectionState.Delaring))
            {
                throw new ValidationException("单据下的明细的状态不存在已报检状态数据".L10N());
            }
            List<double> soDtlIdList = soDetailList.Where(p => p.QuaInspectionState.GetValueOrDefault() == QuaInspectionState.Delaring).Select(p => p.Id).ToList();
            EntityList<ShippingOqcInspection> soOqcInspections = GetShippingOqcInspectionBySoDtlIds(soDtlIdList, new EagerLoadOptions().LoadWithViewProperty());
            // The same QMS block as in the order-level version, applied to the declaring details
            // only.
            if (soOqcInspections.Any(t => t.IsToQms == true))
            {
                throw new ValidationException("单据下的存在OQC检验模块的检验数据的【是否传QMS=true】的明细".L10N());
            }
            using (var scope = DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
            {
                // Only the ids in the declaring state that were checked above are passed.
                UpdateSoDetailOqcInspection(soDtlIdList);
                scope.Complete();
            }
        }

        /// <summary>
        /// A:删除出货单
        /// </summary>
        /// <param name="poIds">出货单ID</param>
        /// <returns></returns>
        public virtual void DeletaShippingOrder(List<double> poIds)
        {
            // The purchase quantity update and the deletion share one transaction, so neither is
            // kept without the other.
            using (var scope = DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
            {
                // Loaded inside the transaction so the purchase update works on the same orders
                // that get deleted.
                var shippingOrderList = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrders(poIds);
                //修改采购已发货数量
                UpdatePurchaseOrderQty(shippingOrderList, new List<double>(), 1, false);
                //设置单据状态为已删除状态
                shippingOrderList.ForEach(p => p.PersistenceStatus = PersistenceStatus.Deleted);
                // Save applies the Deleted status set just above, and Complete then commits it
                // together with the purchase update.
                RepositoryFactory.Save(shippingOrderList);
                scope.Complete();
            }
        }
    }
}
