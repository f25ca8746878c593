/*
 * Creates pull-type stock orders for items whose stock in a warehouse has dropped below its lowest
 * stage. CreatePullStockOrder calls LoadBaseData, CompleteDate and CreateStockOrderData in that
 * order, and they share state through the fields. LoadBaseData reads the pull settings and the
 * quantity dictionaries. CompleteDate turns each short item into a PullCreateStockOrderInfo.
 * CreateStockOrderData then groups those infos into one order per warehouse and demand mode, saves
 * the orders and their details, and submits them.
 */
using CYVIVO.Core.Common.Service;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Core.Common.Controllers;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Transactions;
using CYVIVO.LES.Commons;
using CYVIVO.Services;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Common.Configs;
using CYVIVO.Inventory.Onhands;
using CYVIVO.LES.StockOrders.Configs;
using CYVIVO.LES.StockOrders;
using CYVIVO.LES.PrepareItems;
using Transaction = CYVIVO.Inventory.Transactions.Transaction;

namespace CYVIVO.LES.StockOrders.Service
{
    ///<summary> 缺料拉料单，工夹具领用服务 </summary>
    public partial class StockOrderPullService : DomainService
    {
        private PrepareItemController PrepareItemCtrl { get; set; } = AppRuntime.Service.Resolve<PrepareItemController>();
        /// <summary>
        /// Filled by LoadBaseData; CompleteDate enumerates it, so it must be loaded first.
        /// </summary>
        private EntityList<PrepareItemPull> PrepareItemPulls { get; set; }
        private StockOrderDetailService stockOrderDetailService { get; set; } = AppRuntime.Service.Resolve<StockOrderDetailService>();
        private StockOrderService stockOrderService { get; set; } = AppRuntime.Service.Resolve<StockOrderService>();
        private InvOnhandController invOnhandCtrl { get; set; } = AppRuntime.Service.Resolve<InvOnhandController>();
        /// <summary>
        /// Looked up by CompleteDate with an "itemId,warehouseId" key; a missing key counts as
        /// zero.
        /// </summary>
        private Dictionary<string, decimal> LotLpnOnhandQtyDic { get; set; }
        private Dictionary<string, decimal> StockOrderDtlQtyDic { get; set; }
        /// <summary>
        /// CreateStockOrderData reads only this list, so it works on whatever entries the list
        /// holds when it runs.
        /// </summary>
        public virtual List<PullCreateStockOrderInfo> CreateStockOrderInfos { get; set; } = new List<PullCreateStockOrderInfo>();

        public virtual void CreatePullStockOrder()
        {
            LoadBaseData();
            CompleteDate();
            CreateStockOrderData();
        }

        public virtual void LoadBaseData()
        {
            PrepareItemPulls = PrepareItemCtrl.GetPullItemPrepareItemPulls();
            // Rows with null ids are dropped and the ids de-duplicated, so both quantity queries
            // are limited to the items and warehouses in use.
            var itemIds = PrepareItemPulls.Where(p => p.ItemId != null).Select(p => p.ItemId.Value).Distinct().ToList();
            var whIds = PrepareItemPulls.Where(p => p.WarehouseId != null).Select(p => p.WarehouseId.Value).Distinct().ToList();

            StockOrderDtlQtyDic = stockOrderDetailService.GetStockOrderDtlQtyDic(itemIds, whIds);
            LotLpnOnhandQtyDic = invOnhandCtrl.GetLotLpnOnhandItemWhQtyDic(itemIds, whIds);
        }

