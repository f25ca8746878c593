/*
 * Manages batch work-feed documents, which issue material against a work order, through their
 * whole lifecycle: search, audit, reverse audit, close, date change, delete, adding detail lines
 * from selected onhand stock, and submitting them into shipping orders. Each state-changing method
 * opens a single transaction scope, loads the headers by id, checks their OrderStatus, then runs
 * bulk updates on the headers and details. It completes the scope only after every write, so a
 * thrown ValidationException leaves the scope uncompleted. The status rules are Created to
 * Audited, Audited back to Created, Audited to Close, and Audited to Finished on submit; deletion
 * is allowed only from Created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Core.Enums;
using CYVIVO.Core.Items;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Strategy;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.MES.BatchWorkFeeds;
using CYVIVO.MES.WorkOrders;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.INV.BaseData.ViewModels;
using CYVIVO.WMS.Receipt;
using CYVIVO.WMS.Receipt.ViewModels;
using CYVIVO.WMS.Shipment;
using CYVIVO.WMS.Shipment.ViewModels;
using CYVIVO.Warehouses;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;

namespace CYVIVO.MES.BatchWorkFeeds
{
	/// <summary>
	/// Every public method is virtual, so a derived controller can override any single lifecycle
	/// step without touching the others.
	/// </summary>
	public class BatchWorkFeedController : DomainController
	{
		/// <summary>
		/// 查询
		/// </summary>
        public virtual EntityList<BatchWorkFeed> GetBatchWorkFeed(BatchWorkFeedCriteria criteria)
        {
            // Search over batch work-feed headers; a condition is added only when its criterion is
            // present, so an empty criteria object returns every document, paged.
            var query = this.Query<BatchWorkFeed>();

            // Matches WoNo as a substring of the work order number, so "0012" matches "WO00123";
            // the item code and name filters below work the same way.
            if (!string.IsNullOrEmpty(criteria.WoNo))
            {
                query.Where(p => p.WorkOrder.No.Contains(criteria.WoNo));
            }
            // Status is an exact match, unlike the text filters.
            if (criteria.OrderStatus.HasValue)
            {
                query.Where(p => p.OrderStatus == criteria.OrderStatus.Value);
            }
            if (!string.IsNullOrEmpty(criteria.ItemCode))
            {
                query.Where(p => p.WorkOrder.Product.Code.Contains(criteria.ItemCode));
            }
            if (!string.IsNullOrEmpty(criteria.ItemName))
            {
                query.Where(p => p.WorkOrder.Product.Name.Contains(criteria.ItemName));
            }

            // Both date bounds are inclusive, and either bound may be given alone to get an
            // open-ended range; the update-date pair below follows the same rule.
            if (criteria.CreateDate.BeginValue.HasValue)
                query.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue.Value);
            if (criteria.CreateDate.EndValue.HasValue)
                query.Where(p => p.CreateDate <= criteria.CreateDate.EndValue.Value);
            // CreateById and UpdateById are compared by exact equality against the CreateBy and
            // UpdateBy columns.
            if (criteria.CreateById.HasValue)
            {
                query.Where(p => p.CreateBy == criteria.CreateById.Value);
            }
            if (criteria.UpdateById.HasValue)
            {
                query.Where(p => p.UpdateBy == criteria.UpdateById.Value);
            }
            if (criteria.UpdateDate.BeginValue.HasValue)
                query.Where(p => p.UpdateDate >= criteria.UpdateDate.BeginValue.Value);
            if (criteria.UpdateDate.EndValue.HasValue)
                query.Where(p => p.UpdateDate <= criteria.UpdateDate.EndValue.Value);

            // Restricts the results to documents issued from one shipping warehouse.
            if (criteria.ShippingWHId.HasValue)
            {
                query.Where(p => p.ShippingWHId == criteria.ShippingWHId.Value);
            }

            // Sort order comes entirely from the caller's OrderInfoList.
            query.OrderBy(criteria.OrderInfoList);

            // Applies paging and eager-loads the view properties, so grid columns such as the work
            // order number come back with the page.
            return query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
		
		/// <summary>
		/// 审核
		/// </summary>
		public virtual void AuditBatchWorkFeed(List<double> billIds)
        {
            using (SingleTransactionScope transactionScope = DbAccesserFactory.TransactionScope("WMS"))
            {
                DB.Update<BatchWorkFeed>().Where(p => billIds.Contains(p.Id)).Execute();

                // Ids that match no row simply produce no entry here, so unknown ids pass every
                // check and the bulk updates ignore them.
                var querybill = this.Query<BatchWorkFeed>().Where(p => billIds.Contains(p.Id)).ToList();
                // A single document without detail lines rejects the whole batch, and nothing is
                // written because the scope is never completed.
                if (querybill.Any(p => p.BatchWorkFeedDetailList.Count == 0))
                {
                    throw new ValidationException("单据没有明细行，不能审核");
                }
                // The message lists the work order numbers of all offending documents joined by
                // commas, for example "WO1,WO2".
                if (querybill.Any(p => p.OrderStatus != OrderState.Created))
                    throw new ValidationException("单据号:[{0}]状态不是创建状态,不能进行审核".L10nFormat(new object[] { string.Join(",", querybill.Where(p => p.OrderStatus != OrderState.Created).Select(p => p.WorkOrder.No).ToList()) }));

                //保存前校验单据物料与工单中BOM信息一致
                foreach (var shippingOrder in querybill)
                {
                    // The BOM check runs only for documents linked to a work order; documents with
                    // WorkOrderId 0 skip it.
                    if (shippingOrder.WorkOrderId > 0)
                    {
                        // Loads the work order's non-deleted BOM lines once per document and then
                        // reuses them for all of its details.
                        EntityList<WorkOrderBom> woboms = DB.Query<WorkOrderBom>(null).Where(p => p.WorkOrderId == shippingOrder.WorkOrderId && p.IsDelete == false).ToList();
                        EntityList<BatchWorkFeedDetail> batchdetails = shippingOrder.BatchWorkFeedDetailList;
                        foreach (BatchWorkFeedDetail detail in batchdetails)
                        {
                            // A detail matches only when its item, reservation number and
                            // reservation line all equal those of one BOM line; the first detail
                            // that fails throws and aborts the audit.
                            if (!woboms.Where(p => p.ItemId == detail.ItemId && p.ReserveNo == detail.ReservationNo && p.ReserveLineNo == detail.ReservationLineNo).Any())
                            {
                                throw new ValidationException("物料" + detail.Item.Code + "+预留单号" + detail.ReservationNo + "+预留单行号" + detail.ReservationLineNo + "不在工单BOM中，请检查后再添加".L10N());
                            }
                        }
                    }
                }

                //调整单据状态
                DB.Update<BatchWorkFeed>().Set(p => p.OrderStatus, OrderState.Audited).Where(p => billIds.Contains(p.Id)).Execute();
                //更新明细表的订单状态
                DB.Update<BatchWorkFeedDetail>().Set(p => p.UnSubmitQty, p => p.ExpectQty).Set(p => p.OrderState, OrderState.Audited).Where(p => billIds.Contains(p.BatchWorkFeedId)).Execute();
                // Commits the Audited status on headers and details together, with UnSubmitQty
                // copied from ExpectQty (ExpectQty 50 gives UnSubmitQty 50).
                transactionScope.Complete();
            }
        }

        /// <summary>
        /// 反审
        /// </summary>
        public virtual void UnAuditBatchWorkFeed(List<double> billIds)
        {
            using (SingleTransactionScope transactionScope = DbAccesserFactory.TransactionScope("WMS"))
            {
                DB.Update<BatchWorkFeed>().Where(p => billIds.Contains(p.Id)).Execute();
                //校验订单状态
                var querybill = this.Query<BatchWorkFeed>().Where(p => billIds.Contains(p.Id)).ToList();
                // Every selected document must be Audited; one Created or Finished document blocks
                // the whole batch.
                if (querybill.Any(p => p.OrderStatus != OrderState.Audited))
                    throw new ValidationException("单据号:[{0}]状态不是审核状态,不能进行反审核".L10nFormat(new object[] { string.Join(",", querybill.Where(p => p.OrderStatus != OrderState.Audited).Select(p => p.WorkOrder.No).ToList()) }));

                //调整单据状态
                DB.Update<BatchWorkFeed>().Set(p => p.OrderStatus, OrderState.Created).Where(p => billIds.Contains(p.Id)).Execute();
                //更新明细表的订单状态
                DB.Update<BatchWorkFeedDetail>().Set(p => p.UnSubmitQty, decimal.Zero).Set(p => p.OrderState, OrderState.Created).Where(p => billIds.Contains(p.BatchWorkFeedId)).Execute();
                // Commits the reversal of audit: headers return to Created, and detail UnSubmitQty
                // drops back to 0.
                transactionScope.Complete();
            }
        }

        /// <summary>
        /// 关闭
        /// </summary>
        public virtual void CloseBatchWorkFeed(List<double> billIds)
        {
            using (SingleTransactionScope transactionScope = DbAccesserFactory.TransactionScope("WMS"))
            {
                DB.Update<BatchWorkFeed>().Where(p => billIds.Contains(p.Id)).Execute();
                //校验订单状态
                List<BatchWorkFeed> querybill = this.Query<BatchWorkFeed>().Where(p => billIds.Contains(p.Id)).ToList();
                // Like reverse audit, closing accepts only Audited documents.
                if (querybill.Any(p => p.OrderStatus != OrderState.Audited))
                    throw new ValidationException("单据号:[{0}]状态不是审核状态,不能进行状态".L10nFormat(new object[] { string.Join(",", querybill.Where(p => p.OrderStatus != OrderState.Audited).Select(p => p.WorkOrder.No).ToList()) }));

                //调整单据状态
                DB.Update<BatchWorkFeed>().Set(p => p.OrderStatus, OrderState.Close).Where(p => billIds.Contains(p.Id)).Execute();
                //更新明细表的订单状态
                DB.Update<BatchWorkFeedDetail>().Set(p => p.UnSubmitQty, decimal.Zero).Set(p => p.CancelQty, p => p.ExpectQty).Set(p => p.OrderState, OrderState.Close).Where(p => billIds.Contains(p.BatchWorkFeedId)).Execute();
                // Commits the Close status, with UnSubmitQty set to 0 and CancelQty set to
                // ExpectQty, so a line expecting 50 records 50 cancelled.
                transactionScope.Complete();
            }
        }

        /// <summary>
        /// 调整日期
        /// </summary>
        public virtual void AdjustTranDate(List<double> billIds, DateTime tranDate)
        {
            // No status is checked, so the TranDate of any existing document can be changed, even
            // a Finished one; submit later copies TranDate onto the shipping order and the
            // inventory transactions.
            using (SingleTransactionScope transactionScope = DbAccesserFactory.TransactionScope("WMS"))
            {
                DB.Update<BatchWorkFeed>().Where(p => billIds.Contains(p.Id)).Execute();

                //调整单据日期
                DB.Update<BatchWorkFeed>().Set(p => p.TranDate, tranDate).Where(p => billIds.Contains(p.Id)).Execute();
                // Commits the new TranDate for all selected ids at once.
                transactionScope.Complete();
            }
        }

        /// <summary>
        /// 删除
        /// </summary>
        public virtual void DeleteBatchWorkFeed(List<double> billIds)
        {
            using (SingleTransactionScope transactionScope = DbAccesserFactory.TransactionScope("WMS"))
            {
                DB.Update<BatchWorkFeed>().Where(p => billIds.Contains(p.Id)).Execute();
                var querybill = this.Query<BatchWorkFeed>().Where(p => billIds.Contains(p.Id)).ToList();
                // Only Created documents may be deleted, which excludes anything already audited
                // or submitted.
                if (querybill.Any(p => p.OrderStatus != OrderState.Created))
                    throw new ValidationException("单据号:[{0}]状态不是创建状态,不能进行删除".L10nFormat(new object[] { string.Join(",", querybill.Where(p => p.OrderStatus != OrderState.Created).Select(p => p.WorkOrder.No).ToList()) }));

                //删除单据头
                DB.Delete<BatchWorkFeed>().Where(p => billIds.Contains(p.Id)).Execute();
                //删除单据明细
                DB.Delete<BatchWorkFeedDetail>().Where(p => billIds.Contains(p.BatchWorkFeedId)).Execute();
                // Header and detail deletions commit together, so a failure in either leaves both
                // in place.
                transactionScope.Complete();
            }
        }

        /// <summary>
        /// 保存库存扫描明细
        /// </summary>
        /// <param name="bill"></param>
        /// <param name="models"></param>
        public virtual void SaveSelectOnhand(BatchWorkFeed bill, List<SelectOnhandBatchWorkFeedViewModel> models)
        {
            // Runs on the "MES" connection setting, whereas the other methods here open scopes on
            // "WMS".
            var connSettingName = "MES";
            using (SingleTransactionScope transactionscope = DbAccesserFactory.TransactionScope(connSettingName))
            {
                // Holds the highest numeric line number already on the document, and stays 0 when
                // there are no lines.
                int LineReNo = 0;
                // Reads the existing LineNo strings so that new lines continue after them.
                List<string> LineNos = this.Query<BatchWorkFeedDetail>().Where(p => p.BatchWorkFeedId == bill.Id).ToList().Select(p => p.LineNo).ToList();
                foreach (string lineNo in LineNos) {
                    // int.Parse throws on a non-numeric LineNo, which aborts the save; for
                    // existing lines "1", "3", "2" the maximum becomes 3.
                    int actualLineNo = int.Parse(lineNo);
                    if (actualLineNo > LineReNo) LineReNo = actualLineNo;
				}

                // Each model adds one line numbered from the maximum plus one, so with maximum 3
                // and two models the new lines are "4" and "5".
                foreach (SelectOnhandBatchWorkFeedViewModel model in models)
                {
                    // New lines start Created with zero UnSubmitQty, CreatedQty and CancelQty and
                    // empty shipping-order references; audit and submit fill these in.
                    // ExpectQty.Value throws if the model has no quantity.
                    var newDetail = new BatchWorkFeedDetail()
                    {
                        BatchWorkFeedId = bill.Id,
                        LineNo = (LineReNo + 1).ToString(),
                        OrderState = OrderState.Created,
                        ItemId = model.ItemId,
                        OnhandId = model.OnhandId,
                        LotCode = model.LotCode,
                        LotAtt04 = model.LotAtt04,
                        ExpectQty = model.ExpectQty.Value,
                        UnSubmitQty = decimal.Zero,
                        WoBomQty = model.WoBomQty,
                        CreatedQty = decimal.Zero,
                        CancelQty = decimal.Zero,
                        ReservationNo = model.ReservationNo,
                        ReservationLineNo = model.ReservationLineNo,
                        ShippingOrderNo = "",
                        ShippingOrderLineNo = ""
                    };
                    // Each line is saved as soon as it is built, but all of them commit together
                    // at the end.
                    RepositoryFactory.Save(newDetail);
                    // Advancing after the save keeps the next line one higher than the line just
                    // written.
                    LineReNo++;
                }
                // All appended lines become visible together, or none do if any step threw.
                transactionscope.Complete();
            }
        }

        /// <summary>
        /// 提交
        /// </summary>
        public virtual void SubmitBatchWorkFeed(List<double> billId)
        {
            // Each id gets its own transaction, so if a later id fails, the documents already
            // processed stay committed and submitted.
            foreach (var id in billId)
            {
                using (SingleTransactionScope transactionScope = DbAccesserFactory.TransactionScope("WMS"))
                {
                    DB.Update<BatchWorkFeed>().Where(p => p.Id == id).Execute();
                    // The result holds at most one document; if the id does not exist, the status
                    // check passes and querybill.First() below throws.
                    var querybill = this.Query<BatchWorkFeed>().Where(p => p.Id == id).ToList();
                    if (querybill.Any(p => p.OrderStatus != OrderState.Audited))
                        throw new ValidationException("单据号:[{0}]状态不是审核状态,不能进行操作".L10nFormat(new object[] { string.Join(",", querybill.Where(p => p.OrderStatus != OrderState.Audited).Select(p => p.WorkOrder.No).ToList()) }));
                    // The transaction subtype is looked up by order type and name, and a missing
                    // entry stops the submit before anything is written.
                    var trans = AppRuntime.Service.Resolve<TransactionController>().GetTransaction(OrderType.BatchWorkFeed, "工单发料");
                    if (trans == null)
                    {
                        throw new ValidationException("未维护[工单发料]小类，请检查数据".L10N());
                    }
                    // Resolves the PickTo location of the document's shipping warehouse, which
                    // becomes the target of every assignment; ShippingWHId.Value throws when no
                    // warehouse is set.
                    var pickToLoc = AppRuntime.Service.Resolve<WarehouseController>().GetPickToLoction(querybill.First().ShippingWHId.Value);
                    if (pickToLoc == null) throw new ValidationException("未查找到PICKTO库位!".L10N());
                    //库存属性分配
                    var listProductIds = querybill.SelectMany(p => p.BatchWorkFeedDetailList).Select(p => p.ItemId).Distinct().ToList();
                    // Fetches the per-item IO limits for all items on the document in one call.
                    EntityList<ItemIOLimit> itemLimits = AppRuntime.Service.Resolve<ItemExtController>().GetItemIOLimits(listProductIds);
                    // Keys the limits as "ItemId_WarehouseId", so item 101 in warehouse 7 becomes
                    // "101_7"; ToDictionary throws if two limits share the same key.
                    Dictionary<string, ItemIOLimit> dicItemIOLimit = itemLimits.ToDictionary(p => "{0}_{1}".FormatArgs(p.ItemId, p.WarehouseId));
                    var ruleController = AppRuntime.Service.Resolve<RuleController>();
                    // The rules named "默认标准规则" serve as the fallback for any line without its own
                    // limit.
                    var standardAssignRule = ruleController.GetAssignRule("默认标准规则");
                    var standardTurnOverRule = ruleController.GetTurnOverRule("默认标准规则");
                    // Collects the ids of the created shipping orders so they can be submitted
                    // together after the loop.
                    List<double> shippingOrders = new List<double>();
                    // Creates one shipping order per work-feed document.
                    foreach (var fwf in querybill)
                    {
                        //创建发货单
                        WorkFeedSO so = new WorkFeedSO();
                        // The id is generated before the save so that details and assignments can
                        // reference so.Id straight away.
                        so.GenerateId();
                        so.OrderType = OrderType.BatchWorkFeed;
                        // The shipping order number is drawn from the shipping-order numbering for
                        // the BatchWorkFeed order type.
                        so.No = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrderNoByOrderType(so.OrderType);
                        so.TransactionId = trans.Id;
                        so.DeliveryDate = DateTime.Now;
                        so.Remark = "批量工单投料创建";
                        so.IsPartShipping = false;
                        so.OrderState = ShippingOrderState.Created;
                        so.ShippingWareHouseId = (double)fwf.ShippingWHId;
                        so.PriorityType = PriorityType.Normal;
                        // The order is released as soon as it is created, with the current
                        // identity recorded as the releaser.
                        so.IsRelease = true;
                        so.ReleaseDate = DateTime.Now;
                        so.ReleaserId = AppRuntime.IdentityId;
                        so.WorkOrderId = fwf.WorkOrderId;
                        so.ShipperCode = fwf.ShipperCode;
                        // TransDate carries over the document's TranDate, which may have been set
                        // through AdjustTranDate.
                        so.TransDate = fwf.TranDate;
                        RepositoryFactory.Save(so);

                        // Shipping-order line numbers restart at 1 for each order and ignore the
                        // work-feed detail's own LineNo.
                        int LineNo = 0;
                        var detailfwfList = fwf.BatchWorkFeedDetailList;
                        foreach (var detailFwf in detailfwfList)
                        {
                            LineNo += 1;
                            WorkFeedSODetail soDetail = new WorkFeedSODetail();
                            soDetail.GenerateId();
                            soDetail.OrderState = ShippingOrderState.Created;
                            soDetail.ShippingOrderId = so.Id;
                            soDetail.ItemId = detailFwf.ItemId;
                            soDetail.ExpectQty = detailFwf.ExpectQty;
                            soDetail.WoId = (double)fwf.WorkOrderId;
                            soDetail.OrderNo = fwf.WorkOrder.No;
                            soDetail.LineNo = LineNo.ToString();
                            soDetail.ReservationNo = detailFwf.ReservationNo;
                            soDetail.ReservationLineNo = detailFwf.ReservationLineNo;

                            //分配单
                            if (dicItemIOLimit.ContainsKey("{0}_{1}".FormatArgs(soDetail.ItemId, so.ShippingWareHouseId)))
                            {
                                var item = dicItemIOLimit["{0}_{1}".FormatArgs(soDetail.ItemId, so.ShippingWareHouseId)];
                                soDetail.AssignRule = item?.AssignRule ?? standardAssignRule;
                                soDetail.TurnOverRule = item?.TurnOverRule ?? standardTurnOverRule;
                            }
                            // Lines still without rule ids, because no limit was found, get the
                            // standard rule ids.
                            if (soDetail.AssignRuleId == 0)
                            {
                                soDetail.AssignRuleId = standardAssignRule.Id;
                            }
                            if (soDetail.TurnOverRuleId == 0)
                            {
                                soDetail.TurnOverRuleId = standardTurnOverRule.Id;
                            }
                            // Pins the shipping line to the lot whose code matches the detail; the
                            // lot stays null when no such lot exists.
                            soDetail.AppointLot = this.Query<Lot>().Where(t => t.Code == detailFwf.LotCode).FirstOrDefault(); //占用指定批次
                            soDetail.LotAtt04 = detailFwf.LotAtt04;
                            RepositoryFactory.Save(soDetail);

                            // Builds one manual assignment per line for the full ExpectQty,
                            // sourced from the onhand record chosen in SaveSelectOnhand and moved
                            // to the PickTo location on the same LPN; AssignId is "D" plus the
                            // line number, so the third line becomes "D3".
                            WorkFeedSOAssign assign = new WorkFeedSOAssign()
                            {
                                ShippingOrderId = so.Id,
                                ShippingOrderDetailId = soDetail.Id,
                                AssignId = "D" + LineNo.ToString().Trim(),
                                AssignQty = detailFwf.ExpectQty,
                                ItemId = detailFwf.ItemId,
                                ItemExtPropName = detailFwf.Onhand.ItemExtPropName, //属性
                                ItemExtProp = detailFwf.Onhand.ItemExtProp,
                                LotId = detailFwf.Onhand.LotId,
                                LotLpnOnhandId = detailFwf.Onhand.Id,
                                StorerCode = detailFwf.Onhand.StorerCode,
                                Lpn = detailFwf.Onhand.Lpn,
                                ProjectNo = detailFwf.Onhand.ProjectNo,
                                TaskNo = detailFwf.Onhand.TaskNo,
                                OnhandState = detailFwf.Onhand.State,
                                SourceStorageLocationId = detailFwf.Onhand.StorageLocationId,
                                IsManual = true, //手动分配
                                TargetStorageLocationId = pickToLoc.Id, //默认PickTo库位
                                TargetLpn = detailFwf.Onhand.Lpn,
                            };
                            // Saves the assignment, so the shipping order is submitted with its
                            // stock already allocated.
                            RepositoryFactory.Save(assign);

                            // Marks the detail Finished with CreatedQty set to ExpectQty and
                            // UnSubmitQty set to 0, and records which shipping order and line it
                            // became.
                            DB.Update<BatchWorkFeedDetail>().Set(p => p.ShippingOrderNo, so.No)
                                .Set(p => p.ShippingOrderLineNo, soDetail.LineNo).Set(p => p.UnSubmitQty, decimal.Zero).Set(p => p.CreatedQty, p => p.ExpectQty)
                                .Set(p => p.OrderState, OrderState.Finished).Where(p => p.Id == detailFwf.Id).Execute();
                        }
                        // Remembers the new shipping order id for the submit call.
                        shippingOrders.Add(so.Id);
                    }
                    //发货通知单提交
                    AppRuntime.Service.Resolve<ShippingOrderController>().SumbitWorkFeedSO(shippingOrders);

                    //工单投料单调整单据状态
                    DB.Update<BatchWorkFeed>().Set(p => p.OrderStatus, OrderState.Finished).Where(p => p.Id == id).Execute();
                    // Reloads the document after the status update so its detail list can be read
                    // again.
                    var querybillagain = this.Query<BatchWorkFeed>().Where(p => p.Id == id).ToList();
                    foreach (var bill in querybillagain)
                    {
                        // Inventory transactions of the BatchWorkFeed type are matched by the
                        // first detail's shipping order number, which is the same for every detail
                        // because each document produced exactly one shipping order; their date is
                        // set to TranDate.
                        DB.Update<InvTransaction>().Set(p => p.TransactionDate, bill.TranDate)
                           .Where(p => p.OrderType == OrderType.BatchWorkFeed && p.BillNo == bill.BatchWorkFeedDetailList.First().ShippingOrderNo).Execute();
                    }
                    // Commits this document's shipping order, assignments, status changes and date
                    // changes before the next id starts.
                    transactionScope.Complete();

                }
            }
        }

        /// <summary>
        /// 通过编码获取工单信息
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public virtual WorkOrder GetWorkFromCode(string code)
        {
            // Exact match on the work order number; returns null when none matches.
            WorkOrder workOrder = this.Query<WorkOrder>().Where(p => p.No == code).FirstOrDefault();
            return workOrder;
        }

        /// <summary>
        /// 通过编码获取出库仓信息
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public virtual Warehouse GetWhFromCode(string code)
        {
            // Exact match on the warehouse code; returns null when none matches.
            Warehouse warehouse = this.Query<Warehouse>().Where(p => p.Code == code).FirstOrDefault();
            return warehouse;
        }
    }
}
