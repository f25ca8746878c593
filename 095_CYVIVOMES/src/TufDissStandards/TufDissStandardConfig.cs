/*
 * Maps the root standard to the MES_Tufdiss_Standard table with all registered properties as
 * columns except TufLargeCategory and TufClassify, and enables phantoms.
 */
using CYVIVO.Resources;
using CYVIVO.Domain;
using CYVIVO.MetaModel;


namespace CYVIVO.MES.TufDissStandards
{
    internal class TufDissStandardConfig : EntityConfig<TufDissStandard>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("MES_Tufdiss_Standard")
                .MapAllProperties();
            Meta.Property(TufDissStandard.TufLargeCategoryProperty).DontMapColumn();
            Meta.Property(TufDissStandard.TufClassifyProperty).DontMapColumn();

            Meta.EnablePhantoms();
        }
    }
}
