/*
 * Serializable snapshot of a storage area. It copies the owning warehouse's id, code and name
 * alongside it and holds the area's library type, state, freeze flags and grounding settings.
 */
using CYVIVO.Domain;
using CYVIVO.Warehouses;
using System;

namespace CYVIVO.ZalreFen.Datas
{
    [Serializable]
    public class StorageAreaData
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

        /// <summary>
        /// 是否冻结
        /// </summary>
        public bool IsFrozen { get; set; }

        public double WarehouseId { get; set; }

        public string WarehouseCode { get; set; }

        public string WarehouseName { get; set; }
        public LibraryType LibraryType { get; set; }

        public State State { get; set; }

        /// <summary>
        /// IsWarehouseFrozen is stored separately from IsFrozen, so the area's own flag and the
        /// warehouse's flag can differ; nothing here combines them.
        /// </summary>
        public bool IsWarehouseFrozen { get; set; }
        /// <summary>
        /// 是否立体库
        /// </summary>
        public bool IsAutomatedArea { get; set; }

        /// <summary>
        /// 上架方式
        /// </summary>
        public GroundingType GroundingType { get; set; }

        /// <summary>
        /// 上架方式(最大优先)
        /// </summary>
        public bool IsAllowManualGrounding { get; set; }

        /// <summary>
        /// UpdateTime is non-nullable, so an unset value reads as DateTime.MinValue.
        /// </summary>
        public DateTime UpdateTime { get; set; }
    }
}
