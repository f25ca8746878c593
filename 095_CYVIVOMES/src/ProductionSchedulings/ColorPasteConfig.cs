/*
 * Maps ColorPaste onto ZENNOTIA_SCHEDULING, the table ColorMasterbatch shares, and tunes the
 * inherited SchedulingBase columns the same way.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;

namespace CYVIVO.MES.ProductionSchedulings
{
    internal class ColorPasteConfig : EntityConfig<ColorPaste>
    {
        protected override void ConfigMeta()
        {
            var entity = this.Meta;
            entity.MapTable("ZENNOTIA_SCHEDULING").MapAllProperties();
            // A new OrderLocked column value defaults to false.
            entity.Property(SchedulingBase.OrderLockedProperty).ColumnMeta.DefaultValue = false;
            // Work-order and item id columns get indexes.
            entity.Property(SchedulingBase.WorkOrderIdProperty).ColumnMeta.HasIndex();
            entity.Property(SchedulingBase.ItemIdProperty).ColumnMeta.HasIndex();
            // The three remark columns are each widened to 2000 characters.
            entity.Property(SchedulingBase.RemarksProperty).ColumnMeta.HasLength(2000);
            entity.Property(SchedulingBase.NanjingRemarkProperty).ColumnMeta.HasLength(2000);
            entity.Property(SchedulingBase.FactoryRemarkProperty).ColumnMeta.HasLength(2000);
            // UnproducedQty is left unmapped, so it is not stored.
            entity.Property(SchedulingBase.UnproducedQtyProperty).DontMapColumn();
            entity.EnablePhantoms();
        }
    }
}
