/*
 * Manages batch production material return bills: filtered paged lookup, state changes (Created to
 * Audited, back to Created, Close, or delete while Created), adding detail lines from chosen
 * stock, and submission, which turns each audited bill into a released return ASN and marks it
 * Finished. Each state-changing method opens an "MES" transaction scope and writes UpdateDate on
 * the chosen bills first. It then reloads and validates the bills, and finally runs bulk updates
 * per chunk of ids through SplitDataExecute. A ValidationException thrown before ts.Complete()
 * leaves the scope without Complete. Audit also checks summed return quantities against closed
 * work-feed shipments and the work order BOM. Submission gives every bill its own scope, so bills
 * handled before a failing one have already completed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Common.Configs;
using CYVIVO.CSM.Customers;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Inventory.Transactions;
using CYVIVO.MES.BatchMaterialReturns.Configs;
using CYVIVO.Packages;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Receipt;
using CYVIVO.WMS.Shipment;

namespace CYVIVO.MES.BatchMaterialReturns
{
    public class BatchMtlRtnController : DomainController
    {
        /// <summary>
        /// 批量生产退料单据查询 
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual EntityList<BatchMaterialReturn> GetBatchMaterialReturns(BatchMtlRtnCriteria criteria)
        {
            // Each criterion that is set adds one condition, and all conditions must hold; with
            // nothing set, every bill comes back, limited only by paging.
            var query = Query<BatchMaterialReturn>();

            if (!string.IsNullOrEmpty(criteria.WoNo))
            {
                // Contains is a substring match, so "123" also matches work order "WO-1234".
                query.Where(p => p.WorkOrder.No.Contains(criteria.WoNo));
            }
            // A null OrderStatus means no status filter; a set value must match exactly.
            if (criteria.OrderStatus != null)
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

            // Both date bounds are inclusive, and either one may be given alone to get an
            // open-ended range.
            if (criteria.CreateDate.BeginValue != null) query.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue.Value);
            if (criteria.CreateDate.EndValue != null) query.Where(p => p.CreateDate <= criteria.CreateDate.EndValue.Value);

            if (criteria.CreateById != null)
            {
                query.Where(p => p.CreateBy == criteria.CreateById.Value);
            }
            if (criteria.UpdateById != null)
            {
                query.Where(p => p.UpdateBy == criteria.UpdateById.Value);
            }
            if (criteria.UpdateDate.BeginValue != null) query.Where(p => p.UpdateDate >= criteria.UpdateDate.BeginValue.Value);
            if (criteria.UpdateDate.EndValue != null) query.Where(p => p.UpdateDate <= criteria.UpdateDate.EndValue.Value);

            if (criteria.RecWarehouseId != null)
            {
                query.Where(p => p.RecWarehouseId == criteria.RecWarehouseId.Value);
            }

            // Sort order comes from the caller's criteria; the filters above do not affect it.
            query.OrderBy(criteria.OrderInfoList);

            // Returns only the requested page and eager-loads view properties, so callers can read
            // display fields without further queries.
            return query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 生产退料批量审核
        /// </summary>
        /// <param name="billIds"></param>
        public virtual void AuditBatchMtlRtns(List<double> billIds)
        {
            // One scope covers the whole batch, so either every bill is audited or none is.
            using (var ts = DbAccesserFactory.TransactionScope("MES", System.Data.IsolationLevel.Unspecified))
            {
                // The UpdateDate write runs for each chunk of ids that SplitDataExecute hands
                // over, before any validation.
                billIds.SplitDataExecute(splitIds =>
                {
                    DB.Update<BatchMaterialReturn>().Where(p => splitIds.Contains(p.Id)).Set(p => p.UpdateDate, DateTime.Now).Execute();
                });

                // Collects the bills from every chunk into one list; ids with no matching bill are
                // simply absent.
                var bills = billIds.SplitContains(splitIds => Query<BatchMaterialReturn>().Where(p => splitIds.Contains(p.Id)).ToList());

                // A single bill without detail lines rejects the entire batch.
                if (bills.Any(p => p.BatchMtlRtnDetailList.Count == 0)) throw new ValidationException("单据没有明细行，不能审核");

                // The message lists the work order numbers of the offending bills, not their ids.
                if (bills.Any(p => p.OrderStatus != OrderState.Created)) throw new ValidationException("单据号:[{0}]状态不是创建状态,不能进行审核".L10nFormat(string.Join(",", bills.Where(p => p.OrderStatus != OrderState.Created).Select(p => p.WorkOrder.No).ToList())));

                // Sums return quantities from all selected bills per key (SoNos, ReservationNo,
                // ReservationLineNo), so two details of 3 and 5 with the same key become one entry
                // of 8.
                EntityList<BatchMtlRtnViewModel> models = new EntityList<BatchMtlRtnViewModel>();

                foreach (var bill in bills)
                {
                    foreach (var detail in bill.BatchMtlRtnDetailList)
                    {

                        var model = models.Where(p => p.SoNo == detail.SoNos && p.ReservationNo == detail.ReservationNo && p.ReservationLineNo == detail.ReservationLineNo).FirstOrDefault();
                        if (model == null)
                        {
                            BatchMtlRtnViewModel batchMtlRtnVM = new BatchMtlRtnViewModel();
                            batchMtlRtnVM.SoNo = detail.SoNos;
                            batchMtlRtnVM.ReservationNo = detail.ReservationNo;
                            batchMtlRtnVM.ReservationLineNo = detail.ReservationLineNo;
                            batchMtlRtnVM.ReturnQty = detail.ReturnQty;

                            models.Add(batchMtlRtnVM);
                        }
                        else
                        {
                            // This lookup finds the same entry as model, so the quantity adds to
                            // the existing total.
                            var model1 = models.Where(p => p.SoNo == detail.SoNos && p.ReservationNo == detail.ReservationNo && p.ReservationLineNo == detail.ReservationLineNo).FirstOrDefault();
                            model1.ReturnQty = model1.ReturnQty + detail.ReturnQty;
                        }
                    }
                }

                // For each key: this batch's total plus already audited returns plus grounded
                // quantity on received or executing return ASNs must not exceed the shipped
                // quantity of closed work-feed lines. Example: 8 + 10 + 2 = 20 against 18 shipped
                // throws.
                foreach (var item in models)
                {
                    //检查本次提交入库数量加上已入库数量(已入库数量为关闭之前入库的数量，不包含作废的入库数量)
                    //是否小于等于本次工单发料数量，是，继续，否，报“本次提交入库数量加已入库数量大于工单发料数量”
                    decimal returnnum = item.ReturnQty;

                    //已生产退料数量【退料明细的生产退料量】【状态：已审核】
                    EntityList<BatchMtlRtnDetail> batchMtlRtnDetails = Query<BatchMtlRtnDetail>().Where(p => p.OrderState == OrderState.Audited && p.SoNos == item.SoNo && p.ReservationNo == item.ReservationNo && p.ReservationLineNo == item.ReservationLineNo).ToList();
                    // The bills being audited are still Created at this point, so their own
                    // details are not counted twice here.
                    returnnum = returnnum + batchMtlRtnDetails.Select(p => p.ReturnQty).Sum();

                    // Only ASN lines in Received or Executing state count, using GroundingQty
                    // rather than expected quantity.
                    EntityList<RetAsnDetail> retAsnDetails = Query<RetAsnDetail>().Where(p => (p.AsnState == WMS.Receipt.AsnState.Received || p.AsnState == WMS.Receipt.AsnState.Executing) && p.SoNo == item.SoNo && p.ReserveNo == item.ReservationNo && p.ReserveLineNo == item.ReservationLineNo).ToList();
                    returnnum = returnnum + retAsnDetails.Select(p => p.GroundingQty).Sum();

                    //工单发料数量
                    EntityList<WorkFeedSODetail> workFeedSODetails = Query<WorkFeedSODetail>().Where(p => p.OrderState == ShippingOrderState.Closed && p.ShippingOrder.No == item.SoNo && p.ReservationNo == item.ReservationNo && p.ReservationLineNo == item.ReservationLineNo).ToList();
                    // With no closed feed line for the key the sum is 0, so any positive return
                    // fails the check.
                    decimal workordRtQtynum = workFeedSODetails.Select(p => p.ShippingQty).Sum();

                    if (returnnum > workordRtQtynum)
                    {
                        throw new ValidationException("退料明细：" + item.SoNo + ";" + item.ReservationNo + ";" + item.ReservationLineNo + "本次退料数加上已退料数超过工单发料数量！");
                    }
                }

                // Bills with WorkOrderId 0 or less skip the BOM check.
                foreach (var bill in bills.Where(p => p.WorkOrderId > 0))
                {
                    //检查退料明细行上工单BOM物料、预留单号、预留单行号是否都能在工单BOM查到
                    EntityList<CYVIVO.MES.WorkOrders.WorkOrderBom> workOrderBoms = DB.Query<CYVIVO.MES.WorkOrders.WorkOrderBom>().Where(p => p.WorkOrderId == bill.WorkOrderId && p.IsDelete == false).ToList();
                    foreach (var detail in bill.BatchMtlRtnDetailList)
                    {
                        // Each detail needs a non-deleted BOM row on the bill's work order that
                        // matches item, reservation number and reservation line number.
                        if (!workOrderBoms.Where(p => p.ItemId == detail.ItemId && p.ReserveNo == detail.ReservationNo && p.ReserveLineNo == detail.ReservationLineNo).Any())
                            throw new ValidationException("物料" + detail.Item.Code + "+预留单号" + detail.ReservationNo + "+预留单行号" + detail.ReservationLineNo + "不在工单BOM中，请检查后再添加".L10N());
                    }
                }

                //更新生产退料头和行状态为已审核
                billIds.SplitDataExecute(splitIds =>
                {
                    // Header and detail states change together; details are chosen by parent bill
                    // id, not by their own ids.
                    DB.Update<BatchMaterialReturn>().Set(p => p.OrderStatus, OrderState.Audited).Where(p => splitIds.Contains(p.Id)).Execute();
                    DB.Update<BatchMtlRtnDetail>().Set(p => p.OrderState, OrderState.Audited).Where(p => splitIds.Contains(p.BatchMaterialReturnId)).Execute();
                });

                // Reached only if every check above passed.
                ts.Complete();
            }
        }


        /// <summary>
        /// 生产退料批量反审核
        /// </summary>
        /// <param name="billIds"></param>
        public virtual void UnAuditBatchMtlRtns(List<double> billIds)
        {
            // Reverses audit for all given bills in one scope.
            using (var ts = DbAccesserFactory.TransactionScope("MES", System.Data.IsolationLevel.Unspecified))
            {
                billIds.SplitDataExecute(splitIds =>
                {
                    DB.Update<BatchMaterialReturn>().Where(p => splitIds.Contains(p.Id)).Set(p => p.UpdateDate, DateTime.Now).Execute();
                });

                // Loads only the bills that are not Audited; finding any at all aborts the batch.
                var bills = billIds.SplitContains(splitIds => Query<BatchMaterialReturn>().Where(p => splitIds.Contains(p.Id) && p.OrderStatus != OrderState.Audited).ToList());
                // The message lists the work order numbers of the bills that blocked the
                // operation.
                if (bills.Count > 0) throw new ValidationException("单据号:[{0}]状态不是审核状态,不能进行反审核".L10nFormat(string.Join(",", bills.Where(p => !(p.OrderStatus == OrderState.Audited)).Select(p => p.WorkOrder.No).ToList())));

                billIds.SplitDataExecute(splitIds =>
                {
                    // Header and all its details return to Created, which makes them editable,
                    // deletable or auditable again.
                    DB.Update<BatchMaterialReturn>().Set(p => p.OrderStatus, OrderState.Created).Where(p => splitIds.Contains(p.Id)).Execute();
                    DB.Update<BatchMtlRtnDetail>().Set(p => p.OrderState, OrderState.Created).Where(p => splitIds.Contains(p.BatchMaterialReturnId)).Execute();
                });

                ts.Complete();
            }
        }

        /// <summary>
        /// 生产退料批量关闭
        /// </summary>
        /// <param name="billIds"></param>
        public virtual void CloseBatchMtlRtns(List<double> billIds)
        {
            // Closing is allowed only from Audited, for all given bills in one scope.
            using (var ts = DbAccesserFactory.TransactionScope("MES", System.Data.IsolationLevel.Unspecified))
            {
                billIds.SplitDataExecute(splitIds =>
                {
                    DB.Update<BatchMaterialReturn>().Where(p => splitIds.Contains(p.Id)).Set(p => p.UpdateDate, DateTime.Now).Execute();
                });

                // Loads only the blocking bills, those not Audited; any result aborts the batch.
                var bills = billIds.SplitContains(splitIds => Query<BatchMaterialReturn>().Where(p => splitIds.Contains(p.Id) && p.OrderStatus != OrderState.Audited).ToList());
                if (bills.Count > 0) throw new ValidationException("单据号:[{0}]状态不是审核状态,不能进行关闭".L10nFormat(string.Join(",", bills.Select(p => p.WorkOrder.No).ToList())));

                billIds.SplitDataExecute(splitIds =>
                {
                    DB.Update<BatchMaterialReturn>().Set(p => p.OrderStatus, OrderState.Close).Where(p => splitIds.Contains(p.Id)).Execute();
                    // CancelQty is set row by row from that row's own ReturnQty, so a detail
                    // returning 5 gets CancelQty 5 before its state becomes Close.
                    DB.Update<BatchMtlRtnDetail>().Set(p => p.CancelQty, p => p.ReturnQty).Set(p => p.OrderState, OrderState.Close).Where(p => splitIds.Contains(p.BatchMaterialReturnId)).Execute();
                });

                ts.Complete();
            }
        }

        /// <summary>
        /// 生产退料批量调整收货日期
        /// </summary>
        /// <param name="billIds"></param>
        public virtual void AdjustTranDate(List<double> billIds, DateTime tranDate)
        {
            // Sets TranDate on every given bill whatever its state; Submit later copies this date
            // to the ASN and to the inventory transactions.
            using (var ts = DbAccesserFactory.TransactionScope("MES", System.Data.IsolationLevel.Unspecified))
            {
                billIds.SplitDataExecute(splitIds =>
                {
                    // All bills get the same tranDate value.
                    DB.Update<BatchMaterialReturn>().Set(p => p.TranDate, tranDate).Where(p => splitIds.Contains(p.Id)).Execute();
                });

                ts.Complete();
            }
        }

        /// <summary>
        /// 生产退料批量删除
        /// </summary>
        /// <param name="billIds"></param>
        public virtual void DeleteBatchMtlRtns(List<double> billIds)
        {
            // Deletion is allowed only while every given bill is still Created.
            using (var ts = DbAccesserFactory.TransactionScope("MES", System.Data.IsolationLevel.Unspecified))
            {
                billIds.SplitDataExecute(splitIds =>
                {
                    DB.Update<BatchMaterialReturn>().Where(p => splitIds.Contains(p.Id)).Set(p => p.UpdateDate, DateTime.Now).Execute();
                });

                // Loads only the bills not in Created state; any result blocks the whole batch.
                var bills = billIds.SplitContains(splitIds => Query<BatchMaterialReturn>().Where(p => splitIds.Contains(p.Id) && p.OrderStatus != OrderState.Created).ToList());
                if (bills.Count > 0) throw new ValidationException("单据号:[{0}]状态不是创建状态,不能进行删除".L10nFormat(string.Join(",", bills.Select(p => p.WorkOrder.No).ToList())));

                billIds.SplitDataExecute(splitIds =>
                {
                    // Header and details of a chunk are deleted in the same scope, so a failure
                    // drops neither without the other.
                    DB.Delete<BatchMaterialReturn>().Where(p => splitIds.Contains(p.Id)).Execute();
                    DB.Delete<BatchMtlRtnDetail>().Where(p => splitIds.Contains(p.BatchMaterialReturnId)).Execute();
                });

                ts.Complete();
            }
        }

        /// <summary>
        /// 选择LPN或者在库库存返回LPN,库存,数量
        /// </summary>
        /// <param name="bill"></param>
        /// <param name="models"></param>
        public virtual void SaveSelectOnhand(BatchMaterialReturn bill, List<SoAsnDetailViewModel> models)
        {
            // "*" and empty both mean no LPN; each distinct real LPN is checked once against
            // on-hand stock.
            var lpns = models.Where(p => p.Lpn != "*" && p.Lpn.IsNotEmpty()).Select(p => p.Lpn).Distinct().ToList();
            // Returns on-hand rows for those LPNs; an LPN with no on-hand row passes the check
            // below.
            var onhands = Resolve<AsnController>().BatchCreateAsnDetailCheckLpn(lpns);
            if (onhands.Count > 0)
            {
                models.Where(p => p.Lpn != "*" && p.Lpn.IsNotEmpty()).ForEach(p =>
                {
                    var onhand = onhands.FirstOrDefault(a => a.Lpn == p.Lpn);
                    // An LPN already in stock must be returned into the location it already
                    // occupies.
                    if (onhand != null && onhand.StorageLocationId != p.ReceiveStorageLocationId)
                    {
                        throw new ValidationException("LPN[{0}]在库存中的库位{1}跟输入的库位不一致".L10nFormat(p.Lpn, onhand.StorageLocationCode));
                    }
                });
            }

            // Location "A01" must exist in the bill's receiving warehouse; RecWarehouseId must be
            // set, or .Value throws.
            var storageLocation = Resolve<WarehouseController>().GetLocation("A01", bill.RecWarehouseId.Value);
            if (storageLocation == null) throw new ValidationException("不存在库位【A01】".L10N());

            using (var ts = DbAccesserFactory.TransactionScope("MES", System.Data.IsolationLevel.Unspecified))
            {
                // New lines continue after the highest existing number: existing "1" and "3" give
                // new lines "4", "5" and so on.
                int maxLine = 0;

                var dtlLineNos = Query<BatchMtlRtnDetail>().Where(p => p.BatchMaterialReturnId == bill.Id).ToList().Select(p => p.LineNo).ToList();

                foreach (string lineno in dtlLineNos)
                {
                    // Line numbers are parsed as integers, so a non-numeric LineNo throws a
                    // FormatException here.
                    int n = int.Parse(lineno);
                    if (n > maxLine) maxLine = n;
                }

                foreach (var model in models)
                {
                    // Copies the chosen stock row into a Created detail with no ASN link yet; an
                    // empty LPN is stored as "*".
                    var dtl = new BatchMtlRtnDetail()
                    {
                        BatchMaterialReturnId = bill.Id,
                        LineNo = (maxLine + 1).ToString(),
                        OrderState = OrderState.Created,
                        ItemId = model.ItemId,
                        LotCode = model.Lot,
                        LotAtt04 = model.ProductBatch,
                        ReturnQty = model.ExpectQty.Value,
                        CancelQty = 0,
                        AsnNo = "",
                        AsnLineNo = "",
                        SourceLotId = model.SourceLotId,
                        SoNos = model.SoNos,
                        SoLineNo = model.SoLineNo,
                        IsReturnSourceLot = model.IsReturnSourceLot,
                        ProductDate = model.ProductDate,
                        InvDate = model.InvDate,
                        ReceiveStorageLocationId = model.ReceiveStorageLocationId,
                        Lpn = string.IsNullOrEmpty(model.Lpn) ? "*" : model.Lpn,
                        ItemPackageRuleId = model.ItemPackageRuleId,
                        ItemPackageRuleDetailId = model.ItemPackageRuleDetailId,
                        ItemPackQty = model.ItemPackQty,
                        AssignId = model.AssignId,
                    };

                    // This replaces LotCode from the initializer: batch-managed items get
                    // RetAsnDetail.LotProperty.Name, others "LotDefault", and the next line
                    // restores model.Lot only for source-lot returns.
                    dtl.LotCode = model.IsBatch ? RetAsnDetail.LotProperty.Name : "LotDefault";
                    if (model.IsReturnSourceLot.GetValueOrDefault()) dtl.LotCode = model.Lot;

                    string reserveNo = "";
                    string reserveLineNo = "";
                    // If either reservation field is empty, both come from the first active,
                    // non-phantom BOM row for this work order and item in the current inventory
                    // org, and no such row throws. A null field is not equal to "", so null takes
                    // the else branch.
                    if (model.ReserveNo == "" || model.ReserveLineNo == "")
                    {
                        using (var db = DbAccesserFactory.Create("MES"))
                        {
                            string sql = "select top 1 Require_Qty,Reserve_No,Reserve_Line_No from WO_BOM where Work_Order_Id ='" + bill.WorkOrderId.ToString() + "' and Item_Id = '" + model.ItemId.ToString() + "' and is_delete =0 and IS_PHANTOM=0 and INV_ORG_ID=" + AppRuntime.InvOrg.ToString();
                            var table = db.ExecuteDataTable(sql);
                            if (table.Rows.Count > 0)
                            {
                                dtl.WoBomQty = Convert.ToDecimal(table.Rows[0]["Require_Qty"]);
                                reserveNo = Convert.ToString(table.Rows[0]["Reserve_No"]);
                                reserveLineNo = Convert.ToString(table.Rows[0]["Reserve_Line_No"]);
                            }
                            else
                                throw new ValidationException("不存在预留单号、预留单行号".L10N());
                        }
                    }
                    else
                    {
                        // The caller's reservation values are kept; the BOM only supplies
                        // WoBomQty, which stays unset when no row is found.
                        reserveNo = model.ReserveNo;
                        reserveLineNo = model.ReserveLineNo;
                        using (var db = DbAccesserFactory.Create("MES"))
                        {
                            string sql = "select top 1 Require_Qty,Reserve_No,Reserve_Line_No from WO_BOM where Work_Order_Id ='" + bill.WorkOrderId.ToString() + "' and Item_Id = '" + model.ItemId.ToString() + "' and is_delete =0 and IS_PHANTOM=0 and INV_ORG_ID=" + AppRuntime.InvOrg.ToString();
                            var table = db.ExecuteDataTable(sql);
                            if (table.Rows.Count > 0)
                            {
                                dtl.WoBomQty = Convert.ToDecimal(table.Rows[0]["Require_Qty"]);
                            }
                        }
                    }

                    dtl.ReservationNo = reserveNo;
                    dtl.ReservationLineNo = reserveLineNo;

                    // Each detail is saved on its own, and maxLine moves up so the next model gets
                    // the next number.
                    RepositoryFactory.Save(dtl);
                    maxLine = maxLine + 1;
                }

                ts.Complete();
            }
        }

        /// <summary>
        /// Submits audited bills one at a time, each turned into a return ASN with one line per
        /// detail, then sent through AsnController.SumbitRetAsn.
        /// </summary>
        public virtual void SubmitBatchMtlRtns(List<double> billId)
        {
            // The transaction type for OrderType.lp with that name must exist before any bill is
            // touched.
            var trans = Resolve<TransactionController>().GetTransaction(Core.Enums.OrderType.lp, "生产退料");
            if (trans == null) throw new ValidationException("未维护[工单发料]小类，请检查数据".L10N());

            // The config must exist and have RecWarehouseId, ProductDepartmentId and ShipperCode
            // filled; ProductDepartmentId becomes the ASN's EnterpriseId.
            var config = ConfigService.GetConfig<BatchMtlRtnDfConfigValue>(new BatchMtlRtnDfConfig(), typeof(BatchMaterialReturn));
            if (config == null) throw new ValidationException("未找到[批量生产退料配置]规则,请检查规则配置".L10N());

            if (config.RecWarehouseId == null || config.ProductDepartmentId == null || config.ShipperCode.IsNullOrEmpty()) throw new ValidationException("[批量生产退料配置]没有配置齐全,请检查规则配置".L10N());

            foreach (var id in billId)
            {
                // One scope per bill: if a later bill throws, bills earlier in the list have
                // already completed.
                using (SingleTransactionScope ts = DbAccesserFactory.TransactionScope("MES", System.Data.IsolationLevel.Unspecified))
                {
                    DB.Update<BatchMaterialReturn>().Where(p => p.Id == id).Set(p => p.UpdateDate, DateTime.Now).Execute();

                    // Reloads the bill after the UpdateDate write so the state check sees its
                    // current status.
                    var bill = RF.GetById<BatchMaterialReturn>(id);

                    if (bill.OrderStatus != OrderState.Audited) throw new ValidationException("单据号:[{0}]状态不是审核状态,不能进行操作".L10nFormat(bill.WorkOrder.No));

                    Customer customer = Resolve<CustomerController>().GetEnableCustomer(bill.ShipperCode);
                    // ShipperCode "*" is accepted without a customer; the ASN then gets
                    // ShipperName "*" and a null ShipperId.
                    if (customer == null && bill.ShipperCode != "*") throw new ValidationException("货主[{0}]不存在!".L10nFormat(bill.ShipperCode));

                    // The first enabled location of the receiving warehouse (page 1, size 1)
                    // becomes the grounding location for every line of this bill.
                    StorageLocation storageLocation = Resolve<WarehouseController>().GetEnableStorageLocationDatas(bill.RecWarehouseId.Value, null, new PagingInfo(1, 1), false).FirstOrDefault();
                    if (storageLocation == null) throw new ValidationException("未查找到实体库位!".L10N());

                    // Package rules and master units are fetched once per bill for its distinct
                    // items, then looked up per detail.
                    List<double> itemIds = bill.BatchMtlRtnDetailList.Select(p => p.ItemId).Distinct().ToList();
                    EntityList<ItemPackageRule> itemPackageRules = Resolve<PackageController>().GetDefaultItemPackageRuleByItemId(itemIds);
                    Dictionary<double, ItemPackageRuleDetail> itemUoms = Resolve<PackageController>().GetItemsMasterUnit(itemIds);

                    // Holds only this bill's ASN id, since each bill is submitted on its own.
                    List<double> asnIds = new List<double>();
                    RetAsn retAsn = new RetAsn();
                    // The id is generated before the details are built because each detail stores
                    // retAsn.Id.
                    retAsn.GenerateId();
                    retAsn.OrderType = Core.Enums.OrderType.lp;
                    retAsn.No = Resolve<AsnService>().GetAsnNo(Core.Enums.OrderType.lp);
                    retAsn.TransactionId = trans.Id;

                    retAsn.DeliveryDate = DateTime.Now;
                    retAsn.Remark = "批量生产退料创建";
                    retAsn.AsnSource = AsnSource.Create;
                    retAsn.AsnState = AsnState.Created;
                    retAsn.WarehouseId = bill.RecWarehouseId.Value;

                    retAsn.PriorityType = PriorityType.Normal;
                    // The ASN is created already released, with the current user recorded as
                    // releaser.
                    retAsn.IsRelease = true;
                    retAsn.ReleaseDate = DateTime.Now;
                    retAsn.ReleaserId = AppRuntime.IdentityId;
                    retAsn.WorkOrderId = bill.WorkOrderId;
                    retAsn.ShipperCode = bill.ShipperCode;
                    retAsn.ShipperName = customer?.Name ?? "*";
                    retAsn.ShipperId = customer?.Id;

                    retAsn.TransDate = bill.TranDate;
                    retAsn.EnterpriseId = config.ProductDepartmentId;
                    retAsn.TaskNo = "*";
                    retAsn.ProjectNo = "*";
                    retAsn.IsSourceReturn = true;

                    RepositoryFactory.Save(retAsn);


                    // ASN lines are numbered 1, 2, 3 in the order of the bill's detail list.
                    int billDtlLineNo = 0;

                    foreach (var billDtl in bill.BatchMtlRtnDetailList)
                    {
                        var itemPackageRule = itemPackageRules.Where(p => p.ItemId == billDtl.ItemId).FirstOrDefault();
                        // Any item missing a default package rule or master unit fails the whole
                        // bill.
                        if (itemPackageRule == null)
                            throw new ValidationException("物料[{0}]默认包装规则没有维护。".L10nFormat(billDtl.Item.Code));
                        ItemPackageRuleDetail itemPackageRuleDetail = null;
                        if (!itemUoms.TryGetValue(billDtl.ItemId, out itemPackageRuleDetail))
                            throw new ValidationException("物料[{0}]默认包装单位没有维护。".L10nFormat(billDtl.Item.Code));


                        billDtlLineNo = billDtlLineNo + 1;
                        //行
                        RetAsnDetail retAsnDtl = new RetAsnDetail();
                        retAsnDtl.GenerateId();
                        retAsnDtl.AsnState = AsnState.Created;
                        retAsnDtl.AsnId = retAsn.Id;
                        retAsnDtl.ItemId = billDtl.ItemId;
                        retAsnDtl.ExpectQty = billDtl.ReturnQty;
                        retAsnDtl.OrderNo = bill.WorkOrder.No;
                        retAsnDtl.LineNo = billDtlLineNo.ToString();
                        retAsnDtl.ReserveNo = billDtl.ReservationNo;
                        retAsnDtl.ReserveLineNo = billDtl.ReservationLineNo;
                        retAsnDtl.Lot = billDtl.LotCode;
                        retAsnDtl.LotAtt04 = billDtl.LotAtt04;
                        retAsnDtl.ItemPackageRuleId = itemPackageRule.Id;
                        retAsnDtl.ItemPackageRuleDetailId = itemPackageRuleDetail.Id;
                        retAsnDtl.ItemPackQty = itemPackageRuleDetail.Qty;
                        retAsnDtl.ReceiveStorageLocationId = billDtl.ReceiveStorageLocationId;
                        retAsnDtl.GroudingStorageLocationId = storageLocation.Id;
                        // Expected and actual quantities are both the detail's ReturnQty.
                        retAsnDtl.ActualQty = billDtl.ReturnQty;
                        retAsnDtl.SourceLotId = billDtl.SourceLotId;
                        retAsnDtl.SoNo = billDtl.SoNos;
                        retAsnDtl.SoDtlLineNo = billDtl.SoLineNo;
                        retAsnDtl.IsReturnSourceLot = billDtl.IsReturnSourceLot;
                        retAsnDtl.LotAtt01 = billDtl.ProductDate;
                        retAsnDtl.LotAtt02 = billDtl.InvDate;
                        retAsnDtl.Lpn = billDtl.Lpn;
                        // These replace the package rule, rule detail and pack quantity taken from
                        // the defaults above, so the saved line keeps the values from the bill
                        // detail; the default lookups must still succeed.
                        retAsnDtl.ItemPackageRuleId = billDtl.ItemPackageRuleId;
                        retAsnDtl.ItemPackageRuleDetailId = billDtl.ItemPackageRuleDetailId;
                        retAsnDtl.ItemPackQty = billDtl.ItemPackQty;
                        retAsnDtl.AssignId = billDtl.AssignId;


                        RepositoryFactory.Save(retAsnDtl);

                        // Links the bill detail to its ASN number and line and marks it Finished.
                        DB.Update<BatchMtlRtnDetail>().Set(p => p.AsnNo, retAsn.No).Set(p => p.AsnLineNo, retAsnDtl.LineNo).Set(p => p.OrderState, OrderState.Finished).Where(p => p.Id == billDtl.Id).Execute();
                    }
                    asnIds.Add(retAsn.Id);


                    // The ASN is submitted within this bill's scope, before the bill is marked
                    // Finished.
                    Resolve<CYVIVO.WMS.Receipt.AsnController>().SumbitRetAsn(asnIds);

                    DB.Update<BatchMaterialReturn>().Set(p => p.OrderStatus, OrderState.Finished).Where(p => p.Id == id).Execute();

                    // Overwrites TransactionDate on the lp inventory transactions whose BillNo is
                    // this ASN's number with the bill's TranDate.
                    DB.Update<InvTransaction>().Set(p => p.TransactionDate, bill.TranDate).Where(p => p.OrderType == CYVIVO.Core.Enums.OrderType.lp && p.BillNo == retAsn.No).Execute();

                    ts.Complete();
                }
            }
        }
    }
}
