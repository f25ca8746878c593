/*
 * Writes PileLog rows that snapshot a pile. CreatePileLog takes state and business from the pile
 * itself, while CreatePileLogs takes them from the caller. Both build each row through NewPileLog
 * and save right away.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Piles.Data;
using CYVIVO.Packages.Boxs;

namespace CYVIVO.Inventory.Piles
{
    public partial class PileController
    {
        /// <summary>
        /// 记录垛日志：垛当前的状态、单据、业务与位置；pileDetail 为真时记下明细（物料/批次/数量）；
        /// 给出 itemState/data 时以其为准
        /// </summary>
        public virtual PileLog CreatePileLog(Pile pile, PileOpType opType, bool pileDetail = false, ItemState? itemState = null, PileData data = null)
        {
            // A null pile yields null and writes no log.
            if (pile == null) return null;
            var log = NewPileLog(pile, opType, pile.PileState, itemState ?? pile.ItemState, data, pile.BusinessType);
            if (pileDetail)
            {
                // Details becomes one string of "ItemCode,LotCode,Sn,Qty" entries joined by ";",
                // skipping details marked deleted. For example, two details give
                // "A1,L1,S1,5;A2,,S2,3" when the second has no lot. Reading PileDetailList loads
                // the list if it is not loaded yet.
                log.Details = string.Join(";", pile.PileDetailList
                    .Where(p => p.PersistenceStatus != PersistenceStatus.Deleted)
                    .Select(p => $"{p.ItemCode},{p.LotCode},{p.Sn},{p.Qty}"));
            }
            RF.Save(log);
            return log;
        }

        /// <summary>
        /// 批量记录垛日志，状态、货物状态、单据与业务按给定值记录
        /// </summary>
        public virtual EntityList<PileLog> CreatePileLogs(List<Pile> piles, PileOpType opType, BoxState pileState, ItemState? itemState, PileData data, BusinessType? businessType)
        {
            var logs = new EntityList<PileLog>();
            foreach (var pile in piles ?? new List<Pile>())
            {
                logs.Add(NewPileLog(pile, opType, pileState, itemState, data, businessType));
            }
            // A null or empty pile list saves nothing and returns an empty list.
            if (logs.Count > 0) RF.Save(logs);
            return logs;
        }

        private static PileLog NewPileLog(Pile pile, PileOpType opType, BoxState pileState, ItemState? itemState, PileData data, BusinessType? businessType)
        {
            // Each PileData field falls back to the pile's own value only when it is null, so an
            // empty string in data still overrides the pile. OpTime is local time from
            // DateTime.Now.
            return new PileLog
            {
                PileId = pile.Id,
                PileCode = pile.Code,
                OpType = opType,
                PileState = pileState,
                ItemState = itemState,
                BillNo = data?.BillNo ?? pile.BillNo,
                CurLocation = data?.CurLocation ?? pile.CurLocation,
                BusinessType = businessType,
                OpTime = DateTime.Now,
            };
        }
    }
}
