/*
 * Defines the operation-log child of Masterbatch, tied to its schedule by SchedulingId as the
 * parent reference. Its configuration maps it to ZENNOTIA_SCHEDULING_LOG, the table
 * KDKSchedulingLog also uses.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.ProductionSchedulings
{
    [ChildEntity]
    [Label("母粒排产操作日志")]
    [Serializable]
    public class MasterbatchLog : SchedulingLogBase
    {
        #region 属性   

        /// <summary>
        /// Registered with ReferenceType.Parent, so each log is owned by one Masterbatch;
        /// SchedulingProperty below resolves that id to the entity.
        /// </summary>
        [Label("排产Id")]
        public static readonly IRefIdProperty SchedulingIdProperty = P<MasterbatchLog>.RegisterRefId(e => e.SchedulingId, ReferenceType.Parent);
        public double SchedulingId
        {
            get
            {
                // The id is cast to a non-nullable double, as in KDKSchedulingLog.
                return (double)GetRefId(SchedulingIdProperty);
            }
            set
            {
                SetRefId(SchedulingIdProperty, value);
            }
        }
        public static readonly RefEntityProperty<Masterbatch> SchedulingProperty = P<MasterbatchLog>.RegisterRef(e => e.Scheduling, SchedulingIdProperty);
        public Masterbatch Scheduling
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
        public MasterbatchLog()
        {
        }
        #endregion
    }

    internal class MasterbatchLogConfig : EntityConfig<MasterbatchLog>
    {
        protected override void ConfigMeta()
        {
            Meta.MapAllProperties(Meta.MapTable("ZENNOTIA_SCHEDULING_LOG"));

            // These are the same DisableDataSync, DisableInvOrg and EnablePhantoms calls as in
            // KDKSchedulingLogConfig.
            Meta.DisableDataSync();
            Meta.DisableInvOrg();
            Meta.EnablePhantoms();
        }
    }

}
