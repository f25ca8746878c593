/*
 * Manages the bindings between items and process routes (ItemPlanEx rows): it lists them, resolves
 * the routes bound to an item, reads the node items under a route or binding, and keeps each
 * item's default flag. Extended properties on a binding are held as two parallel
 * semicolon-separated strings. GetPlanExExtPropInfo parses them into ItemPropertyInfo lists, and
 * IsExtPropSame compares two sets; the duplicate checks and the default-switching methods rely on
 * this pair. Changing a default clears the old flag and then sets the new one. SetItemDefaultById
 * and SetDefaultById wrap both steps in one transaction scope on the APS connection, while
 * SetDefaultByItemId and SetDefaultByItemIdAndExtProp issue a single update without a scope.
 */
using CYVIVO.APS.Common;
using CYVIVO.APS.Items.Models;
using CYVIVO.APS.ProcessTechRoutes;
using CYVIVO.APS.ProcessTechs;
using CYVIVO.Core.Common;
using CYVIVO.Core.Items;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.EventMessages;
using CYVIVO.Items;
using CYVIVO.Items.ProductBoms;
using CYVIVO.Items.ProductBoms.Models;
using CYVIVO.Resources;
using CYVIVO.Services;
using CYVIVO.Warehouses;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Item = CYVIVO.Items.Item;

namespace CYVIVO.APS.Items
{
    /// <summary>
    /// Domain controller whose virtual methods query and update ItemPlanEx bindings and the
    /// ProcessTechRNodeItem rows that hang off them.
    /// </summary>
    public class ItemPlanExController : DomainController
    {
        #region 业务逻辑

        #region 物料制程路线获取

        /// <summary>
        /// 获取物料表制程路线
        /// </summary>
        /// <param name="criteria">查询条件</param>
        /// <returns>获取物料表制程路线条件</returns>
        public virtual EntityList<ItemPlanEx> GetItemPlanList(ItemPlanExCriteria criteria)
        {
            // The right join against Item means, in SQL terms, that item rows without a matching
            // binding still reach the result before the filters run.
            var eq = Query<ItemPlanEx>();
            //联系物料表
            var eqi = eq.RightJoin<Item>((a, b) => a.ItemId == b.Id);
            // The code filter is a substring match and is skipped for an empty value, so a blank
            // criterion returns all items.
            if (criteria.ItemCode.IsNotEmpty())
                eqi.Where(p => p.Item.Code.Contains(criteria.ItemCode));

            if (criteria.ItemName.IsNotEmpty())
                eqi.Where(p => p.Item.Name.Contains(criteria.ItemName));

            // A route filter is applied only when a route id is supplied; item rows without a
            // binding have no route and cannot pass it.
            if (criteria.ProcessTechRouteId != null)
                eqi.Where(p => p.ProcessTechRouteId == criteria.ProcessTechRouteId);


            // Sorting and paging come from the criteria, and view properties are loaded eagerly so
            // callers can read display fields without further queries.
            return eqi.OrderBy(criteria.OrderInfoList).ToList(
                       criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty()
                       );
        }
        /// <summary>
        /// 物料在某扩展属性下绑定的制程路线（扩展属性为空表示不区分扩展属性的路线）
        /// </summary>
        public virtual EntityList<ProcessTechRoute> GetProcessTechRouteByItemAndExt(double itemId, string itemExtProp)
        {
            var query = this.Query<ItemPlanEx>().Where(p => p.ItemId == itemId);
            // An empty or null itemExtProp selects bindings whose ItemExtProp is null or "", which
            // are the routes that apply to the item whatever its properties are.
            if (string.IsNullOrEmpty(itemExtProp))
                query.Where(p => p.ItemExtProp == null || p.ItemExtProp == "");
            else
                query.Where(p => p.ItemExtProp == itemExtProp);
            // Route ids are collected in memory and de-duplicated, so two bindings to the same
            // route give that route only once in the second query.
            var routeIds = query.ToList().Select(p => p.ProcessTechRouteId).Distinct().ToList();
            return this.Query<ProcessTechRoute>().Where(p => routeIds.Contains(p.Id)).ToList();
        }

