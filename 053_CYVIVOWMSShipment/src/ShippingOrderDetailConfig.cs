/*
 * Configures how ShippingOrderDetail is stored. It maps every property to the SHIPPING_ORDER_DTL
 * table, then removes the quantity extension properties, the date and batch-attribute flags and
 * the on-hand quantity from column mapping. It also sizes the order number column, adds an index
 * and enables phantoms.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.Shipment
{
    class ShippingOrderDetailConfig : EntityConfig<ShippingOrderDetail>
    {
        protected override void ConfigMeta()
        {
            // Every property is mapped first; the DontMapColumn calls below then take single
            // properties back out.
            Meta.MapTable("SHIPPING_ORDER_DTL").MapAllProperties();

            // Overrides the column length for OrderNo to 160.
            Meta.Property(ShippingOrderDetailBase.OrderNoProperty).ColumnMeta.HasLength(160);

            // Ext quantity properties get no column, so they are not saved with the line.
            Meta.Property(ShippingOrderDetailBase.ExpectQtyExtProperty).DontMapColumn();
            Meta.Property(ShippingOrderDetailBase.AssignQtyExtProperty).DontMapColumn();
            Meta.Property(ShippingOrderDetailBase.PickingQtyExtProperty).DontMapColumn();
            Meta.Property(ShippingOrderDetailBase.ShippingQtyExtProperty).DontMapColumn();

            // Date and batch-attribute flags are likewise left out of the table.
            Meta.Property(ShippingOrderDetailBase.IsProductDateProperty).DontMapColumn();
            Meta.Property(ShippingOrderDetailBase.IsInvalidDateProperty).DontMapColumn();
            Meta.Property(ShippingOrderDetailBase.IsCollectDateProperty).DontMapColumn();
            Meta.Property(ShippingOrderDetailBase.IsProductBatchProperty).DontMapColumn();
            Meta.Property(ShippingOrderDetailBase.IsBatchArr05Property).DontMapColumn();
            Meta.Property(ShippingOrderDetailBase.IsBatchArr06Property).DontMapColumn();
            Meta.Property(ShippingOrderDetailBase.IsBatchArr07Property).DontMapColumn();
            Meta.Property(ShippingOrderDetailBase.IsBatchArr08Property).DontMapColumn();
            Meta.Property(ShippingOrderDetailBase.IsBatchArr09Property).DontMapColumn();
            Meta.Property(ShippingOrderDetailBase.IsBatchArr10Property).DontMapColumn();
            Meta.Property(ShippingOrderDetailBase.IsBatchArr11Property).DontMapColumn();
            Meta.Property(ShippingOrderDetailBase.IsBatchArr12Property).DontMapColumn();

            Meta.Property(ShippingOrderDetailBase.OnhandQtyProperty).DontMapColumn();

            // Composite index on OrderNo then ItemId, which supports lookups by order number alone
            // or by order number and item together.
            Meta.IndexGroupOnProperties(ShippingOrderDetailBase.OrderNoProperty, ShippingOrderDetailBase.ItemIdProperty);

            Meta.EnablePhantoms();
        }
    }
}
