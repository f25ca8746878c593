/*
 * Maps DetailPropertyGroup to MDA_PROP_GROUP with all properties as columns and enables phantoms.
 */
using CYVIVO.MetaModel;


namespace CYVIVO.Mda.Metadatas.Views
{
    class DetailPropertyGroupConfig : EntityConfig<DetailPropertyGroup>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("MDA_PROP_GROUP").MapAllProperties();

            Meta.EnablePhantoms();
            
                
        }
    }
}
