/*
 * Returns the storage locations that manual picking should skip: those flagged as not allowed for
 * picking, plus automated-storage locations unless onlyUnAllowedPick is true. No warehouse filter
 * is applied.
 */
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Warehouses;

namespace CYVIVO.WMS.Shipment.Interfaces
{
    public partial class ShipmentController
    {
        /// <summary>
        /// 人工拣货不取的库位：后台设为不允许拣货的库位，以及（onlyUnAllowedPick 为 false 时）WCS 自动化库位
        /// </summary>
        /// <param name="onlyUnAllowedPick">只取设为不允许拣货的库位</param>
        public virtual EntityList<StorageLocation> GetNotPickingLocationList(bool onlyUnAllowedPick)
        {
            var query = Query<StorageLocation>();
            if (onlyUnAllowedPick) query.Where(p => p.IsUnAllowedPick);
            else query.Where(p => p.IsUnAllowedPick || p.IsAutomatedStorage);
            return query.ToList();
        }
    }
}
