/*
 * Maps GrasssilkScheduling to ZENNOTIA_SCHEDULING, the table Granulation also uses. OrderLocked
 * defaults to false, the work order and item ids are indexed, and phantoms are enabled.
 */
using CYVIVO.MetaModel;
using CYVIVO.MES.ProductionSchedulings;

namespace CYVIVO.MES.ProductionSchedulings
{
    internal class GrasssilkSchedulingConfig : EntityConfig<GrasssilkScheduling>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("ZENNOTIA_SCHEDULING")
                .MapAllProperties();

            Meta.Property(GrasssilkScheduling.OrderLockedProperty).ColumnMeta.DefaultValue = false;

            Meta.Property(GrasssilkScheduling.WorkOrderIdProperty).ColumnMeta
                .HasIndex();
            Meta.Property(GrasssilkScheduling.ItemIdProperty).ColumnMeta
                .HasIndex();

            Meta.Property(GrasssilkScheduling.RemarksProperty).ColumnMeta
                .HasLength(2000);
            // InvRemark also gets length 2000 here, whereas GranulationConfig sets no length for
            // it.
            Meta.Property(GrasssilkScheduling.InvRemarkProperty).ColumnMeta
                .HasLength(2000);
            Meta.Property(GrasssilkScheduling.NanjingRemarkProperty).ColumnMeta
                .HasLength(2000);
            Meta.Property(GrasssilkScheduling.FactoryRemarkProperty).ColumnMeta
                .HasLength(2000);

            // DefaultQty and UnproducedQty have no columns, so this mapping never stores their
            // values.
            Meta.Property(GrasssilkScheduling.DefaultQtyProperty).DontMapColumn();
            Meta.Property(GrasssilkScheduling.UnproducedQtyProperty).DontMapColumn();

            Meta.EnablePhantoms();
        }
    }
}