        public virtual void CompleteDate()
        {
            CreateStockOrderInfos.Clear();
            foreach (var prepareItem in PrepareItemPulls)
            {
                // For example, item 12 in warehouse 3 gives "12,3"; both dictionaries are read
                // with this key.
                var key = prepareItem.ItemId + "," + prepareItem.WarehouseId;
                if (!StockOrderDtlQtyDic.TryGetValue(key, out var stockOrdQty)) stockOrdQty = 0;
                if (!LotLpnOnhandQtyDic.TryGetValue(key, out var lotLpnOnhandQty)) lotLpnOnhandQty = 0;
                // Stock already requested on stock order details counts as available, so an item
                // is not pulled again while an earlier request is open.
                var totalQty = stockOrdQty + lotLpnOnhandQty;

                // A null LowestStage never triggers a pull. For example, 5 ordered plus 3 on hand
                // is 8, below a lowest stage of 10, so a pull is made.
                if (totalQty < prepareItem.LowestStage && prepareItem.LowestStage != null)
                {
                    var pullInfo = new PullCreateStockOrderInfo()
                    {
                        ItemId = (double)prepareItem.ItemId,
                        WarehouseId = (double)prepareItem.WarehouseId,
                        DemandType = prepareItem.DemandType.Value,
                    };

                    // FixedQuantity pulls the configured amount regardless of the shortage; a null
                    // amount gives 0.
                    if (prepareItem.DemandType == DemandMode.FixedQuantity)
                    {
                        pullInfo.Qty = prepareItem.FixedQuantity.GetValueOrDefault();
                    }
                    else if (prepareItem.DemandType == DemandMode.MaxStock)
                    {
                        // MaxStock tops up to the maximum: with MaxStock 20 and a total of 8 the
                        // quantity is 12. Other demand modes leave Qty at 0, and
                        // CreateStockOrderData later drops that line.
                        pullInfo.Qty = prepareItem.MaxStock.GetValueOrDefault() - stockOrdQty - lotLpnOnhandQty;
                    }
                    CreateStockOrderInfos.Add(pullInfo);
                }
            }
        }

