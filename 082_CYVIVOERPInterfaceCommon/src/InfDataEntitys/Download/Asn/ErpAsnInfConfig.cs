/*
 * Maps ErpAsnInf onto table INF_ERP_ASN, with all of its registered properties mapped and phantoms
 * enabled.
 */
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
namespace CYVIVO.ERPInterface.Common.InfDataEntitys.Download.Asn
{
	class ErpAsnInfConfig : EntityConfig<ErpAsnInf>
	{
		protected override void ConfigMeta()
		{
			Meta.MapTable("INF_ERP_ASN").MapAllProperties();
			Meta.EnablePhantoms();
		}
	}
}
