/*
 * Maps HandWavePlan to the HAND_WAVE_PLAN table with all properties except ItemNames and
 * ItemNamesDisplay as columns, and enables phantoms.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.Shipment
{
    class HandWavePlanConfig:EntityConfig<HandWavePlan>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("HAND_WAVE_PLAN").MapAllProperties();
            Meta.Property(HandWavePlan.ItemNamesProperty).DontMapColumn();
            Meta.Property(HandWavePlan.ItemNamesDisplayProperty).DontMapColumn();
            Meta.EnablePhantoms();
        }
    }
}
