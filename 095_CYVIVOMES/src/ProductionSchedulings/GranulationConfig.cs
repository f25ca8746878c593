/*
 * Maps Granulation to ZENNOTIA_SCHEDULING, the same table GrasssilkScheduling uses. It adjusts
 * columns inherited from SchedulingBase: OrderLocked defaults to false, the work order and item
 * ids are indexed, the remark columns get length 2000, UnproducedQty gets no column, and phantoms
 * are enabled.
 */
using CYVIVO.MetaModel;
using CYVIVO.MES.ProductionSchedulings;


namespace CYVIVO.MES.ProductionSchedulings
{
    internal class GranulationConfig : EntityConfig<Granulation>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("ZENNOTIA_SCHEDULING")
                .MapAllProperties();

            Meta.Property(Granulation.OrderLockedProperty).ColumnMeta.DefaultValue = false;

            Meta.Property(Granulation.WorkOrderIdProperty).ColumnMeta
                .HasIndex();
            Meta.Property(Granulation.ItemIdProperty).ColumnMeta
                .HasIndex();

            Meta.Property(Granulation.RemarksProperty).ColumnMeta
                .HasLength(2000);
            Meta.Property(Granulation.NanjingRemarkProperty).ColumnMeta
                .HasLength(2000);
            Meta.Property(Granulation.FactoryRemarkProperty).ColumnMeta
                .HasLength(2000);

            Meta.Property(Granulation.UnproducedQtyProperty).DontMapColumn();

            Meta.EnablePhantoms();
        }
    }
}
