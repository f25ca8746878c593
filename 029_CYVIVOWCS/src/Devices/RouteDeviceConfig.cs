/*
 * Maps RouteDevice to table WCS_ROUTE_DEVICE with all properties. It makes the note column 256
 * long, twice its MaxLength, and enables phantoms.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;

namespace CYVIVO.WCS.Devices
{
    internal class RouteDeviceConfig : EntityConfig<RouteDevice>
    {
        protected override void ConfigMeta()
        {
            base.Meta.MapTable("WCS_ROUTE_DEVICE").MapAllProperties();
            base.Meta.Property(RouteDevice.NoteProperty).ColumnMeta.HasLength(256);
            base.Meta.EnablePhantoms();
        }
    }
}
