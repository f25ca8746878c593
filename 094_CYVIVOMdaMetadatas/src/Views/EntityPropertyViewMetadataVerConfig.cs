/*
 * Maps EntityPropertyViewMetadataVer onto MDA_ENTITY_PROP_VER with the same 2000-length
 * PropertyType and Config columns as the non-version mapping, then enables phantoms.
 */
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;

namespace CYVIVO.Mda.Metadatas.Views
{
	internal class EntityPropertyViewMetadataVerConfig : EntityConfig<EntityPropertyViewMetadataVer>
	{
		protected override void ConfigMeta()
		{
			Meta.MapTable("MDA_ENTITY_PROP_VER").MapAllProperties();
			Meta.Property(EntityPropertyViewMetadataVer.PropertyTypeProperty).ColumnMeta.HasLength(2000);
			Meta.Property(EntityPropertyViewMetadataVer.ConfigProperty).ColumnMeta.HasLength(2000);
			Meta.EnablePhantoms();
		}
	}
}
