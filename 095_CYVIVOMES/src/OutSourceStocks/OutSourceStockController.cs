/*
 * Manages outsourced stock-preparation orders (OutSourceStock headers with OutSourceStockDetail
 * lines): paged queries, number generation, quantity and state updates, and bulk state
 * transitions. CreateOutSourceStock builds orders from item-bill details that still have BuildQty.
 * It filters those details by supplier, groups them per bill, resolves a warehouse through the
 * supplier's ERP mapping, numbers the orders and saves them together with the zeroed BuildQty.
 * Recall, audit and force-close first check the state of every loaded order, then update headers
 * and details in batches inside one "MES" transaction. Audit also creates ship plans, and
 * force-close writes cancelled quantity back to the bill details, cancels shipping instructions
 * and closes the plans. The quantity and state helpers only change the objects passed in, and the
 * caller must save them.
 */
namespace CYVIVO.MES.OutSourceStocks
{
    #region using

    using System;
    using System.Collections.Generic;
    using System.Linq;

    using CYVIVO.Common.Configs;
    using CYVIVO.Common.Configs.CommonConfigs;
    using Domain.Validation;
    using Services;
    using ShipPlan;
    using DbAccesserFactory = Data.DbAccesserFactory;
    using LES.StockOrders;
    using CYVIVO.Common;
    using CYVIVO.Common.NumberRules;
    using CYVIVO.CSM.Suppliers;
    using CYVIVO.Data.Transaction;
    using CYVIVO.Domain;
    using CYVIVO.EventMessages.Shipment;
    using CYVIVO.MES.OutSourceItemBills;
    using CYVIVO.MES.OutSourceItemBills.Configs;
    using CYVIVO.MES.OutSourceStockPlans;
    using CYVIVO.Warehouses;

    #endregion

    public class OutSourceStockController : DomainController
    {
        /// <summary>
        /// Each criterion adds a filter only when it is set. The text filters are substring
        /// matches, and ItemCode matches either the item code or the item name. The plan-begin-date
        /// range is inclusive at both ends, and either end may be left open.
        /// </summary>
        public virtual EntityList<OutSourceStock> GetOutSourceStocks(OutSourceStockCriteria criteria)
        {
            var query = Query<OutSourceStock>();
            if (criteria.No.IsNotEmpty())
                query.Where(p => p.No.Contains(criteria.No));
            if (criteria.StockState.HasValue)
                query.Where(p => p.StockState == criteria.StockState);
            if (criteria.BillNo.IsNotEmpty())
                query.Where(p => p.OutSourceItemBill.BillNo.Contains(criteria.BillNo));
            if (criteria.PoNo.IsNotEmpty())
                query.Where(p => p.OutSourceItemBill.PoNo.Contains(criteria.PoNo));
            if (criteria.ItemCode.IsNotEmpty())
                query.Where(p => p.Item.Code.Contains(criteria.ItemCode) || p.Item.Name.Contains(criteria.ItemCode));
            if (criteria.PlanBeginDate.BeginValue.HasValue)
                query.Where(p => p.OutSourceItemBill.PlanBeginDate >= criteria.PlanBeginDate.BeginValue);
            if (criteria.PlanBeginDate.EndValue.HasValue)
                query.Where(p => p.OutSourceItemBill.PlanBeginDate <= criteria.PlanBeginDate.EndValue);

            var eloptions = new EagerLoadOptions();
            eloptions.LoadWithViewProperty();

            // Ordering and paging both come from the criteria, so an unpaged call depends on what
            // PagingInfo the caller supplies.
            return query.OrderBy(criteria.OrderInfoList).ToList(criteria.PagingInfo, eloptions);
        }

        /// <summary>
        /// Reads the numbering rule configured for OutSourceStock and throws a ValidationException
        /// when the rule or its barcode rule is missing. It asks the generator for a segment of one
        /// number and returns the first, or null if the segment comes back empty.
        /// </summary>
        public virtual string GetOutSourceStockNo()
        {
            var rule = ConfigService.GetConfig(new NoConfig(), typeof(OutSourceStock));
            if (rule == null || rule.BacodeRule == null)
            {
                throw new ValidationException("未找到委外备料单号生成规则,请检查规则配置".L10N());
            }

            var no = AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(rule.BacodeRule.Id, 1).FirstOrDefault();

            return no;
        }

