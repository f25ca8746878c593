/*
 * Exposes a serial-number record's existing fields under the names that item-code conversion
 * reads, such as lot attributes and label numbers. It also finds the lot/LPN onhand row that holds
 * the serial, looks it up lazily, and caches the result.
 */
using System;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Inventory.Onhands;

namespace CYVIVO.WMS.Common
{
    /// <summary>
    /// 物料代码转换读取的序列号字段：标签号、包装标签、批次属性，以及序列号所在的批次LPN库存
    /// </summary>
    public partial class PackingLabelSn
    {
        /// <summary>标签号（即序列号）</summary>
        public string No => this.Sn;

        /// <summary>包装标签Id</summary>
        public double PackingId => this.PackingLabelId;

        /// <summary>包装标签与库存对应的编号（即所属包装标签号）</summary>
        public string PackAndOnhandNo => this.PackingLabelNo;

        /// <summary>批次属性01：生产日期</summary>
        public DateTime? LotAtt01 => this.ProductionDate;

        /// <summary>批次属性02：失效日期</summary>
        public DateTime? LotAtt02 => this.InvalidDate;

        /// <summary>批次属性04：生产批次</summary>
        public string LotAtt04 => this.ProductBatch;

        /// <summary>
        /// Null means the lookup has not run yet; once it is set, even to 0, the query is not
        /// repeated for this instance.
        /// </summary>
        private double? _lotOnhandId;
        /// <summary>
        /// 序列号所在的批次LPN库存Id：同仓库、库位、物料、批次、LPN 的库存（没有时为 0）
        /// </summary>
        public double LotOnhandId
        {
            get
            {
                // Only the first read queries the database, so later changes to warehouse,
                // location, item, lot or LPN do not refresh the cached id.
                if (_lotOnhandId == null)
                {
                    var whId = this.WarehouseId; var locId = this.StorageLocationId; var itemId = this.ItemId; var lot = this.Lot; var lpn = this.Lpn;
                    // Takes the first matching row without any ordering and stores 0 when none
                    // matches.
                    _lotOnhandId = RepositoryFactory.Query<LotLpnOnhand>()
                        .Where(p => p.WarehouseId == whId && p.StorageLocationId == locId && p.ItemId == itemId && p.LotCode == lot && p.Lpn == lpn)
                        .FirstOrDefault()?.Id ?? 0;
                }
                return _lotOnhandId.Value;
            }
        }
    }
}