        /// <summary>
        /// 物料绑定的全部制程路线（不区分扩展属性）
        /// </summary>
        public virtual EntityList<ProcessTechRoute> GetProcessTechRoute(double itemId)
        {
            // Same two-step lookup as the method above, but with no property filter, so routes
            // bound under any property set are included.
            var routeIds = this.Query<ItemPlanEx>().Where(p => p.ItemId == itemId).ToList()
                .Select(p => p.ProcessTechRouteId).Distinct().ToList();
            return this.Query<ProcessTechRoute>().Where(p => routeIds.Contains(p.Id)).ToList();
        }

        /// <summary>
        /// 获取制程路线数据
        /// </summary>
        /// <returns>ItemProcessObject</returns>
        public virtual List<ItemProcessObject> GetItemProcessTechRouteList()
        {
            // Projects the (ItemId, ProcessTechRouteId) pair of every default binding into
            // ItemProcessObject; property-specific defaults are included and are not told apart
            // here.
            return this.Query<ItemPlanEx>().RightJoin<Item>((a, b) => a.ItemId == b.Id)
                       .Where(p => p.IsDefault)
                       .Select(s=> new { ItemId=s.ItemId, ProcessTechRouteId = s.ProcessTechRouteId })
                       .ToList<ItemProcessObject>()
                       .ToList();
        }
        /// <summary>
        /// 获取默认路线并且带属性
        /// </summary>
        /// <returns>ItemExtPropProcessObject</returns>
        public virtual List<ItemExtPropProcessObject> GetItemExtPropProcessTechRouteList()
        {
            // Same default-binding projection, with ItemExtPropName added so the caller can tell
            // which property set each default belongs to.
            return this.Query<ItemPlanEx>().RightJoin<Item>((a, b) => a.ItemId == b.Id)
                       .Where(p => p.IsDefault)
                       .Select(s => new { ItemId = s.ItemId, ItemExtPropName = s.ItemExtPropName, ProcessTechRouteId = s.ProcessTechRouteId })
                       .ToList<ItemExtPropProcessObject>()
                       .ToList();
        }

        /// <summary>
        /// 根据物料ID与路线ID获取节点物料
        /// </summary>
        /// <param name="itemIds"></param>
        /// <param name="routeIds"></param>
        /// <param name="elo"></param>
        /// <returns></returns>
        public virtual EntityList<ProcessTechRNodeItem> GetTechRNodeItemList(List<double> itemIds, List<double> routeIds, EagerLoadOptions elo)
        {
            // An empty route list returns an empty list without touching the database; an empty
            // item list is not short-circuited and goes to the query.
            if (routeIds.Count == 0)
                return new EntityList<ProcessTechRNodeItem>();

            // The Contains filters are built at run time from the property names, one over the
            // item ids and one over the route ids, using different parameter names.
            var itemIdExpression = ExpressionEx.CreateContainsExpression<ProcessTechRNodeItem>(itemIds, "x", ProcessTechRNodeItem.ItemIdProperty.Name);
            var routeIdExpression = ExpressionEx.CreateContainsExpression<ProcessTechRNodeItem>(routeIds, "y", ProcessTechRNodeItem.ProcessTechRouteIdProperty.Name);

            return Query<ProcessTechRNodeItem>().Where(itemIdExpression)
                   .Where(routeIdExpression)
                   .ToList(elo);
        }

        /// <summary>
        /// 通过ItemPlanId获取节点Item
        /// </summary>
        /// <param name="itemPlanExIds"></param>
        /// <returns></returns>
        public virtual EntityList<ProcessTechRNodeItem> GetItemIdsByPlanExId(double itemPlanExIds)
        {

            // Returns the node items of one binding with no eager loading, so related node and
            // process-tech data are not filled in.
            return this.Query<ProcessTechRNodeItem>()
                       .Where(p => p.ItemPlanExId == itemPlanExIds)
                       .ToList();
        }
        /// <summary>
        /// Loads every node item in the table and groups them by ItemPlanExId, so each key holds
        /// all node items of one binding.
        /// </summary>
        public virtual Dictionary<double, List<ProcessTechRNodeItem>> GetItemPlanExIdNodeItemsDic()
        {
            var nodeItems = this.Query<ProcessTechRNodeItem>()
                       .ToList();
            return nodeItems.GroupBy((p) => p.ItemPlanExId).ToDictionary((p) => p.Key, (p) => p.ToList());
        }

