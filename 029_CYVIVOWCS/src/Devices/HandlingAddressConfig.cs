/*
 * Maps HandlingAddress to the WCS_HANDLING_ADDRESS table with all properties, gives the three
 * address columns length 4000 and enables phantoms.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;

namespace CYVIVO.WCS.Devices
{
    internal class HandlingAddressConfig : EntityConfig<HandlingAddress>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("WCS_HANDLING_ADDRESS").MapAllProperties();
            Meta.Property(HandlingAddress.InInstructAddrsProperty).ColumnMeta.HasLength(4000);
            Meta.Property(HandlingAddress.OutInstructAddrsProperty).ColumnMeta.HasLength(4000);
            Meta.Property(HandlingAddress.MoveInstructAddrsProperty).ColumnMeta.HasLength(4000);
            Meta.EnablePhantoms();
        }
    }
}