        /// <summary>
        /// Same rule check as GetOutSourceStockNo, but it requests qty numbers in one call.
        /// CreateOutSourceStock assigns these numbers to its new orders by position.
        /// </summary>
        public virtual List<string> GetOutSourceStockNos(int qty)
        {
            var rule = ConfigService.GetConfig(new NoConfig(), typeof(OutSourceStock));
            if (rule == null || rule.BacodeRule == null)
            {
                throw new ValidationException("未找到委外备料单号生成规则,请检查规则配置".L10N());
            }

            return AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(rule.BacodeRule.Id, qty).ToList();
        }

        /// <summary>
        /// billId is the stock header id. The method returns one page of serial-number rows
        /// belonging to that header.
        /// </summary>
        public virtual EntityList<OutSourceStockSn> GetOutSourceStockSns(double billId, PagingInfo paging)
        {
            var eloptions = new EagerLoadOptions();
            eloptions.LoadWithViewProperty();

            return Query<OutSourceStockSn>().Where(p => p.OutSourceStockId == billId).ToList(paging, eloptions);
        }

        public virtual EntityList<OutSourceStock> GetOutSourceStockByIds(List<double> stockOrderIds)
        {
            var eloptions = new EagerLoadOptions();
            eloptions.LoadWithViewProperty();

            // The ids are handed to SplitContains in subsets, each subset is queried with a
            // Contains filter, and the results are returned as one list. Ids with no matching row
            // simply produce nothing.
            return stockOrderIds.SplitContains(tmpIds =>
                  Query<OutSourceStock>()
                    .Where(p => tmpIds.Contains(p.Id))
                    .ToList(null, eloptions));
        }

        /// <summary>
        /// Returns all detail lines of one header, unpaged and without eager loading.
        /// </summary>
        public virtual EntityList<OutSourceStockDetail> GetStockOrderDetailList(double billId)
        {
            return Query<OutSourceStockDetail>().Where(p => p.OutSourceStockId == billId).ToList();
        }

        public virtual Warehouse GetStockDetailWarehouse(double? supplierId)
        {
            // A null supplier yields a null warehouse with no error, so CreateOutSourceStock then
            // leaves WarehouseId empty on the details it builds.
            if (supplierId == null)
                return null;
            //根据供应商id，找到供应商与ERP子库关系
            var spErpWh = Query<SupplierErpWarehouse>().Where(p => p.SupplierId == supplierId && p.ErpWarehouse.WarehouseCode != "")
              .OrderByDescending(p => p.UpdateDate).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            // If the supplier has several ERP-warehouse mappings with a non-empty code, the one
            // with the latest UpdateDate is used.
            if (spErpWh == null)
            {
                throw new ValidationException("供应商未维护与ERP子库的关系".L10N());
            }
            //在通过ERP的子库编码，找到WMS中的仓库编码
            var warehouse = Query<Warehouse>().Where(p => p.Code == spErpWh.WarehouseCode).FirstOrDefault();
            // The WMS warehouse is matched by code equality with the mapping's WarehouseCode. A
            // missing mapping or a missing warehouse each raise a ValidationException, and the
            // caller catches these per bill.
            if (warehouse == null)
            {
                throw new ValidationException("仓库编码[{0}]不存在".L10nFormat(spErpWh.WarehouseCode));
            }

            return warehouse;
        }

        public virtual EntityList<OutSourceStock> GetOutSourceStockByNos(List<string> Nos, EagerLoadOptions elo)
        {
            var query = Query<OutSourceStock>();

            // Matches numbers exactly. All numbers go into one Contains filter, with no batching.
            return query.Where(p => Nos.Contains(p.No)).ToList(null, elo);
        }

        public virtual void UpdateDtlStateById(double dtlId, StockState StockState)
        {
            var s = Query<OutSourceStockDetail>().Where(p => p.Id == dtlId).FirstOrDefault();
            // An unknown id is ignored silently. Otherwise the new state is saved immediately.
            if (s != null)
            {
                s.StockState = StockState;
                RepositoryFactory.Save(s);
            }
        }

        public virtual void UpdateDtlCancelQtyById(double dtlId, decimal CancelQty)
        {
            var s = Query<OutSourceStockDetail>().Where(p => p.Id == dtlId).FirstOrDefault();

            // CancelQty accumulates across calls. Example: with Qty 10, ReceiveQty 6 and CancelQty
            // 0, adding 4 gives 4; 4 < 10, but 4 + 6 >= 10, so the state becomes ItemClosed.
            // Adding 10 instead would give ForceClosed. In any other case the state is left
            // unchanged.
            s.CancelQty += CancelQty;

            if (s.CancelQty >= s.Qty)
                s.StockState = StockState.ForceClosed;
            else if (s.CancelQty + s.ReceiveQty >= s.Qty)
                s.StockState = StockState.ItemClosed;

            RepositoryFactory.Save(s);
        }

