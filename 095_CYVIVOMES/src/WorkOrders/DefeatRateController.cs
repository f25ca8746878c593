/*
 * Builds defect-rate reports for item lots: a paged summary of process and incoming defect rates
 * for each item and lot, and per-work-order detail lists for one item lot. The summary starts from
 * item-lot strings of defective receipt details returned by the IReceipt service and filters them
 * by the criteria. It then loads items, receipt-order transactions of the 领料 or RCV types, current
 * lot stock and both kinds of defect receipt details, all keyed by "itemId-lot" strings. Each pair
 * becomes a view model whose rates divide defect quantities by the transaction total; the list is
 * then filtered, sorted and paged. The two detail methods group defect details by work order and
 * divide by quantities from IShippingOrder.
 */
using BillType = CYVIVO.Core.Enums.OrderType;
using Newtonsoft.Json;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.Shipment;
using CYVIVO.Inventory.TransactionProcessing;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Inventory.Transactions;

namespace CYVIVO.MES.WorkOrders
{
    /// <summary>
    /// Each public method resolves IReceipt or IShippingOrder from AppRuntime.Service on every call
    /// and builds its result from its own queries.
    /// </summary>
    public class DefeatRateController : DomainController
    {
        private const string IN = "入库";
        private const string RECIN = "接收入库";
        /// <summary>
        /// Onhand rows in warehouses of this category are left out of the current-stock total.
        /// </summary>
        private const string OUTSOURCEDWAREHOUSE = "委外仓";

