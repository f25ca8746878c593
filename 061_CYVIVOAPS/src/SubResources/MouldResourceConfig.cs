/*
 * Maps MouldResource onto APS_MOULD_RESOURCE with all registered properties, a 4000-length Remark
 * column and phantoms enabled.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.APS.SubResources
{
	class MouldResourceConfig: EntityConfig<MouldResource>
	{
		protected override void ConfigMeta()
		{
			Meta.MapTable("APS_MOULD_RESOURCE")
			.MapAllProperties();
            Meta.Property(p => p.Remark).HasLength(4000);
			Meta.EnablePhantoms();
		}
	}
}