        public virtual void UpdateOutSourceItemBillDtlBuildQtyById(double dtlId, decimal CancelQty)
        {
            var s = Query<OutSourceItemBillDtl>().Where(p => p.Id == dtlId).FirstOrDefault();
            // Adds the amount to the bill detail's BuildQty and saves it at once.
            // CreateOutSourceStock zeroes BuildQty when it builds an order, so this makes the
            // quantity available to build again.
            s.BuildQty += CancelQty;
            RepositoryFactory.Save(s);
        }

        public virtual void UpdateOutSourceStockDetailQty(OutSourceStockDetail stockOrderDetail, decimal Qty)
        {
            // ShipQty always grows by Qty. ReceiveQty grows by the same amount only when
            // IsManualRec is false. Nothing is saved here.
            stockOrderDetail.ShipQty += Qty;
            if (!stockOrderDetail.IsManualRec)
            {
                stockOrderDetail.ReceiveQty += Qty;
            }
        }

        public virtual void UpdateOutSourceStockDetailState(OutSourceStockDetail stockOrderDetail)
        {
            // The four checks run in order, and a later match overwrites an earlier one, so
            // receiving states take precedence. Example: Qty 10, ShipQty 10, ReceiveQty 4 first
            // gives AllShipped and then PartiallyReceived. With nothing shipped or received, the
            // state stays as it was.
            if (stockOrderDetail.ShipQty > 0 && stockOrderDetail.ShipQty < stockOrderDetail.Qty)
            {
                stockOrderDetail.StockState = StockState.PartiallyShipped;
            }
            if (stockOrderDetail.ShipQty == stockOrderDetail.Qty)
            {
                stockOrderDetail.StockState = StockState.AllShipped;
            }
            if (stockOrderDetail.ReceiveQty > 0 && stockOrderDetail.ReceiveQty < stockOrderDetail.Qty)
            {
                stockOrderDetail.StockState = StockState.PartiallyReceived;
            }
            if (stockOrderDetail.ReceiveQty == stockOrderDetail.Qty)
            {
                stockOrderDetail.StockState = StockState.AllReceived;
            }
        }

        public virtual EntityList<OutSourceStockSn> GetOutSourceStockSnByDtId(double dId, EagerLoadOptions elo)
        {
            return Query<OutSourceStockSn>().Where(p => p.OutSourceStockDetailId == dId).ToList(null, elo);
        }

        public virtual void UpdateOutSourceStockState(OutSourceStock stockOrder, EntityList<OutSourceStockDetail> stockOrderDetails)
        {
            // The header state is derived from sums over the given details, and the receiving
            // block runs last, so it overrides the shipping result. Example: detail Qty 5 + 5,
            // ShipQty 10, ReceiveQty 3 first gives AllShipped and then PartiallyReceived. Full
            // receipt sets ItemClosed on the header rather than AllReceived.
            if (stockOrderDetails.Sum(p => p.ShipQty) > 0)
            {
                if (stockOrderDetails.Sum(p => p.Qty) == stockOrderDetails.Sum(p => p.ShipQty))
                {
                    stockOrder.StockState = StockState.AllShipped;
                }
                else
                {
                    stockOrder.StockState = StockState.PartiallyShipped;
                }
            }
            if (stockOrderDetails.Sum(p => p.ReceiveQty) > 0)
            {
                if (stockOrderDetails.Sum(p => p.Qty) <= stockOrderDetails.Sum(p => p.ReceiveQty))
                {
                    stockOrder.StockState = StockState.ItemClosed;
                }
                else
                {
                    stockOrder.StockState = StockState.PartiallyReceived;
                }
            }
        }

