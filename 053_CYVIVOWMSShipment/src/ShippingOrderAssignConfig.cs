/*
 * Sets up storage for the shipment allocation entity: every property is mapped to the
 * SHIPPING_ORDER_ASSIGN table, the Remark column is widened, two base-class quantities are then
 * excluded from columns, and phantom support is enabled.
 */
using CYVIVO.Common;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Items;
using CYVIVO.WMS.Shipment;
using CYVIVO.WMS;
using CYVIVO.CSM;
using CYVIVO.Packages;
using CYVIVO.WMS.Inspections;
using CYVIVO.EventMessages;

namespace CYVIVO.WMS.Shipment
{
    internal class ShippingOrderAssignConfig : EntityConfig<ShippingOrderAssign>
    {
        protected override void ConfigMeta()
        {
            //configure database mapping
            //配置数据库映射
            Meta.MapTable("SHIPPING_ORDER_ASSIGN").MapAllProperties();
            Meta.Property(ShippingOrderAssignBase.RemarkProperty).ColumnMeta.HasLength(4000);

            //排除扩展属性
            Meta.Property(ShippingOrderAssignBase.AssignQtyExtProperty).DontMapColumn();           
            // These exclusions come after MapAllProperties and remove both properties from the
            // mapping it just made, so HandleQty is not read from or written to a column.
            Meta.Property(ShippingOrderAssignBase.HandleQtyProperty).DontMapColumn();
            //配置实体为 Phantom
            Meta.EnablePhantoms();
        }
    }
}
