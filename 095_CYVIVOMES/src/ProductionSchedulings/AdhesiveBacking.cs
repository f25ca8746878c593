/*
 * Defines the adhesive-backing schedule as a root entity built on SchedulingBase, with a child
 * list of AdhesiveBackingLog entries, and maps it to the ZENNOTIA_SCHEDULING table.
 * AdhesiveBackingConfig maps every property and then adjusts single columns: it sets the
 * order-lock default, adds indexes, widens the remark columns and leaves unproduced quantity
 * without a column.
 */
using System;
using Newtonsoft.Json;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
namespace CYVIVO.MES.ProductionSchedulings
{

    /// <summary>
    /// 背胶排产
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(SchedulingCriteria))]
    [Label("背胶排产")]
    public class AdhesiveBacking : SchedulingBase
    {

        /// <summary>
        /// 操作日志
        /// </summary>
        [Label("操作日志")]
        public static readonly ListProperty<EntityList<AdhesiveBackingLog>> SchedulingLogListProperty
            = P<AdhesiveBacking>.RegisterList(e => e.SchedulingLogList);
        /// <summary>
        /// Read through GetLazyList. Its entries are the AdhesiveBackingLog rows whose SchedulingId
        /// parent reference points at this schedule.
        /// </summary>
        public EntityList<AdhesiveBackingLog> SchedulingLogList { get { return this.GetLazyList(SchedulingLogListProperty); } }

       
    }

    internal class AdhesiveBackingConfig : EntityConfig<AdhesiveBacking>
    {
        protected override void ConfigMeta()
        {
            // The column adjustments below act on the mapping set up by this chain.
            this.Meta
             .MapTable("ZENNOTIA_SCHEDULING")
             .MapAllProperties();
            //是否锁定默认值改为否
            this.Meta.Property(SchedulingBase.OrderLockedProperty).ColumnMeta.DefaultValue = false;
            //含有关联实体的外键
            Meta.Property(SchedulingBase.WorkOrderIdProperty).ColumnMeta.HasIndex();
            Meta.Property(SchedulingBase.ItemIdProperty).ColumnMeta.HasIndex();
            Meta.Property(SchedulingBase.RemarksProperty).ColumnMeta.HasLength(2000);
            Meta.Property(SchedulingBase.NanjingRemarkProperty).ColumnMeta.HasLength(2000);
            Meta.Property(SchedulingBase.FactoryRemarkProperty).ColumnMeta.HasLength(2000);
             // UnproducedQty gets no column in ZENNOTIA_SCHEDULING, so its value is not saved with
             // the row.
             Meta.Property(SchedulingBase.UnproducedQtyProperty).DontMapColumn();
            Meta.EnablePhantoms();
        }
    }
}
