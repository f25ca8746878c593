/*
 * Query entry point for ItemInbound records filtered by inbound type.
 */
using CYVIVO.Domain;
using System.Linq;

namespace CYVIVO.Items.ItemInbounds
{
    public class ItemInboundController: DomainController
    {
        /// <summary>
        /// 查询物料与入库类型记录
        /// </summary>
        /// <param name="inboundType"> 入库类型</param>
        /// <param name="pagingInfo">分页信息</param>
        /// <returns></returns>
        public virtual EntityList<ItemInbound> GetItemInbounds(Enums.InboundType inboundType, PagingInfo pagingInfo = null)
        {
            // Ordering by Id keeps the order the same across pages. pagingInfo is passed straight
            // to ToList, and view properties are loaded so ItemCode and ItemName can be read.
            return Query<ItemInbound>()
                .Where(p => p.InboundType == inboundType)
                .OrderBy(p => p.Id)
                .ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
