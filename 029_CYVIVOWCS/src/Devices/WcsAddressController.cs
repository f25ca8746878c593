/*
 * Rejects an address that is already the docking station of an enabled route, throwing a
 * validation error that names that route. Null or empty addresses pass without a query.
 */
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Warehouses;

namespace CYVIVO.WCS.Devices
{
    /// <summary>
    /// WCS 地址（巷道、站台、站台组）的校验
    /// </summary>
    public class WcsAddressController : DomainController
    {
        /// <summary>
        /// 节点不能兼做下一个巷道的起始点：地址已是某条可用路径的接驳站台（节点）时报错
        /// </summary>
        public virtual void CheckAddr(string addr)
        {
            if (string.IsNullOrEmpty(addr)) return;
            // Only the first matching enabled route is named in the error.
            var route = Query<Route>().Where(p => p.Docks == addr && p.State == State.Enabled).FirstOrDefault();
            if (route != null)
                throw new ValidationException("地址[{0}]是路径[{1}]的接驳站台，节点不能兼做下一个巷道的起始点;".L10nFormat(addr, route.Code));
        }
    }
}
