/*
 * Maps EntityChildrenPropertyViewMetadataVer onto table MDA_ENTITY_CHILD_PROP_VER via
 * MapAllProperties and enables phantoms; no column lengths are overridden.
 */
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;

namespace CYVIVO.Mda.Metadatas.Views
{
	internal class EntityChildrenPropertyViewMetadataVerConfig : EntityConfig<EntityChildrenPropertyViewMetadataVer>
	{
		protected override void ConfigMeta()
		{
			Meta.MapTable("MDA_ENTITY_CHILD_PROP_VER").MapAllProperties();
			Meta.EnablePhantoms();
		}
	}
}
