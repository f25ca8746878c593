/*
 * Maps the attachment entity to the PRODUCTION_OA_FILE table, with every property as a column and
 * phantoms enabled.
 */
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.ProductionVolumes;
using CYVIVO.MetaModel;
using static CYVIVO.MetaModel.MetaExtension;

namespace CYVIVO.MES.ProductionDesigns
{
	class ProductionDesignAttachmentConfig : EntityConfig<ProductionDesignAttachment>
	{
		protected override void ConfigMeta()
		{
			Meta.MapTable("PRODUCTION_OA_FILE").MapAllProperties();
			Meta.EnablePhantoms();
		}
	}
}
