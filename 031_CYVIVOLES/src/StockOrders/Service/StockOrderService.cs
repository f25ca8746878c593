/*
 * Serves stock-preparation orders (备料单). It loads them by number or by Id, works out a lead time
 * from push preparation settings, rolls detail quantities up into the order state, submits created
 * orders and issues order numbers from the configured number rule. UpdateStockOrderState changes
 * the entity in memory only, so the caller has to save it. SubmitStockOrders loads its orders
 * through GetStockOrderByIds and saves them itself. GetStockOrderNo is GetStockOrderNoList called
 * with a count of one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Core.Common.Service;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.MES.WorkOrders.Models;
using CYVIVO.LES.PrepareItems;
using CYVIVO.LES.StockOrders.Configs;

namespace CYVIVO.LES.StockOrders.Service
{
    /// <summary>
    /// 备料单服务
    /// </summary>
    public class StockOrderService : DomainService
    {
        /// <summary>
        /// 按单号获取备料单
        /// </summary>
        public virtual EntityList<StockOrder> GetStockOrderByNos(List<string> nos, EagerLoadOptions elo)
        {
            // A null or empty number list returns an empty list without running a query.
            if (nos == null || nos.Count == 0) return new EntityList<StockOrder>();
            return RF.Query<StockOrder>().Where(p => nos.Contains(p.No)).ToList(null, elo);
        }

        /// <summary>
        /// 备料提前时间（小时）：工单资源的推式备料配置中最长的备料时间；无资源或无配置时为 0
        /// </summary>
        public virtual decimal GetMeter(WoInfoForLes woInfoForLes)
        {
            if (woInfoForLes.ResourceId == null) return 0;
            // All matching rows are loaded first, then Max runs over the nullable PreparationTime.
            // Max skips null values and yields null when the resource has no rows, and ?? turns
            // that null into 0. For times 2, null and 5 the result is 5.
            return RF.Query<PrepareItemPush>().Where(p => p.ResourceId == woInfoForLes.ResourceId).ToList().Max(p => p.PreparationTime) ?? 0;
        }

        /// <summary>
        /// 按Id获取备料单
        /// </summary>
        public virtual EntityList<StockOrder> GetStockOrderByIds(List<double> ids)
        {
            if (ids == null || ids.Count == 0) return new EntityList<StockOrder>();
            // View properties are eager-loaded, so values read through references, such as WoNo,
            // are filled.
            return RF.Query<StockOrder>().Where(p => ids.Contains(p.Id)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 按明细的发货、接收数量汇总更新备料单状态（不保存）。接收的判断在后，覆盖发货的状态；两者都为 0 时状态不变。
        /// </summary>
        public virtual void UpdateStockOrderState(StockOrder stockOrder, EntityList<StockOrderDetail> stockOrderDetails)
        {
            // Example: lines with Qty 10 and 5 give a total of 15. A ShipQty total of 15 sets
            // AllShipped, and a ReceiveQty total of 6 then replaces it with PartiallyReceived.
            var totalQty = stockOrderDetails.Sum(p => p.Qty);
            var shipQty = stockOrderDetails.Sum(p => p.ShipQty);
            var receiveQty = stockOrderDetails.Sum(p => p.ReceiveQty);
            // When nothing has been shipped or received, the existing state stays as it was.
            if (shipQty > 0)
            {
                stockOrder.StockState = shipQty >= totalQty ? StockState.AllShipped : StockState.PartiallyShipped;
            }
            if (receiveQty > 0)
            {
                stockOrder.StockState = receiveQty >= totalQty ? StockState.AllReceived : StockState.PartiallyReceived;
            }
        }

        /// <summary>
        /// 提交备料单：isSubmit 为真时，把已创建的备料单置为已提交并保存；否则不做处理
        /// </summary>
        public virtual void SubmitStockOrders(List<double> ids, bool isSubmit)
        {
            if (!isSubmit || ids == null || ids.Count == 0) return;
            var stockOrders = GetStockOrderByIds(ids);
            // Only orders still in Created move to Commited; orders in any other state keep
            // theirs.
            var submitOrders = stockOrders.Where(p => p.StockState == StockState.Created).ToList();
            if (submitOrders.Count == 0) return;
            submitOrders.ForEach(p => p.StockState = StockState.Commited);
            // The full loaded list is passed to RF.Save, not only the orders changed above.
            RF.Save(stockOrders);
        }

        /// <summary>
        /// 备料单配置
        /// </summary>
        public virtual StockOrderAuditConfigValue GetStockOrderConfig()
        {
            return ConfigService.GetConfig<StockOrderAuditConfigValue>(new StockOrderAuditConfig(), typeof(StockOrder));
        }

        /// <summary>
        /// 生成一个备料单号
        /// </summary>
        public virtual string GetStockOrderNo()
        {
            // First throws if the generator returns no number.
            return GetStockOrderNoList(1).First();
        }

        /// <summary>
        /// 按备料单号生成规则生成 qty 个单号
        /// </summary>
        public virtual List<string> GetStockOrderNoList(int qty)
        {
            var noConfig = ConfigService.GetConfig(new NoConfig(), typeof(StockOrder));
            // A missing number config, or a config without a rule, stops generation with a
            // localized validation error.
            if (noConfig == null || noConfig.BacodeRule == null)
            {
                throw new ValidationException("未找到备料单号生成规则,请检查规则配置".L10N());
            }
            // GenerateSegment is asked for all qty numbers from the rule's Id in one call, and the
            // result is materialized as a list.
            return AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(noConfig.BacodeRule.Id, qty).ToList();
        }
    }
}
