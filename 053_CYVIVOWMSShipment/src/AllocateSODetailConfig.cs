/*
 * Maps allocation shipping order lines onto SHIPPING_ORDER_DTL, mapping every property first and
 * then excluding the ones that have no backing column.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.Shipment
{
    class AllocateSODetailConfig : EntityConfig<AllocateSODetail>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("SHIPPING_ORDER_DTL").MapAllProperties();
         
            // OrderNo gets an explicit column length of 160 characters, and longer values won't
            // fit that column.
            Meta.Property(AllocateSODetail.OrderNoProperty).ColumnMeta.HasLength(160);

            // The extended quantities, the batch-attribute flags (product date through
            // IsBatchArr12) and OnhandQty are excluded. Loading never fills them from the table
            // and saving never writes them, so code that needs them must set them itself.
            Meta.Property(AllocateSODetail.ExpectQtyExtProperty).DontMapColumn();
            Meta.Property(AllocateSODetail.AssignQtyExtProperty).DontMapColumn();
            Meta.Property(AllocateSODetail.PickingQtyExtProperty).DontMapColumn();
            Meta.Property(AllocateSODetail.ShippingQtyExtProperty).DontMapColumn();
            Meta.Property(AllocateSODetail.IsProductDateProperty).DontMapColumn();
            Meta.Property(AllocateSODetail.IsInvalidDateProperty).DontMapColumn();
            Meta.Property(AllocateSODetail.IsCollectDateProperty).DontMapColumn();
            Meta.Property(AllocateSODetail.IsProductBatchProperty).DontMapColumn();
            Meta.Property(AllocateSODetail.IsBatchArr05Property).DontMapColumn();
            Meta.Property(AllocateSODetail.IsBatchArr06Property).DontMapColumn();
            Meta.Property(AllocateSODetail.IsBatchArr07Property).DontMapColumn();
            Meta.Property(AllocateSODetail.IsBatchArr08Property).DontMapColumn();
            Meta.Property(AllocateSODetail.IsBatchArr09Property).DontMapColumn();
            Meta.Property(AllocateSODetail.IsBatchArr10Property).DontMapColumn();
            Meta.Property(AllocateSODetail.IsBatchArr11Property).DontMapColumn();
            Meta.Property(AllocateSODetail.IsBatchArr12Property).DontMapColumn();
            Meta.Property(AllocateSODetail.OnhandQtyProperty).DontMapColumn();

            Meta.EnablePhantoms();
        }
    }
}
