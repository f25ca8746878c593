/*
 * Maps ShippingOrderDetailBase onto the SHIPPING_ORDER_DTL table. Every property is mapped in bulk
 * first; then three string columns get explicit lengths, and a group of quantity, flag and on-hand
 * properties is taken back out of the column mapping so that it exists only on the object. The
 * per-property calls depend on the bulk MapAllProperties call having registered each property
 * before they adjust it.
 */
using System.Linq.Expressions;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Packages;    
using CYVIVO.Resources.Enterprises;
using CYVIVO.Warehouses;

namespace CYVIVO.WMS.Shipment
{
    internal class ShippingOrderDetailBaseConfig : EntityConfig<ShippingOrderDetailBase>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("SHIPPING_ORDER_DTL").MapAllProperties();
            // Explicit column lengths for the extension-property text, its display name and the
            // order number, replacing the default length the bulk mapping would give these string
            // columns.
            Meta.Property(ShippingOrderDetailBase.ItemExtPropProperty).ColumnMeta.HasLength(480);
            Meta.Property(ShippingOrderDetailBase.ItemExtPropNameProperty).ColumnMeta.HasLength(2000);
            Meta.Property(ShippingOrderDetailBase.OrderNoProperty).ColumnMeta.HasLength(160);
            // From here on, the properties keep their values in memory but get no column in
            // SHIPPING_ORDER_DTL. They are neither read from nor written to the table, so any
            // value they hold comes from code rather than from storage.
            Meta.Property(ShippingOrderDetailBase.ExpectQtyExtProperty).DontMapColumn();
            Meta.Property(ShippingOrderDetailBase.AssignQtyExtProperty).DontMapColumn();
            Meta.Property(ShippingOrderDetailBase.PickingQtyExtProperty).DontMapColumn();
            Meta.Property(ShippingOrderDetailBase.ShippingQtyExtProperty).DontMapColumn();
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

            // Phantom support stays on for detail rows, unlike the notice plan view mapping, which
            // disables it.
            Meta.EnablePhantoms();
        }
    }
}