        public virtual void ReCallOutSourceStocks(List<double> stockOrderIds)
        {
            var stockOrders = this.GetOutSourceStockByIds(stockOrderIds);
            // Only the orders that were found are checked. One order outside Created or Creating
            // rejects the whole batch before any write.
            if (stockOrders.Any(t => t.StockState != StockState.Created && t.StockState != StockState.Creating))
                throw new ValidationException("备料单不是[已创建]或[待审核]状态，不能进行撤回操作".L10N());

            using (var ts = DbAccesserFactory.TransactionScope("MES"))
            {
                // Each id batch updates the headers by Id and then their details by
                // OutSourceStockId, so a header and its lines always move to Opening together.
                stockOrderIds.SplitDataExecute(tmpIds =>
                {
                    DB.Update<OutSourceStock>()
                    .Set(p => p.StockState, StockState.Opening)
                    .Where(p => tmpIds.Contains(p.Id)).Execute();

                    DB.Update<OutSourceStockDetail>()
                    .Set(p => p.StockState, StockState.Opening)
                    .Where(p => tmpIds.Contains(p.OutSourceStockId)).Execute();
                });

                // Complete is reached only after every batch has run without throwing.
                ts.Complete();
            }
        }

        public virtual void AduitOutSourceStocks(List<double> stockOrderIds)
        {
            var stockOrders = this.GetOutSourceStockByIds(stockOrderIds);
            // Every loaded order must be in Creating. Audit moves headers and details to Commited.
            if (stockOrders.Any(t => t.StockState != StockState.Creating))
                throw new ValidationException("备料单不是[待审核]状态，不能进行审核操作".L10N());

            using (var ts = DbAccesserFactory.TransactionScope("MES"))
            {
                stockOrderIds.SplitDataExecute(tmpIds =>
                {
                    DB.Update<OutSourceStock>()
                    .Set(p => p.StockState, StockState.Commited)
                    .Where(p => tmpIds.Contains(p.Id)).Execute();

                    DB.Update<OutSourceStockDetail>()
                    .Set(p => p.StockState, StockState.Commited)
                    .Where(p => tmpIds.Contains(p.OutSourceStockId)).Execute();
                });

                //创建供应商备货下达计划
                CreateStockPlan(stockOrders);

                ts.Complete();
            }
        }

        public virtual void ForceCloseOutSourceStocks(List<double> stockOrderIds)
        {
            var stockOrders = this.GetOutSourceStockByIds(stockOrderIds);
            // Force-close is allowed only when every loaded order is in Commited.
            if (stockOrders.Any(t => t.StockState != StockState.Commited))
                throw new ValidationException("备料单不是[已提交]状态，不能进行强制关闭操作".L10N());

            using (var ts = DbAccesserFactory.TransactionScope("MES"))
            {
                stockOrderIds.SplitDataExecute(tmpIds =>
                {
                    DB.Update<OutSourceStock>()
                    .Set(p => p.StockState, StockState.ForceClosed)
                    .Where(p => tmpIds.Contains(p.Id)).Execute();

                    DB.Update<OutSourceStockDetail>()
                    .Set(p => p.StockState, StockState.ForceClosed)
                    .Set(p => p.CancelQty, s => s.Qty - s.ReceiveQty)
                    .Where(p => tmpIds.Contains(p.OutSourceStockId)).Execute();
                });

                //回写供应商备货单明细已完成数量
                var orderDtls = stockOrderIds.SplitContains(tmpIds =>
                    this.Query<OutSourceStockDetail>()
                    .Where(p => tmpIds.Contains(p.OutSourceStockId))
                    .ToList(null, new EagerLoadOptions().LoadWithViewProperty()));

                // Several stock details can point to the same bill detail, so their cancelled
                // quantities are summed. Example: 4 and 3 add 7 to that bill detail's BuildQty.
                var billDtlCancelQtyDic = orderDtls.GroupBy(p => p.OutSourceItemBillDtlId).ToDictionary(p => p.Key, s => s.Sum(q => q.CancelQty));
                var billDtlIds = orderDtls.Select(p => p.OutSourceItemBillDtlId).Distinct().ToList();
                //回写强制关闭数量
                var billDtls = billDtlIds.SplitContains(ids => this.Query<OutSourceItemBillDtl>()
                    .Where(p => ids.Contains(p.Id)).ToList());

                foreach (var item in billDtls)
                {
                    decimal deltaQty;
                    if (billDtlCancelQtyDic.TryGetValue(item.Id, out deltaQty))
                    {
                        item.BuildQty += deltaQty;
                    }
                }
                RepositoryFactory.Save(billDtls);

                //调用委外订单指令作废接口创建事务消息
                var errKeys = orderDtls.Select(p => p.ErpKey).Distinct().ToList();
                AppRuntime.Service.Resolve<IShippingOrder>().OutSourceStockCancelSo(errKeys);

                //强制关闭备货计划
                var stockPlanIds = stockOrders.SelectMany(p => p.OutSourceStockDetailList.Select(t => t.Id)).Distinct().ToList();
                AppRuntime.Service.Resolve<OutSourceStockPlanController>().ForceCloseStockPlan(stockPlanIds);

                ts.Complete();
            }
        }

