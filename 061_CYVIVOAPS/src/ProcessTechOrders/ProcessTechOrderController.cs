/*
 * Reads and writes process tech orders. Most methods are query helpers that look orders up by
 * product order id, order id, code or top-level order id. Some of them eager-load process tech,
 * event flow, product order or resource group data, and fill ProcessTechItem through
 * ItemController. The save path first recomputes each affected product order's RawMaterialDate
 * from its tech orders, then stores product orders and tech orders in one transaction scope. The
 * raw-material-date update writes a date onto orders by code, then passes the product orders whose
 * route ends with the same process tech to ProductOrderController. The kitting callback overload
 * feeds that update, grouped by expected date.
 */
namespace CYVIVO.APS.ProcessTechOrders
{
    using CYVIVO.Core;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using CYVIVO.Domain;
    using CYVIVO.Data;
    using CYVIVO.Core.Common;
    using CYVIVO.Items;
    using CYVIVO.APS.ProductionOrders;
    using CYVIVO.APS.Common;
    using NewtonsoftJson = Newtonsoft.Json;
    using CYVIVO.APS.ProcessTechRoutes;
    using CYVIVO.Resources.ProcessTechs;
    using CYVIVO.APS.Kitting.AlgorithmTemplates.CallBackEvents;
    using System.Collections.Concurrent;
    using CYVIVO.APS.Kitting.MrpAssignReports;
    using CYVIVO.APS.Kitting.AlgorithmTemplates;
    using CYVIVO.APS.Kitting.KittingProjects;

    /// <summary>
    /// Entity '工艺工单' - Controller
    /// </summary>
    public partial class ProcessTechOrderController : DomainController
    {
        /// <summary>
        /// 根据生产订单ids获取工序工单列表
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<ProcessTechOrder> GetTechOrderListByOrderIds(List<double> productOrderIds, EagerLoadOptions elo = null)
        {
            // SplitContains hands the lambda a subset tmpIds, and each subset becomes one Contains
            // query on ProductOrderId. elo is passed through unchanged, so the null default leaves
            // eager loading unspecified.
            return productOrderIds.SplitContains(tmpIds =>
                this.Query<ProcessTechOrder>().Where(p => tmpIds.Contains(p.ProductOrderId)).ToList(elo: elo));
        }

        /// <summary>
        /// Loads one product order's tech orders with process tech, event flow, product order and
        /// resource group, then attaches each order's item. Orders with no ProcessTechItemId keep
        /// whatever ProcessTechItem they already had.
        /// </summary>
        public virtual EntityList<ProcessTechOrder> GetTechOrderListByOrderIds(double productOrderId)
        {
            EagerLoadOptions elo = new EagerLoadOptions();
            elo.LoadWith(ProcessTechOrder.ProcessTechProperty)
            .LoadWith(ProcessTechOrder.CriticalEventFlowProperty)
            .LoadWith(ProcessTechOrder.ProductOrderProperty)
            .LoadWith(ProcessTechOrder.ResourceGroupProperty);

            // A (double, EagerLoadOptions) argument pair binds to the single-id overload below,
            // not to the list overload above.
            EntityList<ProcessTechOrder> list = this.GetTechOrderListByOrderIds(productOrderId, elo);
            // Distinct keeps one lookup per item. For example, orders with item ids 5, 5 and 7
            // give [5, 7], and ItemController is called once for the whole list.
            List<double> itemIdList = list.Where(p => p.ProcessTechItemId.HasValue).Select(p => p.ProcessTechItemId.Value).Distinct().ToList();
            // Keyed by item Id, so each order below is matched by a dictionary lookup instead of a
            // scan.
            Dictionary<double, Item> itemDic = Resolve<ItemController>().GetItemList(itemIdList).ToDictionary(p => p.Id);
            list.Where(p => p.ProcessTechItemId.HasValue).ForEach(p =>
            {
                Item item = null;
                // When the item is not found, TryGetValue leaves item null, so the order's
                // ProcessTechItem is overwritten with null rather than kept.
                itemDic.TryGetValue(p.ProcessTechItemId.Value, out item);
                p.ProcessTechItem = item;
            });

            return list;
        }

