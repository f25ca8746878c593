/*
 * Maps CommandMetadataVer to MDA_COMMAND_VER the same way CommandMetadata is mapped: all
 * properties as columns, Name and RuntimeType at length 2000, and phantoms enabled.
 */
using CYVIVO.MetaModel;


namespace CYVIVO.Mda.Metadatas.Views
{
    class CommandMetadataVerConfig : EntityConfig<CommandMetadataVer>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("MDA_COMMAND_VER").MapAllProperties();

            Meta.Property(p => p.Name).ColumnMeta.HasLength(2000);
            Meta.Property(p => p.RuntimeType).ColumnMeta.HasLength(2000);
            Meta.EnablePhantoms();



        }
    }
}
