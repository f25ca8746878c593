/*
 * Putaway strategy that sends goods to the item's default area. Validation always passes. The area
 * comes from param.ItemIOLimit, which OnShelvesController.GetResult sets before any strategy runs.
 * The result is every 生效, unfrozen location in that area.
 */
using CYVIVO.Inventory.Strategy;
using CYVIVO.Invertory.Strategy;
using CYVIVO.Resources;
using CYVIVO.Services;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common;
using CYVIVO.Domain;
using System.Linq.Expressions;

namespace CYVIVO.WMS.Strategy
{
    /// <summary>
    /// 物料默认缓存库区
    /// </summary>
    public class Strategy05 : OnShelvesStrategy
    {
        /// <summary>
        /// 策略验证
        /// </summary>
        /// <param name="dtl"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        public override bool ValidateStrategy(OnShelvesRuleDetail dtl, OnShelvesParam param)
        {
            // No rule-detail fields are used by this strategy, so there is nothing to reject.
            return true;
        }

        /// <summary>
        /// 获取库位
        /// </summary>
        /// <param name="dtl"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        public override EntityList GetStrategyLocation(OnShelvesRuleDetail dtl, OnShelvesParam param)
        {
            EntityList<StorageLocation> retEntityList = new EntityList<StorageLocation>();
            var itemIOLimit = param.ItemIOLimit as ItemIOLimit;
            // Returns an empty list when param.ItemIOLimit is null or is not an ItemIOLimit, since
            // the as cast then yields null.
            if (itemIOLimit == null)
                return new EntityList<StorageLocation>();
            // A null DefaultAreaId also leaves the result as the empty list created above.
            if (itemIOLimit.DefaultAreaId != null)
            {
                var warehouseController = AppRuntime.Service.Resolve<WarehouseController>();
                var elo = new EagerLoadOptions();
                elo.LoadWith(StorageLocation.AreaProperty);
                elo.LoadWithViewProperty();
                retEntityList = warehouseController.GetStorageLocations(query =>
                {
                    query.Where(p => p.AreaId == itemIOLimit.DefaultAreaId.Value);
                    query.Where(p => p.State == State.生效 && p.IsFrozen == false);
                }, elo);
            }
            return retEntityList;
        }
    }
}
