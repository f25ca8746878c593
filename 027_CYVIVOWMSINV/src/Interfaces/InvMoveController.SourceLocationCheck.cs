/*
 * Tells whether the storage location with a given id is the scanned source location, matching the
 * scanned text against either its code or its name.
 */
using CYVIVO.Domain;
using CYVIVO.Warehouses;

namespace CYVIVO.WMS.INV.Interfaces
{
    public partial class InvMoveController
    {
        /// <summary>
        /// 库位是否就是扫描的来源库位（按库位编码或名称）
        /// </summary>
        private bool Check(double storageLocationId, string locCode)
        {
            var location = RF.GetById<StorageLocation>(storageLocationId);
            // A missing location returns false rather than throwing.
            return location != null && (location.Code == locCode || location.Name == locCode);
        }
    }
}
