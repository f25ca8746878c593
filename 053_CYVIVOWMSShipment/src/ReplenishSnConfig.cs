/*
 * Maps ReplenishSn to the REPLENISH_PLAN_SN table, with every registered property mapped, and
 * enables phantom records for it.
 */
namespace CYVIVO.WMS.Shipment {
    using System.Linq.Expressions;
    using CYVIVO.MetaModel;
    using CYVIVO.Domain;

    using CYVIVO.Items;

    internal class ReplenishSnConfig : EntityConfig<ReplenishSn> {

        protected override void ConfigMeta() {
            this.Meta.MapTable("REPLENISH_PLAN_SN").MapAllProperties();

            this.Meta.EnablePhantoms();
        }
    }
}
