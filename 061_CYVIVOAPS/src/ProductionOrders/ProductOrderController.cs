/*
 * Serves as the application-layer controller for production orders. It filters and pages orders,
 * issues order numbers from configured number rules, and carries out merging, splitting and their
 * reversal by rewriting order rows and saving them in batches. Merge and split state lives on the
 * orders themselves: RelevantCode ties a family together, MergeProductOrderId points merged
 * children at their merge master, SplitProductOrderId points every piece at its split root, and
 * ChangeType marks each order's role. Each merge or split operation follows the same steps: load
 * the orders, check that each is Originated, has no order relations and, for self-created or
 * imported orders, no demand composition, then change the loaded entities and persist them with
 * one RepositoryFactory.Save call. The remaining methods are lookups and bulk updates for other
 * modules, and many of them hand id or code lists to SplitContains or SplitDataExecute so each
 * query runs on sub-lists.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using CYVIVO.Core.Common;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Common.NumberRules;
using CYVIVO.APS.Common.AdvancePlans;
using CYVIVO.APS.Common.MrpDatas;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.Items;
using CYVIVO.APS.Kitting.KittingProjects;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.APS.ProcessTechRoutes;
using CYVIVO.APS.ProductionOrders.ViewModels;

using CYVIVO.Items;
using CYVIVO.Items.ProductBoms;
using CYVIVO.Items.ProductBoms.Models;
using System.Data;
using System.Linq;
using CYVIVO.APS.ProductionOrders.Configs;
using CYVIVO.Common.Configs;
using CYVIVO.APS.MRP.DemandManagements;
using CYVIVO.APS.Common;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Demands;
using CYVIVO.APS.Kitting.MrpAssignReports;
using CYVIVO.APS.Kitting.AlgorithmTemplates.CallBackEvents;
using CYVIVO.Services;
using CYVIVO.EventMessages.Common.Items;
using DemandSourceType = CYVIVO.APS.Kitting.MrpAssignReports.DemandSourceType;

namespace CYVIVO.APS.ProductionOrders
{
    /// <summary>
    /// 生产订单是签发还未生产的生产任务单
    /// </summary>
    public class ProductOrderController : DomainController,IAppointedProductOrder
    {
        /// <summary>
        /// Format message with one placeholder. It is filled with the comma-joined codes of orders
        /// that fail the split preconditions in BatchSplitProductOrder, AutoSplitProductOrder,
        /// BatchSplitProductOrderWeb and AutoSplitProductOrderWeb.
        /// </summary>
        private const string POCODENOSPLIT = "生产订单为【{0}】不能拆分订单";
        #region 业务扩展的排产模块调用的

        /// <summary>
        /// 根据条件查询生产订单
        /// </summary>
        /// <param name="criteria">生产订单查询参数</param>
        public virtual EntityList<ProductOrder> GetProductOrderList(ProductOrderCriteria criteria)
        {
            // A null criteria returns an empty list rather than running an unfiltered query.
            if (null == criteria)
            {
                return new EntityList<ProductOrder>();
            }
            // deleExp is null when no filter field is set. Every later use checks for null before
            // combining or applying it.
            Expression<Func<ProductOrder, bool>> deleExp = GetProductOrderCriteria(criteria);
            var queryer = Query<ProductOrder>();
            // 如果需要带出相关排程单，则增加相关单号的查询条件
            if (criteria.IsRelevant)
            {
                // A second, independent query with the same filter collects the relevant codes of
                // the matching orders. The main queryer stays untouched until the combined
                // expression is ready.
                Expression<Func<ProductOrder, bool>> curExp = GetProductOrderCriteria(criteria);
                var curQueryer = Query<ProductOrder>();
                if (curExp != null) curQueryer.Where(curExp);
                List<string> relCodeList = curQueryer.Select(p => p.RelevantCode).Distinct().ToList<string>().ToList();
                // Null and empty relevant codes are removed, so orders that were never merged or
                // split add no blank value to the match list.
                relCodeList.RemoveAll(p => string.IsNullOrEmpty(p));
                if (relCodeList.Count > 0)
                {
                    var curRelCodeCriExp = ExpressionEx.CreateContainsExpression<ProductOrder>(relCodeList, "x",
                        "RelevantCode");
                    // The expressions are joined with OR, not AND, so the result holds the
                    // directly matched orders plus every order that shares one of their relevant
                    // codes. Example: filtering on code A matches order A, whose RelevantCode is
                    // R, so pieces A_1 and A_2 carrying R are returned too. When no base filter is
                    // set, the relevant-code expression is used on its own.
                    deleExp = deleExp == null ? curRelCodeCriExp : deleExp.Or(curRelCodeCriExp);
                }
            }

            if (deleExp != null) queryer.Where(deleExp);
            // 查询所有状态的订单时，不加载物料等信息，界面上会根据订单状态进行查看，如果未加载会去比较字符串值
            // 其中销售订单无法比较，因为销售物料和正常不一样
            EagerLoadOptions eagerLoad =
                new EagerLoadOptions().LoadWith(ProductOrder.ItemProperty);
            eagerLoad.LoadWithViewProperty();
            // Sorting follows criteria.OrderInfoList and paging follows criteria.PagingInfo. The
            // item relation and the view properties are eager-loaded with the page.
            return queryer.OrderBy(criteria.OrderInfoList).ToList(criteria.PagingInfo, 
                eagerLoad.LoadWithViewProperty());
        }

        /// <summary>
        /// 获取未生产的、排产完成的生产订单
        /// </summary>
        public virtual EntityList<ProductOrder> GetProductOrderList()
        {
            // Returns orders in the Created or Completed state, with no paging and no eager
            // loading.
            var queryer = Query<ProductOrder>().Where(p => p.OrderState == ProductOrderState.Created
                || p.OrderState == ProductOrderState.Completed);
            return queryer.ToList();
        }

        /// <summary>
        /// 获取生产订单集合
        /// </summary>
        /// <param name="productOrderIds">生产订单Id集合</param>
        /// <returns>返回生产订单的集合</returns>
        public virtual EntityList<ProductOrder> GetProductOrderList(List<double> productOrderIds)
        {
            // This overload always eager-loads the process route. Callers that need other
            // relations, or none, use the two-argument overload.
            EagerLoadOptions eagerLoad =
                new EagerLoadOptions().LoadWith(ProductOrder.ProcessTechRouteProperty);
            return GetProductOrderList(productOrderIds, eagerLoad);
        }

        /// <summary>
        /// 获取生产订单集合
        /// </summary>
        /// <param name="productOrderIds">生产订单Id集合</param>
        /// <param name="elo">查询时加载关系对象设置</param>
        /// <returns>返回生产订单的集合</returns>
        public virtual EntityList<ProductOrder> GetProductOrderList(List<double> productOrderIds, EagerLoadOptions elo)
        {
            // SplitContains receives the id list and calls the lambda with sub-lists (tmpIds),
            // then combines their results, so each Contains filter covers only part of the ids.
            return productOrderIds.SplitContains(tmpIds => Query<ProductOrder>()
                .Where(p => tmpIds.Contains(p.Id)).ToList(eagerLoadOptions: elo));
        }


        /// <summary>
        /// 获取未审核的生产订单
        /// </summary>
        public virtual EntityList<ProductOrder> GetProductOrderReviewStatusList()
        {
            // ReviewStatus.None stands for "not yet reviewed" here. Orders with any other status
            // are excluded.
            var queryer = Query<ProductOrder>().Where(p => p.ReviewStatus == ReviewStatus.None);
            return queryer.ToList();
        }

        /// <summary>
        /// 根据工艺单Id获取生产订单
        /// </summary>
        /// <param name="techOrderIds">工艺单Id集合</param>
        /// <returns>生产订单集合</returns>
        public virtual EntityList<ProductOrder> GetProductOrderByTechOrderId(List<double> techOrderIds)
        {
            // Inner join on the tech order's ProductOrderId. An order is returned once for each
            // listed tech order that points at it, and orders with no listed tech order are left
            // out.
            return techOrderIds.SplitContains(tmpIds => Query<ProductOrder>()
                .Join<ProcessTechOrder>((prod, tech) => prod.Id == tech.ProductOrderId)
                .Where<ProcessTechOrder>((prod, tech) => tmpIds.Contains(tech.Id)).ToList());
        }
        #endregion


        /// <summary>
        /// 获取生产订单查询条件
        /// </summary>
        /// <param name="criteria">生产订单查询条件</param>
        /// <returns>返回组装的生产订单查询条件的的Lambda表达式</returns>
        private Expression<Func<ProductOrder, bool>> GetProductOrderCriteria(ProductOrderCriteria criteria)
        {
            // Starts as null, and each filter that is set is ANDed on. When no filter is set the
            // method returns null, which GetProductOrderList treats as no filter at all.
            Expression<Func<ProductOrder, bool>> result = null;
            // 生产工单号
            if (criteria.Code.IsNotEmpty())
            {
                // Text filters use Contains, so they match substrings rather than whole values.
                Expression<Func<ProductOrder, bool>> exp = p => p.Code.Contains(criteria.Code);
                result = result == null ? exp : result.And(exp);
            }
            // 订单状态
            if (criteria.OrderState != null)
            {
                Expression<Func<ProductOrder, bool>> exp =
                    p => p.OrderState == criteria.OrderState;
                result = result == null ? exp : result.And(exp);
            }

            // 销售订单号
            if (criteria.SaleNo.IsNotEmpty())
            {
                Expression<Func<ProductOrder, bool>> exp = p => p.SaleNo.Contains(criteria.SaleNo);
                result = result == null ? exp : result.And(exp);
            }
            // 客户
            if (criteria.CustomerName.IsNotEmpty())
            {
                Expression<Func<ProductOrder, bool>> exp =
                    p => p.Customer.Name.Contains(criteria.CustomerName);
                result = result == null ? exp : result.And(exp);
            }
            // 物料信息
            if (criteria.ItemCode.IsNotEmpty())
            {
                Expression<Func<ProductOrder, bool>> exp =
                    p => p.Item.Code.Contains(criteria.ItemCode);
                result = result == null ? exp : result.And(exp);
            }
            // 产品名称
            if (criteria.ItemName.IsNotEmpty())
            {
                Expression<Func<ProductOrder, bool>> exp = p => p.Item.Name.Contains(criteria.ItemName);
                result = result == null ? exp : result.And(exp);
            }
            // 规格
            if (criteria.SpecificationModel.IsNotEmpty())
            {
                Expression<Func<ProductOrder, bool>> exp =
                    p => p.Item.SpecificationModel.Contains(criteria.SpecificationModel);
                result = result == null ? exp : result.And(exp);
            }
            // 客户要求日期
            if (criteria.RequireDelivery.BeginValue != null)
            {
                // Each date bound is inclusive and applied on its own, so giving only a begin or
                // only an end value produces an open-ended range.
                Expression<Func<ProductOrder, bool>> exp =
                    p => p.RequireDelivery >= criteria.RequireDelivery.BeginValue;
                result = result == null ? exp : result.And(exp);
            }
            // 客户要求日期
            if (criteria.RequireDelivery.EndValue != null)
            {
                Expression<Func<ProductOrder, bool>> exp =
                    p => p.RequireDelivery <= criteria.RequireDelivery.EndValue;
                result = result == null ? exp : result.And(exp);
            }
            // 计划交期
            if (criteria.PromiseDelivery.BeginValue != null)
            {
                Expression<Func<ProductOrder, bool>> exp =
                    p => p.PromiseDelivery >= criteria.PromiseDelivery.BeginValue;
                result = result == null ? exp : result.And(exp);
            }
            // 计划交期
            if (criteria.PromiseDelivery.EndValue != null)
            {
                Expression<Func<ProductOrder, bool>> exp = p =>
                    p.PromiseDelivery <= criteria.PromiseDelivery.EndValue;
                result = result == null ? exp : result.And(exp);
            }
            //来源类型
            if (criteria.DataSource != null)
            {
                Expression<Func<ProductOrder, bool>> exp = p =>
                     p.DataSource == criteria.DataSource;
                result = result == null ? exp : result.And(exp);
            }
            //是否存在制程路线
            if (criteria.IsExistProcessRoute.HasValue)
            {
                Expression<Func<ProductOrder, bool>> exp = null;
                // Only NoExist selects orders with no process route. Any other value of
                // IsExistProcessRoute selects orders that have a route.
                if (criteria.IsExistProcessRoute == ProcessRouteState.NoExist)
                    exp = p => p.ProcessTechRouteId == null;
                else
                    exp = p => p.ProcessTechRouteId != null;
                result = result == null ? exp : result.And(exp);
            }

            #region 按字段查询
            //生产工厂
            if (criteria.FactoryId != null)
            {
                Expression<Func<ProductOrder, bool>> exp =
                p => p.FactoryId == criteria.FactoryId;
                result = result == null ? exp : result.And(exp);
            }

            //工单类型
            if (criteria.OrderType != null)
            {
                Expression<Func<ProductOrder, bool>> exp =
                p => p.OrderType == criteria.OrderType;
                result = result == null ? exp : result.And(exp);
            }
            //订单归属
            if (!string.IsNullOrEmpty(criteria.RelevantCode))
            {
                Expression<Func<ProductOrder, bool>> exp =
                p => p.RelevantCode.Contains(criteria.RelevantCode);
                result = result == null ? exp : result.And(exp);
            }

            #endregion
            #region where条件判断

            // 物料类型
            if (criteria.ItemType != null)
            {
                // Item type and item text filters go through the Item navigation property, so they
                // test the ordered item rather than fields on the order.
                Expression<Func<ProductOrder, bool>> exp =
                    p => p.Item.Type == criteria.ItemType;
                result = result == null ? exp : result.And(exp);
            }
            // 审批状态
            if (criteria.ReviewStatus != null)
            {
                Expression<Func<ProductOrder, bool>> exp =
                    p => p.ReviewStatus == criteria.ReviewStatus;
                result = result == null ? exp : result.And(exp);
            }
            #endregion

            return result;
        }

        /// <summary>
        /// 生产订单获取分页数据
        /// </summary>
        /// <param name="pagingInfo">分页设置</param>
        /// <param name="keyword">关键词</param>
        public virtual EntityList<ProductOrder> GetGenerateProductOrderList(PagingInfo pagingInfo, string keyword)
        {
            // Only Created orders are returned, optionally narrowed by a code substring, paged,
            // with view properties loaded.
            var queryer = Query<ProductOrder>().Where(p => p.OrderState == ProductOrderState.Created);
            if (keyword.IsNotEmpty()) queryer.Where(p => p.Code.Contains(keyword));
            return queryer.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取简单生产订单信息
        /// </summary>
        /// <param name="productOrderIds">订单Ids</param>
        /// <returns></returns>
        public virtual List<IdStringObject> GetSimpleProductOrderList(List<double> productOrderIds)
        {
            // Projects just Id and Code into IdStringObject instead of loading full entities, one
            // query per id batch.
            return productOrderIds.SplitContains(tmpIds => Query<ProductOrder>()
                    .Where(p => tmpIds.Contains(p.Id)).Select(p => new
                    {
                        Id = p.Id,
                        Value = p.Code
                    }).ToList<IdStringObject>().ToList());
        }

        
        /// <summary>
        /// 获取生产订单集合
        /// </summary>
        /// <param name="idList">生产订单Id集合</param>
        /// <returns>返回生产订单的集合</returns>
        public virtual EntityList<ProductOrder> GetProductOrders(List<double> idList)
        {
            // Passes null eager-load options, so unlike the single-argument GetProductOrderList no
            // route is preloaded. The merge, unmerge and unsplit methods load their orders through
            // here.
            return GetProductOrderList(idList,null);
        }

        /// <summary>
        /// 通过订单编号获取生产订单信息
        /// </summary>
        /// <param name="orderCode">订单编号</param>
        /// <returns></returns>
        public virtual ProductOrder GetProductOrderByCode(string orderCode)
        {
            // Exact match on code. Returns null when no order has that code.
            return Query<ProductOrder>().Where(p => p.Code == orderCode).FirstOrDefault();
        }

        /// <summary>
        /// 通过订单编号集合获取生产订单信息
        /// </summary>
        /// <param name="codes">生产订单编号集合</param>
        /// <returns></returns>
        public virtual EntityList<ProductOrder> GetProductOrderByCodes(List<string> codes)
        {
            // The lambda parameter is a batch of codes, not a single code, and each order must
            // match one of them exactly.
            return codes.SplitContains(code => Query<ProductOrder>()
                    .Where(m => code.Contains(m.Code)).ToList());
        }

        /// <summary>
        /// 生成工艺单
        /// </summary>
        /// <param name="productOrderIds">生产订单Id集合</param>
        /// <returns>排程单号</returns>
        /// <exception cref="ValidationException">不符合生成要求引用验证异常</exception>
        public virtual string GenerateTechOrder(List<double> productOrderIds)
        {
            // Generation is done entirely by GeneratePTOrderHandle, and its returned string is
            // passed through unchanged.
            GeneratePTOrderHandle handle = new GeneratePTOrderHandle();
            string retStr = handle.GenerateTechOrder(productOrderIds);
            return retStr;
        }

        /// <summary>
        /// 删除订单关系
        /// </summary>
        /// <param name="productOrder">删除的生产订单</param>
        public virtual void DeleteOrdersRelation(ProductOrder productOrder)
        {
            if (productOrder != null)
            {
                // Looks up relations that name this order as RelationProductOrderId and deletes
                // only the first one found. A null order does nothing.
                ProductOrderRelation productOrderRelation = GetProductOrderRelationsByRelationId(productOrder.Id).FirstOrDefault();
                if (productOrderRelation != null)
                {
                    productOrderRelation.PersistenceStatus = PersistenceStatus.Deleted;
                    RepositoryFactory.Save(productOrderRelation);
                }
            }
        }

        /// <summary>
        /// 取消生产订单
        /// </summary>
        /// <param name="productOrderIds">生产订单Id集合</param>
        /// <returns>排程单号</returns>
        /// <exception cref="ValidationException">不符合取消要求引用验证异常</exception>
        public virtual string CancelTechOrder(List<double> productOrderIds)
        {
            // Cancellation is done entirely by UnGeneratePTOrderHandle.
            UnGeneratePTOrderHandle handle = new UnGeneratePTOrderHandle();
            return handle.UnGenerateTechOrder(productOrderIds);
        }

        /// <summary>
        /// 获取生产订单的订单号
        /// </summary>
        public virtual string GetProductOrderNo()
        {
            // Convenience form of GetProductOrderNos that asks for a single number.
            return GetProductOrderNos(1).FirstOrDefault();
        }

        /// <summary>
        /// 获取生产订单的订单号
        /// </summary>
        public virtual List<string> GetProductOrderNos(int qty = 1)
        {
            // The numbering rule comes from the ProductOrder number configuration. A missing
            // configuration or rule raises a ValidationException before any number is generated.
            var configValue = ConfigService.GetConfig<ProductOrderNoConfigValue>(new ProductOrderNoConfig(), typeof(ProductOrder));
            if (configValue == null || configValue.NumberRule == null)
            {
                throw new ValidationException("未找到生产订单编码配置规则，请检查规则配置".L10N());
            }
            // Asks the number rule controller for qty numbers in one segment, so a batch of new
            // orders gets all its codes in a single call.
            return AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(configValue.NumberRule.Id, qty).ToList();
        }

        /// <summary>
        /// 获取自制或外购物料
        /// </summary>
        /// <param name="pagingInfo">分页设置</param>
        /// <param name="keyword">关键词</param>
        public virtual EntityList<Item> GetSelfMadeOrOutMadeItem(PagingInfo pagingInfo, string keyword)
        {
            var queryer = Query<Item>();
            // Keeps only items whose source type is SelfMade or OutMade, optionally narrowed by a
            // code substring.
            queryer.Where(p => p.ItemSourceType == ItemSourceType.SelfMade || p.ItemSourceType == ItemSourceType.OutMade);
            if (keyword.IsNotEmpty()) queryer.Where(p => p.Code.Contains(keyword));
            return queryer.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取所用维护了制程路线的物料
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<Item> GetMaintainedRoutingItemList()
        {
            // Loads every ItemPlanEx row with view properties. In memory it keeps rows whose
            // source type is not Purchase and collects their distinct item ids, then loads those
            // items.
            var entityList = Query<ItemPlanEx>().ToList(eagerLoadOptions:new EagerLoadOptions().LoadWithViewProperty());

            var itemIdList = entityList.Where(p => p.ItemSourceType!=ItemSourceType.Purchase)
                .Select(p => p.ItemId).Distinct().ToList();

            var itemEntityList = AppRuntime.Service.Resolve<ItemController>().GetItemList(itemIdList);
            return itemEntityList;
        }

        /// <summary>
        /// 保存生产订单
        /// </summary>
        /// <param name="model">模型保存模型</param>
        /// <returns>保存的生产订单</returns>
        public virtual ProductOrder SaveProductOrder(ProductOrder model)
        {
            if (model == null)
            {
                throw new ValidationException("保存的生产订单不能为空！".L10N());
            }

            RepositoryFactory.Save(model);
            return model;
        }

        /// <summary>
        /// 根据物料和扩展属性,获取制程路线编码
        /// </summary>
        public virtual EntityList<ProcessTechRoute> GetProcessTechRouteListWithExt(double itemId, string itemExtProp)
        {
            EntityList<ProcessTechRoute> pr = new EntityList<ProcessTechRoute>();
            // Routes registered for the item with an empty extension property are always included.
            pr.AddRange(AppRuntime.Service.Resolve<ItemPlanExController>().GetProcessTechRouteByItemAndExt(itemId,""));

            // Routes for the specific extension property are added on top. A null itemExtProp is
            // not equal to "" and so also reaches this lookup. No de-duplication is done between
            // the two lists.
            if (itemExtProp != "")
            {
                pr.AddRange(AppRuntime.Service.Resolve<ItemPlanExController>().GetProcessTechRouteByItemAndExt(itemId, itemExtProp));
            }

            return pr;

        }

        /// <summary>
        /// 获取合并生产订单的编号
        /// </summary>
        /// <param name="order">生产订单</param>
        /// <returns>合并的订单编号</returns>
        public virtual string GetMergeProductOrderNo(ProductOrder order)
        {
            // Same pattern as GetProductOrderNos, but it uses the merge-number configuration and
            // passes the order to GenerateSegment along with the rule id.
            var configValue = ConfigService.GetConfig<MergeProOrderNoConfigValue>(new MergeProOrderNoConfig(), typeof(ProductOrder));
            if (configValue == null || configValue.NumberRule == null)
            {
                throw new ValidationException("未找到生产订单合单编码配置规则，请检查规则配置".L10N());
            }

            return AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(configValue.NumberRule.Id, 1, order).FirstOrDefault();
        }

        /// <summary>
        /// 根据关联生产订单Id获取订单关系
        /// </summary>
        public virtual List<ProductOrderRelation> GetProductOrderRelationsByRelationId(double rId)
        {
            // Returns every relation that names the given order as RelationProductOrderId.
            return Query<ProductOrderRelation>().Where(p => rId == p.RelationProductOrderId).ToList().ToList();
        }

        /// <summary>
        /// 获取合并的生产订单，不传合并的生产订单的加载模式，默认加载工艺路线，物料，客户
        /// </summary>
        /// <param name="mergeIdList">合并订单id集合</param>
        /// <param name="elo">查询时加载关系对象设置</param>
        /// <returns>合并的生产订单</returns>
        public virtual EntityList<ProductOrder> GetMergeProductOrders(
            List<double?> mergeIdList, EagerLoadOptions elo = null)
        {
            // Returns the children of the given merge masters, meaning the orders whose
            // MergeProductOrderId is in the list. The list is used whole, with no batching.
            return Query<ProductOrder>().Where(p => mergeIdList.Contains(p.MergeProductOrderId))
                .ToList(eagerLoadOptions: elo);
        }

        /// <summary>
        /// 获取拆分的生产单，不传拆分的生产订单的加载模式，默认加载工艺路线，物料，客户
        /// </summary>
        /// <param name="splitIdList">拆分的订单id集合</param>
        /// <param name="elo">查询时加载关系对象设置</param>
        /// <returns>拆分的生产订单</returns>
        public virtual EntityList<ProductOrder> GetSplitProductOrders(
            List<double?> splitIdList, EagerLoadOptions elo = null)
        {
            // Returns every piece of the given split roots, the root included, because
            // SplitProductOrder gives a root a SplitProductOrderId equal to its own Id.
            return Query<ProductOrder>().Where(p => splitIdList.Contains(p.SplitProductOrderId))
                .ToList(eagerLoadOptions: elo);
        }


        /// <summary>
        /// 获取相关的生产订单，如果需要加载详情，请手动加载，支持分批处理
        /// </summary>
        /// <param name="relevantCode">相关编号</param>
        /// <param name="elo">查询时加载关系对象设置</param>
        /// <returns>相关的生产订单</returns>
        public virtual EntityList<ProductOrder> GetRelevantProductOrders(
            List<string> relevantCode, EagerLoadOptions elo = null)
        {
            // Exact match on RelevantCode, which returns the whole merge or split family for each
            // code.
            return Query<ProductOrder>().Where(p => relevantCode.Contains(p.RelevantCode))
                .ToList(eagerLoadOptions: elo);
        }

        #region 合并生产订单

        /// <summary>
        /// 合并生产订单
        /// </summary>
        /// <param name="mergeOrderIdList">合并的订单Id</param>
        /// <exception cref="ValidationException">合并的生产订单已经被删除;状态不是未生成的订单不能合并</exception>
        public virtual void MergeProductOrder(List<double> mergeOrderIdList)
        {
            // A null list does nothing.
            if (mergeOrderIdList == null) return;
            // 加载合并的生产订单
            var orderList = GetProductOrders(mergeOrderIdList);
            // Fewer rows than ids means at least one of the chosen orders no longer exists.
            if (orderList.Count != mergeOrderIdList.Count)
            {
                throw new ValidationException("合并的生产订单已经被删除，请重新检查".L10N());
            }
            // 已经拆分的订单不处理
            if (orderList.Any(p => p.SplitProductOrderId != null))
            {
                string poCode =
                    orderList.Where(p => p.SplitProductOrderId != null) .Select(p => p.Code).Concat(
                        ";")
                        .Trim(';');
                throw new ValidationException("已经拆分的生产订单[{0}]不能进行合并！".L10nFormat(poCode));
            }
            // A merge master is an order with a RelevantCode and ChangeType Original. At most one
            // may take part, because the other orders are merged into it.
            var tmpOrderList = orderList.Where(p => !string.IsNullOrEmpty(p.RelevantCode) && p.ChangeType == OrderChangeType.Original).ToList();
            if (tmpOrderList.Count > 1)
            {
                string poCode = tmpOrderList.Select(p => p.Code).Concat(";").Trim(';');
                throw new ValidationException("两个已经合并的生产订单[{0}]不能再合并！".L10nFormat(poCode));
            }
            // Every order, a master included, must still be Originated. This also rejects already
            // merged children, whose state is Merge.
            tmpOrderList = orderList.Where(p => p.OrderState != ProductOrderState.Originated).ToList();
            if (tmpOrderList.Count > 0)
            {
                string poCode = tmpOrderList.Select(p => p.Code).Concat(";").Trim(';');
                throw new ValidationException("生产订单[{0}]不是未生成状态，不能合单！".L10nFormat(poCode));
            }
            // 存在物料、物料扩展属性、客户、制程路线、工单类型、指定工厂、来源类型不同、指定BOM编码的不允许合单
            if (orderList.GroupBy(p => new
            {
                p.ItemId,p.CustomerId,p.ProcessTechRouteId,p.FactoryId,p.OrderType,p.DataSource,p.ProductBomId }).Count() > 1)
            {
                // Grouping on the seven fields must give exactly one group. The item extension
                // property is checked separately below, because it is compared as property groups
                // rather than by plain equality.
                throw new ValidationException("物料、物料扩展属性、客户、制程路线、工单类型、指定工厂、来源类型、指定BOM编码必须一致才能合并！".L10N());
            }

            ProductOrder order = orderList.First();

            // When the first order has no extension property, every order must have none.
            if (order.ItemExtProp == "")
            {
                foreach (var item in orderList)
                {
                    if (item.ItemExtProp != "")
                        throw new ValidationException("物料、物料扩展属性、客户、制程路线、工单类型、指定工厂、来源类型、指定BOM编码必须一致才能合并！".L10N());
                }
            }
            else
            {
                // Otherwise property groups are compared. The pool is loaded only for the first
                // order's item, which is enough because the group check has already forced a
                // single ItemId. Each order's group must intersect the first order's group.
                var itemPropertyValuePool=new ItemPropertyValuePool();
                itemPropertyValuePool.Load(new List<double>{order.ItemId});
                var property =
                    itemPropertyValuePool.SetPropertyGroup(order.ItemExtProp.ItemExtPropToList(order.ItemId));
                foreach (var item in orderList)
                {
                    if (!property.IntersectPropertyGroup(itemPropertyValuePool.SetPropertyGroup(item.ItemExtProp.ItemExtPropToList(item.ItemId))))
                        throw new ValidationException("物料、物料扩展属性、客户、制程路线、工单类型、指定工厂、来源类型、指定BOM编码必须一致才能合并！".L10N());
                }
               
            }
            //自建、导入类生产订单，如果存在需求组，则不允许合单
            foreach (var item in orderList)
            {
                // Only self-created or imported orders are checked for demand composition, with
                // one query per order, and the first hit aborts the merge.
                if (item.DataSource == DataSource.CreateByMySelf || item.DataSource == DataSource.Import)
                {
                    var isExistDemandComposition = AppRuntime.Service.Resolve<DemandCompositionController>().GetExistDemandComposition(new List<double>() { item.Id});
                    if (isExistDemandComposition)
                    {
                        string message = "自建、导入的生产订单【{0}】存在于需求组成有值情况下,不允许合并".L10nFormat(item.Code);
                        throw new ValidationException(message);
                    }
                }
            }

            // 获取合并的订单号作为相关编号
            string relevantCode = orderList.Max(p => p.RelevantCode);
            // 已经合并了，则修改数据，没有合并则新建一张订单
            ProductOrder mergeOrder = orderList.FirstOrDefault(p => !string.IsNullOrEmpty(p.RelevantCode) && p.ChangeType == OrderChangeType.Original);
            // relevantCode is the largest non-null RelevantCode. Split, merged and non-Originated
            // orders were rejected above, so only a master can carry one. It is therefore the
            // existing master's code, or is replaced by the new master's code below.
            if (mergeOrder == null)
            {
                // 默认拉第一张订单信息
                mergeOrder = new ProductOrder();
                // The Id is generated before saving so that the children can point their
                // MergeProductOrderId at it within the same save.
                mergeOrder.GenerateId();
                // The code comes from the merge number rule. The remaining fields are seeded from
                // the first order; dates and priority are recomputed over all orders further down.
                mergeOrder.Code = GetMergeProductOrderNo(orderList[0]);
                // 合并订单编码由公司代码和键值组成，所以相关号码和订单号码不一样
                relevantCode = mergeOrder.Code;
                mergeOrder.OrderState = ProductOrderState.Originated;
                mergeOrder.CustomerId = orderList[0].CustomerId;
                mergeOrder.DataSource = orderList[0].DataSource;
                mergeOrder.ItemId = orderList[0].ItemId;
                mergeOrder.ItemName = orderList[0].ItemName;
                mergeOrder.ItemExtProp = orderList[0].ItemExtProp;
                mergeOrder.ItemExtPropName = orderList[0].ItemExtPropName;
                mergeOrder.RequireDelivery = orderList[0].RequireDelivery;
                mergeOrder.PromiseDelivery = orderList[0].PromiseDelivery;
                mergeOrder.Priority = orderList[0].Priority;
                mergeOrder.ProcessTechRouteId = orderList[0].ProcessTechRouteId;
                mergeOrder.FactoryId = orderList[0].FactoryId;
                mergeOrder.OrderType = orderList[0].OrderType;
                mergeOrder.ChangeType = OrderChangeType.Original;
                mergeOrder.RelevantCode = relevantCode;
                // Inserted into orderList so the new master is persisted by the single Save at the
                // end.
                orderList.Insert(0, mergeOrder);
            }
            // 合并的订单汇总处理值
            mergeOrder.Qty += orderList.Where(p => string.IsNullOrEmpty(p.RelevantCode)).Sum(p => p.Qty);
            // The Qty above adds only orders with an empty RelevantCode, which are the ones being
            // merged now; it starts from the master's current Qty. Example: a new master over 100
            // and 50 gets 150, and merging a 30 into that master later gives 180. Dates and
            // priority below take the minimum over every order, the master included.
            mergeOrder.RequireDelivery = orderList.Min(p => p.RequireDelivery);
            mergeOrder.PromiseDelivery = orderList.Min(p => p.PromiseDelivery);
            mergeOrder.Priority = orderList.Min(p => p.Priority);
            // 销售订单号用;拼接并去重
            mergeOrder.SaleNo = orderList.Select(p => p.SaleNo).Concat(";").Trim(';').Split(';').Distinct().Concat(";").Trim(';');
            mergeOrder.RawMaterialDate = orderList.Min(p => p.RawMaterialDate);

            // 需要删除的订单，清除值，修改关联编码
            orderList.Where(p => string.IsNullOrEmpty(p.RelevantCode)).ForEach(p =>
            {
                // Children keep their rows but move to state Merge, point at the master and take
                // the shared relevant code. This selection runs after the master received a
                // RelevantCode, so the master itself is not caught by the empty-code filter.
                p.OrderState = ProductOrderState.Merge;
                p.MergeProductOrderId = mergeOrder.Id;
                p.ChangeType = OrderChangeType.Merge;
                p.RelevantCode = relevantCode;
            });

            // 保存合并的生产订单
            RepositoryFactory.Save(orderList);
        }
        #endregion

        #region 撤销合并生产订单

        /// <summary>
        /// 撤销合并生产订单
        /// </summary>
        /// <param name="unMergeOrderIdList">不合并的订单Id</param>
        /// <exception cref="ValidationException">合并的生产订单已经被删除;状态不是未生成的订单不能撤销合并</exception>
        public virtual void UnMergeProductOrder(List<double> unMergeOrderIdList)
        {
            // A null list does nothing.
            if (unMergeOrderIdList == null) return;
            // 加载撤销的生产订单
            var orderList = GetProductOrders(unMergeOrderIdList);
            // Fewer rows than ids means some chosen order no longer exists.
            if (orderList.Count != unMergeOrderIdList.Count)
            {
                throw new ValidationException("合并的生产订单已经被撤销，请重新检查".L10N());
            }

            // 状态不是合并或未生成的订单不允许撤销合并
            if (orderList.Any(p =>
                p.OrderState != ProductOrderState.Merge && p.OrderState != ProductOrderState.Originated))
            {
                // Only merged children (state Merge) or Originated orders can be unmerged. The
                // message lists every offending code.
                string poCode = orderList.Where(p => p.OrderState != ProductOrderState.Merge && p.OrderState != ProductOrderState.Originated)
                    .Select(p => p.Code).Concat(";").Trim(';');
                throw new ValidationException("生产订单[{0}]不能进行撤销合并！".L10nFormat(poCode));
            }

            // 已经拆分的订单不能撤销合并
            if (orderList.Any(p => p.SplitProductOrderId != null))
            {
                string poCode =
                        orderList.Where(p => p.SplitProductOrderId != null).Select(p => p.Code).Concat(
                            ";")
                        .Trim(';');
                throw new ValidationException("已经拆分的生产订单[{0}]不能进行撤销合并！".L10nFormat(poCode));
            }
            // 相关订单号为空的订单不能撤销合并
            if (orderList.Any(p => string.IsNullOrEmpty(p.RelevantCode)))
            {
                // An order without a RelevantCode was never merged, so there is nothing to undo.
                string poCode = orderList.Where(p => string.IsNullOrEmpty(p.RelevantCode)).Select(p => p.Code).Concat(";").Trim(';');
                throw new ValidationException("没有合并的生产订单[{0}]不能进行撤销合并！".L10nFormat(poCode));
            }

            //自建、导入类生产订单，如果存在需求组，则不允许撤销合单
            foreach (var item in orderList)
            {
                if (item.DataSource == DataSource.CreateByMySelf || item.DataSource == DataSource.Import)
                {
                    var isExistDemandComposition = AppRuntime.Service.Resolve<DemandCompositionController>().GetExistDemandComposition(new List<double>() {item.Id});
                    if (isExistDemandComposition)
                    {
                        string message = "自建、导入的生产订单【{0}】存在于需求组成有值情况下,不能进行撤销合并".L10nFormat(item.Code);
                        throw new ValidationException(message);
                    }
                }
            }


            // Collects every entity to persist, so the whole undo is saved in one call at the end.
            EntityList<ProductOrder> updateOrderList = new EntityList<ProductOrder>();
            // 撤销合并的主订单
            var unMergeOrderList = orderList.Where(p => p.ChangeType == OrderChangeType.Original).ToList();
            // 这个集合会进行撤销合单处理
            var mergeIdList = unMergeOrderList.Select(p => (double?)p.Id).ToList();
            // Selected masters (ChangeType Original) are undone as a whole. All their children are
            // reset to standalone Originated orders, and the master rows are deleted.
            if (unMergeOrderList.Count > 0)
            {
                // 找出合并的生产订单，撤销到源头
                var mergerList = GetMergeProductOrders(mergeIdList);
                mergerList.ForEach(p => UnMergeProductOrderData(p));
                unMergeOrderList.ForEach(p => p.PersistenceStatus = PersistenceStatus.Deleted);
                updateOrderList.AddRange(mergerList);
                updateOrderList.AddRange(unMergeOrderList);
            }

            // Selected children whose master was not itself selected are handled one at a time
            // against their family.
            var unMergeDetailList = orderList.Where(p => p.ChangeType == OrderChangeType.Merge && !mergeIdList.Contains(p.MergeProductOrderId)).ToList();
            if (unMergeDetailList.Count > 0)
            {
                // 按照相关订单进行查询，减少生产订单的加载
                var relevantCodeList = unMergeDetailList.Select(p => p.RelevantCode).Distinct().ToList();
                // Ids of the selected children. They are excluded when counting the siblings that
                // stay merged.
                var noList = unMergeDetailList.Select(p => p.Id).ToList();

                // 加载相关的合并订单
                var allOrderList = GetRelevantProductOrders(relevantCodeList);
                foreach (var order in unMergeDetailList)
                {
                    // allOrderList is a separate load of the families, so the master found here is
                    // a different instance from any in orderList. A master already marked Deleted
                    // earlier in this loop is skipped.
                    var originalOrder = allOrderList.Where(p =>p.PersistenceStatus!=PersistenceStatus.Deleted&& p.Id == order.MergeProductOrderId.Value).FirstOrDefault();
                    if (originalOrder != null)
                    {
                        // The master must still be Originated before any of its children can leave
                        // it.
                        if (originalOrder.OrderState != ProductOrderState.Originated)
                        {
                            throw new ValidationException("生产订单[{0}]不是未生成状态，不能撤销合单！".L10nFormat(originalOrder.Code));
                        }
                        // 找出合单的订单
                        var mergeOrderNoList = allOrderList.Where(p => p.ChangeType == OrderChangeType.Merge && p.RelevantCode == order.RelevantCode&&!noList.Contains(p.Id)).ToList();
                        // Siblings are the family's Merge children that were not selected.
                        // Example: a master of 150 built from children 100 and 50; undoing the 50
                        // alone leaves one sibling, so the master is deleted and the 100 is reset
                        // as well.
                        if (mergeOrderNoList.Count == 1)
                        {
                            // 只有一张了，则去除合单
                            originalOrder.PersistenceStatus=PersistenceStatus.Deleted;
                            UnMergeProductOrderData(mergeOrderNoList[0]);
                        }
                        else
                        {
                            // 其他合并一起的订单，重新汇总销售订单号和数量
                            originalOrder.SaleNo = mergeOrderNoList.Select(p=>p.SaleNo).Distinct().Concat(";").Trim(';');
                            // With several siblings, or none, the master stays. Its SaleNo is
                            // rebuilt from the remaining siblings and the child's quantity is
                            // subtracted. Undoing both 100 and 50 together leaves no siblings, so
                            // 150 drops to 50 and then to 0, and at zero the master is marked
                            // Deleted.
                            originalOrder.Qty -= order.Qty;
                            originalOrder.PersistenceStatus = originalOrder.Qty == 0 ? PersistenceStatus.Deleted : PersistenceStatus.Modified;
                        }
                            
                    }
                    
                    // The selected child is always reset, whether or not its master was found.
                    UnMergeProductOrderData(order);
                }
                updateOrderList.AddRange(unMergeDetailList);
                // Family members changed in the loop, such as a modified or deleted master or a
                // reset last sibling, are picked up by keeping the rows whose status is no longer
                // Unchanged.
                updateOrderList.AddRange(allOrderList.Where(p => p.PersistenceStatus != PersistenceStatus.Unchanged).ToList());
            }
            
            // 保存合并的生产订单
            if (updateOrderList.Count > 0) RepositoryFactory.Save(updateOrderList);
        }

        /// <summary>
        /// 撤销合并生产订单
        /// </summary>
        /// <param name="order">撤销合并的订单</param>
        private void UnMergeProductOrderData(ProductOrder order)
        {
            // 需要删除的订单，清除值，修改关联编码
            order.MergeProductOrderId = null;
            // Turns an order back into a standalone, not yet generated order: no merge master, an
            // empty relevant code and ChangeType Original. Used both for children of an undone
            // master and for individually unmerged children.
            order.RelevantCode = string.Empty;
            order.ChangeType = OrderChangeType.Original;
            order.OrderState = ProductOrderState.Originated;
        }
        #endregion
        #region 拆分生产订单

        /// <summary>
        /// 拆分生产订单
        /// </summary>
        /// <param name="splitOrderViewModel">拆分的订单</param>
        /// <exception cref="ValidationException">拆分的生产订单已经被删除;状态不是未生成的订单不能拆分;没有拆分明细</exception>
        public virtual void SplitProductOrder(SplitOrderViewModel splitOrderViewModel)
        {
            // Null input, or a single detail line, means there is nothing to split, and the method
            // returns silently. Zero lines is an error.
            if (splitOrderViewModel == null||splitOrderViewModel.DetailList.Count == 1) return;
            if (splitOrderViewModel.DetailList.Count == 0) throw new ValidationException("请录入拆分明细".L10N());
            double id = Convert.ToDouble(splitOrderViewModel.Id);
            EagerLoadOptions elo = new EagerLoadOptions().LoadWith(ProductOrder.ProductOrderRelationListProperty);
            // 加载生产订单详情
            var order = AppRuntime.Service.Resolve<ProductOrderController>().GetProductOrderList(new List<double>() { id }, elo).FirstOrDefault();
            // The order may have been deleted since the split form was opened.
            if (order == null) throw new ValidationException("你要拆分的生产订单已经被删除！".L10N());
            if (order.OrderState != ProductOrderState.Originated) throw new ValidationException("只有未生成的订单才可以拆分".L10N());
            // Relations are checked on both sides: the eager-loaded ProductOrderRelationList, and
            // relations that name this order as RelationProductOrderId through
            // ExistsProductOrderRelation.
            if (order.ProductOrderRelationList.Count > 0 || ExistsProductOrderRelation(new List<double>() { order.Id }))
            {
                throw new ValidationException("存在订单关系的生产订单不允许拆分".L10N());
            }
            //自建、导入类单据当存在需求组明细,则不允许拆分
            if (order.DataSource == DataSource.CreateByMySelf || order.DataSource == DataSource.Import)
            {
                var isExistDemandComposition = AppRuntime.Service.Resolve<DemandCompositionController>().GetExistDemandComposition(new List<double>() { id });
                if (isExistDemandComposition)
                {
                    string message = "自建、导入的生产订单【{0}】存在于需求组成有值情况下,不允许拆分".L10nFormat(order.Code);
                    throw new ValidationException(message);
                }
            }

            var entityList = new EntityList<ProductOrder>();
            // 完成订单的数据转换，生成的新单是待拆分的订单数据
            // 如果订单已经是拆分单据了，则需要取主订单，产生子订单
            order.SplitProductOrderId = order.SplitProductOrderId == null ? order.Id : order.SplitProductOrderId;
            // The order becomes or stays part of a split family. A first split makes it its own
            // root (SplitProductOrderId is its own Id), while an order that is already a piece
            // keeps its root. RelevantCode takes the family code, and the first detail line then
            // overwrites its quantity, dates and priority.
            order.RelevantCode = GetOriginalPoCode(order);
            order.Qty = splitOrderViewModel.DetailList[0].Qty;
            order.RequireDelivery = splitOrderViewModel.DetailList[0].RequireDelivery;
            order.PromiseDelivery = splitOrderViewModel.DetailList[0].PromiseDelivery;
            order.Priority = splitOrderViewModel.DetailList[0].Priority;
            // The original row is reused for the first detail line, so its Id survives. Every
            // further line becomes a new order.
            entityList.Add(order);
            //当订单未拆分时，更改拆分类型为拆分
            if(order.Code == order.RelevantCode) order.ChangeType = OrderChangeType.Split;
            //获取编码规则从什么地方开始
            int index = GetSplitCodeIndex(order);
            // A Code equal to RelevantCode identifies the root, which the line above marks
            // ChangeType Split. index starts at the next free suffix. Example: for a root 'PO1'
            // with no pieces, GetSplitCodeIndex returns 1, so three detail lines keep 'PO1' and
            // create 'PO1_1' and 'PO1_2'.
            for (int i = 1; i < splitOrderViewModel.DetailList.Count; i++)
            {
                // 拆分一个订单，新数据过来
                var subDtl = splitOrderViewModel.DetailList[i];
                ProductOrder subOrder = new ProductOrder();
                subOrder.Qty = subDtl.Qty;
                subOrder.RequireDelivery = subDtl.RequireDelivery;
                subOrder.PromiseDelivery = subDtl.PromiseDelivery;
                subOrder.Priority = subDtl.Priority;
                // 在原单基础上完成数据复制
                subOrder.Code = GetSplitPoCode(order, index++);
                subOrder.SaleNo = order.SaleNo;
                subOrder.RawMaterialDate = order.RawMaterialDate;
                subOrder.RelevantCode = order.RelevantCode;
                // New pieces copy the root's state, family code, SplitProductOrderId and master
                // data, so they join the same split family.
                subOrder.OrderState = order.OrderState;
                subOrder.CustomerId = order.CustomerId;
                subOrder.DataSource = order.DataSource;
                subOrder.ItemId = order.ItemId;
                subOrder.ItemName = order.ItemName;
                subOrder.ItemExtProp = order.ItemExtProp;
                subOrder.ItemExtPropName = order.ItemExtPropName;
                subOrder.ProcessTechRouteId = order.ProcessTechRouteId;
                subOrder.SplitProductOrderId = order.SplitProductOrderId;
                subOrder.OrderType = order.OrderType;
                subOrder.FactoryId = order.FactoryId;
                subOrder.AppointFactoryId = order.AppointFactoryId;
                subOrder.ArrivalDate = order.ArrivalDate;
                subOrder.OrderArea = order.OrderArea;
                entityList.Add(subOrder);
            }
            // The reused order and all new pieces are saved together.
            RepositoryFactory.Save(entityList);
        }
        #endregion

        #region 批量拆分生产订单

        /// <summary>
        /// Applies a split plan. Detail lines with OrderId &gt; 0 refer to existing orders and the
        /// others describe new pieces. Lines are grouped by split root, and each line either
        /// updates an existing order or creates a new one, all saved in one call.
        /// </summary>
        public virtual void BatchSplitProductOrder(BatchSplitOrderViewModel batchSplitOrderViewModel)
        {
            if (batchSplitOrderViewModel == null) return;
            var entityList = new EntityList<ProductOrder>();
            //获取原生产订单ids
            var pOriCol = batchSplitOrderViewModel.DetailList.Where(p => p.OrderId > 0.0).Select(p => p.OrderId).Distinct().ToList();

            // Loads the existing orders named by the details together with their split roots in
            // one query, with relations preloaded.
            List<double> idList = new List<double>();
            idList.AddRange(pOriCol);
            idList.AddRange(batchSplitOrderViewModel.DetailList.Where(p => p.SplitProductOrderId.HasValue).Select(p => (double)p.SplitProductOrderId.Value).ToList());
            idList = idList.Distinct().ToList();

            // 加载生产订单详情
            EagerLoadOptions elo = new EagerLoadOptions().LoadWith(ProductOrder.ProductOrderRelationListProperty);
            var orderList = AppRuntime.Service.Resolve<ProductOrderController>().GetProductOrderList(idList, elo);

            //获取原订单
            var originalOrderList = orderList.Where(p => pOriCol.Contains(p.Id)).ToList();

            //判断原订单是否都允许拆分
            var validOrderIds = originalOrderList.Where(p => p.OrderState == ProductOrderState.Originated && p.PersistenceStatus == PersistenceStatus.Unchanged && (string.IsNullOrEmpty(p.RelevantCode) || p.SplitProductOrderId != null)).Select(p => p.Id).ToList();
            //存在不允许拆分的原订单时提示
            if (validOrderIds.Count != originalOrderList.Count)
            {
                // An order qualifies when it is Originated, unmodified in memory, and either
                // outside any family (empty RelevantCode) or already in a split family, so merged
                // orders fail. The message lists the orders that fail, joined with commas.
                string poCode = originalOrderList.Where(p => !validOrderIds.Contains(p.Id)).Select(p => p.Code).Concat(",");
                throw new ValidationException(POCODENOSPLIT.L10nFormat(poCode));
            }

            #region 有订单关系的订单不能拆分

            // Orders with preloaded order relations block the whole batch.
            var protectOrderCodes = originalOrderList.Where(p => p.ProductOrderRelationList.Count > 0).Select(p => p.Code).ToList();
            if (protectOrderCodes.Count > 0)
            {
                string poCode = protectOrderCodes.Concat(",");
                throw new ValidationException("生产订单为【{0}】存在订单关系，不能拆分订单".L10nFormat(poCode));
            }

            #endregion
            // Self-created or imported orders with demand composition block the whole batch,
            // checked one order at a time.
            foreach (var order in originalOrderList)
            {
                //自建、导入类单据当存在需求组明细,则不允许拆分
                if (order.DataSource == DataSource.CreateByMySelf || order.DataSource == DataSource.Import)
                {
                    var isExistDemandComposition = AppRuntime.Service.Resolve<DemandCompositionController>().GetExistDemandComposition(new List<double>() { order.Id});
                    if (isExistDemandComposition)
                    {
                        string message = "自建、导入的生产订单【{0}】存在于需求组成有值情况下,不允许拆分".L10nFormat(order.Code);
                        throw new ValidationException(message);
                    }
                }
            }

            //获取拆分后,相同拆分单的生产订单数
            var splitOrderGroup = batchSplitOrderViewModel.DetailList.GroupBy(p => p.SplitProductOrderId);
            //修改已经拆分了的单据
            foreach (var groupOrder in splitOrderGroup)
            {
                // Each group key is a split root id. When the root is not among the loaded orders,
                // the whole group is skipped.
                var curOrderInfo = orderList.FirstOrDefault(p => p.Id == groupOrder.Key.Value);
                if (curOrderInfo != null)
                {
                    var tmopSplitOrderDetailList = groupOrder.ToList();
                    for (int index = 0; index < tmopSplitOrderDetailList.Count; index++)
                    {
                        var splitOrderDetail = tmopSplitOrderDetailList[index];
                        // A detail that points at one of the original orders updates that order.
                        // If its quantity is unchanged the line is skipped entirely, so its dates
                        // are not rewritten either.
                        var subOrder1 = originalOrderList.FirstOrDefault(p => p.Id == splitOrderDetail.OrderId);
                        ProductOrder subOrder = null;
                        if (subOrder1 != null)
                        {
                            subOrder = subOrder1;
                            if (subOrder.Qty == splitOrderDetail.Qty) continue;
                        }
                        else
                        {
                            // A detail with no existing order becomes a new order that copies the
                            // root's data, using the code given on the detail line.
                            subOrder = new ProductOrder();
                            subOrder.Code = splitOrderDetail.Code;
                            subOrder.Priority = curOrderInfo.Priority;
                            // 在原单基础上完成数据复制
                            subOrder.SaleNo = curOrderInfo.SaleNo;
                            subOrder.RawMaterialDate = curOrderInfo.RawMaterialDate;
                            subOrder.RelevantCode = curOrderInfo.RelevantCode;
                            subOrder.OrderState = curOrderInfo.OrderState;
                            subOrder.CustomerId = curOrderInfo.CustomerId;
                            subOrder.DataSource = curOrderInfo.DataSource;
                            subOrder.ItemId = curOrderInfo.ItemId;
                            subOrder.ItemName = curOrderInfo.ItemName;
                            subOrder.ItemExtProp = curOrderInfo.ItemExtProp;
                            subOrder.ItemExtPropName = curOrderInfo.ItemExtPropName;
                            subOrder.FactoryId = curOrderInfo.FactoryId;
                            subOrder.AppointFactoryId = curOrderInfo.AppointFactoryId;
                            subOrder.ArrivalDate = curOrderInfo.ArrivalDate;

                            subOrder.OrderType = curOrderInfo.OrderType;
                            subOrder.OrderArea = curOrderInfo.OrderArea;
                            subOrder.ProcessTechRouteId = curOrderInfo.ProcessTechRouteId;
                        }

                        // Applies to reused and new orders alike. The root (same code) is marked
                        // Split, every order gets the family code (the root's RelevantCode, or its
                        // Code if never split) and the root id, and the detail's dates and
                        // quantity are written.
                        if (subOrder.Code == curOrderInfo.Code) subOrder.ChangeType = OrderChangeType.Split;
                        subOrder.RelevantCode = string.IsNullOrEmpty(curOrderInfo.RelevantCode) ? curOrderInfo.Code : curOrderInfo.RelevantCode;
                        subOrder.SplitProductOrderId = splitOrderDetail.SplitProductOrderId;
                        subOrder.PromiseDelivery = splitOrderDetail.PromiseDelivery;
                        subOrder.RequireDelivery = splitOrderDetail.RequireDelivery;
                        subOrder.Qty = splitOrderDetail.Qty;
                        entityList.Add(subOrder);
                    }
                }
            }

            // Only orders that were changed or created are saved.
            RepositoryFactory.Save(entityList);
        }


        /// <summary>
        /// Builds a proposed split plan without saving anything. Each order is cut into pieces of
        /// SplitQty; the first piece keeps the order's code and Id and the rest get new suffixed
        /// codes.
        /// </summary>
        public virtual EntityList<BatchSplitOrderDetailViewModel> AutoSplitProductOrder(BatchSplitOrderViewModel batchSplitOrderViewModel)
        {
            if (batchSplitOrderViewModel == null) return new EntityList<BatchSplitOrderDetailViewModel>();
            var protectProductOrderList = new EntityList<BatchSplitOrderDetailViewModel>();
            var originIdList = batchSplitOrderViewModel.OriginalDetailList.Select(p => p.Id).ToList();
            //预处理数据
            EagerLoadOptions elo = new EagerLoadOptions();
            // Item and route are loaded so the proposed lines can carry the Item and
            // ProcessTechRoute objects along with their ids.
            elo.LoadWith(ProductOrder.ItemProperty);
            elo.LoadWith(ProductOrder.ProcessTechRouteProperty);
            //定义编码字典
            Dictionary<string, int> keyIndexDic = new Dictionary<string, int>();
            //获取生产订单信息
            var orderList = AppRuntime.Service.Resolve<ProductOrderController>().GetProductOrderList(originIdList, elo);
            //判断订单是否都允许拆分
            var validOrderIds = orderList.Where(p => p.OrderState == ProductOrderState.Originated && p.PersistenceStatus == PersistenceStatus.Unchanged && (string.IsNullOrEmpty(p.RelevantCode) || p.SplitProductOrderId != null)).Select(p => p.Id).ToList();
            //存在不允许拆分的订单时提示
            if (orderList.Count != validOrderIds.Count)
            {
                // Same split preconditions as BatchSplitProductOrder. Any failing order aborts the
                // proposal.
                string poCode = orderList.Where(p => !validOrderIds.Contains(p.Id)).Select(p => p.Code).Concat(",");
                throw new ValidationException(POCODENOSPLIT.L10nFormat(poCode));
            }

            foreach (var order in orderList)
            {
                //计算订单拆分后总共多少批量
                int splitTotal = (int)(order.Qty / batchSplitOrderViewModel.SplitQty); //将计算结果强转为int类型;
                //如果勾选剩余批量的复选框,就将拆分后总共多少批量加1
                if (batchSplitOrderViewModel.IsRemainderSplist && order.Qty % batchSplitOrderViewModel.SplitQty != 0)
                {
                    // Example: Qty 10 with SplitQty 3 gives (int)3.33 = 3 pieces. With the
                    // remainder option, and since 10 % 3 = 1, a fourth piece is added. A SplitQty
                    // of 0 makes the decimal division throw DivideByZeroException.
                    splitTotal = splitTotal + 1;
                }

                // An order smaller than SplitQty, for example 2 with SplitQty 3 and no remainder
                // option, would give 0 pieces. It is forced to one piece holding the whole
                // quantity.
                if (splitTotal == 0) splitTotal++;
                //默认编号索引从1开始
                int keyIndex = 1;
                //获取原始主编码
                var origanlCode = GetOriginalPoCode(order);
                //如果生产订单编号已经存在,取已经存在的编号的下标,否则按规则获取编码的下标
                if (!keyIndexDic.TryGetValue(origanlCode, out keyIndex))
                {
                    // keyIndexDic keeps the next free suffix for each family code across orders in
                    // this call. The pieces are not saved, so the database alone would hand two
                    // orders of one family the same suffixes. TryGetValue leaves keyIndex at 0
                    // when the code is absent, and the lookup replaces it.
                    keyIndex = GetSplitCodeIndex(order);
                }

                for (int i = 0; i < splitTotal; i++)
                {
                    decimal splitQty = batchSplitOrderViewModel.SplitQty;
                    // The last piece takes what is left. Example: Qty 10 and SplitQty 3 give 3, 3,
                    // 3 and then 10 − 3·3 = 1 with the remainder option, or 3, 3 and 10 − 2·3 = 4
                    // without it. With a single piece, that piece is the whole Qty.
                    if (i == splitTotal - 1)
                    {
                        //如果拆分后只有一份的话
                        splitQty = i == 0 ? order.Qty : order.Qty - i * batchSplitOrderViewModel.SplitQty;
                    }
                    //生产空数据
                    BatchSplitOrderDetailViewModel splitOrderDetail = new BatchSplitOrderDetailViewModel();
                    //生产订单编码
                    string poCode = order.Code;
                    // Only the first piece maps onto the existing order through OrderId. Later
                    // pieces get 'family_n' codes and no OrderId, so the batch split treats them
                    // as new orders.
                    if (i > 0)//如果是第二份的话,编码加_保存顺序
                        poCode = GetSplitPoCode(order, keyIndex++);
                    else //如果是第一份的话,就是原先的生产订单,直接赋Id值
                        splitOrderDetail.OrderId = order.Id;

                    splitOrderDetail.BatchSplitOrderId = Convert.ToString(batchSplitOrderViewModel.Id);
                    splitOrderDetail.Code = poCode;
                    splitOrderDetail.RequireDelivery = order.RequireDelivery;
                    splitOrderDetail.PromiseDelivery = order.PromiseDelivery;
                    splitOrderDetail.Priority = order.Priority;
                    splitOrderDetail.SaleNo = order.SaleNo;
                    splitOrderDetail.RawMaterialDate = order.RawMaterialDate;
                    splitOrderDetail.OrderState = order.OrderState;
                    splitOrderDetail.CustomerId = order.CustomerId;
                    splitOrderDetail.Customer = order.Customer;
                    splitOrderDetail.ItemId = order.ItemId;
                    splitOrderDetail.Item = order.Item;
                    splitOrderDetail.ItemExtProp = order.ItemExtProp;
                    splitOrderDetail.ItemExtPropName = order.ItemExtPropName;
                    splitOrderDetail.ProcessTechRouteId = order.ProcessTechRouteId;
                    splitOrderDetail.ProcessTechRoute = order.ProcessTechRoute;
                    // The root id is the order's own Id if it was never split, otherwise its
                    // existing root. The batch split methods group detail lines by this value.
                    splitOrderDetail.SplitProductOrderId = order.SplitProductOrderId == null ? order.Id : order.SplitProductOrderId;
                    splitOrderDetail.Qty = splitQty;

                    protectProductOrderList.Add(splitOrderDetail);
                }
                //记录原生产订单和本次循环所能做到最小的编码顺序(保存下次循环用)
                keyIndexDic[origanlCode] = keyIndex;
            }


            // The caller receives the plan for editing; nothing has been persisted yet.
            return protectProductOrderList;
        }

        /// <summary>
        /// Takes a detail list directly and applies it like BatchSplitProductOrder. Here the
        /// relation check runs first and also covers the split roots, before the state check.
        /// </summary>
        public virtual void BatchSplitProductOrderWeb(EntityList<BatchSplitOrderDetailViewModel> detailList)
        {
            EntityList<ProductOrder> entityList = new EntityList<ProductOrder>();
            //获取原生产订单Ids
            var pOriCol = detailList.Where(p => p.OrderId > 0.0).Select(p => p.OrderId).Distinct().ToList();

            List<double> idList = new List<double>();
            idList.AddRange(pOriCol);
            idList.AddRange(detailList.Where(p => p.SplitProductOrderId.HasValue).Select(p => (double)p.SplitProductOrderId.Value).ToList());
            idList = idList.Distinct().ToList();

            //订单查询条件
            EagerLoadOptions elo = new EagerLoadOptions().LoadWith(ProductOrder.ProductOrderRelationListProperty);
            //订单条件查询
            var orderList = AppRuntime.Service.Resolve<ProductOrderController>().GetProductOrderList(idList, elo);
            var originalOrderList = orderList.Where(p => pOriCol.Contains(p.Id)).ToList();

            //订单关系
            var ods = originalOrderList.SelectMany(p => p.ProductOrderRelationList);

            //存在订单关系的订单不允许拆分
            if (ods.Any() || ExistsProductOrderRelation(idList))
            {
                // The whole batch is blocked by either the preloaded relations of the original
                // orders or any relation that names a loaded id, original or root, as
                // RelationProductOrderId.
                throw new ValidationException("存在订单关系的生产订单不允许拆分".L10N());
            }
            var validOrderIds = originalOrderList.Where(p => p.OrderState == ProductOrderState.Originated && p.PersistenceStatus == PersistenceStatus.Unchanged && (string.IsNullOrEmpty(p.RelevantCode) || p.SplitProductOrderId != null)).Select(p => p.Id).ToList();
            //存在不允许拆分的原订单时提示
            if (originalOrderList.Count != validOrderIds.Count)
            {
                string poCode = originalOrderList.Where(p => !validOrderIds.Contains(p.Id)).Select(p => p.Code).Concat(",");
                // Same eligibility rule as the other split paths: Originated, unmodified, and
                // either unfamilied or already split.
                throw new ValidationException(POCODENOSPLIT.L10nFormat(poCode));
            }
            foreach (var order in originalOrderList)
            {
                //自建、导入类单据当存在需求组明细,则不允许拆分
                if (order.DataSource == DataSource.CreateByMySelf || order.DataSource == DataSource.Import)
                {
                    // Self-created or imported orders with demand composition cannot be split.
                    var isExistDemandComposition = AppRuntime.Service.Resolve<DemandCompositionController>().GetExistDemandComposition(new List<double>() { order.Id});
                    if (isExistDemandComposition)
                    {
                        string message = "自建、导入的生产订单【{0}】存在于需求组成有值情况下,不允许拆分".L10nFormat(order.Code);
                        throw new ValidationException(message);
                    }
                }
            }

            //获取拆分后,相同拆分单的生产订单数
            var splitOrderGroup = detailList.GroupBy(p => p.SplitProductOrderId);
            foreach (var groupOrder in splitOrderGroup)
            {
                // Groups whose root id is not among the loaded orders are skipped.
                var curOrderInfo = orderList.FirstOrDefault(p => p.Id == groupOrder.Key.Value);
                if (curOrderInfo != null)
                {
                    var tmopSplitOrderDetailList = groupOrder.ToList();
                    for (int index = 0; index < tmopSplitOrderDetailList.Count; index++)
                    {
                        var splitOrderDetail = tmopSplitOrderDetailList[index];
                        var subOrder1 = originalOrderList.FirstOrDefault(p => p.Id == splitOrderDetail.OrderId);
                        ProductOrder subOrder = null;
                        if (subOrder1 != null)
                        {
                            subOrder = subOrder1;
                            // As in BatchSplitProductOrder, an existing order whose quantity is
                            // unchanged is skipped and not saved.
                            if (subOrder.Qty == splitOrderDetail.Qty) continue;
                        }
                        else
                        {
                            // A detail without an existing order becomes a new order, copying the
                            // root's data under the code given on the line.
                            subOrder = new ProductOrder();
                            subOrder.Code = splitOrderDetail.Code;
                            // 在原单基础上完成数据复制
                            subOrder.Priority = curOrderInfo.Priority;
                            subOrder.SaleNo = curOrderInfo.SaleNo;
                            subOrder.RawMaterialDate = curOrderInfo.RawMaterialDate;
                            subOrder.RelevantCode = curOrderInfo.RelevantCode;
                            subOrder.OrderState = curOrderInfo.OrderState;
                            subOrder.CustomerId = curOrderInfo.CustomerId;
                            subOrder.DataSource = curOrderInfo.DataSource;
                            subOrder.ItemId = curOrderInfo.ItemId;
                            subOrder.ItemName = curOrderInfo.ItemName;
                            subOrder.ItemExtProp = curOrderInfo.ItemExtProp;
                            subOrder.ItemExtPropName = curOrderInfo.ItemExtPropName;
                            subOrder.FactoryId = curOrderInfo.FactoryId;
                            subOrder.OrderType = curOrderInfo.OrderType;
                            subOrder.ProcessTechRouteId = curOrderInfo.ProcessTechRouteId;

                        }
                        // The root (same code) is marked Split. Every order gets the family code,
                        // the root id and the detail's dates and quantity.
                        if (subOrder.Code == curOrderInfo.Code) subOrder.ChangeType = OrderChangeType.Split;
                        subOrder.RelevantCode = string.IsNullOrEmpty(curOrderInfo.RelevantCode) ? curOrderInfo.Code : curOrderInfo.RelevantCode;
                        subOrder.SplitProductOrderId = splitOrderDetail.SplitProductOrderId;
                        subOrder.PromiseDelivery = splitOrderDetail.PromiseDelivery;
                        subOrder.RequireDelivery = splitOrderDetail.RequireDelivery;
                        subOrder.Qty = splitOrderDetail.Qty;
                        entityList.Add(subOrder);
                    }
                }
            }
            // Reused and new orders are saved in one call.
            RepositoryFactory.Save(entityList);
        }

        /// <summary>
        /// 判断订单是否存在订单关系
        /// </summary>
        /// <param name="orderIds"></param>
        /// <returns></returns>
        protected virtual bool ExistsProductOrderRelation(List<double> orderIds)
        {
            // True when any relation names one of the ids as RelationProductOrderId.
            // HasProductOrderRelation instead looks at the ProductOrderId side and returns codes.
            return Query<ProductOrderRelation>().Where(p => orderIds.Contains(p.RelationProductOrderId)).Count() > 0;
        }


        /// <summary>
        /// 自动拆分生产订单推荐的数值
        /// </summary>
        public virtual EntityList<BatchSplitOrderDetailViewModel> AutoSplitProductOrderWeb(string batchSplitOrderVMId, decimal splitQty, bool isRemainderSplist,List<double> oIds)
        {
            // Same plan as AutoSplitProductOrder, but the batch id, split size, remainder flag and
            // order ids come in as arguments. The piece arithmetic and suffix numbering are
            // identical, and nothing is saved.
            var protectProductOrderList = new EntityList<BatchSplitOrderDetailViewModel>();
            var originIdList = oIds;
            //预先预加载获取的生产订单数据
            EagerLoadOptions elo = new EagerLoadOptions();
            elo.LoadWith(ProductOrder.ItemProperty);
            elo.LoadWith(ProductOrder.ProcessTechRouteProperty);
            //默认编号字典，用于判断记录编码位置
            Dictionary<string, int> keyIndexDic = new Dictionary<string, int>();
            var orderList = AppRuntime.Service.Resolve<ProductOrderController>().GetProductOrderList(originIdList, elo);

            var validOrderIds = orderList.Where(p => p.OrderState == ProductOrderState.Originated && p.PersistenceStatus == PersistenceStatus.Unchanged && (string.IsNullOrEmpty(p.RelevantCode) || p.SplitProductOrderId != null)).Select(p => p.Id).ToList();
            //存在不允许拆分的订单时提示
            if (orderList.Count != validOrderIds.Count)
            {
                string poCode = orderList.Where(p => !validOrderIds.Contains(p.Id)).Select(p => p.Code).Concat(",");
                // Any order that is not Originated, is modified, or belongs to a merge family
                // aborts the proposal.
                throw new ValidationException(POCODENOSPLIT.L10nFormat(poCode));
            }
            //对于每个订单进行订单批量拆分
            foreach (var order in orderList)
            {
                // Example: Qty 7 with splitQty 2 gives (int)3.5 = 3 pieces, or 4 with the
                // remainder flag because 7 % 2 = 1. A splitQty of 0 throws DivideByZeroException.
                int splitTotal = (int)(order.Qty / splitQty);
                if (isRemainderSplist && order.Qty % splitQty != 0)
                {
                    splitTotal = splitTotal + 1;
                }

                // An order smaller than splitQty, without the remainder flag, still gets one
                // piece.
                if (splitTotal == 0) splitTotal++;
                int keyIndex = 1;
                //字典中获取主订单码，主编码 
                var origanlCode = GetOriginalPoCode(order);
                if(!keyIndexDic.TryGetValue(origanlCode, out keyIndex))
                {
                    // Family codes seen earlier in this call continue from the stored suffix. New
                    // ones ask the database for the next free index.
                    keyIndex = GetSplitCodeIndex(order);
                }

                for (int i = 0; i < splitTotal; i++)
                {
                    decimal tmpSplitQty = splitQty;
                    if (i == splitTotal - 1)
                    {
                        // The last piece takes the rest. With four pieces that is 7 − 3·2 = 1,
                        // with three pieces it is 7 − 2·2 = 3, and a single piece holds the whole
                        // quantity.
                        tmpSplitQty = i == 0 ? order.Qty : order.Qty - i * splitQty;
                    }
                    BatchSplitOrderDetailViewModel splitOrderDetail = new BatchSplitOrderDetailViewModel();
                    string poCode = order.Code;
                    // Only the first piece keeps the order's code and OrderId. Later pieces get
                    // consecutive 'family_n' codes.
                    if (i > 0)
                        poCode = GetSplitPoCode(order, keyIndex++);
                    else
                        splitOrderDetail.OrderId = order.Id;
                    //编码填补
                    splitOrderDetail.BatchSplitOrderId = batchSplitOrderVMId;
                    splitOrderDetail.Code = poCode;
                    splitOrderDetail.RequireDelivery = order.RequireDelivery;
                    splitOrderDetail.PromiseDelivery = order.PromiseDelivery;
                    splitOrderDetail.Priority = order.Priority;
                    splitOrderDetail.SaleNo = order.SaleNo;
                    splitOrderDetail.RawMaterialDate = order.RawMaterialDate;
                    splitOrderDetail.OrderState = order.OrderState;
                    splitOrderDetail.CustomerId = order.CustomerId;
                    splitOrderDetail.Customer = order.Customer;
                    splitOrderDetail.ItemId = order.ItemId;
                    splitOrderDetail.Item = order.Item;
                    splitOrderDetail.ItemExtProp = order.ItemExtProp;
                    splitOrderDetail.ItemExtPropName = order.ItemExtPropName;
                    splitOrderDetail.ProcessTechRouteId = order.ProcessTechRouteId;
                    splitOrderDetail.ProcessTechRoute = order.ProcessTechRoute;
                    // The root id is the order's own Id for an order never split, otherwise its
                    // existing root.
                    splitOrderDetail.SplitProductOrderId = order.SplitProductOrderId == null ? order.Id : order.SplitProductOrderId;
                    splitOrderDetail.Qty = tmpSplitQty;

                    protectProductOrderList.Add(splitOrderDetail);
                }
                // Stores the next free suffix so later orders of the same family continue from it.
                keyIndexDic[origanlCode] = keyIndex;
            }

            return protectProductOrderList;
        }



        #endregion

        #region 撤销拆分生产订单

        /// <summary>
        /// 撤销拆分生产订单
        /// </summary>
        /// <param name="unSplitIdList">撤销拆分的订单</param>
        /// <exception cref="ValidationException">撤销拆分的订单已经被删除;状态不是未生成的订单不能撤销拆分</exception>
        public virtual void UnSplitProductOrder(List<double> unSplitIdList)
        {
            // A null list does nothing.
            if (unSplitIdList == null) return;
            // 加载撤销拆分的生产订单
            var orderList = GetProductOrders(unSplitIdList);
            // Fewer rows than ids means a chosen order no longer exists.
            if (orderList.Count != unSplitIdList.Count)
            {
                throw new ValidationException("撤销拆分的生产订单已经被撤销，请重新检查".L10N());
            }
            // 已经合并的订单不处理
            if (orderList.Any(p => p.MergeProductOrderId != null))
            {
                // Merged orders cannot have a split undone.
                string poCode = orderList.Where(p => p.MergeProductOrderId != null).Select(p => p.Code).Concat(";").Trim(';');
                throw new ValidationException("已经合并的生产订单[{0}]不能进行撤销拆分！".L10nFormat(poCode));
            }
            //相关编码为空的不允许撤销拆分
            if (orderList.Any(p => string.IsNullOrEmpty(p.RelevantCode)))
            {
                // An order without a RelevantCode was never split.
                string poCode = orderList.Where(p => string.IsNullOrEmpty(p.RelevantCode)).Select(p => p.Code).Concat(";").Trim(';');
                throw new ValidationException("没有拆分的生产订单[{0}]不能进行撤销拆分！".L10nFormat(poCode));
            }

            // Every selected order must still be Originated.
            var tmpOrderList = orderList.Where(p => p.OrderState != ProductOrderState.Originated).ToList();
            if (tmpOrderList.Count > 0)
            {
                string poCode = tmpOrderList.Select(p => p.Code).Concat(";").Trim(';');
                throw new ValidationException("生产订单[{0}]不是未生成状态，不能撤销拆分！".L10nFormat(poCode));
            }

            EntityList<ProductOrder> entityList = new EntityList<ProductOrder>();
            // 找拆分主单进行撤销拆分
            var mainOrderList = orderList.Where(p => p.Id == p.SplitProductOrderId).ToList();
            // Roots are orders whose SplitProductOrderId equals their own Id. Selecting a root
            // undoes its whole split family.
            List<double?> splitIds = mainOrderList.Select(p => (double?)p.Id).ToList();
            if (mainOrderList.Count > 0)
            {
                // 找出主订单之下的拆分订单
                var splitOrderList = GetSplitProductOrders(splitIds);
                // Every piece of the selected roots, the roots included, must still be Originated.
                var tmpMainOrderIds = splitOrderList.Where(p => p.OrderState != ProductOrderState.Originated).ToList();
                if (tmpMainOrderIds.Count > 0)
                {
                    string poCode = tmpMainOrderIds.Select(p => p.Code).Concat(";").Trim(';');
                    throw new ValidationException("生产订单[{0}]不是未生成状态，不能撤销拆分！".L10nFormat(poCode));
                }
                // 找出所有相关的订单是否存在订单关系，含有订单关系不允许撤销
                var relevantCodeList = splitOrderList.Select(p => p.Id).Distinct().ToList();
                // relevantCodeList holds order ids here: every piece and root, checked for
                // relations on the ProductOrderId side before anything changes.
                relevantCodeList.AddRange(splitIds.Select(p=>p.Value));
                var mergerIds = HasProductOrderRelation(relevantCodeList);
                if (mergerIds.Count > 0)
                {
                    string ids = mergerIds.Concat(";").Trim(';');
                    throw new ValidationException("生产订单[{0}]存在订单关系，不能撤销拆分！".L10nFormat(ids));
                }

                // 还原主订单的值
                foreach (var mainOrder in mainOrderList)
                {
                    // Pieces of this root other than the root itself are deleted and their
                    // quantities folded back. Example: a root of 40 with pieces of 30 and 30
                    // returns to 100.
                    var deleteOrderList = splitOrderList.Where(p => p.Id!=mainOrder.Id && p.SplitProductOrderId == mainOrder.Id).ToList();
                    // 删掉拆分出来的订单
                    deleteOrderList.ForEach(p =>
                    {
                        p.PersistenceStatus = PersistenceStatus.Deleted;
                        mainOrder.Qty += p.Qty;
                    });

                    // The root becomes a standalone order again: no root id, empty relevant code,
                    // ChangeType Original.
                    mainOrder.SplitProductOrderId = default(double?);
                    mainOrder.RelevantCode = string.Empty;
                    mainOrder.ChangeType = OrderChangeType.Original;
                    entityList.AddRange(deleteOrderList);
                }
                entityList.AddRange(mainOrderList);
            }

            //获取拆分出来的订单,加入到集合其他订单集合
            var orderOtherList = orderList.Where(p => p.Id != p.SplitProductOrderId && !splitIds.Contains(p.SplitProductOrderId)).ToList();
            // The remaining selected orders are pieces whose root was not selected. They leave
            // their family one at a time.
            if (orderOtherList.Count > 0)
            {
                // 找出拆分出来的订单编码
                var relevantCodeList = orderOtherList.Select(p => p.RelevantCode).Distinct().ToList();

                // 获取拆分出来的订单及主订单
                var allOrderList = GetRelevantProductOrders(relevantCodeList);
                // 拆分主订单Id集合
                var detailOrderList = allOrderList.Where(p => p.Id == p.SplitProductOrderId).Select(p => p.Id).Distinct().ToList();
                // Relations are checked for the family roots and the selected pieces before any
                // change.
                var stopIdList = detailOrderList.ToList();
                stopIdList.AddRange(orderOtherList.Select(p => p.Id));

                // 校验单据是否存在订单关系
                var relevantIds = HasProductOrderRelation(stopIdList);
                if (relevantIds.Count > 0)
                {
                    string orderCode = relevantIds.Concat(";").Trim(';');
                    throw new ValidationException("生产订单[{0}]存在订单关系，不能撤销拆分！".L10nFormat(orderCode));
                    
                }

                // 把拆分出来的子生产订单删除，拆分订单数量修订回去
                foreach (var order in orderOtherList)
                {
                    // Finds the piece's root in the freshly loaded family.
                    var mainOrder = allOrderList.FirstOrDefault(p => p.Id == p.SplitProductOrderId && p.Id == order.SplitProductOrderId);
                    if (mainOrder != null)
                    {
                        // The root must still be Originated to take the quantity back.
                        if (mainOrder.OrderState != ProductOrderState.Originated)
                        {
                            throw new ValidationException("生产订单[{0}]不是未生成状态，不能撤销拆分！".L10nFormat(mainOrder.Code));
                        }
                        // The selected piece exists twice, once in orderList and once in
                        // allOrderList. Both instances are marked Deleted, so the check for
                        // remaining pieces below no longer counts it.
                        var deleteSub = allOrderList.First(p => p.Id != p.SplitProductOrderId && p.Id == order.Id);
                        deleteSub.PersistenceStatus = PersistenceStatus.Deleted;
                        order.PersistenceStatus = PersistenceStatus.Deleted;
                        // 修改数量
                        mainOrder.Qty += order.Qty;
                        // 如果只有一张订单了，则修改回原始状态
                        if (!allOrderList.Any(p => p.Id != p.SplitProductOrderId && p.SplitProductOrderId == mainOrder.Id
                             && p.PersistenceStatus != PersistenceStatus.Deleted))
                        {
                            // When no undeleted piece remains, the root becomes standalone again.
                            // Example: a root of 40 with PO1_1 = 30 and PO1_2 = 30; undoing PO1_1
                            // gives 70 and the split stays, and undoing PO1_2 as well gives 100
                            // and resets the root.
                            mainOrder.SplitProductOrderId = default(double?);
                            mainOrder.RelevantCode = string.Empty;
                            mainOrder.ChangeType = OrderChangeType.Original;
                        }
                        // A root shared by several selected pieces is added only once.
                        if (!entityList.Contains(mainOrder)) entityList.Add(mainOrder);
                    }
                }
                // The selected pieces, now marked Deleted, are saved with their roots.
                entityList.AddRange(orderOtherList);
            }

            // 保存撤销拆分的生产订单
            if (entityList.Count > 0) RepositoryFactory.Save(entityList);
        }

        /// <summary>
        /// 获取订单分割号起始的下标（获取最大下标+1）
        /// </summary>
        /// <param name="poOrder"></param>
        /// <returns></returns>
        public virtual int GetSplitCodeIndex(ProductOrder poOrder)
        {
            // Works on the family code, so all pieces of one family share a single suffix
            // sequence.
            string code = GetOriginalPoCode(poOrder);
            // Any '%' at either end of the code is trimmed and one is appended before the Contains
            // match.
            code = code.Trim('%') + "%";
            //查询以原始编码开头的订单编码
            List<string> codeList = Query<ProductOrder>().Where(p => p.Code.Contains(code)).Select(p => p.Code)
                .ToList<string>().ToList();
            // When no code matches at all, the result is 0.
            if (codeList.Count == 0) return 0;
            // Picks the longest code, with ties broken by descending text, so 'PO1_10' beats
            // 'PO1_9' by length. Example: 'PO1', 'PO1_1' and 'PO1_2' pick 'PO1_2', and the method
            // returns 3.
            string strCode = codeList.OrderByDescending(p => p.Length).ThenByDescending(p => p).First();
            int lIndex = strCode.LastIndexOf("_");
            // A chosen code with no '_' after its first character, such as just the base code,
            // gives 1.
            if (lIndex <= 0) return 1;
            // The text after the last '_' must parse as an integer, or Convert.ToInt32 throws
            // FormatException.
            return Convert.ToInt32(strCode.Substring(lIndex + 1, strCode.Length - lIndex - 1)) + 1;

        }
        /// <summary>
        /// 按照规则，获取订单的编码
        /// </summary>
        /// <param name="poOrder">订单</param>
        /// <param name="index">编码后面的下标</param>
        /// <returns></returns>
        public virtual string GetSplitPoCode(ProductOrder poOrder, int index)
        {
            string key = GetOriginalPoCode(poOrder);
            // An index of 0 asks for the next free suffix from the database. Callers that number
            // several pieces pass explicit, incremented indexes instead.
            if (index == 0) index = GetSplitCodeIndex(poOrder);
            return key + "_" + index;
        }

        /// <summary>
        /// 按照规则，获取订单的原始编码
        /// </summary>
        /// <param name="poOrder">订单</param>
        /// <returns></returns>
        public virtual string GetOriginalPoCode(ProductOrder poOrder)
        {
            // A null order gives an empty string.
            if (poOrder == null) return string.Empty;
            // The family code is RelevantCode when it is set, otherwise the order's own Code.
            return string.IsNullOrEmpty(poOrder.RelevantCode) ? poOrder.Code : poOrder.RelevantCode;
        }


        #endregion
        #region 保存已经拆分合并的生产订单

        /// <summary>
        /// 保存已经拆分合并的生产订单
        /// </summary>
        /// <param name="productOrderList">保存的订单</param>
        public virtual void SaveProductOrders(EntityList<ProductOrder> productOrderList)
        {
            // Saving is done entirely by ProductOrderSaveHandle.
            ProductOrderSaveHandle scheduleBillHandle = new ProductOrderSaveHandle();
            scheduleBillHandle.SaveProductOrder(productOrderList);
        }

        /// <summary>
        /// 保存已经拆分合并的生产订单
        /// </summary>
        /// <param name="insertOrderList">保存的订单</param>
        /// <param name="orderRels">保存的订单关系</param>
        public virtual void SaveProductOrders(EntityList<ProductOrder> insertOrderList, EntityList<ProductOrderRelation> orderRels)
        {
            // Orders and relations are saved in one transaction on the connection named by
            // ApsCoreEntityDataProvider. Complete runs only after both saves return, so a failure
            // in either leaves the scope uncompleted.
            using (SingleTransactionScope ts = DbAccesserFactory.TransactionScope(ApsCoreEntityDataProvider.ConnectionStringName))
            {
                RepositoryFactory.Save(insertOrderList);
                RepositoryFactory.Save(orderRels);
                ts.Complete();
            }
        }

        /// <summary>
        /// 获取订单关系
        /// </summary>
        /// <param name="poIds"></param>
        /// <returns></returns>
        public virtual EntityList<ProductOrderRelation> GetProductOrderRelations(List<double> poIds)
        {
            // Relations in which one of the ids is the ProductOrderId, queried in batches.
            return poIds.SplitContains(tmpIds => Query<ProductOrderRelation>()
                    .Where(p => tmpIds.Contains(p.ProductOrderId)).ToList());
        }

        #endregion

        #region 展开生产订单

        /// <summary>
        /// 展开生产订单
        /// </summary>
        /// <param name="poIds">要展开的订单</param>
        /// <returns></returns>
        public virtual EntityList<ProductOrder> ExpandProductOrder(List<double> poIds)
        {
            // The expansion is done by the handle. Its constructor flag is false here and true in
            // ExpandProductOrderForWeb.
            ProductOrderExpandHandle poEx = new ProductOrderExpandHandle(false);
            return poEx.ExpandProductOrder(poIds);
        }

        /// <summary>
        /// 保存展开的生产订单
        /// </summary>
        /// <param name="poOrders">要展开的订单</param>
        /// <returns></returns>
        public virtual void SaveExpandProductOrder(EntityList<ProductOrder> poOrders)
        {
            ProductOrderExpandHandle poEx = new ProductOrderExpandHandle(false);
            // Saving of expanded orders is also done by the handle, built with the same false
            // flag.
            poEx.SaveExpandProductOrder(poOrders);
        }

        /// <summary>
        /// 展开生产订单
        /// </summary>
        /// <param name="poIds">要展开的订单</param>
        /// <returns></returns>
        public virtual EntityList<ExpandProductOrderViewModel> ExpandProductOrderForWeb(List<double> poIds)
        {
            ProductOrderExpandHandle poEx = new ProductOrderExpandHandle(true);
            var poOrders = poEx.ExpandProductOrder(poIds);
            // The expanded orders are converted to view models for the web caller.
            var vmOrders = ExpandProductOrderViewModel.ToOrderViewModel(poOrders);
            return vmOrders;
        }


        /// <summary>
        /// 保存展开的生产订单
        /// </summary>
        /// <param name="poIds">要展开的订单</param>
        /// <returns></returns>
        public virtual void SaveExpandProductOrderForWeb(List<double> poIds)
        {
            // Runs the expansion again through ExpandProductOrder (flag false) and saves that
            // result, rather than taking expanded orders from the caller.
            var poOrders = ExpandProductOrder(poIds);
            SaveExpandProductOrder(poOrders);
        }

        
        /// <summary>
        /// 获取生产订单编码
        /// </summary>
        public virtual string GetSchedulingOrderCode(List<double> poIds)
        {
            var codeList = poIds.SplitContains(p =>
                    Query<ProductOrder>().Where(t => p.Contains(t.Id)).Select(t => t.Code).ToList<string>().ToList()).ToList();
            // Codes are joined with '、' in the order the batches returned them.
            return String.Join("、", codeList);
        }


        /// <summary>
        /// 获取要展开的生产订单中，含有订单关系的订单编号
        /// </summary>
        public virtual List<string> HasProductOrderRelation(List<double> poIds)
        {
            // The inner join on ProductOrderId returns only orders that appear as the
            // ProductOrderId of some relation, with each code listed once.
            return poIds.SplitContains(tmpIds => Query<ProductOrder>().Join<ProductOrderRelation>((x, y) => x.Id == y.ProductOrderId)
                .Where(p => tmpIds.Contains(p.Id))
                .Select(p => p.Code).ToList<string>()
                .Distinct().ToList());
        }

        #endregion

        #region 按需产出和生产看板服务接口需要

        /// <summary>
        /// 获取生产订单集合
        /// </summary>
        /// <param name="poIds">生产订单Id集合</param>
        /// <returns>返回生产订单的集合</returns>
        public virtual EntityList<ProductOrderExViewModel> GetProductOrderExViewModel(List<double> poIds)
        {
            // Loads the extended view model rows by id, in batches.
            return poIds.SplitContains(tmpIds => Query<ProductOrderExViewModel>()
                .Where(p => tmpIds.Contains(p.Id)).ToList());
        }

        /// <summary>
        /// 根据根据物料获取订单集合
        /// </summary>
        /// <param name="poIds">物料Id集合</param>
        /// <returns>返回生产订单的集合</returns>
        public virtual EntityList<ProductOrder> GetProductOrderByItemId(List<double> poIds)
        {
            // The ids are matched against ItemId, so every order for those items is returned, with
            // view properties.
            return poIds.SplitContains(tmpIds => Query<ProductOrder>()
                .Where(p => tmpIds.Contains(p.ItemId)).ToList(eagerLoadOptions: new EagerLoadOptions().LoadWithViewProperty()));
        }


        #endregion

        #region 生产订单的配单信息

        /// <summary>
        /// 获取合单生产订单
        /// </summary>
        /// <returns></returns>
        public virtual string GetCombinedProductOrderNo()
        {
            // Single-number convenience over GetCombinedProductOrderNos.
            return GetCombinedProductOrderNos(1).FirstOrDefault();
        }

        /// <summary>
        /// 获取合单生产订单
        /// </summary>
        public virtual List<string> GetCombinedProductOrderNos(int qty=1)
        {
            // Same pattern as GetProductOrderNos, using the combined-order number configuration; a
            // missing configuration raises the same ValidationException.
            var configValue = ConfigService.GetConfig<CombinedOrderCodeNoConfigValue>(new CombinedOrderCodeNoConfig(), typeof(ProductOrder));
            if (configValue == null ||configValue.NumberRule == null)
            {
                throw new ValidationException("未找到生产订单编码配置规则，请检查规则配置".L10N());
            }
            return AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(configValue.NumberRule.Id, qty).ToList();
        }

        /// <summary>
        /// 合单生产订单是否存在未生成的订单
        /// </summary>
        /// <param name="comCodeList">合单号</param>
        /// <returns></returns>
        public virtual bool HasUnGenerateByCombinedOrder(List<string> comCodeList)
        {
            var result = new List<bool>();
            // SplitDataExecute runs the count for each batch of codes and records one flag per
            // batch. The result is true if any batch found an Originated order.
            comCodeList.SplitDataExecute(tmpCodes =>
            {
                var res = Query<ProductOrder>().Where(p => tmpCodes.Contains(p.CombinedOrderCode) && p.OrderState == ProductOrderState.Originated).Count() > 0;
                result.Add(res);
            });

            return result.Any(p => p == true);
        }

        #endregion

        /// <summary>
        /// 获取指定的生产订单
        /// </summary>
        /// <param name="poIds">指定的生产订单</param>
        /// <returns>生产订单集合</returns>
        public virtual EntityList<ProductOrder> GetProductOrderUnoccupied(List<double> poIds)
        {
           // Loads orders by id in batches, with view properties.
           return poIds.SplitContains(tmpIds => Query<ProductOrder>()
                 .Where(p => tmpIds.Contains(p.Id)).ToList(eagerLoadOptions: new EagerLoadOptions().LoadWithViewProperty()));
        }

        /// <summary>
        /// 根据生产订单编号获取物料Id集合
        /// </summary>
        /// <param name="orderCodes">生产订单编号集合</param>
        /// <returns>返回物料Id的集合</returns>
        public virtual List<double> GetItemIdsByProOrderCodes(List<string> orderCodes)
        {
            // Returns one ItemId per matching order, without de-duplication.
            return orderCodes.SplitContains(orderCode =>
                Query<ProductOrder>().Where(p => orderCode.Contains(p.Code)).Select(p => p.ItemId).ToList<double>().ToList()
            );
        }

        /// <summary>
        /// 获取指定天数内交期的未完成需求Id
        /// </summary>
        /// <param name="day">天数</param>
        /// <returns>返回需求Id集合</returns>
        public virtual List<double> GetCompleteDemandIdsList(int day)
        {
            // The window runs from today to today + day, both inclusive, over demands not in state
            // Complete. The bounds are midnight values, so a delivery later in the day on the last
            // date falls outside the window.
            var dateS = DateTime.Today;
            var dateE = DateTime.Today.AddDays(day);
            // Loads full demand entities, then projects their ids in memory.
            return Query<DemandManagement>().Where(p => p.DemandState != DemandState.Complete
                    && p.RequireDelivery >= dateS && p.RequireDelivery <= dateE)
                .ToList().Select(p => p.Id).ToList();
        }

        /// <summary>
        /// 获取指定天数内可排产的顶层订单Id
        /// </summary>
        /// <param name="day">天数</param>
        /// <returns>返回顶层订单Id集合</returns>
        public virtual List<double> GetProductOrderIdsList(int day)
        {
            var dateS = DateTime.Today;
            var dateE = DateTime.Today.AddDays(day);
            // Seed orders are Reviewed, Created, and have a SuggestStart inside today .. today +
            // day.
            var poList = Query<ProductOrder>().Where(p => p.ReviewStatus == ReviewStatus.Reviewed 
                    && p.OrderState == ProductOrderState.Created && p.SuggestStart != null
                    && p.SuggestStart >= dateS && p.SuggestStart <= dateE).ToList(); 
            List<double> productOrderIds = new List<double>();
            List<double> topids = new List<double>();
            // Collects the distinct top orders of the seed orders.
            poList.ForEach(p => { topids.Add(p.TopOrderId.Value); });
            topids = topids.Distinct().ToList();
            // The bottom relations of those top orders supply both ends of each link (OrderId and
            // NextOrderId), giving the set of orders linked under them.
            var orderRelations = AppRuntime.Service.Resolve<ProductOrderRelationController>().GetBottomOrderList(topids);
            productOrderIds.AddRange(orderRelations.Select(p => p.OrderId).ToList());
            productOrderIds.AddRange(orderRelations.Select(p => p.NextOrderId).ToList());
            productOrderIds = productOrderIds.Distinct().ToList();

            //按顶层订单分组
            var productOrders = GetProductOrderList(productOrderIds);
            // The linked orders are loaded and grouped by TopOrderId.
            var productOrdersGroupByTopId = productOrders.GroupBy(p => p.TopOrderId)
                .ToDictionary(g => g.Key, g => g.ToList());
            var tempGroupByRootOrdersId = new List<double?>();
            foreach (var rootOrderId in productOrdersGroupByTopId.Keys)
            {
                var curRootIdPo = productOrdersGroupByTopId[rootOrderId];
                // A group is dropped when any member is not Created with a non-None review status,
                // or has no SuggestStart. The date window is not applied to these members.
                // Example: a top order whose tree holds one Originated order is dropped, while a
                // tree where every member passes is kept.
                var validPo = curRootIdPo.Count(p => !(p.OrderState == ProductOrderState.Created &&
                                                        p.ReviewStatus != ReviewStatus.None) || !p.SuggestStart.HasValue);
                if (validPo > 0)
                {
                    tempGroupByRootOrdersId.Add(rootOrderId);
                }
            }
            if (tempGroupByRootOrdersId.Any())
            {
                tempGroupByRootOrdersId.ForEach(p =>
                {
                    // Failing groups are removed from the dictionary before the ids are collected.
                    productOrdersGroupByTopId.Remove(p);
                });
            }
            var res = new List<double>();
            foreach (var rootOrderId in productOrdersGroupByTopId.Keys)
            {
                // The remaining keys are the top order ids returned.
                res.Add(rootOrderId.Value);
            }
            
            return res;
        }

        #region 物料计划模块扩展提供的服务
        /// <summary>
        /// 获取指定日期送货的订单
        /// </summary>
        /// <param name="deadline"></param>
        /// <returns></returns>
        public virtual List<DemandInfo> GetAssignDemandProductOrderListNotGen(DateTime deadline)
        {
            // Originated orders due on or before the deadline become demand rows. The left join
            // keeps orders without a customer, giving them a null CustomerName. Product and item
            // fields both come from the order's item, and the start, end and delivery dates are
            // all RequireDelivery.
            var demands = Query<ProductOrder>().Where(p => p.RequireDelivery <= deadline && p.OrderState == ProductOrderState.Originated)
                .LeftJoin<CYVIVO.CSM.Customers.Customer>((p, c) => p.CustomerId == c.Id)
                .Select<CYVIVO.CSM.Customers.Customer>((p, c) => new
                {
                    Id = p.Id,
                    ProductId = p.ItemId,
                    ProductExtProp = p.ItemExtProp,
                    ProductExtPropName = p.ItemExtPropName,
                    ItemId = p.ItemId,
                    ItemExtProp = p.ItemExtProp,
                    ItemExtPropName = p.ItemExtPropName,
                    FactoryId = p.FactoryId,
                    CustomerId = p.CustomerId,
                    SaleCode = p.SaleNo,
                    TopOrderCode = p.TopOrder.Code,
                    OrderID = p.Id,
                    OrderCode = p.Code,
                    PlanAmount = p.Qty,
                    RequireStartDate = p.RequireDelivery,
                    RequireEndDate = p.RequireDelivery,
                    Delivery = p.RequireDelivery,
                    ReleaseStatus = ReleaseStatus.None,
                    RouteId = p.ProcessTechRouteId,
                    CustomerName = c.Name,
                    ProductBomId = p.ProductBomId,
                }).ToList<DemandInfo>().ToList();
            // SetSaleCodeLineNo is applied to every row after the query is materialised.
            demands.ForEach(p => p.SetSaleCodeLineNo());
            return demands;
        }
        /// <summary>
        /// 获取订单需求
        /// </summary>
        /// <param name="deadline"></param>
        /// <returns></returns>
        public virtual List<DemandInfo> GetAssignDemandProductOrderListGened(DateTime deadline)
        {
            // Tech orders in these four states are excluded from the demand.
            List<ProcessTechOrderState> states = new List<ProcessTechOrderState>()
            {
                ProcessTechOrderState.ApprovedExecuted,
                ProcessTechOrderState.Executed,
                ProcessTechOrderState.Stoped,
                ProcessTechOrderState.Completed,
            };
            // The inner join to tech orders gives one row per qualifying tech order, with the
            // product taken from the tech order's item. Orders must be Created with a
            // PromiseDelivery strictly before the deadline, and tech orders must have no
            // SuggestEnd and a ProcessTechItemId.
            var tmpDemands = Query<ProductOrder>()
            .Join<ProcessTechOrder>((po, pto) => pto.ProductOrderId == po.Id)
           .LeftJoin<CYVIVO.CSM.Customers.Customer>((p, c) => p.CustomerId == c.Id)
          .Where<ProcessTechOrder>((p, pto) => p.PromiseDelivery < deadline && p.OrderState == ProductOrderState.Created 
          && pto.SuggestEnd == null && (!states.Contains(pto.OrderState)) && pto.ProcessTechItemId != null)
                .Select<ProcessTechOrder, CYVIVO.CSM.Customers.Customer>((p, pto, c) => new
                {
                    Id = p.Id,
                    ProductId = pto.ProcessTechItemId,
                    ProductExtProp = pto.ItemExtProp,
                    ProductExtPropName = pto.ItemExtPropName,
                    ItemId = pto.ProcessTechItemId,
                    ItemExtProp = pto.ItemExtProp,
                    ItemExtPropName = pto.ItemExtPropName,
                    FactoryId = p.FactoryId,
                    CustomerId = p.CustomerId,
                    SaleCode = p.SaleNo,
                    TopOrderCode = p.TopOrder.Code,
                    OrderID = p.Id,
                    OrderCode = p.Code,
                    PlanAmount = p.Qty,
                    RequireStartDate = p.RequireDelivery,
                    RequireEndDate = p.RequireDelivery,
                    Delivery = p.RequireDelivery,
                    ReleaseStatus = ReleaseStatus.None,
                    RouteId = p.ProcessTechRouteId,
                    TechOrderId = pto.Id,
                    TechOrderCode = pto.Code,
                    CustomerName = c.Name,
                    ProductBomId = p.ProductBomId,
                }).ToList<DemandInfo>().ToList();
            // SetSaleCodeLineNo is applied to every row after the query is materialised.
            tmpDemands.ForEach(p => p.SetSaleCodeLineNo());
            return tmpDemands;
        }
        #endregion

        /// <summary>
        /// 是否安排计划
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        public virtual bool IsArrangePlan(DateTime startDate, DateTime endDate)
        {
            // Open-ended overlap test. An order with SuggestStart 1 and SuggestEnd 3 against a
            // window of 3..5 does not count, because its end is not greater than the start of the
            // window.
            var count = Query<ProductOrder>()
                .Where(p => p.SuggestStart != null && p.SuggestEnd != null && p.SuggestStart < endDate && p.SuggestEnd > startDate).Count();
            return count > 0;
        }

        /// <summary>
        /// 全部客户（Id、编码、名称）
        /// </summary>
        public virtual List<CYVIVO.CSM.Customers.SimpleCustomerViewModel> GetAllCustomer()
        {
            // Loads every customer, then projects Id, Code and Name in memory.
            return Query<CYVIVO.CSM.Customers.Customer>().ToList()
                .Select(p => new CYVIVO.CSM.Customers.SimpleCustomerViewModel { Id = p.Id, Code = p.Code, Name = p.Name }).ToList();
        }

        /// <summary>
        /// 生产订单所用物料的排程信息（每个物料一行）
        /// </summary>
        public virtual List<ScheduleItemInfo> GetScheduleItemInfos()
        {
            // Loads all product orders to collect distinct item ids, then fetches those items in
            // batches and maps them one per item.
            var itemIds = Query<ProductOrder>().ToList().Select(p => p.ItemId).Distinct().ToList();
            return itemIds.SplitContains(tmpIds => Query<CYVIVO.Items.Item>().Where(p => tmpIds.Contains(p.Id)).ToList())
                .Select(p => new ScheduleItemInfo { ItemId = p.Id, Code = p.Code, Name = p.Name, SpecificationModel = p.SpecificationModel, ItemSourceType = p.ItemSourceType })
                .ToList();
        }

        /// <summary>
        /// 某日期以后建立的生产订单所用物料的简要信息（每个物料一行）
        /// </summary>
        public virtual List<SimpleItemInfo> GetSimpleItemInfos(DateTime fromDate)
        {
            // Only orders created on or after fromDate contribute item ids.
            var itemIds = Query<ProductOrder>().Where(p => p.CreateDate >= fromDate).ToList().Select(p => p.ItemId).Distinct().ToList();
            return itemIds.SplitContains(tmpIds => Query<CYVIVO.Items.Item>().Where(p => tmpIds.Contains(p.Id)).ToList())
                .Select(p => new SimpleItemInfo { ItemId = p.Id, ItemCode = p.Code, ItemName = p.Name, ModelId = p.ModelId })
                .ToList();
        }

        /// <summary>
        /// 作为供应的生产订单：未生成、已生成（未排）且承诺交期不晚于截止日期
        /// </summary>
        public virtual List<SupplyProductOrderInfo> GetSupplyProductOrderInfos(DateTime deadline)
        {
            // Orders in UNGENERATE or GENERATE state with PromiseDelivery on or before the
            // deadline are returned. SuggestStart maps to SuggestDate, SuggestEnd to PlanDate and
            // Qty to AvailableQty.
            return Query<ProductOrder>()
                .Where(p => (p.OrderState == ProductOrderState.UNGENERATE || p.OrderState == ProductOrderState.GENERATE) && p.PromiseDelivery <= deadline)
                .ToList()
                .Select(p => new SupplyProductOrderInfo
                {
                    SupplyId = p.Id,
                    ItemId = p.ItemId,
                    SuggestDate = p.SuggestStart,
                    PromiseDelivery = p.PromiseDelivery,
                    PlanDate = p.SuggestEnd,
                    AvailableQty = p.Qty,
                    Priority = p.Priority,
                    ItemExtProp = p.ItemExtProp,
                    ItemExtPropName = p.ItemExtPropName,
                }).ToList();
        }

        /// <summary>
        /// 在制供应：已下达、生产中的生产订单，按承诺交期供应其数量
        /// </summary>
        public virtual List<SupplyData> GetWipSupplyData()
        {
            // Orders in these three states count as work in progress, and each supplies its Qty at
            // its PromiseDelivery.
            var states = new List<ProductOrderState> { ProductOrderState.PARTIALRELEASE, ProductOrderState.RELEASE, ProductOrderState.PARTIALCOMPLETE };
            return Query<ProductOrder>().Where(p => states.Contains(p.OrderState)).ToList()
                .Select(p => new SupplyData
                {
                    OrderId = p.Id,
                    OrderCode = p.Code,
                    ItemId = p.ItemId,
                    Qty = p.Qty,
                    Priority = p.Priority,
                    Delivery = p.PromiseDelivery,
                    SupplyType = DemandSupplyType.Wip,
                }).ToList();
        }

        /// <summary>
        /// 获取需要清理的生产订单编码:
        /// 1、生产订单已完成
        /// 2、要求交期早于当前日期一个月
        /// </summary>
        /// <returns></returns>
        public virtual List<string> GetProOrderCodesToClear()
        {
            // The cut-off is thirty days before today and is strict, so an order due exactly on
            // that day is kept.
            DateTime lastMonth = DateTime.Today.AddDays(-30);
            return Query<ProductOrder>().Where(p => p.OrderState == ProductOrderState.Completed && p.RequireDelivery < lastMonth)
                .Select(p => p.Code).ToList<string>().ToList();
        }

        #region 物料模块提供的回调服务接口
        /// <summary>
        /// 更新处理防缺料日期
        /// </summary>
        /// <param name="demandInfoList"></param>
        public virtual void UpdateRawMaterialDate(List<DemandCallBackInfo> demandInfoList)
        {
            // Only callbacks whose source is a production order are used.
            var orders = demandInfoList.Where(p => p.DemandSourceType == DemandSourceType.ProductOrder).ToList();
           var tmpOrGroups = orders.Where(p => p.KittingState == KittingState.None || p.ExpectKittingDate == null)
                .ToList();
            // 如果齐套状态为无，则清空防缺料日期
            if (tmpOrGroups.Count > 0)
            {
                // Orders with no kitting state or no expected kitting date have their date cleared
                // to null.
                var poDemandIds = tmpOrGroups.Select(p => p.ProductOrderCode).Distinct().ToList();
                UpdateRawMaterialDate(poDemandIds,null);
            }
            
            // The rest are grouped by expected kitting date, so each date needs one update.
            // Clearing runs first, so a code that appears in both sets ends up with the date.
            var groups = orders.Where(p => p.KittingState!=KittingState.None && p.ExpectKittingDate!=null)
                .GroupBy(p => p.ExpectKittingDate.Value).ToDictionary(p => p.Key, p => p.ToList());
            foreach (var groupKey in groups)
            {
                // ProductOrderCode values are matched against order Code in the update.
                var poIds = groupKey.Value.Select(p => p.ProductOrderCode).Distinct().ToList();
                UpdateRawMaterialDate(poIds,groupKey.Key);
            }
        }

        /// <summary>
        ///   更新生产订单的防缺料日期
        /// </summary>
        /// <param name="poCodes"></param>
        /// <param name="rawMaterialDate"></param>
        public virtual void UpdateRawMaterialDate(List<string> poCodes, DateTime? rawMaterialDate)
        {
            poCodes.SplitDataExecute((tmpCodes =>
            {
                // Issues a bulk update for each batch of codes without loading entities, writing
                // the same date to all of them.
                DB.Update<ProductOrder>().Set(p => p.RawMaterialDate, rawMaterialDate)
                    .Where(p => tmpCodes.Contains(p.Code)).Execute();
            }));
        }


        /// <summary>
        ///更新生产订单的防缺料日期：取动料的最后1条制程任务单的预计开始时间
        /// </summary>
        /// <param name="productOrderIds"></param>
        /// <param name="rawMaterialDate"></param>
        public virtual void UpdateRawMaterialDateAccdToTheLastPTO(List<double> productOrderIds, DateTime? rawMaterialDate)
        {
            productOrderIds.SplitDataExecute((tmpIds =>
            {
                // Writes the supplied date to the orders by id in batches; the date itself is
                // decided by the caller.
                DB.Update<ProductOrder>().Set(p => p.RawMaterialDate, rawMaterialDate)
                    .Where(p => tmpIds.Contains(p.Id)).Execute();
            }));
        }
        #endregion

        #region 物料计划模块提供的服务
        /// <summary>
        /// 获取生产订单Id和物料部分数据字典
        /// Tuple第一项的物料代码，第二项是物料名称，第三项是扩展属性名称
        /// </summary>
        /// <param name="productOrderIds"></param>
        /// <returns></returns>
        public virtual Dictionary<double, Tuple<string, string, string>> GetOrderIdProductInfoDic(List<double> productOrderIds)
        {
            // The inner join to Item leaves out orders whose item row is missing. Several rows for
            // one id collapse to the first one.
            var itemList = Query<ProductOrder>()
                .Join<Item>((po, it) => po.ItemId == it.Id)
                .Where(p => productOrderIds.Contains(p.Id))
                .Select<Item>((po, it) => new {Id = po.Id, ItemCode = it.Code, ItemName = it.Name, ItemExtPropName=po.ItemExtPropName}).ToList<ProductOrderItemInfo>();
            return itemList.GroupBy(p => p.Id).ToDictionary(p => p.Key, p => new Tuple<string, string, string>(p.First().ItemCode, p.First().ItemName, p.First().ItemExtPropName));
        }

        /// <summary>
        /// 根据生产订单ID获取生产订单编码
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public virtual Dictionary<double, string> GetCodesByIds(List<double> ids)
        {
            // Loads the orders and maps each id to its code.
            return Query<ProductOrder>().Where(p => ids.Contains(p.Id)).ToList()
                .GroupBy(p => p.Id).ToDictionary(p => p.Key, p => p.First().Code);
        }

        /// <summary>
        /// 根据生产订单Id获取上层订单
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public virtual Dictionary<double, string> GerUpOrderCodeByIds(List<double> ids)
        {
            // For each lower order (RelationProductOrderId), returns the code of an upper order
            // linked to it through a relation. When there are several upper orders, only the first
            // is kept.
            var tup = Query<ProductOrderRelation>().Join<ProductOrder>((re, po) => re.ProductOrderId == po.Id)
                .Where(re => ids.Contains(re.RelationProductOrderId))
                .Select<ProductOrder>((re, po) => new {Code = po.Code, NextOrderId = re.RelationProductOrderId}).ToList<RelationInfo>();
            return tup.GroupBy(p => p.NextOrderId).ToDictionary(p => p.Key, p => p.First().Code);
        }


        /// <summary>
        /// 根据生产订单编号列表获取工艺路线Id列表
        /// </summary>
        /// <param name="productOrderCodes"></param>
        /// <returns></returns>
        public virtual List<double> GetProcTechRouteIdByProdOrderCodes(List<string> productOrderCodes)
        {
            // Route ids are de-duplicated within each batch, and orders without a route are
            // skipped.
            return productOrderCodes.SplitContains(tmpCodes => Query<ProductOrder>().Where(p => tmpCodes.Contains(p.Code) && p.ProcessTechRouteId != null)
            .Select(p => p.ProcessTechRouteId).ToList<double>().Distinct().ToList());
        }

        /// <summary>
        /// 根据销售订单编号判断是否此订单是否存在生产订单
        /// </summary>
        /// <param name="saleNo"></param>
        /// <returns></returns>
        public virtual bool ExsitProductOrderBySaleNo(string saleNo)
        {
            // Exact match on SaleNo.
            return Query<ProductOrder>().Where(p => p.SaleNo == saleNo).Count() > 0;
        }

        /// <summary>
        /// 是否存在指定bomID为productBomId的生产订单
        /// </summary>
        /// <param name="bomId"></param>
        /// <returns></returns>
        public virtual bool ExsitAppointedProductBomProductOrder(double bomId)
        {
            // True when any order names this BOM id.
            return Query<ProductOrder>().Where(p => p.ProductBomId ==bomId).Count() > 0;
        }
        #endregion

        #region 详情校验、余料查询接口
        /// <summary>
        /// 校验BOM是否允许置为空
        /// </summary>
        public virtual void CanEditToNull(ProductOrder po)
        {
            // The checks run in order and the first that fails throws: a sale number is set, the
            // order is not Originated, it has relations, or it has no item. A null order passes.
            if (po == null) return;
            if (po.SaleNo.IsNotEmpty())
            {
                throw new ValidationException("此BOM由需求管理指定，不允许在生产订单中修改BOM版本号！");
            }
            if (po.OrderState != ProductOrderState.Originated)
            {
                throw new ValidationException("此单状态不为【未生成】，不允许修改BOM版本号！");
            }
            if (po.ProductOrderRelationList.Count > 0)
            {
                throw new ValidationException("此单已进行订单展开，不允许修改BOM版本号！");
            }
            if (po.ItemId <= 0)
            {
                throw new ValidationException("请先维护物料！");
            }
        }

        #endregion

        /// <summary>
        /// Returns null when the order is missing or has no customer; otherwise returns the
        /// eager-loaded Customer.
        /// </summary>
        public virtual CSM.Customers.Customer GetCustomerByProductOrderId(double productOrderId)
        {
            var productOrderList = this.Query<ProductOrder>()
                .Where(p => p.Id == productOrderId && p.CustomerId != null).ToList(eagerLoadOptions: new EagerLoadOptions().LoadWith(ProductOrder.CustomerProperty));
            var result = productOrderList.FirstOrDefault();
            if (result == null)
            {
                return null;
            }
            return result.Customer;
        }
    }
}
