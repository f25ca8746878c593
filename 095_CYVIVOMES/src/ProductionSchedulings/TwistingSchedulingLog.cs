/*
 * Declares the operation-log child entity of TwistingScheduling and maps it to the log table. Each
 * log row stores the owning scheduling's id as a double with a lazy reference. The Scheduling
 * property is registered on that id, so both describe the same link.
 * TwistingScheduling.SchedulingLogList holds these rows.
 */
using System;
using System.ComponentModel.DataAnnotations;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Core.Items;
using CYVIVO.Resources;

namespace CYVIVO.MES.ProductionSchedulings {

    [Serializable]
    [ChildEntity]
    [Label("加捻排产操作日志")]
    public class TwistingSchedulingLog : SchedulingLogBase {

        #region 属性

        [Label("排产Id")]
        public static readonly IRefIdProperty SchedulingIdProperty = P<TwistingSchedulingLog>.RegisterRefId<double>(e => e.SchedulingId, ReferenceType.Lazy);
        public double SchedulingId {
            get {
                return (double)this.GetRefId(SchedulingIdProperty);
            }
            set {
                this.SetRefId(SchedulingIdProperty, value);
            }
        }

        public static readonly RefEntityProperty<TwistingScheduling> SchedulingProperty = P<TwistingSchedulingLog>.RegisterRef(e => e.Scheduling, SchedulingIdProperty);
        public TwistingScheduling Scheduling {
            get {
                return this.GetRefEntity(SchedulingProperty);
            }
            set {
                this.SetRefEntity(SchedulingProperty, value);
            }
        }

        #endregion 属性
    }


    internal class TwistingSchedulingLogConfig : EntityConfig<TwistingSchedulingLog> {

        protected override void ConfigMeta() {

            // Every property is mapped, including SchedulingId, so the parent id has its own
            // column in the log table.
            Meta.MapTable("ZENNOTIA_SCHEDULING_LOG").MapAllProperties();

            Meta.DisableDataSync();
            Meta.DisableInvOrg();

            Meta.EnablePhantoms();
        }
    }
}
