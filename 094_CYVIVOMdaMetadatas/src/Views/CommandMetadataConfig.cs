/*
 * Maps CommandMetadata to MDA_COMMAND with every property as a column, widens Name and RuntimeType
 * to 2000, and enables phantoms.
 */
using CYVIVO.MetaModel;


namespace CYVIVO.Mda.Metadatas.Views
{
    class CommandMetadataConfig : EntityConfig<CommandMetadata>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("MDA_COMMAND").MapAllProperties();

            Meta.Property(p => p.Name).ColumnMeta.HasLength(2000);
            Meta.Property(p => p.RuntimeType).ColumnMeta.HasLength(2000);
            Meta.EnablePhantoms();
            
                
        }
    }
}
