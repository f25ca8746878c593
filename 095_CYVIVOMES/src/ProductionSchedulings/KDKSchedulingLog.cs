/*
 * Defines the operation-log child entity of KDKScheduling and its table mapping. Each log row
 * points back to its schedule through SchedulingId, which is registered as the parent reference.
 * KDKScheduling exposes these rows as its lazily loaded SchedulingLogList.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.ProductionSchedulings
{
    [ChildEntity]
    [Label("KDK热定型排产操作日志")]
    [Serializable]
    public class KDKSchedulingLog : SchedulingLogBase
    {
        #region 属性   

        /// <summary>
        /// ReferenceType.Parent marks the schedule as this log's owner, matching the ChildEntity
        /// attribute on the class.
        /// </summary>
        [Label("排产Id")]
        public static readonly IRefIdProperty SchedulingIdProperty = P<KDKSchedulingLog>.RegisterRefId(e => e.SchedulingId, ReferenceType.Parent);
        public double SchedulingId
        {
            get
            {
                // Unlike the nullable ItemId on the criteria, this casts to a non-nullable double.
                return (double)GetRefId(SchedulingIdProperty);
            }
            set
            {
                SetRefId(SchedulingIdProperty, value);
            }
        }
        public static readonly RefEntityProperty<KDKScheduling> SchedulingProperty = P<KDKSchedulingLog>.RegisterRef(e => e.Scheduling, SchedulingIdProperty);
        public KDKScheduling Scheduling
        {
            get
            {
                return GetRefEntity(SchedulingProperty);
            }
            set
            {
                SetRefEntity(SchedulingProperty, value);
            }
        }
        #endregion

        #region 构造器
        public KDKSchedulingLog()
        {
        }
        #endregion
    }

    internal class KDKSchedulingLogConfig : EntityConfig<KDKSchedulingLog>
    {
        protected override void ConfigMeta()
        {
            // All three log types share ZENNOTIA_SCHEDULING_LOG, matching the shared schedule
            // table.
            Meta.MapAllProperties(Meta.MapTable("ZENNOTIA_SCHEDULING_LOG"));

            // The same three switches appear in MasterbatchLogConfig, so the log types shown here
            // are configured alike.
            Meta.DisableDataSync();
            Meta.DisableInvOrg();
            Meta.EnablePhantoms();
        }
    }

}
