/*
 * Declares the masterbatch schedule root entity on SchedulingBase with a lazily loaded list of
 * MasterbatchLog children. Its configuration maps it to the shared ZENNOTIA_SCHEDULING table.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.ProductionSchedulings
{
    /// <summary>
    /// Queries use the general SchedulingCriteria, as MixingMaterials does, not the KDK-specific
    /// criteria type.
    /// </summary>
    [ConditionQueryType(typeof(SchedulingCriteria))]
    [RootEntity]
    [Label("母粒排产")]
    [Serializable]
    public class Masterbatch : SchedulingBase
    {
        #region 属性

        [Label("操作日志")]
        public static readonly ListProperty<EntityList<MasterbatchLog>> SchedulingLogListProperty = P<Masterbatch>
            .RegisterList(e => e.SchedulingLogList);
        public EntityList<MasterbatchLog> SchedulingLogList
        {
            // The MasterbatchLog list is fetched only when this getter is first read.
            get { return GetLazyList(SchedulingLogListProperty); }
        }
        #endregion
    }

    internal class MasterbatchConfig : EntityConfig<Masterbatch>
    {
        protected override void ConfigMeta()
        {
            // Shares ZENNOTIA_SCHEDULING with the KDK and mixing schedules; default, index and
            // length settings repeat theirs so all three map the same columns alike.
            Meta.MapAllProperties(Meta.MapTable("ZENNOTIA_SCHEDULING"));

            Meta.Property(SchedulingBase.OrderLockedProperty).ColumnMeta.DefaultValue = false;

            // WorkOrderId and ItemId get indexes; they are the two reference columns this
            // configuration marks for lookup.
            Meta.Property(SchedulingBase.WorkOrderIdProperty).ColumnMeta.HasIndex();
            Meta.Property(SchedulingBase.ItemIdProperty).ColumnMeta.HasIndex();

            Meta.Property(SchedulingBase.RemarksProperty).ColumnMeta.HasLength(2000);
            Meta.Property(SchedulingBase.NanjingRemarkProperty).ColumnMeta.HasLength(2000);
            Meta.Property(SchedulingBase.FactoryRemarkProperty).ColumnMeta.HasLength(2000);

            // UnproducedQty is left unmapped, so it exists on the entity but has no column in the
            // table.
            Meta.Property(SchedulingBase.UnproducedQtyProperty).DontMapColumn();

            Meta.EnablePhantoms();
        }
    }

}