        public virtual EntityList<ProcessTechRNodeItem> GetItemIdsByPlanExIdElo(double itemPlanExIds)
        {
            // The route node, its process tech and the process tech item are loaded eagerly so the
            // loop below can fill the display fields without more queries.
            var elo = new EagerLoadOptions();
            elo.LoadWith(ProcessTechRNodeItem.ProcessTechRouteNodeProperty);
            elo.LoadWith(ProcessTechRouteNode.ProcessTechProperty);
            elo.LoadWith(ProcessTechRNodeItem.ProcessTechItemProperty);
            elo.LoadWithViewProperty();
            var nodeItems = this.Query<ProcessTechRNodeItem>()
                       .Where(p => p.ItemPlanExId == itemPlanExIds)
                       .ToList(elo);
            nodeItems.ForEach(item =>
            {
                // A missing route node or process tech leaves the code and name null.
                // ProcessTechItem is read without a null check, so each row needs a process tech
                // item.
                item.ProcessTechCode = item.ProcessTechRouteNode?.ProcessTech?.Code;
                item.ProcessTechName = item.ProcessTechRouteNode?.ProcessTech?.Name;
                item.ProcessTechItemName = item.ProcessTechItem.Name;
            });
            return nodeItems;
        }

        /// <summary>
        /// Returns the ProcessTechItemId (not ItemId) of every node item under the given bindings.
        /// Duplicates are kept when several bindings use the same process tech item.
        /// </summary>
        public virtual List<double> GetItemIdsByPlanExIds(List<double> itemPlanExIds)
        {
            return this.Query<ProcessTechRNodeItem>()
                       .Where(p => itemPlanExIds.Contains(p.ItemPlanExId))
                       .Select(p => p.ProcessTechItemId)
                       .ToList<double>()
                       .ToList();
        }
        /// <summary>
        /// Same eager loading and display-field fill as GetItemIdsByPlanExIdElo, but filtered by
        /// product item and route instead of by binding id.
        /// </summary>
        public virtual EntityList<ProcessTechRNodeItem> GetTechRNodeItemList2(double productId ,double routeId)
        {
            var elo = new EagerLoadOptions();
            elo.LoadWith(ProcessTechRNodeItem.ProcessTechRouteNodeProperty);
            elo.LoadWith(ProcessTechRouteNode.ProcessTechProperty);
            elo.LoadWith(ProcessTechRNodeItem.ProcessTechItemProperty);
            elo.LoadWithViewProperty();
            var nodeItems = this.Query<ProcessTechRNodeItem>()
                       .Where(p =>p.ItemId== productId && p.ProcessTechRouteId== routeId)
                       .ToList(elo);
            nodeItems.ForEach(item =>
            {
                item.ProcessTechCode = item.ProcessTechRouteNode?.ProcessTech?.Code;
                item.ProcessTechName = item.ProcessTechRouteNode?.ProcessTech?.Name;
                item.ProcessTechItemName= item.ProcessTechItem.Name;
            });
            return nodeItems;
        }

        #endregion

        #region 物料制程路线操做

        /// <summary>
        /// 展示提示
        /// </summary>
        /// <param name="id">Id</param>
        /// <param name="routeId">路线ID</param>
        /// <returns></returns>
        public virtual string ShowMsg(double id, double routeId)
        {
            // A warning is returned only when the stored binding has a route, that route differs
            // from routeId, and the old item/route pair is referenced by ProcessTechSamController.
            // A missing binding or an unchanged route returns null.
            var itemPlanEx = RF.GetById<ItemPlanEx>(id);
            if (itemPlanEx?.ProcessTechRoute != null)
                if (itemPlanEx.ProcessTechRouteId != routeId)
                {
                    var isReference = AppRuntime.Service.Resolve<ProcessTechSamController>().ProcessTechSamIsReferenceItem(itemPlanEx.ItemId, itemPlanEx.ProcessTechRouteId);
                    if (isReference)
                        return "物料:[{0}]之前绑定的制程路线[{1}]已存在工艺定额规则！".L10nFormat(itemPlanEx.Item.Code, itemPlanEx.ProcessTechRoute.Name);
                }
            return null;
        }


