/*
 * Reads stock-order labels by order, by detail line or by label number, and resolves returned item
 * labels to the stock-order labels they came from. GetSnsForReturn reads ItemLabel rows to get
 * their OriginalLabel values. It then checks both the given numbers and those originals against
 * StockOrderSn in a single query. GetStockOrderSnsForReturn keeps only labels whose receive state
 * allows a return.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.Common.Service;
using CYVIVO.Domain;
using CYVIVO.Packages.ItemLabels;

namespace CYVIVO.LES.StockOrders.Service
{
    /// <summary>
    /// 备料单标签服务
    /// </summary>
    public class StockOrderSnService : DomainService
    {
        /// <summary>
        /// 备料单的全部标签
        /// </summary>
        public virtual EntityList<StockOrderSn> GetStockOrderSns(double stockOrderId)
        {
            return RF.Query<StockOrderSn>().Where(p => p.StockOrderId == stockOrderId).ToList();
        }

        /// <summary>
        /// 按标签号取备料单标签（最近的一条）
        /// </summary>
        public virtual StockOrderSn GetStockOrderSnBySn(string sn, EagerLoadOptions elo = null)
        {
            if (string.IsNullOrEmpty(sn)) return null;
            // When one number appears on several rows, the row with the highest Id wins. All
            // matches are loaded and sorted in memory.
            return RF.Query<StockOrderSn>().Where(p => p.Sn == sn).ToList(null, elo)
                .OrderByDescending(p => p.Id).FirstOrDefault();
        }

        /// <summary>
        /// 备料单明细的全部标签
        /// </summary>
        public virtual EntityList<StockOrderSn> GetStockOrderSnByDtId(double stockOrderDetailId, EagerLoadOptions elo = null)
        {
            return RF.Query<StockOrderSn>().Where(p => p.StockOrderDetailId == stockOrderDetailId).ToList(null, elo);
        }
    
        /// <summary>
        /// 退料标签对应的备料单标签：键为备料单标签号，值为退回的标签号。
        /// 退回的标签本身是备料单标签时取它本身，否则取它的原始标签。
        /// </summary>
        public virtual Dictionary<string, string> GetSnsForReturn(List<string> labelNos)
        {
            var result = new Dictionary<string, string>();
            if (labelNos == null || labelNos.Count == 0) return result;
            var labels = RF.Query<ItemLabel>().Where(p => labelNos.Contains(p.Label)).ToList();
            // ToDictionary throws if two loaded ItemLabel rows share the same Label.
            var originals = labels.ToDictionary(p => p.Label, p => p.OriginalLabel);
            // The candidates are the given numbers plus their non-empty originals, de-duplicated,
            // so one query covers both lookups.
            var candidates = labelNos.Concat(labels.Where(p => !string.IsNullOrEmpty(p.OriginalLabel)).Select(p => p.OriginalLabel)).Distinct().ToList();
            var stockSns = RF.Query<StockOrderSn>().Where(p => candidates.Contains(p.Sn)).ToList().Select(p => p.Sn).ToHashSet();
            foreach (var labelNo in labelNos.Distinct())
            {
                string key = null;
                // A label that is itself a stock-order label takes precedence over its original.
                // Example: B has original A and only A is a stock-order label, so A maps to B.
                if (stockSns.Contains(labelNo)) key = labelNo;
                else if (originals.TryGetValue(labelNo, out var original) && !string.IsNullOrEmpty(original) && stockSns.Contains(original)) key = original;
                // Only the first returned label per key is kept. If B and C both resolve to A, the
                // result is {A: B}.
                if (key != null && !result.ContainsKey(key)) result.Add(key, labelNo);
            }
            return result;
        }

        /// <summary>
        /// 可退料的备料单标签：已接收且未全部退回
        /// </summary>
        public virtual EntityList<StockOrderSn> GetStockOrderSnsForReturn(List<string> sns)
        {
            if (sns == null || sns.Count == 0) return new EntityList<StockOrderSn>();
            // Received, ManualReceived and PartReturn pass; None, Open, Returned and null states
            // do not.
            return RF.Query<StockOrderSn>().Where(p => sns.Contains(p.Sn)
                    && (p.State == ReceiveState.Received || p.State == ReceiveState.ManualReceived || p.State == ReceiveState.PartReturn))
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
