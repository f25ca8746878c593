/*
 * Maps UnifiedMasterbatch onto the scheduling table and adjusts a few columns inherited from
 * SchedulingBase.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.MES.ProductionSchedulings
{
    internal class UnifiedMasterbatchConfig : EntityConfig<UnifiedMasterbatch>
    {
        protected override void ConfigMeta()
        {
            // Same table and column settings as TwistingSchedulingConfig. Changes to columns here
            // affect every type mapped to ZENNOTIA_SCHEDULING.
            Meta.MapTable("ZENNOTIA_SCHEDULING").MapAllProperties();

            // OrderLocked defaults to false, and WorkOrderId and ItemId are indexed for lookups by
            // work order and by item.
            Meta.Property(SchedulingBase.OrderLockedProperty).ColumnMeta.DefaultValue = false;
            Meta.Property(SchedulingBase.WorkOrderIdProperty).ColumnMeta.HasIndex();
            Meta.Property(SchedulingBase.ItemIdProperty).ColumnMeta.HasIndex();

            // The remark columns allow up to 2000 characters.
            Meta.Property(SchedulingBase.RemarksProperty).ColumnMeta.HasLength(2000);
            Meta.Property(SchedulingBase.NanjingRemarkProperty).ColumnMeta.HasLength(2000);
            Meta.Property(SchedulingBase.FactoryRemarkProperty).ColumnMeta.HasLength(2000);

            // UnproducedQty gets no column and is never persisted.
            Meta.Property(SchedulingBase.UnproducedQtyProperty).DontMapColumn();

            Meta.EnablePhantoms();
        }
    }
}
