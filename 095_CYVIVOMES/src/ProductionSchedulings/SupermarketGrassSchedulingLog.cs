/*
 * Declares an operation-log child entity that links back to one SupermarketGrassScheduling, and
 * configures how it is stored. The link is kept as a double-typed reference id registered with
 * ReferenceType.Lazy. The Scheduling reference property is registered on that same id property, so
 * the id and the loaded entity describe one link. The config maps all properties to the log table
 * and turns off data sync and inventory-organisation handling for this type.
 */
using System;
using System.ComponentModel.DataAnnotations;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Core.Items;

namespace CYVIVO.MES.ProductionSchedulings {

    [Serializable]
    [ChildEntity]
    [Label("超市草排产操作日志")]
    public class SupermarketGrassSchedulingLog : SchedulingLogBase {

        #region 属性

        [Label("排产Id")]
        public static readonly IRefIdProperty SchedulingIdProperty = P<SupermarketGrassSchedulingLog>.RegisterRefId<double>(e => e.SchedulingId, ReferenceType.Lazy);
        public double SchedulingId {
            get {
                return (double)this.GetRefId(SchedulingIdProperty);
            }
            set {
                this.SetRefId(SchedulingIdProperty, value);
            }
        }

        /// <summary>
        /// Backed by SchedulingIdProperty rather than by a separate column of its own.
        /// </summary>
        public static readonly RefEntityProperty<SupermarketGrassScheduling> SchedulingProperty = P<SupermarketGrassSchedulingLog>.RegisterRef(e => e.Scheduling, SchedulingIdProperty);
        public SupermarketGrassScheduling Scheduling {
            get {
                return this.GetRefEntity(SchedulingProperty);
            }
            set {
                this.SetRefEntity(SchedulingProperty, value);
            }
        }

        #endregion 属性
    }


    internal class SupermarketGrassSchedulingLogConfig : EntityConfig<SupermarketGrassSchedulingLog> {

        protected override void ConfigMeta() {

            // Same table as TwistingSchedulingLog; both log types store their rows in
            // ZENNOTIA_SCHEDULING_LOG.
            Meta.MapTable("ZENNOTIA_SCHEDULING_LOG").MapAllProperties();

            Meta.DisableDataSync();
            Meta.DisableInvOrg();

            Meta.EnablePhantoms();
        }
    }

}
