/*
 * Maps the SchedulingBase entity to the ZENNOTIA_SCHEDULING table. It maps every property first,
 * then adjusts single columns: a false default for the order lock, two indexes, 2000-character
 * remark columns, and three properties kept out of the table.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.MES.ProductionSchedulings
{
    /// <summary>
    /// 生产排产基础
    /// </summary>
    internal class SchedulingBaseConfig : EntityConfig<SchedulingBase>
    {
        /// <summary>
        /// 配置生产排产基础
        /// </summary>
        protected override void ConfigMeta()
        {
            // Maps all properties before the per-property settings below, which then refine or
            // drop the mapped columns.
            Meta
                .MapTable("ZENNOTIA_SCHEDULING")
                .MapAllProperties();

            Meta.Property(SchedulingBase.OrderLockedProperty).ColumnMeta.DefaultValue = false;

            // Indexes the work order and item ID columns.
            Meta.Property(SchedulingBase.WorkOrderIdProperty).ColumnMeta.HasIndex();
            Meta.Property(SchedulingBase.ItemIdProperty).ColumnMeta.HasIndex();
            Meta.Property(SchedulingBase.RemarksProperty).ColumnMeta.HasLength(2000);
            Meta.Property(SchedulingBase.NanjingRemarkProperty).ColumnMeta.HasLength(2000);
            Meta.Property(SchedulingBase.InvRemarkProperty).ColumnMeta.HasLength(2000);
            Meta.Property(SchedulingBase.FactoryRemarkProperty).ColumnMeta.HasLength(2000);
            // These three properties get no column, so their values are not stored in the table.
            Meta.Property(SchedulingBase.IsReadonlyProperty).DontMapColumn();
            Meta.Property(SchedulingBase.UnproducedQtyProperty).DontMapColumn();
            Meta.Property(SchedulingBase.TransactBtnIsEnableProperty).DontMapColumn();
            Meta.EnablePhantoms();
        }
    }
}
