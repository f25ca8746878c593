/*
 * Returns the logistics order whose No equals the argument, taking the first match, or null when
 * none matches.
 */
using CYVIVO.Domain;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// 物流单服务
    /// </summary>
    public class ChargeService : DomainController
    {
        /// <summary>
        /// 按物流单号获取物流单，没有时为 null
        /// </summary>
        public virtual Charge GetByNo(string no)
        {
            return Query<Charge>().Where(p => p.No == no).FirstOrDefault();
        }
    }
}
