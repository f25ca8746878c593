/*
 * Maps ReplenishRule to the REPLENISH_RULE table, with every registered property as a column, and
 * enables phantoms for the entity.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.Common;


namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    ///补货规则
    /// </summary>
    internal class ReplenishRuleConfig : EntityConfig<ReplenishRule>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("REPLENISH_RULE")
                .MapAllProperties();
            this.Meta.EnablePhantoms();
        }
        }
}
