/*
 * Loads packing labels by label number, querying in chunks and merging the results.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;

namespace CYVIVO.WMS.Common
{
    public partial class PackingLabelExController
    {
        /// <summary>
        /// 按标签号批量获取包装标签（含视图属性），分批查询后合并
        /// </summary>
        public virtual EntityList<PackingLabelEx> GetByNos(List<string> nos)
        {
            // Null input, empty numbers and duplicates are dropped. If nothing remains, an empty
            // list is returned without any query.
            var keys = (nos ?? new List<string>()).Where(p => !string.IsNullOrEmpty(p)).Distinct().ToList();
            if (!keys.Any()) return new EntityList<PackingLabelEx>();
            return keys.SplitContains(pNos => this.Query<PackingLabelEx>().Where(p => pNos.Contains(p.No))
                .ToList(eagerLoadOptions: new EagerLoadOptions().LoadWithViewProperty()));
        }
    }
}
