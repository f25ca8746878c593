/*
 * Checks pallet (pile) input for inventory transactions and keeps pile contents in step with
 * out-storage. An LPN that is blank or "*" means no pallet and passes each LPN check here. A given
 * LPN must be registered and not held by another bill, and serial numbers must not already be on a
 * pile. RecyclePile empties a pile inside a transaction, and InsertPileDtlFromOutStorage adds
 * picked-out details to target pallets and marks them in use.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.TransactionProcessing;

namespace CYVIVO.Inventory.Piles
{
    /// <summary>
    /// 垛（托盘）控制器：托盘与垛明细的校验
    /// </summary>
    public partial class PileController
    {
        /// <summary>
        /// 校验托盘的合法性：给出了托盘号（空与“*”表示不用托盘）时，托盘必须已登记；返回该托盘（不用托盘时为 null）
        /// </summary>
        public virtual Pile ValidatePileData(string lpn)
        {
            // Returning null here lets callers pass the result to ValidatePileBillNo and
            // ValidatePileState, both of which accept a null pile.
            if (string.IsNullOrWhiteSpace(lpn) || lpn == "*") return null;
            var pile = GetPile(lpn);
            if (pile == null)
                throw new ValidationException("托盘[{0}]不存在".L10nFormat(lpn));
            return pile;
        }

        /// <summary>
        /// 校验托盘所属单据：托盘已被其它单据占用时不可用
        /// </summary>
        public virtual void ValidatePileBillNo(Pile pile, string billNo)
        {
            if (pile == null) return;
            // The check passes for a pile with no bill, or one held by the same bill. The bill
            // comparison is exact and case-sensitive.
            if (!string.IsNullOrEmpty(pile.BillNo) && pile.BillNo != billNo)
                throw new ValidationException("托盘[{0}]已被单据[{1}]占用".L10nFormat(pile.Code, pile.BillNo));
        }

        /// <summary>
        /// 按托盘号校验托盘所属单据
        /// </summary>
        public virtual void ValidatePileBillNo(string lpn, string billNo)
        {
            if (string.IsNullOrWhiteSpace(lpn) || lpn == "*") return;
            // An unregistered LPN yields a null pile, so this overload lets it pass;
            // ValidatePileData is the check that rejects it.
            ValidatePileBillNo(GetPile(lpn), billNo);
        }

        /// <summary>
        /// 批量校验托盘的合法性：给出的托盘号（空与“*”除外）都必须已登记
        /// </summary>
        public virtual void ValidateBatchPileData(List<string> lpns)
        {
            // For example, ["A","B","*","","A"] becomes ["A","B"]. If only A is registered, the
            // exception names B. Several missing codes are joined with commas.
            var codes = (lpns ?? new List<string>()).Where(p => !string.IsNullOrWhiteSpace(p) && p != "*").Distinct().ToList();
            if (codes.Count == 0) return;
            var exists = GetPiles(codes).Select(p => p.Code).ToList();
            var missing = codes.Where(p => !exists.Contains(p)).ToList();
            if (missing.Count > 0)
                throw new ValidationException("托盘[{0}]不存在".L10nFormat(string.Join(",", missing)));
        }

        /// <summary>
        /// 垛的明细（含物料编码、名称等显示字段），可按货物状态、序列号过滤
        /// </summary>
        public virtual EntityList<PileDetail> GetPileDetailViewModels(double pileId, ItemState? itemState = null, string sn = null)
        {
            var query = Query<PileDetail>().Where(p => p.PileId == pileId);
            if (itemState.HasValue) query.Where(p => p.ItemState == itemState.Value);
            if (!string.IsNullOrEmpty(sn)) query.Where(p => p.Sn == sn);
            return query.ToList(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 回收垛（托盘）：删除垛上的明细，垛回到空闲，清除所在单据与业务
        /// </summary>
        public virtual void RecyclePile(Pile pile)
        {
            if (pile == null) return;
            // The detail delete and the pile save share one transaction. If either throws,
            // Complete is not reached and the scope is disposed without committing.
            using (var tran = DbAccesserFactory.TransactionScope(RF.Find<Pile>()))
            {
                // Details are deleted by a direct statement, so a PileDetailList already loaded on
                // this pile object is not changed by it.
                DB.Delete<PileDetail>().Where(p => p.PileId == pile.Id).Execute();
                pile.PileState = PileState.Idle;
                pile.BillNo = null;
                pile.BusinessType = null;
                RF.Save(pile);
                tran.Complete();
            }
        }

        /// <summary>
        /// 出库（拣货、发运）时把移到目标托盘（已登记的垛）上的货物记为垛明细（已拣出），垛改为使用中并记下单据与业务；
        /// 不移动托盘的数据（目标与来源托盘相同，如释放分配）不记
        /// </summary>
        public virtual void InsertPileDtlFromOutStorage(List<InvCollectData> datas)
        {
            // A row counts only if it is marked IsUpdatePile, has an item and a stock transaction,
            // and moves to a real pallet. That means ToLpn is not blank, not "*" and different
            // from FromLpn.
            var moves = (datas ?? new List<InvCollectData>())
                .Where(p => p != null && p.IsUpdatePile && p.item != null && p.stockTrans != null)
                .Where(p => !string.IsNullOrWhiteSpace(p.stockTrans.ToLpn) && p.stockTrans.ToLpn != "*" && p.stockTrans.ToLpn != p.stockTrans.FromLpn)
                .ToList();
            if (moves.Count == 0) return;
            // Target piles are loaded in one lookup. A row whose ToLpn is not registered is
            // skipped without error.
            var piles = GetPiles(moves.Select(p => p.stockTrans.ToLpn).Distinct().ToList()).ToDictionary(p => p.Code);
            var changed = new EntityList<Pile>();
            foreach (var data in moves)
            {
                if (!piles.TryGetValue(data.stockTrans.ToLpn, out var pile)) continue;
                var b = data.baseTransactionData;
                // Each row adds its own detail, even for the same item and lot. For example, rows
                // to P1, P1 and P2 add two details to P1 and one to P2, then save two piles.
                // OnhandState takes the transaction's target state, then the base data's, then the
                // enum default.
                pile.PileDetailList.Add(new PileDetail
                {
                    ItemId = data.item.Id,
                    LotId = data.lot?.Id,
                    Qty = data.stockTrans.Qty,
                    StorerCode = b?.StorerCode,
                    ProjectNo = b?.ProjectNo,
                    TaskNo = b?.TaskNo,
                    OnhandState = (data.stockTrans.ToOnhandState ?? b?.OnhandState).GetValueOrDefault(),
                    ItemExtProp = data.ItemExtProp,
                    ItemExtPropName = data.ItemExtPropName,
                    ItemState = ItemState.PickOut,
                });
                pile.PileState = PileState.InUse;
                // Without base transaction data the pile keeps its previous bill, but BusinessType
                // is overwritten on every row.
                if (b != null) pile.BillNo = b.BillNo;
                pile.BusinessType = data.BusinessType;
                // changed holds each pile once, so the single save at the end covers them all.
                if (!changed.Contains(pile)) changed.Add(pile);
            }
            if (changed.Count > 0) RF.Save(changed);
        }

        /// <summary>
        /// 校验条码（序列号）不在任何垛上：捆（垛）里有这些条码时不允许再操作
        /// </summary>
        public virtual void ValidatePileDtlSns(List<string> sns)
        {
            // Blank and repeated serials are ignored by the lookup. The message lists every serial
            // already on a pile.
            var onPile = GetPileDtlSnsBySn(sns);
            if (onPile.Count > 0)
                throw new ValidationException("条码[{0}]已在垛上，请先卸垛".L10nFormat(string.Join(",", onPile)));
        }
    }
}
