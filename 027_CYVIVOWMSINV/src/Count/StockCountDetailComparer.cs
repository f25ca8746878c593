/*
 * Equality comparer that treats two stock count details as the same when eleven fields match:
 * item, warehouse, area, location, lot, LPN, storer code, project number, task number, on-hand
 * state and item extension properties. Equals compares these fields directly, while GetHashCode
 * XORs one hash per field. Together they let hashed collections and LINQ set operations merge
 * details that share this key.
 */
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using System.Collections.Generic;

namespace CYVIVO.WMS.INV.Count
{
    /// <summary>
    /// 获取筛选条件定义
    /// </summary>
    public class StockCountDetailComparer : IEqualityComparer<StockCountDetail>
    {
        /// <summary>
        /// 当符合以下筛选条件时,扫描条码ITEM数据源中已存在
        /// </summary>
        /// <param name="x">IEqualityComparer 的第一个要比较的对象。</param>
        /// <param name="y">IEqualityComparer 的第二个要比较的对象。</param>
        /// <returns></returns>
        public bool Equals(StockCountDetail x, StockCountDetail y)
        {
            // A null argument always gives false, even when both arguments are null.
            if (x == null || y == null) return false;
            if (x.ItemId == y.ItemId
                && x.WarehouseId == y.WarehouseId
                && x.StorageAreaId == y.StorageAreaId
                && x.StorageLocationId == y.StorageLocationId
                && x.LotId == y.LotId
                && x.Lpn == y.Lpn
                && x.StorerCode == y.StorerCode
                && x.ProjectNo == y.ProjectNo
                && x.TaskNo == y.TaskNo
                && x.OnhandState == y.OnhandState
                && x.ItemExtProp == y.ItemExtProp)
                return true;
            else
                return false;

        }
        public int GetHashCode(StockCountDetail obj)
        {
            // A null detail hashes to 0.
            if (obj == null) return 0;

            var vItemId = obj.ItemId;
            var vWarehouseId = obj.WarehouseId;
            // Missing nullable ids hash as 0, so null and 0 give the same hash. Equals still tells
            // them apart, so this only costs an extra Equals call.
            double vStorageAreaId = obj.StorageAreaId.HasValue ? obj.StorageAreaId.Value : 0;
            double vStorageLocationId = obj.StorageLocationId.HasValue ? obj.StorageLocationId.Value : 0;
            double vLotId = obj.LotId.HasValue ? obj.LotId.Value : 0;
            // Null and empty strings both hash as the empty string. Equal details have identical
            // strings, so the hash stays consistent with Equals.
            string vLpn = string.IsNullOrEmpty(obj.Lpn) ? string.Empty : obj.Lpn;
            string vStorerCode = string.IsNullOrEmpty(obj.StorerCode) ? string.Empty : obj.StorerCode;
            string vProjectNo = string.IsNullOrEmpty(obj.ProjectNo) ? string.Empty : obj.ProjectNo;
            string vTaskNo = string.IsNullOrEmpty(obj.TaskNo) ? string.Empty : obj.TaskNo;
            var vOnhandState = obj.OnhandState;
            string vItemExt = obj.ItemExtProp == null ? string.Empty : obj.ItemExtProp;


            // XOR does not depend on order, so the result depends only on the field hashes.
            // Details that Equals calls equal always produce the same value.
            return
                vItemId.GetHashCode()
                ^ vWarehouseId.GetHashCode()
                ^ vStorageAreaId.GetHashCode()
                ^ vStorageLocationId.GetHashCode()
                ^ vLotId.GetHashCode()
                ^ vLpn.GetHashCode()
                ^ vStorerCode.GetHashCode()
                ^ vProjectNo.GetHashCode()
                ^ vTaskNo.GetHashCode()
                ^ vOnhandState.GetHashCode()
                ^ vItemExt.GetHashCode();
        }
    }
}
