/*
 * Maps ProductionDesign to the PRODUCTION_DESIGN table with phantoms enabled, giving a column to
 * every property except Prefix and ProductType.
 */
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.ProductionVolumes;
using CYVIVO.MetaModel;
using static CYVIVO.MetaModel.MetaExtension;

namespace CYVIVO.MES.ProductionDesigns
{
	class ProductionDesignConfig : EntityConfig<ProductionDesign>
	{
		protected override void ConfigMeta()
		{
			Meta.MapTable("PRODUCTION_DESIGN").MapAllProperties();
			Meta.Property(ProductionDesign.PrefixProperty).DontMapColumn();
			Meta.Property(ProductionDesign.ProductTypeProperty).DontMapColumn();
			Meta.EnablePhantoms();
		}
	}
}
