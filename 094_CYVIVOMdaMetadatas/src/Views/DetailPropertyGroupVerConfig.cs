/*
 * Maps DetailPropertyGroupVer onto table MDA_PROP_GROUP_VER through MapAllProperties, then enables
 * phantoms on that meta.
 */
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;

namespace CYVIVO.Mda.Metadatas.Views
{
	internal class DetailPropertyGroupVerConfig : EntityConfig<DetailPropertyGroupVer>
	{
		protected override void ConfigMeta()
		{
			Meta.MapTable("MDA_PROP_GROUP_VER").MapAllProperties();
			Meta.EnablePhantoms();
		}
	}
}
