/*
 * Looks up the pile details for many serial numbers at once and loads view properties such as
 * ItemCode with them.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;

namespace CYVIVO.Inventory.Piles
{
    public partial class PileController
    {
        /// <summary>
        /// 一组序列号所在的垛明细（分批查询）
        /// </summary>
        public virtual EntityList<PileDetail> GetPileDetailsBySn(List<string> sns)
        {
            var keys = (sns ?? new List<string>()).Where(p => !string.IsNullOrEmpty(p)).Distinct().ToList();
            // Null or empty input, after blanks are filtered out, returns an empty list without
            // querying. Duplicates are removed before SplitContains receives the keys.
            if (keys.Count == 0) return new EntityList<PileDetail>();
            return keys.SplitContains<PileDetail, string>(part => Query<PileDetail>().Where(p => part.Contains(p.Sn)).ToList(new EagerLoadOptions().LoadWithViewProperty()));
        }
    }
}