        /// <summary>
        /// autoSubmitPlan is only passed through to SubmitStockOrders.
        /// </summary>
        public virtual void CreateStockOrderData(bool autoSubmitPlan = false)
        {
            if (CreateStockOrderInfos.Count > 0)
            {
                // Every order uses the transaction with code "两步调拨"; without it nothing is
                // created.
                Transaction transaction = AppRuntime.Service.Resolve<TransactionController>().GetTransactionByCode("两步调拨");
                if (transaction == null)
                {
                    throw new ValidationException("未配置单据小类【两步调拨】，无法创建备料单。".L10N());
                }

                Enterprise e = AppRuntime.Service.Resolve<EnterpriseController>().GetEmployeeFactories("", EnterpriseType.Factory);
                if (e == null) throw new ValidationException("调度员工未配置企业层级为【工厂】的资源。".L10N());

                string errMsg = "";
                // There is one order per warehouse and demand mode. For example, two FixedQuantity
                // items and one MaxStock item for warehouse 3 give two orders.
                var stockOrderInfos = CreateStockOrderInfos
                    .GroupBy(p => p.WarehouseId + "," + p.DemandType)
                    .ToDictionary(p => p.Key, s => s.ToList());
                // One number is fetched per group up front. noCount advances for every group,
                // including groups later dropped for having no lines.
                var stockOrderNoList = GetStockOrderNoList(stockOrderInfos.Count);
                int noCount = 0;
                // The state applies to the details only; the orders themselves are always Created.
                StockState stockState = GetStockState();
                // The database time is read once and used as DemandTime on every detail.
                var now = RepositoryFactory.Find<StockOrder>().GetDbTime();
                var stockOrders = new EntityList<StockOrder>();
                var details = new EntityList<StockOrderDetail>();
                foreach (var stockOrderInfo in stockOrderInfos)
                {
                    try
                    {
                        #region 生产备料单
                        var detailList = new EntityList<StockOrderDetail>();
                        var stockOrder = new StockOrder();
                        stockOrder.No = stockOrderNoList[noCount];
                        noCount++;
                        stockOrder.StockState = StockState.Created;
                        stockOrder.StockType = PrepareItemType.Pull;
                        stockOrder.Transaction = transaction;
                        stockOrder.FactoryId = e.Id;
                        stockOrder.BillSource = BillSource.Automatic;
                        stockOrder.TriggerMode = TriggerMode.ManualModel;
                        // All infos in a group share the warehouse and demand type of the grouping
                        // key, so the first one stands for the group.
                        stockOrder.ReceiveWarehouseId = stockOrderInfo.Value[0].WarehouseId;
                        stockOrder.DemandMode = stockOrderInfo.Value[0].DemandType;
                        int lineNo = 1;
                        foreach (var pullInfo in stockOrderInfo.Value)
                        {
                            var detail = new StockOrderDetail();
                            //创建明细
                            detail.StockOrderNo = stockOrder.No;
                            // Line numbers are counted before the quantity filter, so the kept
                            // lines can skip numbers, for example "1" and "3".
                            detail.LineNo = (lineNo++).ToString();
                            detail.StockState = stockState;
                            detail.ItemId = pullInfo.ItemId;
                            detail.Qty = pullInfo.Qty;
                            detail.DemandTime = now;
                            detail.WarehouseId = pullInfo.WarehouseId;
                            detail.IsManualRec = false;

                            // Lines with zero or negative quantity are not kept.
                            if (detail.Qty > 0)
                            {
                                detailList.Add(detail);
                            }
                        }
                        // Orders left with no lines are neither saved nor submitted.
                        if (detailList.Count > 0)
                        {
                            stockOrders.Add(stockOrder);
                            details.AddRange(detailList);
                        }
                        #endregion
                    }
                    catch (Exception ex)
                    {
                        // A failure in one group is collected so the other groups are still built;
                        // the messages are thrown after saving and submitting.
                        errMsg += ex.Message;
                    }
                }

                //保存需求
                if (stockOrders.Count() > 0)
                {
                    // Orders are saved before details, and details are then linked to their
                    // order's Id by matching order numbers.
                    AppRuntime.Service.Resolve<CommonController>().BatchInsertSave(stockOrders);

                    var stockOrderNoDic = stockOrders.ToDictionary(p => p.No);
                    details.ForEach(d =>
                    {
                        if (stockOrderNoDic.TryGetValue(d.StockOrderNo, out StockOrder so)) d.StockOrderId = so.Id;
                    });

                    //保存备料单明细
                    AppRuntime.Service.Resolve<CommonController>().BatchInsertSave(details);
                }

                // When nothing was saved, the id list is empty but SubmitStockOrders is still
                // called.
                var ids = stockOrders.Select(TempN => TempN.Id).ToList();
                var stockOrderService = AppRuntime.Service.Resolve<StockOrderService>();
                //自动确认
                stockOrderService.SubmitStockOrders(ids.ToList(), autoSubmitPlan);
                // The combined error text is raised only after the successful groups have been
                // saved and submitted.
                if (errMsg.IsNotEmpty())
                {
                    throw new ValidationException(errMsg.L10N());
                }
            }
        }

        /// <summary>
        /// Returns qty numbers from the number rule configured for StockOrder, and throws if that
        /// rule is not configured.
        /// </summary>
        public virtual List<string> GetStockOrderNoList(int qty)
        {
            var noConfig = ConfigService.GetConfig(new NoConfig(), typeof(StockOrder));
            if (noConfig == null || noConfig.BacodeRule == null)
            {
                throw new ValidationException("未找到备料单号生成规则,请检查规则配置".L10N());
            }

            return AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(noConfig.BacodeRule.Id, qty).ToList();
        }

        private StockState GetStockState()
        {
            var config = this.stockOrderService.GetStockOrderConfig();
            // The state is Audited only when the config exists and IsAudit is true; otherwise it
            // is Created.
            return config?.IsAudit == true ? StockState.Audited : StockState.Created;
        }
    }
}
