/*
 * Flat, serializable snapshot of a storage location for interface and goods-receipt use, built by
 * From from a StorageLocation entity. It copies ids, codes, flags, type and state into plain
 * auto-properties. The result carries no framework property store, and later changes to the entity
 * do not reach it.
 */
using System;
using CYVIVO.Domain;

namespace CYVIVO.Warehouses
{
    /// <summary>
    /// 库位（接口与收货处理用的数据）
    /// </summary>
    [Serializable]
    public class StorageLocationData
    {
        public double Id { get; set; }

        /// <summary>
        /// 编码
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        public double WarehouseId { get; set; }

        public string WarehouseCode { get; set; }

        public double AreaId { get; set; }

        public string AreaCode { get; set; }

        /// <summary>
        /// The only nullable id in this class; it keeps whatever value the entity's ErpWarehouseId
        /// had, including null.
        /// </summary>
        public double? ErpWarehouseId { get; set; }

        public string ErpWarehouseCode { get; set; }

        public LibraryType LibraryType { get; set; }

        public State State { get; set; }

        public bool IsFrozen { get; set; }

        public bool IsTemporary { get; set; }

        public bool IsAutomatedStorage { get; set; }

        public bool IsAllowManualGrounding { get; set; }

        /// <summary>
        /// 由库位实体取数据（库区、仓库、Erp子库的编码取自已加载的引用）
        /// </summary>
        public static StorageLocationData From(StorageLocation loc)
        {
            // A null entity yields null rather than an empty object, so callers must check the
            // result before using it.
            if (loc == null) return null;
            // Each field is copied one to one by reading the entity's property once. The code
            // fields take whatever the entity returns at this moment, so they hold values only
            // when the entity can supply them.
            return new StorageLocationData
            {
                Id = loc.Id,
                Code = loc.Code,
                Name = loc.Name,
                WarehouseId = loc.WarehouseId,
                WarehouseCode = loc.WarehouseCode,
                AreaId = loc.AreaId,
                AreaCode = loc.AreaCode,
                ErpWarehouseId = loc.ErpWarehouseId,
                ErpWarehouseCode = loc.ErpWarehouseCode,
                LibraryType = loc.LibraryType,
                State = loc.State,
                IsFrozen = loc.IsFrozen,
                IsTemporary = loc.IsTemporary,
                IsAutomatedStorage = loc.IsAutomatedStorage,
                IsAllowManualGrounding = loc.IsAllowManualGrounding,
            };
        }
    }
}