        /// <summary>
        /// 删除物料制程路线
        /// </summary>
        /// <param name="itemId">物料Id</param>
        public virtual void DelItemPlan(double itemId)
        {
            // Removes every binding of the item, across all routes and property sets, in one
            // delete statement.
            DB.Delete<ItemPlanEx>()
              .Where(p => p.ItemId == itemId)
              .Execute();
        }

        /// <summary>
        /// 制程路线存在性判断
        /// </summary>
        /// <param name="itemID">物料ID</param>
        /// <param name="processTechRouteId">制程路线ID</param>
        /// <returns>制程路线实体</returns>
        public virtual ItemPlanEx IsItemPlanExistence(double itemID, double processTechRouteId)
        {
            // Matches on item and route only, so any binding of that route is found whatever its
            // properties; null when there is none.
            return Query<ItemPlanEx>()
                   .Where(p => p.ItemId == itemID && p.ProcessTechRouteId == processTechRouteId)
                   .FirstOrDefault();
        }
        /// <summary>
        /// 无属性制程路线存在性判断
        /// </summary>
        /// <param name="itemID">物料ID</param>
        /// <param name="processTechRouteId">制程路线ID</param>
        /// <returns>制程路线实体</returns>
        public virtual ItemPlanEx IsItemPlanWithoutExtPropExistence(double itemID, double processTechRouteId)
        {

            // Only bindings whose ItemExtProp equals "" match here. A null ItemExtProp does not,
            // which differs from the null-or-empty test in GetProcessTechRouteByItemAndExt.
            return Query<ItemPlanEx>()
                   .Where(p => p.ItemId == itemID && p.ProcessTechRouteId == processTechRouteId && p.ItemExtProp == "")
                   .FirstOrDefault();
        }


        /// <summary>
        /// 设置默认制程路线
        /// </summary>
        /// <param name="itemID">物料ID</param>
        /// <param name="processTechRouteId">制程路线ID</param>
        public virtual void SetItemDefaultById(double itemID, double? processTechRouteId)
        {
            // Clearing and setting run in one scope, and Complete is reached only after both
            // updates, so the item is not committed with its default cleared and no new one set.
            using (var transactionScope = DbAccesserFactory.TransactionScope(ApsCoreEntityDataProvider.ConnectionStringName, System.Data.IsolationLevel.Unspecified))
            {
                // Only property-less defaults (ItemExtProp "") are cleared; defaults bound to a
                // property set stay as they are.
                DB.Update<ItemPlanEx>()
                  .Set(p => p.IsDefault, false)
                  .Where(p => p.ItemId == itemID && p.IsDefault && p.ItemExtProp == "")
                  .Execute();

                // A null route id only clears. For example, SetItemDefaultById(5, null) leaves
                // item 5 with no property-less default.
                if (processTechRouteId != null)
                    DB.Update<ItemPlanEx>()
                      .Set(p => p.IsDefault, true)
                      .Where(p => p.ItemId == itemID && p.ProcessTechRouteId == processTechRouteId.Value && p.ItemExtProp == "")
                      .Execute();
                transactionScope.Complete();
            }
        }

        /// <summary>
        /// 设置物料的制程路线
        /// </summary>
        /// <param name="itemPlanEx">制程路线表</param>
        /// <param name="processTechRouteId">路线ID</param>
        public virtual void SetItemProcessTechRoute(ItemPlanEx itemPlanEx, double? processTechRouteId)
        {
            // The route id is written to the Item entity itself, not to the binding row;
            // itemPlanEx.Item has to be loaded.
            Item item = itemPlanEx.Item;
            item.SetProcessTechRouteId(processTechRouteId);
            // Marking the item Modified makes the repository save it as an update.
            item.PersistenceStatus = PersistenceStatus.Modified;
            RepositoryFactory.Save(item);
        }

        /// <summary>
        /// 获取缺省的制作路线
        /// </summary>
        /// <param name="itemIds"></param>
        /// <returns></returns>
        public virtual EntityList<ItemPlanEx> GetDefaultItemPlanEx(List<double> itemIds)
        {
            // The route is loaded eagerly with each default binding so callers can read route
            // fields directly.
            var elo = new EagerLoadOptions();
            elo.LoadWith(ItemPlanEx.ProcessTechRouteProperty);

            // The ids reach the query as iIds from SplitContains instead of as the full itemIds
            // list.
            return itemIds.SplitContains(iIds =>
                {
                    return Query<ItemPlanEx>()
                           .Where(p => iIds.Contains(p.ItemId) && p.IsDefault)
                           .ToList(elo);
                });
        }