        public virtual EntityList<ProcessTechOrder> GetTechOrderListByOrderIds(double productOrderId, EagerLoadOptions elo)
        {
            // Single equality filter on ProductOrderId. Both single-id loaders in this class route
            // through this overload with their own eager-load options.
            var ips = this.Query<ProcessTechOrder>()
                .Where(p => p.ProductOrderId == productOrderId);
            return ips.ToList(elo: elo);
        }

        /// <summary>
        /// 按生产订单编码、制程工艺单状态、制程编码/名称过滤制程工艺单，每个生产订单一行
        /// </summary>
        public virtual EntityList<ProcessTechOrderViewModel> GetTechOrderVMList(ProcessTechOrderViewModelCriteria criteria)
        {
            var query = this.Query<ProcessTechOrder>();
            // Each filter is considered only when its criterion has a value; empty strings and a
            // null OrderState count as unset.
            if (!string.IsNullOrEmpty(criteria.ProductionOrderCode))
                query.Where(p => p.ProductOrder.Code.Contains(criteria.ProductionOrderCode));
            if (criteria.OrderState.HasValue)
                query.Where(p => p.OrderState == criteria.OrderState.Value);
            if (!string.IsNullOrEmpty(criteria.TechCode))
                query.Where(p => p.ProcessTech.Code.Contains(criteria.TechCode));
            if (!string.IsNullOrEmpty(criteria.TechName))
                query.Where(p => p.ProcessTech.Name.Contains(criteria.TechName));
            var techOrders = query.ToList();
            var result = new EntityList<ProcessTechOrderViewModel>();
            // One view row per product order. The group key is used as both Id and ProductOrderId,
            // so the rows are unique by product order.
            foreach (var group in techOrders.GroupBy(p => p.ProductOrderId))
            {
                // Dates come from the first order's ProductOrder. When that is null,
                // RawMaterialDate stays null and LastUpdateDate falls back to DateTime.MinValue.
                var productOrder = group.First().ProductOrder;
                result.Add(new ProcessTechOrderViewModel
                {
                    Id = group.Key,
                    ProductOrderId = group.Key,
                    RawMaterialDate = productOrder?.RawMaterialDate,
                    LastUpdateDate = productOrder != null ? productOrder.UpdateDate : DateTime.MinValue,
                });
            }
            return result;
        }

        /// <summary>
        /// 获取工序工单
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual EntityList<ProcessTechOrder> GetProcessTechOrder(ProcessTechOrderCriteria criteria)
        {
            // The join with ProductOrder is always made, so that OrderCode can filter on the
            // product order's Code.
            var query = Query<ProcessTechOrder>().Join<CYVIVO.APS.ProductionOrders.ProductOrder>((a, b) => a.ProductOrderId == b.Id);
            if (!string.IsNullOrEmpty(criteria.OrderCode))
            {
                query.Where<CYVIVO.APS.ProductionOrders.ProductOrder>((a, b) => b.Code.Contains(criteria.OrderCode));
            }
            if (!string.IsNullOrEmpty(criteria.Code))
            {
                query.Where(p => p.Code.Contains(criteria.Code));
            }
            if (criteria.OrderState != null)
            {
                query.Where(p => p.OrderState == criteria.OrderState.Value);
            }
            // ProcessTech is joined only when a tech code or name is given, so searches without
            // them skip that join.
            if (!string.IsNullOrEmpty(criteria.ProcessTechCode) || !string.IsNullOrEmpty(criteria.ProcessTechName))
            {
                query.Join<CYVIVO.Resources.ProcessTechs.ProcessTech>((c, d) => c.ProcessTechId == d.Id);

                if (!string.IsNullOrEmpty(criteria.ProcessTechCode))
                {
                    query.Where<CYVIVO.Resources.ProcessTechs.ProcessTech>((c, d) => d.Code.Contains(criteria.ProcessTechCode));
                }
                if (!string.IsNullOrEmpty(criteria.ProcessTechName))
                {
                    query.Where<CYVIVO.Resources.ProcessTechs.ProcessTech>((c, d) => d.Name.Contains(criteria.ProcessTechName));
                }
            }
            // Ordering and paging both come from the criteria, and view properties are
            // eager-loaded with the result page.
            EntityList<ProcessTechOrder> result = query.OrderBy(criteria.OrderInfoList).ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
            return result;
        }

