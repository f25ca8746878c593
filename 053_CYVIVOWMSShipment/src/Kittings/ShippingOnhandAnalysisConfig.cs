/*
 * Maps ShippingOnhandAnalysis to the SHIP_ONHAND_AN table with all of its properties mapped. It
 * then sets the No column length to 1000 and enables phantoms through Meta.EnablePhantoms.
 */
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.Services;
using CYVIVO.Warehouses.Enums;

namespace CYVIVO.WMS.Shipment.Kittings
{
internal class ShippingOnhandAnalysisConfig : EntityConfig<ShippingOnhandAnalysis>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("SHIP_ONHAND_AN").MapAllProperties();
           Meta.Property(e => e.No).ColumnMeta.HasLength(1000);

            Meta.EnablePhantoms();
        }
    }
}
