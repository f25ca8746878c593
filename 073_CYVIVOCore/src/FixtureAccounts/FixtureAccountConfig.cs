/*
 * Maps FixtureAccount to table EMS_FIXTURE_ACC with all its registered properties and enables
 * phantoms.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;

namespace CYVIVO.Core.FixtureAccounts
{
    internal class FixtureAccountConfig : EntityConfig<FixtureAccount>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("EMS_FIXTURE_ACC").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
