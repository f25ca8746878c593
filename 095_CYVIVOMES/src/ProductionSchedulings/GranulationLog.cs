/*
 * Declares the operation-log child of Granulation on SchedulingLogBase. The only thing it adds is
 * a Strong reference back to its parent scheduling row.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MES.ProductionSchedulings;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.ProductionSchedulings
{
    /// <summary>
    /// 废丝造粒排产操作日志
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("废丝造粒排产操作日志")]
    public class GranulationLog : SchedulingLogBase
    {
        /// <summary>
        /// 排产。
        /// </summary>
        [Label("排产Id")]
        public static readonly IRefIdProperty SchedulingIdProperty = P<GranulationLog>.RegisterRefId(e => e.SchedulingId, ReferenceType.Strong);
        /// <summary>
        /// Parent scheduling id. The getter casts the value from GetRefId to double.
        /// SchedulingProperty below resolves the Granulation from this same id, so setting either
        /// one updates the link.
        /// </summary>
        public double SchedulingId
        {
            get { return (double)GetRefId(SchedulingIdProperty); }
            set { SetRefId(SchedulingIdProperty, value); }
        }
        public static readonly RefEntityProperty<Granulation> SchedulingProperty = P<GranulationLog>.RegisterRef(e => e.Scheduling, SchedulingIdProperty);
        public Granulation Scheduling
        {
            get { return GetRefEntity(SchedulingProperty); }
            set { SetRefEntity(SchedulingProperty, value); }
        }
    }
}