        public virtual void CreateStockPlan(EntityList<OutSourceStock> stockOrders)
        {
            // Details are loaded fresh by header id and grouped per header. A header with no
            // details contributes no plan parameters.
            var stockOrderIds = stockOrders.Select(p => p.Id).ToList();
            var stockDetails = stockOrderIds.SplitContains(ids =>
                Query<OutSourceStockDetail>()
                .Where(p => ids.Contains(p.OutSourceStockId))
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty()));
            var detailDic = stockDetails.GroupBy(p => p.OutSourceStockId).ToDictionary(p => p.Key, s => s.ToList());

            //获取计划参数
            var planParams = new List<ShipPlanParam>();
            stockOrders.ForEach(p =>
            {
                List<OutSourceStockDetail> dtlList;
                if (detailDic.TryGetValue(p.Id, out dtlList))
                {
                    dtlList.ForEach(d =>
                    {
                        // One plan parameter is built per detail, with today's date as
                        // DeliveryDate. PlanDtlLineNo is parsed from LineNo, so a non-numeric line
                        // number throws a FormatException; CreateOutSourceStock writes numeric
                        // line numbers. WarehouseCode is null when the detail has no warehouse.
                        planParams.Add(new ShipPlanParam()
                        {
                            OrderType = 81,
                            TransactionId = p.TransactionId,
                            ItemCode = d.ItemCode,
                            DeliveryDate = DateTime.Now.Date,
                            OrderNo = p.No,
                            OrderLineNo = d.LineNo,
                            PlanOrderNo = p.No,
                            PlanDtlLineNo = int.Parse(d.LineNo),
                            SupplierCode = p.SupplierCode,
                            WarehouseCode = d.Warehouse?.Code,//子库存
                            Qty = d.Qty,
                            OutSourceStockId = p.Id,
                            OutSourceStockDetailId = d.Id,
                            ErpKey = d.ErpKey,
                            ItemManagerName = d.ItemManagerName,
                            ErpWarehouseId = d.ErpWarehouseId
                        });
                    });
                }
            });

            // All parameters go in a single call, and the call is made even when the list is
            // empty.
            AppRuntime.Service.Resolve<OutSourceStockPlanController>().CreateOutSourceStockPlan(planParams);
        }

        /// <summary>
        /// 供应商组货量分配过滤
        /// </summary>
        public virtual EntityList<OutSourceItemBillDtl> ExceptSupplierItems(EntityList<OutSourceItemBillDtl> dtls)
        {
            // When the filter is enabled, a detail is dropped only if its item appears in its
            // supplier's item list. Details whose supplier has no item list pass through
            // unchanged.
            var config = ConfigService.GetConfig(new SupplierItemFilterConfig(), typeof(OutSourceItemBill));
            //未启用供应商组货量分配 直接插入备料单
            if (!config.IsEnable)
                return dtls;

            var suppIds = dtls.Where(p => p.SupplierId.HasValue).Select(p => p.SupplierId.Value).ToList();
            var supplierItems = AppRuntime.Service.Resolve<SupplierController>().GetSupplierItems(suppIds);
            // Groups the supplier-item rows into a map from supplier id to the list of item ids.
            var SupplierIdAndItemIds = supplierItems.GroupBy(p => p.SupplierId).ToDictionary(p => p.Key, s => s.Select(q => q.ItemId).ToList());

            var sIdAndBillDtls = dtls.GroupBy(p => p.SupplierId).ToDictionary(p => p.Key, p => p.ToList());

            var orderItemSuppliers = new EntityList<OutSourceItemBillDtl>();
            foreach (var sIdAndBillDtl in sIdAndBillDtls)
            {
                List<double> itemIds;
                // Details with a null SupplierId are looked up under key 0. Example: supplier 7
                // lists items 100 and 200, and its details carry items 100 and 300; only the
                // detail with item 300 is kept.
                if (SupplierIdAndItemIds.TryGetValue(sIdAndBillDtl.Key ?? 0, out itemIds))
                {
                    orderItemSuppliers.AddRange(sIdAndBillDtl.Value.Where(p => !itemIds.Contains(p.ItemId)).ToList());
                }
                else
                    orderItemSuppliers.AddRange(sIdAndBillDtl.Value);
            }
            return orderItemSuppliers;
        }

