/*
 * Declares the twisting scheduling root as a SchedulingBase with a lazily loaded list of
 * operation-log children, and configures its table mapping. Searches use the Twistings
 * TwistingSchedulingCriteria, and TwistingConfig is attached as its entity config.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Core.Items;
using CYVIVO.Common.Configs;
using CYVIVO.MES.ProductionSchedulings.Configs;
using CYVIVO.Core.Warehouses;
using System.ComponentModel;
using CYVIVO.MES.ProductionSchedulings.Twistings;

namespace CYVIVO.MES.ProductionSchedulings {
    /// <summary>
    /// Twisting scheduling root. It shares ZENNOTIA_SCHEDULING with the other SchedulingBase roots
    /// configured in this module.
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(TwistingSchedulingCriteria))]
    [EntityWithConfig(typeof(TwistingConfig))]
    [Label("加捻排产")]
    public class TwistingScheduling : SchedulingBase {

        #region 属性

        /// <summary>
        /// Read-only list, loaded on first access through GetLazyList; each TwistingSchedulingLog
        /// holds its parent link in SchedulingId.
        /// </summary>
        [Label("操作日志")]
        public static readonly ListProperty<EntityList<TwistingSchedulingLog>> SchedulingLogListProperty = P<TwistingScheduling>.RegisterList(e => e.SchedulingLogList);
        public EntityList<TwistingSchedulingLog> SchedulingLogList {
            get {
                return GetLazyList(SchedulingLogListProperty);
            }
        }

        #endregion 属性
    }



    internal class TwistingSchedulingConfig : EntityConfig<TwistingScheduling> {

        protected override void ConfigMeta() {

            Meta.MapTable("ZENNOTIA_SCHEDULING").MapAllProperties();


            // New rows get false in the OrderLocked column by default, and WorkOrderId and ItemId
            // get indexes.
            Meta.Property(SchedulingBase.OrderLockedProperty).ColumnMeta.DefaultValue = false;
            Meta.Property(SchedulingBase.WorkOrderIdProperty).ColumnMeta.HasIndex();
            Meta.Property(SchedulingBase.ItemIdProperty).ColumnMeta.HasIndex();

            // Each of the three remark columns accepts up to 2000 characters.
            Meta.Property(SchedulingBase.RemarksProperty).ColumnMeta.HasLength(2000);
            Meta.Property(SchedulingBase.NanjingRemarkProperty).ColumnMeta.HasLength(2000);
            Meta.Property(SchedulingBase.FactoryRemarkProperty).ColumnMeta.HasLength(2000);

            // UnproducedQty is left out of the table, so its value is never stored in a column or
            // read from one.
            Meta.Property(SchedulingBase.UnproducedQtyProperty).DontMapColumn();

            Meta.EnablePhantoms();
        }
    }
}