        #region 合批
        public virtual EntityList<ProcessTechOrder> GetSETechOrderList(List<double> productOrderIds, EagerLoadOptions elo = null)
        {
            // Keeps only orders flagged IsStartNode or IsEndNode, across all the given product
            // orders.
            return productOrderIds.SplitContains(tmpIds =>
                this.Query<ProcessTechOrder>()
                    .Where(p => p.IsStartNode || p.IsEndNode)
                    .Where(p => tmpIds.Contains(p.ProductOrderId)).ToList(elo: elo));
        }
        #endregion

        /// <summary>
        /// Same steps as the single-id loader above, except that ResourceGroup is not eager-loaded.
        /// </summary>
        public virtual EntityList<ProcessTechOrder> GetUnArrageTechOrderListByOrderIds(double productOrderId)
        {
            EagerLoadOptions elo = new EagerLoadOptions();
            elo.LoadWith(ProcessTechOrder.ProcessTechProperty)
            .LoadWith(ProcessTechOrder.CriticalEventFlowProperty)
            .LoadWith(ProcessTechOrder.ProductOrderProperty);

            EntityList<ProcessTechOrder> list = this.GetTechOrderListByOrderIds(productOrderId, elo);
            List<double> itemIdList = list.Where(p => p.ProcessTechItemId.HasValue).Select(p => p.ProcessTechItemId.Value).Distinct().ToList();
            Dictionary<double, Item> itemDic = Resolve<ItemController>().GetItemList(itemIdList).ToDictionary(p => p.Id);
            list.Where(p => p.ProcessTechItemId.HasValue).ForEach(p =>
            {
                Item item = null;
                itemDic.TryGetValue(p.ProcessTechItemId.Value, out item);
                p.ProcessTechItem = item;
            });

            return list;
        }

        /// <summary>
        /// 根据工序工单ids获取数量字典
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public virtual Dictionary<double, decimal> GetDicTechOrderQtyList(List<double> ids)
        {
            // Projects only Id and Qty instead of full entities, then converts them to IdQtyObject
            // to build the dictionary.
            List<IdQtyObject> list = ids.SplitContains(tmpIds =>
                this.Query<ProcessTechOrder>()
                .Where(p => tmpIds.Contains(p.Id))
                .Select(p => new { Id = p.Id, Qty = p.Qty }).ToList<CYVIVO.APS.Common.IdQtyObject>().ToList());
            // Ids that match no order are simply absent from the returned dictionary.
            return list.ToDictionary(p => p.Id, p => p.Qty);
        }

        public virtual EntityList<ProcessTechOrder> GetTechOrderList(List<double> Ids)
        {
            // Plain entities are returned, with no eager loading.
            return Ids.SplitContains(tmpIds =>
                this.Query<ProcessTechOrder>()
                .Where(p => tmpIds.Contains(p.Id)).ToList());
        }

        /// <summary>
        /// 根据工序工单编码获取工序工单列表
        /// </summary>
        /// <param name="techOrderCodes"></param>
        /// <returns></returns>
        public virtual EntityList<ProcessTechOrder> GetTechOrderList(List<string> techOrderCodes)
        {
            // Unlike the id-based lookups, the whole code list goes into a single Contains query
            // without SplitContains.
            return this.Query<ProcessTechOrder>()
                .Where(p => techOrderCodes.Contains(p.Code)).ToList();
        }

