/*
 * Declares the operation-log child of GrasssilkScheduling on SchedulingLogBase. The only thing it
 * adds is a Strong reference back to its parent scheduling row.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MES.ProductionSchedulings;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.ProductionSchedulings
{
    /// <summary>
    /// 草丝排产操作日志
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("草丝排产操作日志")]
    public class GrasssilkSchedulingLog : SchedulingLogBase
    {
        /// <summary>
        /// 排产。
        /// </summary>
        [Label("排产Id")]
        public static readonly IRefIdProperty SchedulingIdProperty = P<GrasssilkSchedulingLog>.RegisterRefId(e => e.SchedulingId, ReferenceType.Strong);
        /// <summary>
        /// Parent scheduling id. The getter casts the value from GetRefId to double.
        /// SchedulingProperty below resolves the GrasssilkScheduling from this same id, so the id
        /// and the entity always describe one parent.
        /// </summary>
        public double SchedulingId
        {
            get { return (double)GetRefId(SchedulingIdProperty); }
            set { SetRefId(SchedulingIdProperty, value); }
        }
        public static readonly RefEntityProperty<GrasssilkScheduling> SchedulingProperty = P<GrasssilkSchedulingLog>.RegisterRef(e => e.Scheduling, SchedulingIdProperty);
        public GrasssilkScheduling Scheduling
        {
            get { return GetRefEntity(SchedulingProperty); }
            set { SetRefEntity(SchedulingProperty, value); }
        }
    }
}
