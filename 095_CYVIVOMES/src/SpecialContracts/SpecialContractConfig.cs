/*
 * Maps SpecialContract to the SPECIAL_CONTRACT table with every registered property as a column,
 * disables data sync for it, and enables phantoms.
 */
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;

namespace CYVIVO.MES.SpecialContracts
{
    public class SpecialContractConfig : EntityConfig<SpecialContract>
    {
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("SPECIAL_CONTRACT")
                .MapAllProperties();

            this.Meta.DisableDataSync();

            this.Meta.EnablePhantoms();
        }
    }
}