        /// <summary>
        /// 根据顶层工序工单获取底层工序工单
        /// </summary>
        /// <param name="topOrderIds"></param>
        /// <returns></returns>
        public virtual List<double> GetTechOrderIdByTopOrderId(List<double> topOrderIds)
        {
            // Null or empty input returns an empty list without running a query.
            if (topOrderIds == null || topOrderIds.Count == 0)
            {
                return new List<double>();
            }
            // TopProcessTechOrderId is nullable, so the ids are converted to double? to make
            // Contains compare values of the same type.
            List<double?> list = topOrderIds.Select(p => (double?)p).ToList();
            return list.SplitContains(ids =>
            {
                List<double> idList = new List<double>();
                // Returns the ids of orders whose TopProcessTechOrderId is one of the given top
                // orders. A subset with no match contributes an empty list.
                var temp = this.Query<ProcessTechOrder>().Where(p => ids.Contains(p.TopProcessTechOrderId)).ToList(elo: null);
                if (temp != null && temp.Count > 0)
                {
                    idList = temp.Select(p => p.Id).ToList();
                }
                return idList;
            });
        }

        public virtual List<IdStringObject> GetTechOrderCodeList(List<double> ids)
        {
            // Null or empty input returns an empty list without querying. Otherwise each
            // IdStringObject pairs an order Id with its Code as Value.
            if (ids == null || ids.Count == 0)
            {
                return new List<IdStringObject>();
            }

            return ids.SplitContains(tmpIds =>
                this.Query<ProcessTechOrder>()
                .Where(p => tmpIds.Contains(p.Id))
                .Select(p => new { Id = p.Id, Value = p.Code }).ToList<IdStringObject>().ToList());
        }

        public virtual List<IdStringObject> GetTechOrderIdList(List<string> codes)
        {
            // Reverse of GetTechOrderCodeList: codes map back to Id/Value pairs, and codes with no
            // order produce no entry. Empty input short-circuits.
            if (codes == null || codes.Count == 0)
            {
                return new List<IdStringObject>();
            }

            return codes.SplitContains(tmpCodes =>
                this.Query<ProcessTechOrder>()
                .Where(p => tmpCodes.Contains(p.Code))
                .Select(p => new { Id = p.Id, Value = p.Code }).ToList<IdStringObject>().ToList());
        }

        /// <summary>
        /// 根据生产订单ids获取工序工单列表
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<ProcessTechOrder> GetTechOrderListByProductOrderIds(List<double> productOrderIds)
        {
            EagerLoadOptions elo = new EagerLoadOptions();
            // Eager-loads ProcessTech, ResourceGroup and CriticalEventFlow, but neither
            // ProductOrder nor the item.
            elo.LoadWith(ProcessTechOrder.ProcessTechProperty)
                .LoadWith(ProcessTechOrder.ResourceGroupProperty).LoadWith(ProcessTechOrder.CriticalEventFlowProperty);
            return productOrderIds.SplitContains(tmpIds =>
                this.Query<ProcessTechOrder>()
                    .Where(p => tmpIds.Contains(p.ProductOrderId)).ToList(elo: elo));
        }

        /// <summary>
        /// 根据生产订单ids获取工序工单列表
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<ProcessTechOrder> GetTechOrderListByProductOrderIds(List<double> productOrderIds, EagerLoadOptions elo)
        {
            return productOrderIds.SplitContains(tmpIds =>
                this.Query<ProcessTechOrder>()
                    .Where(p => tmpIds.Contains(p.ProductOrderId)).ToList(elo: elo));
        }


