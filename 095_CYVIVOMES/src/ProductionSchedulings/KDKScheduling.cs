/*
 * Declares a root schedule entity built on SchedulingBase and its configuration. The entity owns a
 * lazily loaded list of KDKSchedulingLog children. The configuration maps it to the shared
 * ZENNOTIA_SCHEDULING table and sets column defaults, indexes and lengths.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.ProductionSchedulings
{
    /// <summary>
    /// Queries for this entity are described by KDKSchedulingCriteria, unlike Masterbatch and
    /// MixingMaterials, which use SchedulingCriteria.
    /// </summary>
    [ConditionQueryType(typeof(KDKSchedulingCriteria))]
    [RootEntity]
    [Label("KDK热定型排产")]
    [Serializable]
    public class KDKScheduling : SchedulingBase
    {
        #region 属性

        [Label("操作日志")]
        public static readonly ListProperty<EntityList<KDKSchedulingLog>> SchedulingLogListProperty = P<KDKScheduling>
            .RegisterList(e => e.SchedulingLogList);
        public EntityList<KDKSchedulingLog> SchedulingLogList
        {
            // GetLazyList loads the log list on first access rather than together with the
            // schedule.
            get { return GetLazyList(SchedulingLogListProperty); }
        }
        #endregion
    }

    internal class KDKSchedulingConfig : EntityConfig<KDKScheduling>
    {
        protected override void ConfigMeta()
        {
            // This type maps onto ZENNOTIA_SCHEDULING, the same table used by Masterbatch and
            // MixingMaterials, so column settings here must stay in step with theirs.
            Meta.MapAllProperties(Meta.MapTable("ZENNOTIA_SCHEDULING"));

            Meta.Property(SchedulingBase.OrderLockedProperty).ColumnMeta.DefaultValue = false;

            Meta.Property(SchedulingBase.WorkOrderIdProperty).ColumnMeta.HasIndex();
            Meta.Property(SchedulingBase.ItemIdProperty).ColumnMeta.HasIndex();

            Meta.Property(SchedulingBase.RemarksProperty).ColumnMeta.HasLength(2000);
            Meta.Property(SchedulingBase.NanjingRemarkProperty).ColumnMeta.HasLength(2000);
            Meta.Property(SchedulingBase.FactoryRemarkProperty).ColumnMeta.HasLength(2000);

            // UnproducedQty gets no column, so its value is not stored in the table.
            Meta.Property(SchedulingBase.UnproducedQtyProperty).DontMapColumn();

            Meta.EnablePhantoms();
        }
    }

}
