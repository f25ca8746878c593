/*
 * Creates piles, sets their bill and state, checks their model and state, and removes picked-out
 * contents when out-storage is cancelled. Every change here is made on loaded entities and
 * persisted with RF.Save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Commom;
using CYVIVO.ObjectModel;
using CYVIVO.Packages.Boxs;

namespace CYVIVO.Inventory.Piles
{
    public partial class PileController
    {
        /// <summary>
        /// 登记垛（托盘）：垛号、垛型、所在单据、垛状态、货物状态与业务
        /// </summary>
        public virtual Pile CreatePile(string code, string model, string billNo, BoxState pileState, ItemState? itemState = null, BusinessType? businessType = null)
        {
            // A blank code throws before the lookup. A code already in use also throws, so this
            // method never creates a second pile with the same code.
            if (string.IsNullOrWhiteSpace(code)) throw new ValidationException("垛号不能为空".L10N());
            if (GetPile(code) != null) throw new ValidationException("垛号[{0}]已存在".L10nFormat(code));
            var pile = new Pile
            {
                Code = code,
                Model = model,
                BillNo = billNo,
                PileState = pileState,
                ItemState = itemState,
                BusinessType = businessType,
            };
            RF.Save(pile);
            return pile;
        }

        /// <summary>
        /// 更新垛的所在单据、业务、垛状态与货物状态
        /// </summary>
        public virtual void UpdatePiles(EntityList<Pile> piles, string billNo, BusinessType? businessType, BoxState pileState, ItemState? itemState)
        {
            // A null or empty list returns without saving. Otherwise all four fields are
            // overwritten on every pile, nulls included.
            if (piles == null || piles.Count == 0) return;
            foreach (var pile in piles)
            {
                pile.BillNo = billNo;
                pile.BusinessType = businessType;
                pile.PileState = pileState;
                pile.ItemState = itemState;
            }
            RF.Save(piles);
        }

        /// <summary>
        /// 托盘型号是否与要求的周转箱型号一致（垛未登记时不一致）
        /// </summary>
        public virtual bool ValidatePileModel(string lpn, string boxModelCode)
        {
            var pile = GetPile(lpn);
            // An unregistered LPN counts as a mismatch, and so does blank input, for which GetPile
            // returns null.
            if (pile == null) return false;
            return string.Equals(pile.Model, boxModelCode, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 校验垛可以操作：不可移动的垛不允许操作
        /// </summary>
        public virtual void ValidatePileState(Pile pile)
        {
            // A null pile passes, and NotMove is the only state refused.
            if (pile == null) return;
            if (pile.PileState == BoxState.NotMove)
                throw new ValidationException("托盘[{0}]状态为[{1}]，不能操作".L10nFormat(pile.Code, pile.PileState.ToLabel()));
        }

        /// <summary>
        /// 取消出库（拣货、发运）时撤回这些托盘上已拣出的垛明细；托盘上不再有明细时回到空闲并清除所在单据与业务
        /// </summary>
        public virtual void UpdatePileDtlFromCancelOut(List<string> lpns)
        {
            // Blank entries and "*", which means no pallet, are dropped before the piles are
            // loaded.
            var codes = (lpns ?? new List<string>()).Where(p => !string.IsNullOrWhiteSpace(p) && p != "*").Distinct().ToList();
            if (codes.Count == 0) return;
            var piles = GetPiles(codes);
            foreach (var pile in piles)
            {
                // Only details in PickOut state are removed. A pile that still holds other details
                // keeps its state, bill and business.
                var details = pile.PileDetailList.Where(p => p.ItemState == ItemState.PickOut).ToList();
                foreach (var dtl in details) pile.PileDetailList.Remove(dtl);
                if (!pile.PileDetailList.Any())
                {
                    pile.PileState = BoxState.Idle;
                    pile.ItemState = null;
                    pile.BillNo = null;
                    pile.BusinessType = null;
                }
            }
            // One save covers the removed details and the reset fields of every loaded pile.
            if (piles.Count > 0) RF.Save(piles);
        }
    }
}
