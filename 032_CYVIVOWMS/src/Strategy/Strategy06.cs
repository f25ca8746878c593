/*
 * Supplies a shelving strategy whose only candidate is the DefaultLocation of the parameter's
 * ItemIOLimit, and whose validation never rejects it.
 */
using CYVIVO.Domain;
using CYVIVO.Inventory.Strategy;
using CYVIVO.Invertory.Strategy;
using CYVIVO.WMS.Common;
using CYVIVO.Warehouses;

namespace CYVIVO.WMS.Strategy
{
    /// <summary>
    /// ItemIOLimit 默认上架库位
    /// </summary>
    public class Strategy06 : OnShelvesStrategy
    {
        public override bool ValidateStrategy(OnShelvesRuleDetail dtl, OnShelvesParam param)
        {
            return true;
        }

        public override EntityList GetStrategyLocation(OnShelvesRuleDetail dtl, OnShelvesParam param)
        {
            ItemIOLimit limit = param.ItemIOLimit;
            // Without an ItemIOLimit an empty list is returned rather than null.
            if (limit == null) return new EntityList<StorageLocation>();

            EntityList<StorageLocation> locs = new EntityList<StorageLocation>();
            // The location must have an id, be enabled and not be frozen, and its
            // IsAutomatedStorage flag must equal whether the scene is StationStatus: a
            // StationStatus scene accepts only an automated-storage location, and any other scene
            // only a non-automated one.
            if (limit.DefaultLocationId.HasValue && limit.DefaultLocation.State == State.Enabled && !limit.DefaultLocation.IsFrozen)
            {
                bool isasloc = (dtl.SceneType == SceneType.StationStatus);
                if (limit.DefaultLocation.IsAutomatedStorage == isasloc)
                {
                    locs.Add(limit.DefaultLocation);
                }
            }
            return locs;
        }
    }
}
