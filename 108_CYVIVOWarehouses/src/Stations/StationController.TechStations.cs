using CYVIVO.Domain;

namespace CYVIVO.Warehouses.Stations
{
    public partial class StationController
    {
        /// <summary>
        /// 资源（产线）下做该工序的工位
        /// </summary>
        public virtual CYVIVO.Tech.Stations.Station GetStation(double resourceId, double processId)
        {
            return Query<CYVIVO.Tech.Stations.Station>().Where(p => p.ResourceId == resourceId && p.ProcessId == processId).FirstOrDefault();
        }
    }
}