        /// <summary>
        /// 根据工序工单Id保存工序工单和生产订单
        /// </summary>
        /// <param name="techOrderList"></param>
        /// <param name="productOrderList"></param>
        public virtual void SaveTechOrderVM(EntityList<ProcessTechOrder> techOrderList, EntityList<CYVIVO.APS.ProductionOrders.ProductOrder> productOrderList)
        {
            // Both saves run inside one scope on the APS connection. Complete is reached only
            // after both saves return, so an exception in either one skips it.
            using (var scope = DbAccesserFactory.TransactionScope(ApsCoreEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                RepositoryFactory.Save(techOrderList);
                RepositoryFactory.Save(productOrderList);
                scope.Complete();
            }
        }

        public virtual void SaveProcessTechOrder(EntityList<ProcessTechOrder> ptOrderList)
        {
            // Only product orders that own at least one tech order whose PersistenceStatus is not
            // Unchanged get their date recomputed.
            List<double> productOrderIds = ptOrderList.Where(p => p.PersistenceStatus != PersistenceStatus.Unchanged).Select(p => p.ProductOrderId).Distinct().ToList();
            // This reloads the stored tech orders of those product orders, so sibling orders that
            // were not passed in still count toward the maximum.
            EntityList<ProcessTechOrder> srcPtOrderList = GetTechOrderListByOrderIds(productOrderIds);

            //最大物料齐套时间
            EntityList<CYVIVO.APS.ProductionOrders.ProductOrder> productOrderList = Resolve<ProductOrderController>().GetProductOrders(productOrderIds);
            foreach (var productOrder in productOrderList)
            {
                // This holds every incoming order of this product order, unchanged ones included.
                List<ProcessTechOrder> tmpPTOrder = ptOrderList.Where(p => p.ProductOrderId == productOrder.Id).ToList();
                if (tmpPTOrder.Count > 0)
                {
                    DateTime? oldPTMax = null;
                    //过滤掉当前工序
                    List<ProcessTechOrder> srcOrderList = srcPtOrderList.Where(p => p.ProductOrderId == productOrder.Id && !tmpPTOrder.Any(q => q.Id == p.Id)).ToList();
                    if (srcOrderList.Count > 0)
                    {
                        // Max over DateTime? skips nulls and gives null when all values are null.
                        // The branches below treat null as "no date".
                        oldPTMax = srcOrderList.Max(p => p.RawMaterialDate);
                    }
                    DateTime? tmpPTMax = tmpPTOrder.Max(x => x.RawMaterialDate);
                    // Worked example: stored siblings max day 3 and incoming max day 5 give day 5.
                    // Stored max day 3 with all incoming null gives day 3. With no stored
                    // siblings, the incoming max is used, even if null.
                    if (!oldPTMax.HasValue)
                    {
                        productOrder.RawMaterialDate = tmpPTMax;
                    }
                    else if (!tmpPTMax.HasValue)
                    {
                        productOrder.RawMaterialDate = oldPTMax;
                    }
                    else
                    {
                        productOrder.RawMaterialDate = oldPTMax > tmpPTMax ? oldPTMax : tmpPTMax;
                    }
                }
            }

            // Product orders are saved before tech orders, in one scope that completes only if
            // both saves return.
            using (var scope = DbAccesserFactory.TransactionScope(ApsCoreEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                RepositoryFactory.Save(productOrderList);
                RepositoryFactory.Save(ptOrderList);
                scope.Complete();
            }
        }

        /// <summary>
        /// 根据编码获取工艺工单对象
        /// </summary>
        /// <param name="code"></param>
        public virtual ProcessTechOrder GetProTechOrderFromCode(string code)
        {
            // Returns the first order with exactly this code, or null. No related data is
            // eager-loaded.
            ProcessTechOrder result = this.Query<ProcessTechOrder>().Where(p => p.Code == code).FirstOrDefault();
            return result;
        }

        /// <summary>
        /// 根据Id获取工艺工单对象
        /// </summary>
        /// <param name="id"></param>
        public virtual ProcessTechOrder GetProTechOrderById(double id)
        {
            // Returns null when no order has this id.
            ProcessTechOrder result = this.Query<ProcessTechOrder>().Where(p => p.Id == id).FirstOrDefault();
            return result;
        }

        /// <summary>
        /// 根据idList获取工艺工单数量
        /// </summary>
        /// <param name="idList"></param>
        public virtual List<ProcessTechOrderQty> GetProcessTechOrderQty(List<double> idList)
        {
            // Same projection idea as GetDicTechOrderQtyList, but it returns a list of
            // ProcessTechOrderQty instead of a dictionary.
            return idList.SplitContains(ids =>
                this.Query<ProcessTechOrder>()
                    .Where(p => ids.Contains(p.Id))
                    .Select(p => new
                    {
                        Id = p.Id,
                        Qty = p.Qty,
                    }).ToList<ProcessTechOrderQty>().ToList()
            );
        }

        /// <summary>
        /// 生成工艺工单编码
        /// </summary>
        /// <param name="productCode"></param>
        /// <param name="processTechCode"></param>
        /// <returns></returns>
        public virtual string GenerateProcessTechOrderCode(string productCode, string processTechCode)
        {
            // For example, product code P01 and process tech code T02 give P01-T02. Nothing here
            // checks that the result is unique.
            return "{0}-{1}".FormatArgs(productCode, processTechCode);
        }

        #region 资源组产能
        /// <summary>
        /// 获取工序工艺工时
        /// </summary>
        /// <param name="techOrderId"></param>
        /// <returns></returns>
        public virtual EntityList<ProcessTechOrderSam> GetTechOrderSamList(double techOrderId)
        {
            // Returns all ProcessTechOrderSam rows of one tech order, with view properties
            // eager-loaded.
            return this.Query<ProcessTechOrderSam>().Where(p => p.ProcessTechOrderId == techOrderId).ToList(elo: new EagerLoadOptions()
                .LoadWithViewProperty());
        }
        #endregion

        #region 合批
        /// <summary>
        /// 获取合批工序工作列表
        /// </summary>
        /// <param name="processTechOrderIds"></param>
        /// <returns></returns>
        public virtual EntityList<ProcessTechOrder> GetCombinedProcessTechOrder(List<double> processTechOrderIds)
        {
            // The given orders are fetched first to collect their CombinedOrderCode and
            // ProcessTechId values.
            EntityList<ProcessTechOrder> techOrderList = GetTechOrderList(processTechOrderIds);

            List<string> combinedList = techOrderList.Select(x => x.CombinedOrderCode).ToList();
            List<double> processTechIdList = techOrderList.Select(x => x.ProcessTechId).ToList();

            // The two lists are matched independently. Inputs (A, 1) and (B, 2) also pull in an
            // order with combined code A and tech 2.
            return Query<ProcessTechOrder>().Where(x => combinedList.Contains(x.CombinedOrderCode) && processTechIdList.Contains(x.ProcessTechId)).ToList(elo: null);
        }
        #endregion

        #region 12.0添加数据查询优化
        /// <summary>
        /// 更新工序工单齐套时间
        /// 同时更新以这些工序工单为末道工序的生产订单的齐套时间
        /// </summary>
        /// <param name="poCodes"></param>
        /// <param name="rawMaterialDate"></param>
        public virtual void UpdateRawMaterialDate(List<string> poCodes, DateTime? rawMaterialDate)
        {
            // First step: writes the date onto every order whose Code is in poCodes, and a null
            // date clears it. The codes are split with 1000 passed to SplitDataExecute.
            poCodes.SplitDataExecute(tmpCodes =>
            {
                DB.Update<ProcessTechOrder>().Set(p => p.RawMaterialDate, rawMaterialDate).Where(p => tmpCodes.Contains(p.Code)).Execute();
            }, 1000);

            List<double> productOrderIds = new List<double>();
            poCodes.SplitDataExecute(tmpCodes =>
            {
                // Joins each order to its route and route nodes. It keeps the order only when its
                // ProcessTechId equals that of a node with no NextRouteNodeId and a set
                // ProcessTechId, then collects those orders' ProductOrderId.
                List<double> ids = this.Query<ProcessTechOrder>()
                    .Join<ProcessTechOrder, ProcessTechRoute>((pto, ptr) => pto.ProcessTechRouteId == ptr.Id)
                    .Join<ProcessTechRoute, ProcessTechRouteNode>((ptr, ptrn) => ptr.Id == ptrn.ProcessTechRouteId)
                    .Where<ProcessTechRouteNode>((pto, ptrn) => ptrn.NextRouteNodeId == null && ptrn.ProcessTechId != null && pto.ProcessTechId == ptrn.ProcessTechId)
                    .Where<ProcessTechOrder>((po, pto) => tmpCodes.Contains(pto.Code)).Select(p => p.ProductOrderId).ToList<double>().Distinct().ToList();
                // Distinct applies within one group of codes only, so a product order reached from
                // two groups can appear twice in productOrderIds.
                productOrderIds.AddRange(ids);
            }, 1000);
            // Hands the collected product order ids, with the same date, to
            // ProductOrderController.
            Resolve<ProductOrderController>().UpdateRawMaterialDateAccdToTheLastPTO(productOrderIds, rawMaterialDate);
        }

        /// <summary>
        /// 根据需求回写更新物料需求时间
        /// </summary>
        /// <param name="demandInfoList"></param>
        public virtual void UpdateRawMaterialDate(List<DemandCallBackInfo> demandInfoList)
        {
            //工序工单物料需求且无计划编码的
            List<DemandCallBackInfo> expectDateIsNullDemandList = demandInfoList.Where(p => p.DemandSourceType == DemandSourceType.ProcessOrderItem && string.IsNullOrEmpty(p.PlanCode) && !string.IsNullOrEmpty(p.ProcessOrderCode))
                .ToList();
            //齐套状态为缺料的或期望配送时间为空的
            List<DemandCallBackInfo> kittingStateAbnormalDemandList = expectDateIsNullDemandList.Where(p => p.KittingState == KittingState.Default || !p.ExpectKittingDate.HasValue).ToList();

            // Demands whose kitting state is Default, or that have no expected date, clear the
            // date of their orders by passing null.
            if (kittingStateAbnormalDemandList.Count > 0)
            {
                List<string> poCodes = kittingStateAbnormalDemandList.Select(p => p.ProcessOrderCode).Distinct().ToList();
                UpdateRawMaterialDate(poCodes, null);
            }

            //齐套状态缺料和期望配送时间为空之外的
            List<DemandCallBackInfo> normalDemandList = expectDateIsNullDemandList.Where(p => p.KittingState != KittingState.Default && p.ExpectKittingDate.HasValue).ToList();

            //按照期望配送时间分类
            Dictionary<DateTime, List<DemandCallBackInfo>> dicExpectDateDemandList = normalDemandList.GroupBy(p => p.ExpectKittingDate.Value).ToDictionary(p => p.Key, p => p.ToList());

            // One update runs per distinct expected date: demands for codes X and Y on day 5 and
            // for Z on day 7 cause two calls. A code in both lists is cleared first and then set,
            // so the date stays. A code under two dates ends with whichever date the dictionary
            // enumerates last.
            foreach (var keyValue in dicExpectDateDemandList)
            {
                List<string> poCodes = keyValue.Value.Select(p => p.ProcessOrderCode).Distinct().ToList();
                UpdateRawMaterialDate(poCodes, keyValue.Key);
            }
        }

        /// <summary>
        /// 根据编码获取工艺工单
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public virtual ProcessTechOrder GetProcessTechOrderByCode(string code)
        {
            // Same lookup as GetProTechOrderFromCode, but it eager-loads ProcessTech. ToList runs
            // before FirstOrDefault, so every matching row is loaded before the first one is
            // taken.
            var result = this.Query<ProcessTechOrder>().Where(p => p.Code == code).ToList(elo: new EagerLoadOptions().LoadWith(ProcessTechOrder.ProcessTechProperty)).FirstOrDefault();
            return result;
        }
        #endregion
    }
}
