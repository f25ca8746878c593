/*
 * Maps EntityPropertyViewMetadata onto MDA_ENTITY_PROP via MapAllProperties, sets the PropertyType
 * and Config columns to length 2000, then enables phantoms.
 */
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;

namespace CYVIVO.Mda.Metadatas.Views
{
    internal class EntityPropertyViewMetadataConfig : EntityConfig<EntityPropertyViewMetadata>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("MDA_ENTITY_PROP").MapAllProperties();
            // Both length settings use property objects declared on EntityPropertyViewMetaBase.
            Meta.Property(EntityPropertyViewMetadata.PropertyTypeProperty).ColumnMeta.HasLength(2000);
            Meta.Property(EntityPropertyViewMetadata.ConfigProperty).ColumnMeta.HasLength(2000);
            Meta.EnablePhantoms();
        }
    }
}
