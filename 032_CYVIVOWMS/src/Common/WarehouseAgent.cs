/*
 * Reads a warehouse's WMS configuration rows through the domain query.
 */
using System.Linq;
using CYVIVO.Domain;

namespace CYVIVO.WMS.Common
{
    /// <summary>
    /// 仓库配置的读取
    /// </summary>
    public class WarehouseAgent : DomainController
    {
        /// <summary>
        /// 仓库的WMS配置（按创建先后，第一条在前）
        /// </summary>
        public virtual EntityList<WarehouseConfig> GetFirstWarehouseConfigs(double warehouseId)
        {
            // Sorted by ascending Id, so the first element has the lowest Id; a warehouse with no
            // rows gives an empty list.
            return Query<WarehouseConfig>().Where(p => p.WarehouseId == warehouseId).OrderBy(p => p.Id).ToList();
        }
    }
}
