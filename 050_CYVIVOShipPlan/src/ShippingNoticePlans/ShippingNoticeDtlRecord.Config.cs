/*
 * Maps the shipping record entity to the SHIPPING_NOTICE_DTL_RECORD table, maps every registered
 * property to a column, and enables phantoms on its metadata.
 */
namespace CYVIVO.ShipPlan.ShippingNoticePlans
{
	using System.Linq.Expressions;

    using CYVIVO.Domain;
    using CYVIVO.Items;
    using CYVIVO.Services;
    using CYVIVO.MetaModel;
    using CYVIVO.ObjectModel;
    
    using CYVIVO.ShipPlan;
    using CYVIVO.ShipPlan.ShippingNoticePlans;

    internal class ShippingNoticeDtlRecordConfig : EntityConfig<ShippingNoticeDtlRecord>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("SHIPPING_NOTICE_DTL_RECORD").MapAllProperties();
			
			Meta.EnablePhantoms();
        }
    }
}
