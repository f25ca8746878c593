/*
 * Handles material stock orders in three ways. It processes labels returned or moved off work
 * orders. It builds new stock orders from work order BOM data. It answers config-driven lookups on
 * stock plans, resources and receiving mode. For a return, ReturnSnUpdate maps returned labels to
 * their stock order label records and packs them into ReturnLabelData. It hands those to
 * IMesReturnItem, which yields the ASN ids. For a move, WoMoveSn must run three steps in order:
 * credit the source details, build the target order from the same label records, then post the
 * return. Services come from AppRuntime.Service, and switches are read through ConfigService each
 * time they are needed.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.LES.StockOrders;
using CYVIVO.LES.PrepareItems;
using CYVIVO.LES.StockOrders.Service;
using CYVIVO.LES.Interfaces.Datas;
using CYVIVO.EventMessages.WMS.Inventory;
using CYVIVO.EventMessages.WMS.Shipment;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Core.Common.Controllers;
using CYVIVO.Core.WorkOrders;
using CYVIVO.Resources.Employees;
using CYVIVO.Common.Configs;
using CYVIVO.LES.StockOrders.Configs;
using CYVIVO.Resources.WipResources;
using CYVIVO.LES.StockPlans.Configs;
using CYVIVO.Inventory.Transactions;
using CYVIVO.LES.StockPlans;
using CYVIVO.EventMessages.MES.WorkOrders;
using CYVIVO.EventMessages.MES.WorkOrders.Models;
using CYVIVO.LES.Commons;
using CYVIVO.ShipPlan;
using CYVIVO.Items;
using CYVIVO.Data;
using CYVIVO.Warehouses;
namespace CYVIVO.LES.Interfaces
{

    public partial class StockOrderController : DomainController
    {
        /// <summary>
        /// Returns the ASN ids from the inventory update for the given returned labels. The stock
        /// order label lookup and the inventory update run in one "master" transaction scope.
        /// </summary>
        public virtual List<double> ReturnSnUpdate(List<ReturnSnData> returnSnDatas, ReturnData returnData)
        {
            #region

            using (var scope = DbAccesserFactory.TransactionScope("master"))
            {

                // GetSnsForReturn gives a map whose keys are stock order label values and whose
                // values are the returned labels. Only the keys are used to load the label
                // records.
                var sns = returnSnDatas.Select(f => f.Sn).ToList();
                //得到备料单标签记录
                var snDic = AppRuntime.Service.Resolve<StockOrderSnService>().GetSnsForReturn(sns);
                //备料单Id
                var stockSns = AppRuntime.Service.Resolve<StockOrderSnService>().GetStockOrderSnsForReturn(snDic.Select(p => p.Key).ToList());
                var asnIds = ReturnCreateSoAndAsn(returnSnDatas, stockSns, returnData);
                // Complete is reached only when ReturnCreateSoAndAsn returns without throwing. A
                // missing stock order label record therefore leaves the scope uncompleted.
                scope.Complete();
                return asnIds;
            }
            #endregion
        }


        private void UpdateReturnData(List<ReturnSnData> returnSnDatas, EntityList<StockOrderDetail> dtls, EntityList<StockOrderSn> stockSns)
        {
            // Overwrites each matched label's ReturnQty with the returned quantity and marks it
            // Returned. Each matched detail's ReturnQty grows by the sum for its labels.
            var returnSns = returnSnDatas.Select(f => f.Sn).ToList();
            var hasUseSns = new List<string>();
            // Groups run from the highest detail id down. A label listed under two details is
            // credited only to the higher one, because hasUseSns then excludes it. For example,
            // details 12 and 9 both holding label A: only 12 gets A's quantity.
            stockSns.Where(f => returnSns.Contains(f.Sn)).GroupBy(f => f.StockOrderDetailId).OrderByDescending(f => f.Key).ForEach(p =>
            {
                var snTemps = p.Where(a => !hasUseSns.Contains(a.Sn));
                snTemps.ForEach(a =>
                {
                    // The group only holds labels found in returnSns, so this lookup always finds
                    // a match.
                    a.ReturnQty = returnSnDatas.FirstOrDefault(f => f.Sn == a.Sn).Qty;
                    a.State = ReceiveState.Returned;
                });
                var sumQty = snTemps.Sum(a => a.ReturnQty.Value);
                var dtl = dtls.FirstOrDefault(a => a.Id == p.Key);
                if (dtl != null)
                {
                    dtl.ReturnQty += sumQty;
                }
                var hasUseSnTemps = p.Where(a => !hasUseSns.Contains(a.Sn)).Select(a => a.Sn).ToList();
                hasUseSns.AddRange(hasUseSnTemps);
                // Both lists are saved on every group pass, not once after the loop.
                RF.Save(stockSns);
                RF.Save(dtls);
            });
        }

        /// <summary>
        /// Adds the returned quantities on top of what each label already had returned. It sets the
        /// label to Returned or PartReturn and moves each detail's ReturnQty by the difference. It
        /// then recomputes the state of every affected stock order.
        /// </summary>
        private void UpdateReturnDataTwo(List<ReturnSnData> returnSnDatas, EntityList<StockOrderDetail> dtls, EntityList<StockOrderSn> stockSns)
        {
            //得到所有条码的值
            var returnSns = returnSnDatas.Select(f => f.Sn).ToList();
            //根据条码和标签id得到标签表记录
            var snDic = AppRuntime.Service.Resolve<StockOrderSnService>().GetSnsForReturn(returnSns);
            // Labels are matched through the map keys. A returned label can therefore reach a
            // stock order label record stored under another value.
            var snLabels = snDic.Select(p => p.Key).ToList();

            var hasUseSns = new List<string>();
            //最终处理
            stockSns.Where(f => snLabels.Contains(f.Sn)).GroupBy(f => f.StockOrderDetailId).OrderByDescending(f => f.Key).ForEach(p =>
            {
                // The list is materialised before the loop changes ReturnQty. This keeps beforeQty
                // and sumQty as the totals before and after this return.
                var snTemps = p.Where(a => !hasUseSns.Contains(a.Sn))?.ToList();
                // Sum over a nullable quantity skips nulls. An untouched label counts as 0 here,
                // and beforeQty.Value is never null.
                var beforeQty = snTemps.Sum(TempN => TempN.ReturnQty);
                snTemps.ForEach(a => 
                {
                    var first = snDic.First(t => t.Key == a.Sn).Value;
                    // A null ReturnQty starts from the returned quantity. Otherwise the new
                    // quantity is added, so 2 already returned plus 3 now gives 5.
                    a.ReturnQty = a.ReturnQty.HasValue ? a.ReturnQty + returnSnDatas.FirstOrDefault(q => q.Sn == first).Qty : returnSnDatas.FirstOrDefault(q => q.Sn == first).Qty;
                    // Only an exact match with ShipQty counts as fully returned. With ShipQty 5,
                    // returning 5 gives Returned and returning 4 gives PartReturn.
                    a.State = a.ReturnQty == a.ShipQty ? ReceiveState.Returned : ReceiveState.PartReturn;
                });
                var sumQty = snTemps.Sum(a => a.ReturnQty.Value);
                var dtl = dtls.FirstOrDefault(a => a.Id == p.Key);
                if (dtl != null)
                {
                    // Replaces the old label total with the new one. With a detail at 7 whose
                    // labels held 2 and now hold 5, the detail becomes 7 - 2 + 5 = 10.
                    dtl.ReturnQty = dtl.ReturnQty - beforeQty.Value + sumQty;
                }
                var hasUseSnTemps = p.Where(a => !hasUseSns.Contains(a.Sn)).Select(a => a.Sn).ToList();
                hasUseSns.AddRange(hasUseSnTemps);

                RF.Save(stockSns);
                RF.Save(dtls);
            });
            // Orders are reloaded by the ids of the touched details, so UpdateStockOrderState sees
            // each order's full detail list.
            var numbers = dtls.Select(p => p.StockOrderId).Distinct().ToList();
            var stockOrders = AppRuntime.Service.Resolve<StockOrderService>().GetStockOrderByIds(numbers);

            foreach (var stockOrder in stockOrders)
            {
                AppRuntime.Service.Resolve<StockOrderService>().UpdateStockOrderState(stockOrder, stockOrder.StockOrderDetailList);
            }
            RF.Save(stockOrders);
        }

        /// <summary>
        /// Builds one ReturnLabelData per returned label and passes them to
        /// UpdateInventoryByReturnItem with false as the last flag. It returns the ids that call
        /// gives back.
        /// </summary>
        private List<double> ReturnCreateSoAndAsn(List<ReturnSnData> returnSnDatas, EntityList<StockOrderSn> stockSns, ReturnData returnData)
        {
            var warehouses = AppRuntime.Service.Resolve<WarehouseController>().GetWarehouse();
            var mesMoveCreateSoDatas = new List<MesMoveCreateSoData>();
            //mes映射完成的回退标签
            var returnLabels = new List<ReturnLabelData>();
            //回退的标签
            var labels = new List<string>();
            var sns = returnSnDatas.Select(t => t.Sn).ToList();
            // SplitContains splits the label list into chunks, so one query never carries the
            // whole list in its Contains condition.
            var itemLables = RF.Query<ItemLabel>().SplitContains(sns,
                      temps => Query<ItemLabel>().Where(c => temps.Contains(c.Label))
                      .ToList()
                      );
            // Grouping is by work order, then by source warehouse. The keys supply the work shop,
            // work order and location code of every label in the group.
            returnSnDatas.GroupBy(p => new { p.WoNo, p.WorkShopId, p.WoId }).ForEach(p =>
            {
                p.GroupBy(f => new { f.SourceWarehouseId, f.SourceWarehouseCode }).ForEach(f =>
                {
                    f.ForEach(a =>
                    {
                        // When a label has several records, the newest by CreateDate wins. The
                        // same rule picks the item label on the next line.
                        var stockOrderSn = stockSns.Where(b => b.Sn == a.Sn).OrderByDescending(t => t.CreateDate).FirstOrDefault();
                        var itemLabel = itemLables.Where(c => c.Label == a.Sn).OrderByDescending(t => t.CreateDate).FirstOrDefault();
                        labels.Add(itemLabel.Label);
                        // Falls back to the item label's StockOrderSnId. It searches the loaded
                        // records when there are any and the database when the list is empty.
                        if (stockOrderSn == null)
                            stockOrderSn = stockSns.Any() ? stockSns.Where(t => t.Id == itemLabel.StockOrderSnId).OrderByDescending(t => t.CreateDate).FirstOrDefault() :
                                  RF.Query<StockOrderSn>().Where(t => t.Id == itemLabel.StockOrderSnId).OrderByDescending(t => t.CreateDate).FirstOrDefault();


                        // Throws before the inventory call, so one unmatched label stops the whole
                        // batch.
                        if (stockOrderSn == null)
                            throw new ValidationException("备料单接收记录不存在。");
                        var returnLabelData = new ReturnLabelData
                        {
                            EnterprisesId = p.Key.WorkShopId,
                            IsFail = a.IsFail,
                            ItemId = stockOrderSn.ItemId,
                            Sn = a.Sn,
                            LocationCode = f.Key.SourceWarehouseCode,
                            StockOrderId = stockOrderSn.StockOrderId,
                            StockOrderNo = stockOrderSn.StockOrderNo,
                            StockOrderDetailId = stockOrderSn.StockOrderDetailId,
                            WoNo = p.Key.WoNo,
                            WoId = (double)p.Key.WoId.Value,
                        };
                        returnLabels.Add(returnLabelData);
                    });
                });
            });
            // The current user's employee code is sent as the operator of the inventory change.
            var emp = AppRuntime.Service.Resolve<EmployeeController>().GetEmployeeById(AppRuntime.IdentityId);
            var mesReturnItemData = new MesReturnItemData()
            {
                EmpCode = emp.Code,
                returnLabelList = returnLabels,
            };
            var asnIds = AppRuntime.Service.Resolve<IMesReturnItem>().UpdateInventoryByReturnItem(mesReturnItemData, returnData, false);
            return asnIds;
        }


        /// <summary>
        /// Same packing as ReturnCreateSoAndAsn, but the last flag to UpdateInventoryByReturnItem
        /// is true. Item labels are queried one label at a time.
        /// </summary>
        private List<double> ReturnCreateAsn(List<ReturnSnData> returnSnDatas, EntityList<StockOrderSn> stockSns, ReturnData returnData)
        {
            //mes映射完成的回退标签
            var returnLabels = new List<ReturnLabelData>();
           
            returnSnDatas.GroupBy(p => new { p.WoNo, p.WorkShopId, p.WoId }).ForEach(p =>
            {
                p.GroupBy(f => new { f.SourceWarehouseId, f.SourceWarehouseCode}).ForEach(f =>
                {
                    f.ForEach(a =>
                    {
                        var stockOrderSn = stockSns.Where(b => b.Sn == a.Sn).OrderByDescending(t => t.CreateDate).FirstOrDefault();
                        var itemLabel = Query<ItemLabel>().Where(c => c.Label == a.Sn).OrderByDescending(t => t.CreateDate).FirstOrDefault();
                        // When no record carries the label itself, the record holding the item
                        // label's OriginalLabel is used instead. No exception is raised here when
                        // neither is found.
                        if (stockOrderSn == null)
                            stockOrderSn = stockSns.Where(t => t.Sn == itemLabel.OriginalLabel).OrderByDescending(t => t.CreateDate).FirstOrDefault();

                        var returnLabelData = new ReturnLabelData
                        {
                            EnterprisesId = p.Key.WorkShopId,
                            IsFail = a.IsFail,
                            ItemId = stockOrderSn.ItemId,
                            Sn = a.Sn,
                            LocationCode = f.Key.SourceWarehouseCode,
                            StockOrderId = stockOrderSn.StockOrderId,
                            StockOrderNo = stockOrderSn.StockOrderNo,
                            StockOrderDetailId = stockOrderSn.StockOrderDetailId,
                            WoNo = p.Key.WoNo,
                            WoId = (double)p.Key.WoId.Value,
                        };
                        returnLabels.Add(returnLabelData);
                    });
                });
            });
            var emp = AppRuntime.Service.Resolve<EmployeeController>().GetEmployeeById(AppRuntime.IdentityId);
            var mesReturnItemData = new MesReturnItemData()
            {
                EmpCode = emp.Code,
                returnLabelList = returnLabels,
            };
            var asnIds = AppRuntime.Service.Resolve<IMesReturnItem>().UpdateInventoryByReturnItem(mesReturnItemData, returnData, true);
            return asnIds;
        }

        /// <summary>
        /// Moves labels to another work order. The source details and the target order use
        /// moveSnData.ReturnSnDatas, while the inventory posting uses the returnSnDatas argument.
        /// The ASN and SO ids go back through the ref parameters.
        /// </summary>
        public virtual List<double> WoMoveSn(MoveSnData moveSnData, List<ReturnSnData> returnSnDatas, ReturnData returnData, ref List<double> asnIds, ref List<double> soIds)
        {
            var sns = moveSnData.ReturnSnDatas.Select(f => f.Sn).ToList();
            //得到备料单标签记录
            var snDic = AppRuntime.Service.Resolve<StockOrderSnService>().GetSnsForReturn(sns);
            //备料单Id
            var stockSns = AppRuntime.Service.Resolve<StockOrderSnService>().GetStockOrderSnsForReturn(snDic.Select(p => p.Key).ToList());
            // Details are loaded once. The same list is updated by UpdateReturnDataTwo and then
            // read by CreateStockOrder for the old order's settings.
            var stockOrderDetailIds = stockSns.Select(p => p.StockOrderDetailId).Distinct().ToList();

            var dtls = AppRuntime.Service.Resolve<StockOrderDetailService>().GetStockOrderDetails(stockOrderDetailIds);
            // Source details are updated before the target order is built, which sums each
            // label's moved quantity.
            UpdateReturnDataTwo(moveSnData.ReturnSnDatas, dtls, stockSns);//修改源工单备料单
            var stockOrder = CreateStockOrder(moveSnData, dtls, stockSns);//修改目标工单备料单
            asnIds = ReturnCreateAsn(returnSnDatas, stockSns, returnData);
            soIds = ReturnCreateSo(returnData,stockOrder); //创建 so 
            // Returns the distinct item ids of the target lines that are not manual-receive.
            return stockOrder.StockOrderDetailList.Where(p => p.IsManualRec == false).Select(p => p.ItemId).Distinct().ToList(); 
        }

        /// <summary>
        /// Builds and saves a stock order on the target work order from the moved labels. Each item
        /// gets one line and each label gets a new label record.
        /// </summary>
        public virtual StockOrder CreateStockOrder(MoveSnData moveSnData, EntityList<StockOrderDetail> dtls, EntityList<StockOrderSn> stockSns)
        {
            var workOrderInfo = AppRuntime.Service.Resolve<IWorkOrderQuery>().GetWorkOrderResource(moveSnData.TargetWoId);
            // The first detail's order supplies DemandMode, StockType, TriggerMode and
            // TransactionId for the new order.
            var OldStockOrder = dtls.FirstOrDefault().StockOrder;
            var result = AppRuntime.Service.Resolve<IWorkOrderQuery>().GetWoInfoForLes(null, null, new List<double>() { moveSnData.TargetWoId }, null, false);
            List<WoBomInfoForLes> bomList = result.First().WoBomInfos;
            double? factoryId = result.First().FactoryId;
            // The factory comes from the target work order's LES info. An order is never built
            // without one.
            if (!factoryId.HasValue)
                throw new ValidationException("创建备料单的工厂不能为空".L10N());
            var prepareItemPushs = AppRuntime.Service.Resolve<PrepareItemController>().GetPrepareItemPushs();
            var stockOrderSns = new EntityList<StockOrderSn>();
            StockOrder stockOrder = new StockOrder
            {
                No = AppRuntime.Service.Resolve<StockOrderService>().GetStockOrderNo(),
                WorkOrderId = workOrderInfo.WorkOrderId,
                ResourceId = workOrderInfo.ResourceId,
                WorkShopId = workOrderInfo.WorkShopId,
                FactoryId = result.First().FactoryId.Value,
                BillSource = BillSource.Automatic,
                DemandMode = OldStockOrder.DemandMode,
                StockState = StockState.Received,
                StockType = OldStockOrder.StockType,
                TriggerMode = OldStockOrder.TriggerMode,
                TransactionId = OldStockOrder.TransactionId,
            };
            // The id is generated here, before any line exists, so each line and label record can
            // point at the order before anything is saved.
            stockOrder.GenerateId();
            //获取是否需要指定领料
            var isForceManual = false;
            if (stockOrder.ResourceId.HasValue)
            {
                isForceManual = ValidateResourceIsForceManual(stockOrder.ResourceId.Value);
            }
            // Line numbers start at 1 and rise by one per item group, in grouping order.
            var lineNo = 1; //重置，分组里单独处理
            var movedSnDic = AppRuntime.Service.Resolve<StockOrderSnService>().GetSnsForReturn(moveSnData.ReturnSnDatas.Select(f => f.Sn).ToList());
            // For a label in the moved map, this takes the quantity sent in the move request. Any
            // other label falls back to its stored ReturnQty.
            Func<StockOrderSn, decimal> movedQty = a => movedSnDic.TryGetValue(a.Sn, out var movedSn) ? moveSnData.ReturnSnDatas.First(q => q.Sn == movedSn).Qty : a.ReturnQty.Value;
            stockSns.GroupBy(p => p.ItemId).ForEach(p =>
            {
                var bomInfo = bomList.FirstOrDefault(f => f.ItemId == p.Key);
                // One target line per item, holding the sum of its labels' moved quantities.
                // Labels of 3 and 2 give Qty 5 and ShipQty 5.
                var returnQty = p.Sum(a => movedQty(a));
                // Push settings resolve by item first, then by item category. An unmatched item
                // gets a default PrepareItemPush.
                var prepareItemPush = GetPrepareItemPushWoInfo(bomInfo.ItemId, prepareItemPushs);
                var stockOrderDetail = new StockOrderDetail
                {
                    ItemId = p.Key,
                    DemandTime = DateTime.Now,
                    Qty = returnQty,
                    StockState = prepareItemPush.IsManualReception ? StockState.Shipped : StockState.Received,
                    LineNo = lineNo.ToString(),
                    WoTotalQty = (bomInfo != null && bomInfo.RequestQty != null) ? bomInfo.RequestQty : 0,
                    ReceiveQty = prepareItemPush.IsManualReception ? 0 : returnQty,
                    ShipQty = returnQty,
                    ErpKey = bomInfo.ErpKey,
                    IsManualRec = (isForceManual ? true : prepareItemPush.IsManualReception)//是否手动领领料
                };
                stockOrderDetail.GenerateId();
                stockOrder.StockOrderDetailList.Add(stockOrderDetail);
                p.ForEach(f => 
                {
                    var s = new StockOrderSn()
                    {
                        ItemId = p.Key,
                        Sn = f.Sn,
                        LotNo = f.LotNo,
                        PackageNo = f.PackageNo,
                        Qty = prepareItemPush.IsManualReception ? 0 : movedQty(f),
                        StockOrderDetailId = stockOrderDetail.Id,
                        StockOrderId = stockOrder.Id,
                        ReceiveById = AppRuntime.IdentityId,
                        ReceiveTime = DateTime.Now,
                        ShipQty = movedQty(f),
                        State = prepareItemPush.IsManualReception ? ReceiveState.Open : ReceiveState.ManualReceived
                    };
                    if (prepareItemPush.IsManualReception)
                        s.ReceiveById = null;
                    stockOrderSns.Add(s);
                });
                lineNo++;
            });
            // The order state follows the lines' IsManualRec flags: all true gives Shipped, all
            // false gives Received, and a mix gives PartReceive. With no lines at all, All is
            // true, so the order ends Shipped.
            if (stockOrder.StockOrderDetailList.All(p => p.IsManualRec == true))
                stockOrder.StockState = StockState.Shipped;
            else if (stockOrder.StockOrderDetailList.All(p => p.IsManualRec == false))
                stockOrder.StockState = StockState.Received;
            else
                stockOrder.StockState = StockState.PartReceive;
            // The order is saved before its label records.
            RF.Save(stockOrder);
            RF.Save(stockOrderSns);
            return stockOrder;
        }

        public virtual EntityList<StockPlan> GetStockPlansByIds(List<double> ids)
        {
            // An empty id list returns an empty list without touching the database. Otherwise ids
            // are queried in chunks, and view properties are eager-loaded.
            if (ids.Count == 0)
            {
                return new EntityList<StockPlan>();
            }
            else
                return Query<StockPlan>().SplitContains(ids, temp => Query<StockPlan>().Where(p => temp.Contains(p.Id)).ToList(new EagerLoadOptions().LoadWithViewProperty()));
        }

        public virtual EntityList<StockPlan> GetStockPlanErpKey(List<string> ErpKeys)
        {
            var query = Query<StockPlan>();
            // ERP keys are queried in chunks through SplitContains and the results are combined.
            return query.SplitContains(ErpKeys, tmpIds => query.Where(x => tmpIds.Contains(x.ErpKey)).ToList());
        }

        public virtual bool GetIsManualRec(string name)
        {
            // Returns true only when the name exactly matches an entry in the comma-separated
            // config Name. Entries are not trimmed, so "A, B" holds " B", not "B". A missing
            // config or a null Name gives false.
            var config = ConfigService.GetConfig<WoDepartmentConfigValue>(new WoDepartmentConfig(), typeof(StockOrder));
            List<string> names = new List<string>();
            if (config != null && config.Name != null)
            {
                string[] strarry = config.Name.Split(',');
                names = strarry.ToList<string>();
            }

            if (names.Contains(name))
                return true;
            return false;
        }

        /// <summary>
        /// Picks the push setting for an item. A setting for the item itself wins, then one whose
        /// ItemCategoryId equals the item's category. Otherwise a new default PrepareItemPush is
        /// returned, never null.
        /// </summary>
        public virtual PrepareItemPush GetPrepareItemPushWoInfo(double itemId, EntityList<PrepareItemPush> PrepareItemPushs)
        {
            if (PrepareItemPushs.Count > 0)
            {
               
                var wiItemPush = PrepareItemPushs.FirstOrDefault(x => x.ItemId == itemId);
                if (wiItemPush != null)
                    return wiItemPush;
                // GetItemCategory queries the item service again for each setting tested here.
                var indemtity = PrepareItemPushs.FirstOrDefault(x => x.ItemCategoryId != null && x.ItemCategoryId == GetItemCategory(itemId));
                if (indemtity != null)
                    return indemtity;
            }
            return new PrepareItemPush();
        }
        /// <summary>
        /// Returns the item's category id from its quality category relation, or 0 when there is no
        /// relation or no category.
        /// </summary>
        private double GetItemCategory(double itemId)
        {
            var itemResponse = AppRuntime.Service.Resolve<ItemController>().GetQualityCategoryRelation(itemId);
            if (itemResponse != null && itemResponse.ItemCategoryId.HasValue)
            {
                return itemResponse.ItemCategoryId.Value;
            }
            else
                return 0;
        }

        /// <summary>
        /// Returns the ids of stock plans that still have a positive CreateQty and match fixed
        /// OrderType, SourceType and State codes. A date may further limit plans to later
        /// DeliveryDates. When the auto-task config is on, plans are also limited to the resource
        /// names listed there.
        /// </summary>
        public virtual List<double> GetStockPlanCreateQty(DateTime? dateTime = null)
        {
            var config = ConfigService.GetConfig<StockPlanAutoTaskConfigValue>(new StockPlanAutoTaskConfig(), typeof(StockOrder));
            var query = Query<StockPlan>().Where(TempN => TempN.CreateQty > 0 && (int)TempN.OrderType == 80 && (int)TempN.SourceType == 1 && ((int)TempN.State == 30 || (int)TempN.State == 20));
            if (dateTime.HasValue)
                query.Where(TempN => TempN.DeliveryDate > dateTime);
            if (config != null && config.IsEnabled)
            {
                // ResourceNames is split on commas with no trimming. Names must match exactly.
                List<string> resourceNames = config.ResourceNames.Split(',').ToList();
                query.Where(p => resourceNames.Contains(p.Resource.Name));
            }
            return query.ToList(TempN => TempN.Id);
        }

        public virtual List<double> GetCreateSoAllocatePlanIds()
        {
            // Returns the ids of allocate plans with a positive CreateQty whose OrderType,
            // SourceType and State match fixed codes.
            var query = Query<AllocatePlan>().Where(TempN => TempN.CreateQty > 0 && ((int)TempN.OrderType == 121 || (int)TempN.OrderType == 120) && (int)TempN.SourceType == 1 && ((int)TempN.State == 30 || (int)TempN.State == 20));
            return query.ToList(TempN => TempN.Id);
        }


        //验证资源是否强制手动备料
        public virtual bool ValidateResourceIsForceManual(double resourceId)
        {
            // True only when the forced-manual config is enabled, the resource exists and its name
            // is in the comma-separated list.
            var config = ConfigService.GetConfig<StockPlanForceManualConfigValue>(new StockPlanForceManualConfig(), typeof(StockOrder));
            if (config != null && config.IsEnabled)
            {
                List<string> resourceNames = config.ResourceNames.Split(',').ToList();
                var resource = RF.GetById<WipResource>(resourceId);
                if (resource != null && resourceNames.Contains(resource.Name))
                    return true;
            }
            return false;
        }

        //得到强制手动备料资源名称列表
        public virtual List<string> GetStockPlanForceManualResourceNames()
        {
            // An empty list, rather than null, comes back when the config is missing or disabled.
            var config = ConfigService.GetConfig<StockPlanForceManualConfigValue>(new StockPlanForceManualConfig(), typeof(StockOrder));
            if (config != null && config.IsEnabled)
            {
                List<string> resourceNames = config.ResourceNames.Split(',').ToList();
                return resourceNames;
            }
            return new List<string>();
        }

        public virtual EntityList<WipResource> GetWipResourceData(PagingInfo pagingInfo, string keyword)
        {
            var stockPlanResourceConfig = ConfigService.GetConfig<StockPlanResourceConfigValue>(new StockPlanResourceConfig(), typeof(StockOrder));
            // The config is read without a null check. When IsEnabledResource is set, only the
            // resources the employee query returns are listed; otherwise all WIP resources are
            // listed.
            if (stockPlanResourceConfig.IsEnabledResource)
                return AppRuntime.Service.Resolve<WipResourceController>().GetEmployeeWipResources(pagingInfo, keyword);
            else
                return AppRuntime.Service.Resolve<WipResourceController>().GetWipResources(pagingInfo, keyword);
        }

        public virtual bool WoStockOrderAllReceive(double woId)
        {
            // True when no detail of any stock order on the work order is still in Shipped state.
            // A work order with no stock orders also gives true.
            return Query<StockOrderDetail>()
                .Join<StockOrder>((a, b) => a.StockOrderId == b.Id)
                .Where<StockOrder>((a, b) => b.WorkOrderId == woId && a.StockState == StockState.Shipped)
                .Count() <= 0;
        }

        public virtual EntityList<StockOrderDetail> GetDtlsByItemIds(List<double> itemIds,PrepareItemType? prepareItemType)
        {
            // The stock-type filter is added only when prepareItemType has a value, and item ids
            // are queried in chunks.
            return Query<StockOrderDetail>().SplitContains(itemIds, temp => Query<StockOrderDetail>().WhereIf(prepareItemType.HasValue, t => (int?)t.StockOrder.StockType == (int?)prepareItemType).Where(t => temp.Contains(t.ItemId)).ToList());

        }

        /// <summary>
        /// Creates one push stock order per producing work order from its BOM lines. It
        /// batch-inserts orders and details, recomputes BOM preparing quantities and submits the
        /// new orders. Errors for single work orders are collected and rethrown at the end.
        /// </summary>
        public virtual void CreateStockOrderByProcessPull(List<WoInfoForLes> SaveWoInfoForLesList)
        {
            var transaction = AppRuntime.Service.Resolve<TransactionController>().GetTransactionByCode("SCLLD01_SYS");
            if (transaction == null)
            {
                // Nothing is created when the transaction type is missing.
                throw new ValidationException("未配置单据小类，无法创建备料单。".L10N());
            }
            #region 创建stockOrder 单号
            var errstr = "";
            // One number is reserved per input entry. Only entries that reach a new order use one,
            // so skipped work orders leave numbers unused.
            var stockOrderNos = AppRuntime.Service.Resolve<StockOrderService>().GetStockOrderNoList(SaveWoInfoForLesList.Count());
            int no = 0;
            // Every new detail gets this state. Audit switched on gives Created; a missing config
            // or audit switched off gives Audited.
            StockState stockState = GetStockState();
            #endregion
            #region 获取是否强制手动备料资源名称列表
            var forceManualResourceNames = AppRuntime.Service.Resolve<StockOrderController>().GetStockPlanForceManualResourceNames();
            #endregion
            //获取减领料方式手动备料的资源Id对应的名称
            var resourceIds = SaveWoInfoForLesList.Select(p => p.ResourceId.GetValueOrDefault()).Distinct().ToList();
            var resources = AppRuntime.Service.Resolve<WipResourceController>().GetResourceList(resourceIds);
            // Resource ids are made distinct first, so building the dictionary does not meet
            // duplicate keys.
            var resourceDics = resources.ToDictionary(p => p.Id);
            //此处代码增加相同工单主数据没有插入工单信息的工单不需要考虑
            var woIds = SaveWoInfoForLesList.Select(p => p.Id).Distinct().ToList();
            var stockOrders = new EntityList<StockOrder>();//创建备料单集合
            var stockOrderDetails = new EntityList<StockOrderDetail>();//备料单详细
            var producingDic = AppRuntime.Service.Resolve<IWorkOrderQuery>().GetProducingWoIdDic(woIds);
            foreach (var item in SaveWoInfoForLesList)
            {
                try
                {
                    double workOrderId = 0;
                    // Work orders missing from the producing map are skipped before a number is
                    // taken.
                    if (!producingDic.TryGetValue(item.Id, out workOrderId)) continue;
                    var dtls = new EntityList<StockOrderDetail>();//备料单详细集合
                    var lineNos = CreateLineNo(item.WoBomInfos.Count());
                    var stockOrder = new StockOrder();
                    stockOrder.No = stockOrderNos[no];
                    no++;
                    stockOrder.WorkOrderId = item.Id;
                    stockOrder.BillSource = BillSource.Automatic;
                    stockOrder.StockType = PrepareItemType.Push;
                    stockOrder.StockState = StockState.Created;
                    stockOrder.Transaction = transaction;
                    stockOrder.ResourceId = item.ResourceId;
                    stockOrder.FactoryId = item.FactoryId.GetValueOrDefault();
                    stockOrder.WorkShopId = item.WorkShopId.GetValueOrDefault();
                    bool isForceManual = false;
                    if (item.ResourceId != null)
                    {
                        WipResource wipResource;
                        if (resourceDics.TryGetValue(item.ResourceId.Value, out wipResource))
                        {
                            if (forceManualResourceNames.Contains(wipResource.Name))
                                isForceManual = true;
                        }
                    }
                    foreach (var dr in item.WoBomInfos)
                    {
                        var stockOrderDetail = new StockOrderDetail();
                        stockOrderDetail.StockOrderNo = stockOrder.No;
                        // CreateLineNo gives "0" to "n-1", so lines are numbered from 1 by
                        // position in the BOM. A BOM of 3 gives "1", "2", "3". Dropped lines leave
                        // gaps, such as "1", "3".
                        stockOrderDetail.LineNo = (Convert.ToInt32(lineNos[item.WoBomInfos.IndexOf(dr)]) + 1).ToString();
                        stockOrderDetail.DemandTime = ComputeDemandTime(item);
                        stockOrderDetail.ItemId = dr.ItemId;
                        // The quantity still to prepare is the BOM quantity minus what is already
                        // deducted. With Qty 10 and DeductedQty 4, the line asks for 6, and a null
                        // deduction counts as 0.
                        stockOrderDetail.Qty = dr.Qty.Value - dr.DeductedQty.GetValueOrDefault();
                        stockOrderDetail.StockState = stockState;
                        stockOrderDetail.IsManualRec = isForceManual;
                        stockOrderDetail.ErpWarehouseId = dr.ErpWarehouseId;
                        //20181120 WoTotalQty 存在空的情况
                        stockOrderDetail.WoTotalQty = dr.RequestQty;
                        stockOrderDetail.ErpKey = dr.ErpKey;
                        // Lines with nothing left to prepare are dropped. An order left with no
                        // lines is not created.
                        if (stockOrderDetail.Qty > 0)
                        {
                            dtls.Add(stockOrderDetail);
                        }
                    }

                    stockOrder.TriggerMode = TriggerMode.ManualModel;
                    stockOrder.DemandMode = DemandMode.WoSurplusQty;
                    if (dtls.Count > 0)
                    {
                        stockOrders.Add(stockOrder);
                        stockOrderDetails.AddRange(dtls);
                    }
                }//try
                catch (Exception ex)
                {
                    errstr += ex.Message;
                }
            }
            if (stockOrders.Count() > 0)
            {
                AppRuntime.Service.Resolve<CommonController>().BatchInsertSave(stockOrders);

                // Each detail was stamped with its order number, which is used here to set
                // StockOrderId from the orders just inserted. Numbers must be unique, or
                // ToDictionary throws.
                Dictionary<string, StockOrder> stockOrderNoDic = stockOrders.ToDictionary(p => p.No);
                stockOrderDetails.ForEach(d =>
                {
                    StockOrder tmpStockOrder;
                    if (stockOrderNoDic.TryGetValue(d.StockOrderNo, out tmpStockOrder))
                        d.StockOrderId = tmpStockOrder.Id;
                });
                AppRuntime.Service.Resolve<CommonController>().BatchInsertSave(stockOrderDetails);
                var ids = stockOrderDetails.Select(p => p.ErpKey).Distinct().ToList();
                RF.Query<WorkOrderBom>().SplitDataExecute(ids, temps =>
                {
                    var workOrderBoms = RF.Query<WorkOrderBom>().Where(x => temps.Contains(x.ErpKey)).ToList();
                    foreach (var item in workOrderBoms)
                    {
                        // Preparing quantity is required minus deducted minus first issuance. With
                        // 100, 10 and 20 it is 70, and a null deduction counts as 0.
                        item.PreparingMaterialQty = item.RequireQty - item.DeductedQty.GetValueOrDefault() - item.FirstIssuanceQty;
                    }
                    RF.Save(workOrderBoms);
                });
            }
            var stockOrderIds = stockOrders.Select(TempN => TempN.Id);
            // Submission runs even when no order was built, with an empty id list.
            AppRuntime.Service.Resolve<StockOrderService>().SubmitStockOrders(stockOrderIds.ToList(), true);
            if (errstr.IsNotEmpty())
            {
                // Collected messages are thrown only after the successful orders are saved and
                // submitted.
                throw new ValidationException(errstr.L10N());
            }          
        }

        /// <summary>
        /// 根据工单计划开始时间计算需求时间
        /// </summary>
        /// <param name="woInfoForLes"></param>
        /// <returns></returns>
        private DateTime ComputeDemandTime(WoInfoForLes woInfoForLes)
        {
            DateTime demandTime = woInfoForLes.PlanBeginDate;
            // GetMeter's value is taken as a number of hours before the planned start. A start at
            // 08:00 with a meter of 2 gives a demand time of 06:00.
            double meter = Convert.ToDouble(AppRuntime.Service.Resolve<StockOrderService>().GetMeter(woInfoForLes));
            return demandTime.AddHours(-meter);
        }
        /// <summary>
        /// 得到需要的序列号
        /// </summary>
        /// <param name="number">序列号个数</param>
        /// <returns></returns>
        public virtual List<string> CreateLineNo(int number)
        {
            // A count of 0 or less gives an empty list.
            var numbers = new List<string>();
            for (var i = 0; i < number; i++)
            {
                numbers.Add(i.ToString());
            }

            return numbers;
        }
        
        private StockState GetStockState()
        {
            var config = AppRuntime.Service.Resolve<StockOrderService>().GetStockOrderConfig();
            // A null config is treated like audit switched off, giving Audited.
            return (config?.IsAudit).GetValueOrDefault() ? StockState.Created : StockState.Audited;
        }
    }
}