        /// <summary>
        /// 委外备料单生成（调度）：已下达、生产中的委外领料单中可建单数大于0的明细（经供应商组货量分配过滤），
        /// 按领料单各生成一张待审核的备料单，明细数量取可建单数，可建单数随之清零。
        /// 供应商未维护仓库关系的领料单跳过，最后一并报错。
        /// </summary>
        public virtual void CreateOutSourceStock()
        {
            // Candidates are bill details with BuildQty above zero whose bill is in Release or
            // Producing state.
            var dtls = Query<OutSourceItemBillDtl>()
                .Where(p => p.BuildQty > 0 && (p.OutSourceItemBill.State == CYVIVO.Core.WorkOrders.WorkOrderState.Release || p.OutSourceItemBill.State == CYVIVO.Core.WorkOrders.WorkOrderState.Producing))
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            dtls = ExceptSupplierItems(dtls);
            var groups = dtls.GroupBy(p => p.OutSourceItemBillId).ToList();
            // Returns without error when nothing is left after filtering.
            if (groups.Count == 0) return;

            // The bills are loaded once in batches and then matched by id inside the loop.
            var bills = GetOSItemBills(groups.Select(p => p.Key).ToList());
            var stocks = new EntityList<OutSourceStock>();
            var builtDtls = new EntityList<OutSourceItemBillDtl>();
            var errors = new List<string>();
            foreach (var group in groups)
            {
                var bill = bills.FirstOrDefault(p => p.Id == group.Key);
                // A group whose bill is not found is skipped without adding an error.
                if (bill == null) continue;
                Warehouse warehouse;
                try
                {
                    warehouse = GetStockDetailWarehouse(bill.SupplierId);
                }
                catch (ValidationException ex)
                {
                    errors.Add("[{0}]{1}".L10nFormat(bill.No, ex.Message));
                    continue;
                }

                // The order number is assigned later, once the number of orders is known.
                var stock = new OutSourceStock
                {
                    OutSourceItemBillId = bill.Id,
                    ItemId = bill.ItemId,
                    BillSource = BillSource.Automatic,
                    StockState = StockState.Creating
                };
                // Line numbers restart at "1" for each order and stay numeric, which
                // CreateStockPlan's integer parse relies on.
                int lineNo = 1;
                foreach (var dtl in group)
                {
                    stock.OutSourceStockDetailList.Add(new OutSourceStockDetail
                    {
                        OutSourceItemBillDtlId = dtl.Id,
                        LineNo = (lineNo++).ToString(),
                        ItemId = dtl.ItemId,
                        Qty = dtl.BuildQty,
                        WoTotalQty = dtl.RequireQty,
                        DemandTime = bill.PlanBeginDate,
                        StockState = StockState.Creating,
                        ItemManagerId = dtl.ItemManagerId,
                        ErpWarehouseId = dtl.ErpWarehouseId,
                        WarehouseId = warehouse?.Id,
                        FIssueTypeEnum = dtl.FIssueTypeEnum
                    });
                    // The whole BuildQty moves into the new detail and is zeroed in memory. It is
                    // persisted in the same transaction as the new orders.
                    dtl.BuildQty = 0;
                    builtDtls.Add(dtl);
                }
                stocks.Add(stock);
            }

            if (stocks.Count > 0)
            {
                // nos[i] goes to stocks[i], so the generator must return at least as many numbers
                // as there are orders.
                var nos = GetOutSourceStockNos(stocks.Count);
                for (int i = 0; i < stocks.Count; i++) stocks[i].No = nos[i];
                using (var ts = DbAccesserFactory.TransactionScope("MES"))
                {
                    RepositoryFactory.Save(stocks);
                    RepositoryFactory.Save(builtDtls);
                    ts.Complete();
                }
            }
            // Orders for bills that succeeded are already committed before the collected errors
            // are thrown as one semicolon-joined message.
            if (errors.Count > 0)
                throw new ValidationException(string.Join(";", errors));
        }

        /// <summary>
        /// Queries the bills by id through SplitContains, which hands the ids to the query in
        /// subsets.
        /// </summary>
        private EntityList<OutSourceItemBill> GetOSItemBills(List<double> billIds)
        {
            return billIds.SplitContains(ids => Query<OutSourceItemBill>().Where(p => ids.Contains(p.Id)).ToList());
        }
    }
}
