/*
 * Equality comparer for lot/LPN on-hand rows, keyed on their full stock position. Its hash is
 * built from the same fields, so the pair can drive dictionaries, hash sets or Distinct.
 */
using System;
using System.Collections.Generic;
using CYVIVO.Inventory.Onhands;

namespace CYVIVO.WMS.INV
{
    /// <summary>
    /// 批次LPN库存的相等比较：库存位置（物料、仓库、库区、库位、批次、LPN、货主、项目、任务、库存状态、扩展属性）全部相同即视为同一条
    /// </summary>
    public class LotLpnOnhandComparer : IEqualityComparer<LotLpnOnhand>
    {
        public bool Equals(LotLpnOnhand x, LotLpnOnhand y)
        {
            // Identical references, including two nulls, are equal, while exactly one null is
            // unequal.
            if (ReferenceEquals(x, y)) return true;
            if (x == null || y == null) return false;
            // Null and empty strings count as the same, so an LPN of null matches an LPN of "".
            return x.ItemId == y.ItemId
                && x.WarehouseId == y.WarehouseId
                && x.StorageAreaId == y.StorageAreaId
                && x.StorageLocationId == y.StorageLocationId
                && x.LotId == y.LotId
                && (x.Lpn ?? string.Empty) == (y.Lpn ?? string.Empty)
                && (x.StorerCode ?? string.Empty) == (y.StorerCode ?? string.Empty)
                && (x.ProjectNo ?? string.Empty) == (y.ProjectNo ?? string.Empty)
                && (x.TaskNo ?? string.Empty) == (y.TaskNo ?? string.Empty)
                && x.State == y.State
                && (x.ItemExtProp ?? string.Empty) == (y.ItemExtProp ?? string.Empty);
        }

        /// <summary>
        /// Mirrors Equals field for field with the same null-to-empty mapping, so equal rows hash
        /// alike. Adding a field to one method but not the other breaks hashed lookups.
        /// </summary>
        public int GetHashCode(LotLpnOnhand obj)
        {
            // A null row hashes to 0.
            if (obj == null) return 0;
            var hash = new HashCode();
            hash.Add(obj.ItemId);
            hash.Add(obj.WarehouseId);
            hash.Add(obj.StorageAreaId);
            hash.Add(obj.StorageLocationId);
            hash.Add(obj.LotId);
            hash.Add(obj.Lpn ?? string.Empty);
            hash.Add(obj.StorerCode ?? string.Empty);
            hash.Add(obj.ProjectNo ?? string.Empty);
            hash.Add(obj.TaskNo ?? string.Empty);
            hash.Add(obj.State);
            hash.Add(obj.ItemExtProp ?? string.Empty);
            return hash.ToHashCode();
        }
    }
}