        /// <summary>
        /// 条件查询执行做不良率
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<DefectRateViewModel> GetDefectRateViewModel(DefectRateViewModelCriteria criteria)
        {
            // Collects every item-lot view model before any rate filtering, so the paging at the
            // end works on the full filtered set.
            var viewModels = new EntityList<DefectRateViewModel>();


            //定义临时类
            var objs = new List<Obj>();

            //获取入库检验单相关 工单行上的 不良品物料集合
            var messages = AppRuntime.Service.Resolve<IReceipt>().GetDefectAsnDtl();

            // 将不良品汇总数据记录到临时list
            foreach (var s in messages)
            {
                var obj = new Obj();
                // Each message is read as "itemId-lot". The part before the first '-' becomes the
                // item id, and the part after it, up to any next '-', becomes the lot. For
                // example, "1001-A7" gives ItemId 1001 and Lot "A7".
                obj.ItemId = Convert.ToDouble(s.Split('-')[0]);
                obj.Lot = s.Split('-')[1];
                objs.Add(obj);

            }

            // An ItemId of zero or less means no item filter.
            if (criteria.ItemId > 0)
            {
                objs = objs.Where(s => s.ItemId == criteria.ItemId).ToList();
            }
            // A null Lot means no lot filter. Otherwise the match is a case-sensitive substring
            // test, so "A" keeps lot "A7", and an empty string keeps every lot.
            if(criteria.Lot != null)
            {
                objs = objs.Where(s => s.Lot.Contains(criteria.Lot)).ToList();
            }
            //获取不良品的物料Id汇总数据
            var itemIds = objs.Select(s => s.ItemId).Distinct().ToList();

            //获取物料数据
            var items = Query<CYVIVO.Items.Item>().Where(s => itemIds.Contains(s.Id)).ToList().ToDictionary(s => s.Id);

            //获取物料和批次的汇总数据
            var itemIdLotCodes = objs.Select(s => s.ItemId.ToString()+"-"+s.Lot).Distinct().ToList();

            //看看总获取数量和总退货数量
            var transQuery = Query<InvTransaction>().Where(s => s.OrderType == BillType.Receipt && (s.TransactionType == TransactionType.领料 || s.TransactionType == TransactionType.RCV));

            //将物料号和批次号 缩小到 本次查询的数据内
            transQuery.Where(s => itemIdLotCodes.Contains(s.ItemId + "-" + s.ProductBatch));

            //加载对应的属性
            var eagerLoading = new EagerLoadOptions();
            // Loads each transaction's item and the item's model together with the transactions.
            eagerLoading.LoadWith(CYVIVO.Inventory.TransactionProcessing.InvTransaction.ItemProperty);
            eagerLoading.LoadWith(CYVIVO.Items.Item.ModelProperty);
            eagerLoading.LoadWithViewProperty();
            //执行查询
            var invTransactions = transQuery.ToList(null, eagerLoading);


            //查询当前库存
            var onhandQuery = Query<CYVIVO.Inventory.Onhands.LotLpnOnhand>();
            // Stock is matched to a lot through the lot's LotAtt04 value, using the same
            // "itemId-lot" key form as the transactions.
            onhandQuery.Where(s => s.Warehouse.Category != OUTSOURCEDWAREHOUSE && itemIdLotCodes.Contains(s.ItemId + "-" + s.Lot.LotAtt04));

            //加载批次
            eagerLoading = new EagerLoadOptions();
            // Loads Lot with each onhand row so that LotAtt04 can be read when current stock is
            // summed below.
            eagerLoading.LoadWith(CYVIVO.Inventory.Onhands.LotLpnOnhand.LotProperty);
            var onhands = onhandQuery.ToList(null,eagerLoading);

            //获取入库检验单中 报废数量(制程不良)
            var asnDtlDatasOperation = AppRuntime.Service.Resolve<IReceipt>().GetOperationDefectAsnDtlByLot(itemIdLotCodes);


            //获取注塑检验单中 报废数量 (进料不良比例)
            var asnDtlDatasIncomming = AppRuntime.Service.Resolve<IReceipt>().GetIncomingDefectAsnDtlByLot(itemIdLotCodes);

            //按物料批次 汇总退货数量
            var invTransactionDic = invTransactions.GroupBy(s => s.ItemId + "-" + s.ProductBatch).ToDictionary(s => s.Key, s => s.ToList());

            // objs is not made distinct, so a repeated item-lot pair in the messages yields one
            // view model for each occurrence.
            foreach (var obj in objs)
            {
                var lot = obj.Lot;
                var itemId = obj.ItemId;
                // The key uses the same double-to-string form as itemIdLotCodes, so item 1001 with
                // lot A7 becomes "1001-A7".
                var key = itemId.ToString() + "-" + lot;

                var item = items[itemId];
                var viewModel = new DefectRateViewModel();
                viewModel.ItemId = item.Id;
                viewModel.ProductionBatch = lot;
                viewModel.ItemCode = item.Code;
                viewModel.ItemName = item.Name;
                viewModel.Specification = item.SpecificationModel;

                //获取总量
                viewModel.TotalInventory = invTransactions.Where(s => key == s.ItemId.ToString() + "-" + s.ProductBatch).Sum(s => s.Qty);
                //获取当前总量
                viewModel.CurrentInventory = onhands.Where(s => key == s.ItemId.ToString() + "-" + s.Lot.LotAtt04).Sum(s => s.Qty);

                //获取制程不良量
                viewModel.OperationDefectCount = asnDtlDatasOperation.Where(s => s.ItemId == itemId && s.ProductBatch == lot).Sum(s => s.Qty);
                //制程不良比例
                if (viewModel.TotalInventory > decimal.Zero)
                {
                    // The rate is a percentage rounded to two decimals: 3 defects over a total of
                    // 400 gives 0.0075 × 100 = 0.75. When the total is not positive, the division
                    // is skipped and the rate stays at its default.
                    viewModel.OperationDefectRate = Math.Round(viewModel.OperationDefectCount / viewModel.TotalInventory * 100, 2);
                }
                // Formats with decimal.ToString under the current culture, so 0.75 becomes
                // "0.75%".
                viewModel.OperationDefectRateStr = viewModel.OperationDefectRate.ToString() + "%";
                //获取工单Id汇总
                var woIds = asnDtlDatasOperation.Where(s => s.ItemId == itemId && s.ProductBatch == lot && s.WoId > 0).Select(s => (double)s.WoId).Distinct().ToList();
                // Only positive work-order ids from this pair's process-defect rows are passed,
                // each one once.
                viewModel.AddWoId(woIds);
                //获取进料不良量
                viewModel.IncomingDefectCount = asnDtlDatasIncomming.Where(s => s.ItemId == itemId && s.ProductBatch == lot).Sum(s => s.Qty);

                //进料不良比例
                if (viewModel.TotalInventory > decimal.Zero)
                {
                    // Same calculation as the process rate, but using the incoming-defect
                    // quantity.
                    viewModel.IncomingDefectRate = Math.Round(viewModel.IncomingDefectCount / viewModel.TotalInventory * 100, 2);
                }
                viewModel.IncomingDefectRateStr = viewModel.IncomingDefectRate.ToString() + "%";

                //获取工单Id汇总
                woIds = asnDtlDatasIncomming.Where(s => s.ItemId == itemId && s.ProductBatch == lot && s.WoId > 0).Select(s => (double)s.WoId).Distinct().ToList();
                viewModel.AddIncomingWoId(woIds);

                //获取总不良比例
                if (viewModel.TotalInventory > decimal.Zero)
                {
                    // The total rate adds both defect counts before dividing: 3 process plus 5
                    // incoming over 400 gives 8 / 400 × 100 = 2.00.
                    viewModel.TotalDefectRate = Math.Round((viewModel.OperationDefectCount + viewModel.IncomingDefectCount) / viewModel.TotalInventory * 100, 2);
                }
                viewModel.TotalDefectRateStr = viewModel.TotalDefectRate.ToString() + "%";

                // With RateEqual0 false, only rows with a positive total rate are kept; with it
                // true, rows at zero are kept as well.
                if (!criteria.RateEqual0)
                {
                    if (viewModel.TotalDefectRate > decimal.Zero)
                    {
                        //将对象加入List集合
                        viewModels.Add(viewModel);
                    }
                }
                else
                {
                    //将对象加入List集合
                    viewModels.Add(viewModel);
                }
            }

            var pageInfo = criteria.PagingInfo;
            // PageNumber is treated as 1-based: page 3 with size 20 skips 40 rows and takes 20.
            var indexFrom = (pageInfo.PageNumber - 1) * pageInfo.PageSize;
            var count = pageInfo.PageSize;
            // Counted before paging so the client gets the size of the whole filtered set.
            var totalCount = viewModels.Count;

            // Sorts by item code descending, then by total rate ascending within a code, before
            // the page is cut.
            var result = viewModels.OrderByDescending(s => s.ItemCode).ThenBy(s => s.TotalDefectRate).Skip(indexFrom).Take(count).AsEntityList();

            result.SetTotalCount(totalCount);
            return result;

        }
        /// <summary>
        /// 获取做不良明细
        /// </summary>
        /// <param name="productionBatch">物料批次</param>>
        /// <param name="itemId">物料ID</param>>
        /// <param name="list1">做令单号</param>
        /// <returns></returns>
        public virtual EntityList<DefectRateOperateViewModel> GetDefectRateOperateViewModels(string productionBatch, double itemId, System.Collections.Generic.List<double> list1)
        {
            var eagerLoading = new EagerLoadOptions();
            eagerLoading.LoadWith(CYVIVO.Items.Item.ModelProperty);
            // Loads the item with its model; the item supplies the code, name and specification
            // for every detail row.
            var item = Query<CYVIVO.Items.Item>().Where(s => s.Id == itemId).FirstOrDefault(eagerLoading);
            var viewModels = new EntityList<DefectRateOperateViewModel>();
            //获取入库检验单中 报废数量(制程不良)
            var asnDtlDatasOperation = AppRuntime.Service.Resolve<IReceipt>().GetOperationDefectAsnDtlByWo(list1, itemId, productionBatch);
            //WorkOrderNo-MaterialCode-MaterialName-SpecModel-IssueReplenishQty-ProductionBatch-DefectQty-DefectRate
            //获取工单Id汇总
            var woIds = asnDtlDatasOperation.Where(s => s.WoId > 0).Select(s => (double)s.WoId).Distinct().ToList();
            // Work orders are fetched once and keyed by id for lookup inside the loop.
            var workOrders = Query<WorkOrder>().Where(s => woIds.Contains(s.Id)).ToList().ToDictionary(s => s.Id);

            //下发合格品数量
            var workOrderQty = AppRuntime.Service.Resolve<IShippingOrder>().GetShipmentQty(woIds, itemId, productionBatch);

            //按工单Id将不良数据分组
            var dic = asnDtlDatasOperation.Where(s => s.WoId > 0).GroupBy(s => s.WoId.Value).ToDictionary(s => s.Key, s => s.ToList());
            // Each group holds all process-defect rows of one work order; groups whose work order
            // was not found are skipped.
            foreach (var s in dic)
            {
                if (workOrders.ContainsKey(s.Key))
                {
                    var workOrder = workOrders[s.Key];
                    var viewModel = new DefectRateOperateViewModel();
                    viewModel.WorkOrderNo = workOrder.No;
                    viewModel.MaterialCode = item.Code;
                    viewModel.MaterialName = item.Name;
                    viewModel.SpecModel = item.SpecificationModel;
                    // Falls back to zero when the shipping service returned no quantity for this
                    // work order.
                    viewModel.IssueReplenishQty = workOrderQty.ContainsKey(s.Key) ? workOrderQty[s.Key] : decimal.Zero;
                    viewModel.ProductionBatch = productionBatch;
                    // The defect quantity is the sum over every row in this work order's group.
                    viewModel.DefectQty = s.Value.Sum(s => s.Qty);

                    // With no positive issue quantity, the rate and its string stay at their
                    // defaults. Otherwise 6 defects over 300 gives 0.02 × 100 = 2.00, shown as
                    // "2.00%".
                    if (viewModel.IssueReplenishQty > decimal.Zero)
                    {
                        viewModel.DefectRate = Math.Round(viewModel.DefectQty / viewModel.IssueReplenishQty * 100, 2);
                        viewModel.DefectRateStr = viewModel.DefectRate.ToString() + "%";
                    }
                    viewModels.Add(viewModel);
                }
            }

            // Returned unpaged and unsorted, with one row for each matched work order.
            return viewModels;
        }

