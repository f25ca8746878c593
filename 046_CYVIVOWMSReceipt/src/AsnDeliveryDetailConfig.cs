using CYVIVO.MetaModel;

namespace CYVIVO.WMS.Receipt
{
    internal class AsnDeliveryDetailConfig : EntityConfig<AsnDeliveryDetail>
    {
        protected override void ConfigMeta()
        {
            // Every property is mapped to a column. FEntryNote is limited to 2000 characters.
            Meta.MapTable("ASN_DELIVERY_DTL")
                .MapAllProperties()
                .Property(e => e.FEntryNote).ColumnMeta.HasLength(2000)
            ;
            //启用幽灵
            Meta.EnablePhantoms();
        }
    }
}
