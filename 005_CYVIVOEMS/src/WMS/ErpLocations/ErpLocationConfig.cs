/*
 * Maps ErpLocation to the EMS_ERP_LOCATION table with all registered properties and enables
 * phantoms.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.EMS.WMS.ErpLocations
{
    class ErpLocationConfig : EntityConfig<ErpLocation>
    {
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("EMS_ERP_LOCATION").MapAllProperties();
            this.Meta.EnablePhantoms();
        }
    }
}
