/*
 * Reads push and pull material preparation settings and starts the pull preparation run through
 * StockOrderPullService. The pull run resolves the service, runs it, then returns the order info
 * list from that same instance. The push lookup deduplicates resource Ids and queries by demand
 * mode in batches.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.LES.Commons;
using CYVIVO.LES.StockOrders.Service;

namespace CYVIVO.LES.PrepareItems
{
    /// <summary>
    /// 备料配置控制器：拉式/推式备料配置的查询与拉式备料调度
    /// </summary>
    public class PrepareItemController : DomainController
    {
        /// <summary>
        /// 拉式备料调度：按拉式备料配置生成缺料拉料备料单
        /// </summary>
        public virtual List<PullCreateStockOrderInfo> GetPrepareItemPullList()
        {
            // The run and the read of CreateStockOrderInfos must use this one resolved instance,
            // and the read must come after CreatePullStockOrder.
            var service = AppRuntime.Service.Resolve<StockOrderPullService>();
            service.CreatePullStockOrder();
            return service.CreateStockOrderInfos;
        }

        /// <summary>
        /// 可参与拉式备料的配置（物料、仓库与需求方式都已维护）
        /// </summary>
        public virtual EntityList<PrepareItemPull> GetPullItemPrepareItemPulls()
        {
            return Query<PrepareItemPull>().Where(p => p.ItemId != null && p.WarehouseId != null && p.DemandType != null).ToList();
        }

        /// <summary>
        /// 所有推式备料配置
        /// </summary>
        public virtual EntityList<PrepareItemPush> GetPrepareItemPushs()
        {
            return Query<PrepareItemPush>().ToList();
        }

        /// <summary>
        /// 按需求方式获取资源（产线）的推式备料配置
        /// </summary>
        public virtual EntityList<PrepareItemPush> GetPushItems(DemandMode demandMode, List<double> resourceIds)
        {
            // A null list is treated as empty. Duplicate Ids are removed, so the same resource is
            // not queried twice.
            var ids = (resourceIds ?? new List<double>()).Distinct().ToList();
            if (ids.Count == 0) return new EntityList<PrepareItemPush>();
            // SplitContains receives the id list and a query over a subset temp. The ResourceId
            // null check comes before the cast, so rows without a resource are never cast.
            return ids.SplitContains(temp => Query<PrepareItemPush>().Where(p => p.DemandType == demandMode && p.ResourceId != null && temp.Contains((double)p.ResourceId)).ToList());
        }
    }
}
