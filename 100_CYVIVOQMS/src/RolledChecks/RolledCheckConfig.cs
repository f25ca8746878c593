/*
 * Maps the RolledCheck entity onto table QMS_Rolled_Check, mapping all its properties and enabling
 * phantoms, and declares no validation rules.
 */
using CYVIVO.MetaModel;
using CYVIVO.Common;

namespace CYVIVO.QMS.RolledChecks
{
    internal class RolledCheckConfig : EntityConfig<RolledCheck>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("QMS_Rolled_Check").MapAllProperties();
            Meta.EnablePhantoms();
        }

        protected override void AddValidations(IValidationDeclarer rules)
        {
        }
    }
}