        /// <summary>
        /// 判断该物料下是否存在该制程路线
        /// </summary>
        /// <param name="itemIds">物料id列表</param>
        /// <returns></returns>
        public virtual EntityList<ItemPlanEx> GetItemPlanExList(List<double> itemIds)
        {
            // Same lookup as GetDefaultItemPlanEx without the IsDefault filter, returning every
            // binding of the items with its route loaded.
            var elo = new EagerLoadOptions();
            elo.LoadWith(ItemPlanEx.ProcessTechRouteProperty);
            return itemIds.SplitContains(iIds =>
            {
                return Query<ItemPlanEx>()
                       .Where(p => iIds.Contains(p.ItemId))
                       .ToList(elo);
            });
        }
        #endregion


        #endregion


        #region 检查项判定

        /// <summary>
        /// 设置默认属性
        /// </summary>
        /// <param name="id">Id</param>
        public virtual void SetDefaultById(double id)
        {
            // plan.ItemId is read straight from FirstOrDefault, and an item id of zero or less
            // returns before any update is made.
            var plan = Query<ItemPlanEx>().Where(p => p.Id == id).ToList().FirstOrDefault();
            double itemId = plan.ItemId;
            if (itemId <= 0) return;
            using (var transactionScope = DbAccesserFactory.TransactionScope(ApsCoreEntityDataProvider.ConnectionStringName, System.Data.IsolationLevel.Unspecified))
            {

                // A target with no properties clears the item's property-less defaults. Otherwise
                // the item's current defaults are scanned, and the first one whose property set
                // matches the target is cleared.
                List<ItemPropertyInfo> pvList = GetPlanExExtPropInfo(plan.ItemExtProp, plan.ItemExtPropName);
                if (pvList.Count == 0)
                    DB.Update<ItemPlanEx>()
                     .Set(p => p.IsDefault, false)
                     .Where(p => p.ItemId == itemId && p.ItemExtProp == "" && p.IsDefault)
                     .Execute();
                else
                {
                    var plans = Query<ItemPlanEx>().Where(p => p.ItemId == itemId && p.IsDefault).ToList();
                    foreach (var item in plans)
                    {
                        if (IsExtPropSame(pvList, item.ItemExtProp, item.ItemExtPropName))
                        {
                            DB.Update<ItemPlanEx>()
                                .Set(p => p.IsDefault, false)
                                .Where(p => p.Id == item.Id)
                                .Execute();
                            break;//判断该物料下仅存在一个默认的属性，将其他默认值去掉，跳出循环
                        }
                    }

                }
                // The target is flagged as default in both branches, after the clearing step,
                // inside the same scope.
                DB.Update<ItemPlanEx>()
                .Set(p => p.IsDefault, true)
                .Where(p => p.Id == id)
                .Execute();
                transactionScope.Complete();
            }
        }

        /// <summary>
        /// 值转换
        /// </summary>
        /// <param name="itemExtProp"></param>
        /// <param name="itemExtPropName"></param>
        /// <returns></returns>
        public virtual List<ItemPropertyInfo> GetPlanExExtPropInfo(string itemExtProp, string itemExtPropName)
        {
            // Parses the parallel strings by position. For example, itemExtProp "3:Red;7:XL" with
            // names "Color;Size" gives {DefinitionId 3, Value "Red", DefinitionName "Color"} and
            // {7, "XL", "Size"}.
            List<ItemPropertyInfo> pvList = new List<ItemPropertyInfo>();//物料属性转换
            // A null or empty property string yields an empty list, which the callers treat as a
            // property-less binding.
            if (itemExtProp.IsNullOrEmpty())
                return pvList;
            var pvstr = itemExtProp.Split(';');
            var propstr = itemExtPropName.Split(';');
            int propIndex = -1;
            foreach (string p in pvstr)
            {
                // propIndex starts at -1 so the first pass uses index 0, pairing each value pair
                // with the name at the same position. The name string therefore needs at least as
                // many parts.
                propIndex++;

                ItemPropertyInfo pv = new ItemPropertyInfo();
                pv.RelationId = 0;
                pv.DetailId = "";
                // Each value part must contain a colon and start with a number, or the indexing
                // and double.Parse throw.
                pv.Value = p.Split(':')[1];
                pv.DefinitionId = double.Parse(p.Split(':')[0]);
                pv.DefinitionName = propstr[propIndex].Split(':')[0];
                pv.PropertyGroup = "";
                pvList.Add(pv);
            }
            return pvList;
        }

