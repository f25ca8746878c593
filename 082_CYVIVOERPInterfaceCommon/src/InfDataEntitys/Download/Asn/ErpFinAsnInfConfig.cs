/*
 * Maps ErpFinAsnInfInf onto the same INF_ERP_ASN table as ErpAsnInf and sets discriminator
 * "FinAsn" for its rows.
 */
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
namespace CYVIVO.ERPInterface.Common.InfDataEntitys.Download.Asn
{
	class ErpFinAsnInfConfig : EntityConfig<ErpFinAsnInfInf>
	{
		protected override void ConfigMeta()
		{
			Meta.MapTable("INF_ERP_ASN").MapAllProperties();
			Meta.EnableDiscriminator("FinAsn");
			Meta.EnablePhantoms();
		}
	}
}
