/*
 * Maps DeclaraForm to table DECLARE_FORM and DeclaraFormConfiguration to DECLARE_FORM_CFG. Each
 * mapping includes all properties and enables phantoms.
 */
using CYVIVO;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.Shipment.DeclaraForms
{
    internal class DeclaraFormConfig : EntityConfig<DeclaraForm>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("DECLARE_FORM").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
    internal class DeclaraFormConfigurationConfig : EntityConfig<DeclaraFormConfiguration>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("DECLARE_FORM_CFG").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