        /// <summary>
        /// 查询该物料下属性与制程路线都相同的数量
        /// </summary>
        /// <param name="itemId">物料Id</param>
        /// <param name="extProp">属性</param>
        /// <param name="extPropName">属性名称</param>
        /// <param name="routeId">路线Id</param>
        /// <returns></returns>
        public virtual int GetPlanExByItemAndExtPropAndRoute(double itemId, string extProp, string extPropName, double routeId)
        {
            // Counts the item's bindings on the given route whose property set matches extProp;
            // zero means no binding with the same item, route and properties exists yet.
            List<ItemPropertyInfo> pvList = GetPlanExExtPropInfo(extProp, extPropName);
            EntityList<ItemPlanEx> eqi = Query<ItemPlanEx>()
                                     .Where(p => p.ItemId == itemId && p.ProcessTechRouteId == routeId)
                                     .ToList();
            int sum = 0;
            eqi.ForEach(ex => {
                if (IsExtPropSame(pvList, ex.ItemExtProp, ex.ItemExtPropName))
                {
                    sum++;
                }
            });
            return sum;
        }

        /// <summary>
        /// 判断该物料是否存在制程路线
        /// </summary>
        /// <param name="itemId">物料Id</param>
        /// <returns></returns>
        public virtual bool HasItemRoute(double itemId)
        {
            // True when the item has at least one binding, under any route or property set.
            return Query<ItemPlanEx>()
                    .Where(p => p.ItemId == itemId)
                    .Count() > 0;
        }
        /// <summary>
        /// 是否拥有相同物料相同属性的制程路线
        /// </summary>
        /// <param name="itemId">物料Id</param>
        /// <param name="extProp">属性</param>
        /// <param name="extPropName">属性名称</param>
        /// <returns></returns>
        public virtual bool HasItemAndExtPropRoute(double itemId, string extProp, string extPropName)
        {

            // All of the item's bindings are loaded and compared in memory, because property
            // matching is done by parsing strings and cannot be done in the query.
            var valueList = Query<ItemPlanEx>()
                                      .Where(p => p.ItemId == itemId)
                                      .ToList();
            List<ItemPropertyInfo> pvList = GetPlanExExtPropInfo(extProp, extPropName);
            foreach (var item in valueList)
            {
                if (IsExtPropSame(pvList, item.ItemExtProp, item.ItemExtPropName))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 通过ItemId设置其他为默认制程
        /// </summary> 
        /// <param name="itemId">物料ID</param>
        /// <param name="oldId">排除的Id</param>
        /// <returns>制程路线ID</returns>
        public virtual double SetDefaultByItemId(double itemId, double oldId)
        {
            // Picks the first non-default binding other than oldId, whatever its properties, and
            // flags it default. Other defaults are not cleared, and 0 is returned when no
            // candidate exists.
            var item = Query<ItemPlanEx>()
                    .Where(p => p.ItemId == itemId && p.Id != oldId && !p.IsDefault)
                    .ToList().FirstOrDefault();
            if (item == null) return 0;
            DB.Update<ItemPlanEx>()
                .Set(p => p.IsDefault, true)
                .Where(p => p.Id == item.Id)
                .Execute();
            return item.ProcessTechRouteId;
        }

        /// <summary>
        /// 通过ItemId设置其他为默认制程
        /// </summary>
        /// <param name="itemId">物料ID</param>
        /// <param name="extProp">属性</param>
        /// <param name="extPropName">属性名称</param>
        /// <param name="oldId">Id</param>
        /// <returns>制程路线ID</returns>
        public virtual double SetDefaultByItemIdAndExtProp(double itemId, string extProp, string extPropName, double oldId)
        {
            // Looks at every binding except oldId, whether or not it is already default, and flags
            // the first one whose property set matches. It returns that route id, or 0 when none
            // matches.
            EntityList<ItemPlanEx> eqi = Query<ItemPlanEx>()
                                     .Where(p => p.ItemId == itemId && p.Id != oldId)
                                     .ToList();
            List<ItemPropertyInfo> pvList = GetPlanExExtPropInfo(extProp, extPropName);
            foreach (var item in eqi)
            {
                if (IsExtPropSame(pvList, item.ItemExtProp, item.ItemExtPropName))
                {
                    DB.Update<ItemPlanEx>()
                      .Set(p => p.IsDefault, true)
                      .Where(p => p.Id == item.Id)
                      .Execute();
                    return item.ProcessTechRouteId;
                }
            }
            return 0;
        }

        /// <summary>
        /// 获取属性制程路线
        /// </summary>
        /// <param name="itemId">物料Id</param>
        /// <param name="routeId">路线Id</param>
        /// <returns></returns>
        public virtual ItemPlanEx GetItemPlanEx(double itemId, double routeId)
        {
            // Same filter as IsItemPlanExistence: the first binding of the item on the route,
            // whatever its properties.
            return Query<ItemPlanEx>()
                   .Where(p => p.ItemId == itemId && p.ProcessTechRouteId == routeId)
                   .FirstOrDefault();
        }
        /// <summary>
        /// 是否属性一致
        /// </summary>
        /// <param name="pvList">属性列表</param>
        /// <param name="extProp">属性</param>
        /// <param name="extPropName">属性名称</param>
        /// <returns></returns>
        public virtual bool IsExtPropSame(List<ItemPropertyInfo> pvList, string extProp, string extPropName)
        {
            // A null or empty pvList is replaced with a new empty list so its Count can be read
            // below.
            if (pvList.IsNullOrEmpty())
            {
                pvList = new List<ItemPropertyInfo>();
            }
            List<ItemPropertyInfo> standard = GetPlanExExtPropInfo(extProp, extPropName);
            // The larger of the two list sizes is passed to IntersectPropertyGroup. For example, 2
            // parsed entries against 3 stored entries passes 3.
            return pvList.IntersectPropertyGroup(standard, new List<int> { pvList.Count, standard.Count }.Max());
        }

        /// <summary>
        /// 根据item集合获取
        /// </summary>
        /// <returns></returns>
        public virtual List<ItemPlanExInfo> GetItemPlanExInfos(List<double> itemIds)
        {
            // Above 10000 ids the list is not used as a filter: default bindings of every item are
            // returned, including items not in itemIds.
            if (itemIds.Count > 10000)
            {
                return Query<ItemPlanEx>().Where(p => p.IsDefault)
                    .Select(p => new { IsDefault = p.IsDefault, ProcessTechRouteId = p.ProcessTechRouteId, ItemId = p.ItemId, ItemExtProp = p.ItemExtProp, ItemExtPropName = p.ItemExtPropName })
                    .ToList<ItemPlanExInfo>().ToList();
            }
            else
            {
                List<ItemPlanExInfo> infos = new List<ItemPlanExInfo>();
                // Otherwise the ids are handed to SplitDataExecute with size 1000, and each sons
                // subset's default bindings are appended to infos.
                itemIds.SplitDataExecute(sons =>
                {
                    var defaultInfos = Query<ItemPlanEx>().Where(p => p.IsDefault).Where(p => sons.Contains(p.ItemId))
           .Select(p => new { IsDefault = p.IsDefault, ProcessTechRouteId = p.ProcessTechRouteId, ItemId = p.ItemId, ItemExtProp = p.ItemExtProp, ItemExtPropName = p.ItemExtPropName })
           .ToList<ItemPlanExInfo>().ToList();
                    infos.AddRange(defaultInfos);
                }, 1000);

                return infos;
            }
          
        }

        /// <summary>
        /// 是否存在默认工艺路线
        /// </summary>

        /// <returns></returns>
        public virtual bool IsExsitDefault()
        {
            // True when any binding in the table, for any item, is flagged default.
            return Query<ItemPlanEx>()
                  .Where(p => p.IsDefault).Count()>0;
        }


        #endregion
    }

}
