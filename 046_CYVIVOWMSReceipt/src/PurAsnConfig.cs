/*
 * Maps the purchase ASN onto the Asn table and enables phantoms. It sets lengths of 480 for
 * shipper name and 4000 for remark, and leaves the HasDetail and HasDelivery flags unmapped.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// 采购入库配置
    /// </summary>
    internal class PurAsnConfig : EntityConfig<PurAsn>
    {
        protected override void ConfigMeta()
		{
			Meta.MapTable("Asn").MapAllProperties();
			Meta.Property(PurAsn.ShipperNameProperty).ColumnMeta.HasLength(480);
			Meta.Property(PurAsn.RemarkProperty).ColumnMeta.HasLength(4000);
			Meta.Property(PurAsn.HasDetailProperty).DontMapColumn();
			Meta.Property(PurAsn.HasDeliveryProperty).DontMapColumn();
            this.Meta.EnablePhantoms();
		}
    }
}
