/*
 * Declares the grass-silk scheduling root entity on SchedulingBase, queried with
 * GrasssilkSchedulingCriteria and tied to SchedulingNoConfig. It adds a nullable standard
 * dissipation quantity and a list of GrasssilkSchedulingLog operation-log children.
 */
using System;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.MES;
using CYVIVO.MES.ProductionSchedulings;
using CYVIVO.MES.ProductionSchedulings.Configs;
using CYVIVO.MES.ProductionSchedulings.GrassSilks;
using CYVIVO.ObjectModel;
using CYVIVO.Common.Configs;

namespace CYVIVO.MES.ProductionSchedulings
{
    /// <summary>
    /// 草丝排产
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("草丝排产")]
    [ConditionQueryType(typeof(GrasssilkSchedulingCriteria))]
    [EntityWithConfig(typeof(SchedulingNoConfig))]
    public class GrasssilkScheduling : SchedulingBase
    {
        /// <summary>
        /// 标准放耗数量
        /// </summary>
        [Label("标准放耗数量")]
        public static readonly Property<decimal?> DefaultQtyProperty = P<GrasssilkScheduling>.Register(e => e.DefaultQty);
        /// <summary>
        /// Standard dissipation quantity, which may be null. GrasssilkSchedulingConfig gives it no
        /// column, so it is not loaded from the table and holds only what is set on the instance.
        /// </summary>
        public decimal? DefaultQty
        {
            get { return GetProperty(DefaultQtyProperty); }
            set { SetProperty(DefaultQtyProperty, value); }
        }

        /// <summary>
        /// 操作日志集合。
        /// </summary>
        [Label("操作日志")]
        public static readonly ListProperty<EntityList<GrasssilkSchedulingLog>> SchedulingLogListProperty = P<GrasssilkScheduling>.RegisterList(e => e.SchedulingLogList);
        /// <summary>
        /// Read through GetLazyList. Each GrasssilkSchedulingLog points back to this entity through
        /// its SchedulingId.
        /// </summary>
        public EntityList<GrasssilkSchedulingLog> SchedulingLogList
        {
            get { return GetLazyList(SchedulingLogListProperty); }
        }
    }
}
