/*
 * Reads process routes for callers that need only part of each record. Two methods return every
 * route, projected to ID plus name or ID plus state, and one fetches a single full route by ID.
 */
using CYVIVO.APS.Common;
using CYVIVO.APS.ProcessTechRoutes;
using CYVIVO.Domain;
using CYVIVO.Services;
using System.Linq;
using System.Collections.Generic;
namespace CYVIVO.APS.ProcessTechRoutes
{
	/// <summary>
	/// 制程工艺路线控制器
	/// </summary>
	public class ProcessTechRouteController : DomainController
	{
        /// <summary>
        /// 获取所有制程工艺路线的ID和名称
        /// </summary>
        /// <returns></returns>
        public virtual List<ItemProcessNameObject> GetAllProcessTechRouteList()
        {
            // Only Id and Name are selected, and each row is then converted into an
            // ItemProcessNameObject.
            return Query<ProcessTechRoute>()
                .Select(s => new
                {
                    s.Id,
                    s.Name
                })
                .ToList<ItemProcessNameObject>();
        }

        /// <summary>
        /// 获取所有制程工艺路线的ID和状态
        /// </summary>
        /// <returns></returns>
        public virtual List<ProcessTechRouteObject> GetAllProcessTechRoute()
        {
            // Same projection pattern, taking Id and State into ProcessTechRouteObject.
            return Query<ProcessTechRoute>()
                .Select(s => new
                {
                    s.Id,
                    s.State
                })
                .ToList<ProcessTechRouteObject>();
        }

        public virtual ProcessTechRoute GetProcessTechRoute(double id)
        {
            // Returns null when no route has this ID.
            return Query<ProcessTechRoute>().Where(x => x.Id == id).FirstOrDefault();
        }
    }
}
