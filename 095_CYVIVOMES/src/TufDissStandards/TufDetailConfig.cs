/*
 * Maps matching-rule rows to the MES_Tufdiss_Detail table, with every registered property as a
 * column, and enables phantoms.
 */
using CYVIVO.Resources;
using CYVIVO.Domain;
using CYVIVO.MetaModel;


namespace CYVIVO.MES.TufDissStandards
{
    internal class TufDetailConfig : EntityConfig<TufDetail>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("MES_Tufdiss_Detail")
                .MapAllProperties();

            Meta.EnablePhantoms();
        }
    }
}
