/*
 * Maps SpecialRequire to SPECIAL_REQUIRE with all properties, widens SpeRequire to 2000
 * characters, calls DisableInvOrg and DisableDataSync, and enables phantoms.
 */
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;

namespace CYVIVO.MES.SpecialContracts
{
    class SpecialRequireConfig : EntityConfig<SpecialRequire>
    {
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("SPECIAL_REQUIRE")
               .MapAllProperties();

            this.Meta.Property(SpecialRequire.SpeRequireProperty).ColumnMeta.HasLength(2000);

            this.Meta.DisableInvOrg();

            this.Meta.DisableDataSync();

            this.Meta.EnablePhantoms();

        }
    }
}
