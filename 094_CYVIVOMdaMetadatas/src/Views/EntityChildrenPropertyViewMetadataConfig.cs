/*
 * Maps EntityChildrenPropertyViewMetadata onto table MDA_ENTITY_CHILD_PROP via MapAllProperties
 * and enables phantoms, with no per-column overrides.
 */
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;

namespace CYVIVO.Mda.Metadatas.Views
{
	internal class EntityChildrenPropertyViewMetadataConfig : EntityConfig<EntityChildrenPropertyViewMetadata>
	{
		protected override void ConfigMeta()
		{
			Meta.MapTable("MDA_ENTITY_CHILD_PROP").MapAllProperties();
			Meta.EnablePhantoms();
		}
	}
}
