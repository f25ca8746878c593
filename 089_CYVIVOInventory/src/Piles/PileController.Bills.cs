/*
 * Runs bulk pile and detail changes as direct database statements without loading entities. One
 * method records a bill on piles by code, in batches of 1000 codes. The other deletes every detail
 * row belonging to the given pile ids.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;

namespace CYVIVO.Inventory.Piles
{
    public partial class PileController
    {
        /// <summary>
        /// 记录垛当前所在的单据（业务类型不变）
        /// </summary>
        public virtual void UpdatePiles(List<string> codes, string billNo)
        {
            // Null, empty and repeated codes are dropped. For example, 2500 distinct codes run
            // three UPDATEs of 1000, 1000 and 500. BusinessType is left untouched.
            var keys = (codes ?? new List<string>()).Where(p => !string.IsNullOrEmpty(p)).Distinct().ToList();
            for (int i = 0; i < keys.Count; i += 1000)
            {
                var part = keys.Skip(i).Take(1000).ToList();
                DB.Update<Pile>()
                    .Set(p => p.BillNo, billNo)
                    .Where(p => part.Contains(p.Code))
                    .Execute();
            }
        }

        /// <summary>
        /// 删除垛的全部明细
        /// </summary>
        public virtual void DeletePileDetails(List<double> pileIds)
        {
            var ids = (pileIds ?? new List<double>()).Distinct().ToList();
            // An empty id list returns before any statement is sent.
            if (ids.Count == 0) return;
            DB.Delete<PileDetail>().Where(p => ids.Contains(p.PileId)).Execute();
        }
    }
}
