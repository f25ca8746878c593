/*
 * Looks up routes and checks whether a move between two addresses is allowed. CheckRoute passes
 * when both addresses are equal, and otherwise relies on GetRouteCount finding at least one
 * enabled route in that exact direction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;

namespace CYVIVO.Warehouses
{
    /// <summary>
    /// 路径的查询与校验
    /// </summary>
    public class RouteController : DomainController
    {
        /// <summary>
        /// 按编码取路径
        /// </summary>
        public virtual Route GetRouteByCode(string code)
        {
            if (string.IsNullOrEmpty(code)) return null;
            return Query<Route>().Where(p => p.Code == code).FirstOrDefault();
        }

        /// <summary>
        /// 起点在这个仓库的可用路径
        /// </summary>
        public virtual EntityList<Route> GetRoutes(double warehouseId)
        {
            // A warehouse id with no record yields an empty list rather than null, so callers can
            // iterate without a check.
            var wh = Query<Warehouse>().Where(p => p.Id == warehouseId).FirstOrDefault();
            if (wh == null) return new EntityList<Route>();
            var code = wh.Code;
            return Query<Route>().Where(p => p.SrcWhCode == code && p.State == State.Enable).OrderBy(p => p.Code).ToList();
        }

        /// <summary>
        /// 从起始地址到目标地址的可用路径数
        /// </summary>
        public virtual int GetRouteCount(string fromAddr, string toAddr)
        {
            if (string.IsNullOrEmpty(fromAddr) || string.IsNullOrEmpty(toAddr)) return 0;
            return Query<Route>().Where(p => p.SrcAdd == fromAddr && p.DesAdd == toAddr && p.State == State.Enable).Count();
        }

        /// <summary>
        /// 起始地址与目标地址相同，或两者之间有可用路径；否则报错
        /// </summary>
        public virtual void CheckRoute(string fromAddr, string toAddr)
        {
            // Equal addresses need no route, and this includes both being null. If only one is
            // null or empty, GetRouteCount returns 0 and the exception is thrown, e.g. for ("A",
            // "").
            if (fromAddr == toAddr) return;
            if (GetRouteCount(fromAddr, toAddr) <= 0)
                throw new ValidationException("路径不通[起始地址:{0}，目标地址:{1}]".L10nFormat(fromAddr, toAddr));
        }
    }
}
