/*
 * Maps WaveShippingOrder onto the WAVE_SHIPPING_ORDER table with all its registered properties,
 * and turns on phantoms for the entity.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.WMS.Receipt;
using CYVIVO.Resources;
using CYVIVO.ManagedProperty;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.Shipment
{
    internal class WaveShippingOrderConfig : EntityConfig<WaveShippingOrder>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("WAVE_SHIPPING_ORDER")
                .MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