        /// <summary>
        /// 获取进料不良明细
        /// </summary>
        /// <param name="productionBatch">物料批次</param>>
        /// <param name="itemId">物料ID</param>>
        /// <param name="list1">做令单号</param>
        /// <returns></returns>
        public virtual EntityList<DefectRateInComingViewModel> GetDefectRateImcomingViewModels(string productionBatch, double itemId, System.Collections.Generic.List<double> list1)
        {
            // Unlike the process-defect detail, the item is read here without its model loaded.
            var item = Query<CYVIVO.Items.Item>().Where(s => s.Id == itemId).FirstOrDefault();
            var viewModels = new EntityList<DefectRateInComingViewModel>();
            //获取入库检验单中 报废数量(进料不良)
            var asnDtlDatasIncomming = AppRuntime.Service.Resolve<IReceipt>().GetIncomingDefectAsnDtlByWo(list1, itemId, productionBatch);
            //WorkOrderNo-MaterialCode-MaterialName-SpecModel-IssueReplenishQty-ProductionBatch-DefectQty-DefectRate
            //获取工单Id汇总
            var woIds = asnDtlDatasIncomming.Where(s => s.WoId > 0).Select(s => (double)s.WoId).Distinct().ToList();
            var workOrders = Query<WorkOrder>().Where(s => woIds.Contains(s.Id)).ToList().ToDictionary(s => s.Id);

            //下发合格品数量
            var workOrderQty = AppRuntime.Service.Resolve<IShippingOrder>().GetShipmentQty(woIds, itemId, productionBatch);

            //按工单Id将不良数据分组
            var dic = asnDtlDatasIncomming.Where(s => s.WoId > 0).GroupBy(s => s.WoId.Value).ToDictionary(s => s.Key, s => s.ToList());
            // Uses the same grouping, matching and rate calculation as the process-defect detail,
            // applied to the incoming-defect rows.
            foreach (var s in dic)
            {
                if (workOrders.ContainsKey(s.Key))
                {
                    var workOrder = workOrders[s.Key];
                    var viewModel = new DefectRateInComingViewModel();
                    viewModel.WorkOrderNo = workOrder.No;
                    viewModel.MaterialCode = item.Code;
                    viewModel.MaterialName = item.Name;
                    viewModel.SpecModel = item.SpecificationModel;
                    viewModel.IssueReplenishQty = workOrderQty.ContainsKey(s.Key) ? workOrderQty[s.Key] : decimal.Zero;
                    viewModel.ProductionBatch = productionBatch;
                    viewModel.DefectQty = s.Value.Sum(s => s.Qty);

                    if (viewModel.IssueReplenishQty > decimal.Zero)
                    {
                        viewModel.DefectRate = Math.Round(viewModel.DefectQty / viewModel.IssueReplenishQty * 100, 2);
                        viewModel.DefectRateStr = viewModel.DefectRate.ToString() + "%";
                    }

                    viewModels.Add(viewModel);
                }
            }

            return viewModels;
        }
        //定义一个临时类
        public class Obj
        {
            /// <summary>
            /// Holds one item id and lot parsed from a defect message string.
            /// </summary>
            public double ItemId { get; set; }
            public string Lot { get; set; }
        }
    }
}
