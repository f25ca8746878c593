/*
 * Loads work-in-progress key items from a list of ids.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;

namespace CYVIVO.MES.WIP.Products
{
    /// <summary>
    /// 在制品版本控制器
    /// </summary>
    public class WipProductVersionController : DomainController
    {
        /// <summary>
        /// 按Id列表取在制品关键件
        /// </summary>
        public virtual EntityList<WipProductProcessKeyItem> GetWipKeyItems(List<double> wipKeyItemIds)
        {
            // A null or empty list returns a new, empty EntityList without any query. Otherwise
            // SplitContains calls the lambda with lists of ids, and each call queries the key
            // items whose Id is in its list.
            if (wipKeyItemIds == null || wipKeyItemIds.Count == 0) return new EntityList<WipProductProcessKeyItem>();
            return wipKeyItemIds.SplitContains((List<double> ids) => Query<WipProductProcessKeyItem>().Where(p => ids.Contains(p.Id)).ToList());
        }
    }
}
