/*
 * Tells whether a storage location belongs to a warehouse in the category named "线边仓". An unknown
 * location Id returns false before any warehouses are fetched.
 */
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Warehouses;

namespace CYVIVO.WMS.INV.Interfaces
{
    public partial class InvMoveController
    {
        /// <summary>
        /// 库位是否属于线边仓（库位所在仓库的仓库类别为“线边仓”）
        /// </summary>
        public virtual bool IsLocationLinesideWH(double storageLocationId)
        {
            var location = Query<StorageLocation>().Where(p => p.Id == storageLocationId).FirstOrDefault();
            if (location == null) return false;
            var linesideWarehouses = AppRuntime.Service.Resolve<WarehouseController>().GetWarehouseByCategoryName(null, null, "线边仓");
            // The warehouse list is fetched again on every call and matched by Id.
            return linesideWarehouses.Any(p => p.Id == location.WarehouseId);
        }
    }
}
