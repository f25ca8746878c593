/*
 * Maps SubResource to APS_SUBRES with all registered properties, widening Code and Name to 160 and
 * Remark to 4000, and enables phantoms.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.APS.SubResources
{
	class SubResourceConfig: EntityConfig<SubResource>
	{
		protected override void ConfigMeta()
		{
            Meta.MapTable("APS_SUBRES")
			.MapAllProperties();
            Meta.Property(p => p.Code).HasLength(160);
            Meta.Property(p => p.Name).HasLength(160);
            Meta.Property(p => p.Remark).HasLength(4000);

            Meta.EnablePhantoms();
		}
	}
}
