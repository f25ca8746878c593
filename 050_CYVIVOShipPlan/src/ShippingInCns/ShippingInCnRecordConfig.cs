/*
 * Maps the record entity to the SHIPPING_IN_CN_RECORD table with all its properties. It sets the
 * order-number and box-name column lengths to 100, separately from their MaxLength(50) attributes,
 * and enables phantoms.
 */
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.Items;
using CYVIVO.Warehouses;
using System.Linq.Expressions;
using CYVIVO.Resources.Employees;

namespace CYVIVO.ShipPlan.ShippingInCns
{
    internal class ShippingInCnRecordConfig : EntityConfig<ShippingInCnRecord>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("SHIPPING_IN_CN_RECORD").MapAllProperties();
            Meta.Property(ShippingInCnRecord.ShippingOrderNoProperty).ColumnMeta.HasLength(100);
            Meta.Property(ShippingInCnRecord.BoxNameProperty).ColumnMeta.HasLength(100);

            Meta.EnablePhantoms();
        }
    }
}
