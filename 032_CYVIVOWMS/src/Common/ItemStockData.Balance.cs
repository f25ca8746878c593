/*
 * Adds balance quantities and a lazily loaded available quantity to an item's stock data. The
 * balances are plain settable values, while AvailableQty is queried on first read and then cached.
 */
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Inventory.Onhands;

namespace CYVIVO.WMS.Common
{
    /// <summary>
    /// 物料的库存数量：可用数按批次LPN库存求和；理货时累计的结存只在内存中累计，不保存
    /// </summary>
    public partial class ItemStockData
    {
        /// <summary>
        /// 期初结存数量
        /// </summary>
        public decimal? OpenBalanceQty { get; set; }
        /// <summary>
        /// 结存数量
        /// </summary>
        public decimal? BalanceQty { get; set; }

        private decimal? _availableQty;
        /// <summary>
        /// 可用数量：物料各批次LPN库存的可用数之和（首次读取时查询）
        /// </summary>
        public decimal AvailableQty
        {
            get
            {
                // Null means not loaded yet; the setter always fills the cache, so a set value
                // skips the query, and later stock changes are not read again.
                if (_availableQty == null)
                {
                    var itemId = this.ItemId;
                    _availableQty = RepositoryFactory.Query<LotLpnOnhand>().Where(p => p.ItemId == itemId).ToList().Sum(p => p.AvailableQty);
                }
                return _availableQty.Value;
            }
            set { _availableQty = value; }
        }
    }
}
