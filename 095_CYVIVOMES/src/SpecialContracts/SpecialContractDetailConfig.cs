/*
 * Maps SpecialContractDetail to SPECIAL_CONTRACT_DETAIL with every registered property as a column
 * and enables phantoms. Unlike the parent config, it does not call DisableDataSync.
 */
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;

namespace CYVIVO.MES.SpecialContracts
{
    class SpecialContractDetailConfig : EntityConfig<SpecialContractDetail>
    {
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("SPECIAL_CONTRACT_DETAIL")
               .MapAllProperties();
            this.Meta.EnablePhantoms();

        }
    }
}
