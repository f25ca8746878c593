/*
 * Reads stations in three ways. GetStation by Id loads both child lists, GetStation by resource
 * matches the station's own ProcessId, and GetStations finds the stations on a resource where some
 * StationProcess row names the process. No method here changes data.
 */
using System.Linq;
using CYVIVO.Domain;

namespace CYVIVO.Tech.Stations
{
    /// <summary>
    /// 工位控制器
    /// </summary>
    public class StationController : DomainController
    {
        /// <summary>
        /// 取工位与它可做的工序、绑定的设备，不存在时返回 null
        /// </summary>
        public virtual Station GetStation(double stationId)
        {
            // Builds a list of at most one row, since Id must match exactly, then takes the first;
            // the result is null when the Id is unknown.
            return Query<Station>().Where(p => p.Id == stationId)
                .ToList(eagerLoadOptions: new EagerLoadOptions().LoadWith(Station.StationProcessListProperty, Station.StationBindDeviceListProperty))
                .FirstOrDefault();
        }

        /// <summary>
        /// 资源（产线）下做该工序的工位
        /// </summary>
        public virtual Station GetStation(double resourceId, double processId)
        {
            // If several stations on the resource share this ProcessId, which one comes first is
            // not fixed because no order is applied; child lists are not eager-loaded here.
            return Query<Station>().Where(p => p.ResourceId == resourceId && p.ProcessId == processId).FirstOrDefault();
        }

        /// <summary>
        /// 资源（产线）上可做该工序的工位，带绑定的设备
        /// </summary>
        public virtual EntityList<Station> GetStations(double resourceId, double processId)
        {
            // A station on the resource qualifies when it has any child row for processId,
            // whatever its own ProcessId is; results are ordered by Code.
            return Query<Station>().Where(p => p.ResourceId == resourceId)
                .Exists<StationProcess>((s, q) => q.Where(sp => sp.StationId == s.Id && sp.ProcessId == processId))
                .OrderBy(p => p.Code)
                .ToList(eagerLoadOptions: new EagerLoadOptions().LoadWith(Station.StationProcessListProperty, Station.StationBindDeviceListProperty));
        }
    }
}
