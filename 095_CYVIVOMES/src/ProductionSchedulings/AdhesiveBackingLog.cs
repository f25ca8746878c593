/*
 * Defines the child log entity for an adhesive-backing schedule, stored in
 * ZENNOTIA_SCHEDULING_LOG. SchedulingId is registered with ReferenceType.Parent, and that link is
 * how AdhesiveBacking.SchedulingLogList gathers its entries. The config maps every property and
 * switches off data sync and inventory-organisation handling for this table.
 */
using System;


using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;


namespace CYVIVO.MES.ProductionSchedulings
{
    /// <summary>
    /// 排产操作日志
    /// </summary> 
    [Serializable]
    [ChildEntity]
    [Label("背胶排产操作日志")]
    public class AdhesiveBackingLog : SchedulingLogBase
    {
        /// <summary>
        /// 排产Id
        /// </summary>
        [Label("排产Id")]
        public static readonly IRefIdProperty SchedulingIdProperty = P<AdhesiveBackingLog>.RegisterRefId(e => e.SchedulingId, ReferenceType.Parent);
        /// <summary>
        /// The value returned by GetRefId is cast to double. Setting this id moves the log to
        /// another parent schedule.
        /// </summary>
        public double SchedulingId { get { return (double)this.GetRefId(SchedulingIdProperty); } set { this.SetRefId(SchedulingIdProperty, value); } }

        /// <summary>
        /// 排产
        /// </summary>
        public static readonly RefEntityProperty<AdhesiveBacking> SchedulingProperty = P<AdhesiveBackingLog>.RegisterRef(e => e.Scheduling, SchedulingIdProperty);
        /// <summary>
        /// This reference is built on SchedulingIdProperty, so the entity and the id share one
        /// reference key.
        /// </summary>
        public AdhesiveBacking Scheduling { get { return this.GetRefEntity(SchedulingProperty); } set { this.SetRefEntity(SchedulingProperty, value); } }
    }

    internal class AdhesiveBackingLogConfig : EntityConfig<AdhesiveBackingLog>
    {
        protected override void ConfigMeta()
        {
            this.Meta
                .MapTable("ZENNOTIA_SCHEDULING_LOG")
                .MapAllProperties();
            this.Meta.DisableDataSync();
            this.Meta.DisableInvOrg();
            this.Meta.EnablePhantoms();
        }
    }
}
