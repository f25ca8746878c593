/*
 * Provides the core pile queries and updates, keyed by pile code or serial number. Large key lists
 * are processed in batches of 1000, so each query or statement carries at most 1000 values in its
 * Contains list. Updates come in two forms: direct statements by code that skip loading, and
 * entity saves on piles the caller already holds. The other parts of the controller build on
 * GetPile and GetPiles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Inventory.Commom;
using CYVIVO.ObjectModel;

namespace CYVIVO.Inventory.Piles
{
    /// <summary>
    /// 垛（托盘）控制器
    /// </summary>
    public partial class PileController : DomainController
    {
        /// <summary>
        /// 按垛号获取垛
        /// </summary>
        public virtual Pile GetPile(string code)
        {
            // Blank input returns null without a query. If several rows share a code, the first
            // one returned wins.
            if (string.IsNullOrWhiteSpace(code)) return null;
            return Query<Pile>().Where(p => p.Code == code).FirstOrDefault();
        }

        /// <summary>
        /// 按垛号集合获取垛
        /// </summary>
        public virtual EntityList<Pile> GetPiles(List<string> codes)
        {
            var list = new EntityList<Pile>();
            // Null, empty and duplicate codes are removed. For example, 1500 codes give queries of
            // 1000 and 500, with results appended in batch order. No codes give an empty list.
            var keys = (codes ?? new List<string>()).Where(p => !string.IsNullOrEmpty(p)).Distinct().ToList();
            for (int i = 0; i < keys.Count; i += 1000)
            {
                var part = keys.Skip(i).Take(1000).ToList();
                list.AddRange(Query<Pile>().Where(p => part.Contains(p.Code)).ToList());
            }
            return list;
        }

        /// <summary>
        /// 记录垛当前所在的单据与业务
        /// </summary>
        public virtual void UpdatePiles(List<string> codes, string billNo, BusinessType businessType)
        {
            var keys = (codes ?? new List<string>()).Where(p => !string.IsNullOrEmpty(p)).Distinct().ToList();
            for (int i = 0; i < keys.Count; i += 1000)
            {
                var part = keys.Skip(i).Take(1000).ToList();
                // The cast to BusinessType? matches the nullable type of the BusinessType property
                // being set.
                DB.Update<Pile>()
                    .Set(p => p.BillNo, billNo)
                    .Set(p => p.BusinessType, (BusinessType?)businessType)
                    .Where(p => part.Contains(p.Code))
                    .Execute();
            }
        }

        /// <summary>
        /// 记录垛当前所在的单据与业务
        /// </summary>
        public virtual void UpdatePiles(EntityList<Pile> piles, string billNo, BusinessType businessType)
        {
            // A null or empty list returns without saving.
            if (piles == null || piles.Count == 0) return;
            foreach (var pile in piles)
            {
                pile.BillNo = billNo;
                pile.BusinessType = businessType;
            }
            RF.Save(piles);
        }

        /// <summary>
        /// 按垛号更新垛（调用方给出 Set）
        /// </summary>
        public virtual void UpdatePile(string code, Action<EntityUpdater<Pile>> update)
        {
            // The caller's action adds Set clauses to an updater already filtered by code. The
            // statement runs once, after the action returns.
            var updater = DB.Update<Pile>().Where(p => p.Code == code);
            update(updater);
            updater.Execute();
        }

        /// <summary>
        /// 垛的明细（可按货物状态过滤）
        /// </summary>
        public virtual EntityList<PileDetail> GetPileDetailsByPileId(double pileId, ItemState? itemState = null)
        {
            var query = Query<PileDetail>().Where(p => p.PileId == pileId);
            if (itemState.HasValue) query.Where(p => p.ItemState == itemState.Value);
            return query.ToList(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 某序列号所在的垛明细（可按货物状态过滤）
        /// </summary>
        public virtual EntityList<PileDetail> GetPileDetailsBySn(string sn, ItemState? itemState = null)
        {
            var query = Query<PileDetail>().Where(p => p.Sn == sn);
            if (itemState.HasValue) query.Where(p => p.ItemState == itemState.Value);
            return query.ToList(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 某序列号所在的垛明细数
        /// </summary>
        public virtual int GetPileDtlCountBySn(string sn)
        {
            // Counts matching rows in the database without loading them.
            return Query<PileDetail>().Where(p => p.Sn == sn).Count();
        }

        /// <summary>
        /// 传入序列号中已在垛上的序列号
        /// </summary>
        public virtual List<string> GetPileDtlSnsBySn(List<string> sns)
        {
            var result = new List<string>();
            var keys = (sns ?? new List<string>()).Where(p => !string.IsNullOrEmpty(p)).Distinct().ToList();
            for (int i = 0; i < keys.Count; i += 1000)
            {
                var part = keys.Skip(i).Take(1000).ToList();
                // Whole detail rows are loaded and then reduced to their Sn values.
                result.AddRange(Query<PileDetail>().Where(p => part.Contains(p.Sn)).ToList().Select(p => p.Sn));
            }
            // Distinct is applied because one serial number may appear on more than one detail
            // row.
            return result.Distinct().ToList();
        }
    }
}
