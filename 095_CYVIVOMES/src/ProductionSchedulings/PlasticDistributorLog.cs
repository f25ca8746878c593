/*
 * Declares PlasticDistributorLog, the operation log child of PlasticDistributor, and its mapping
 * to ZENNOTIA_SCHEDULING_LOG. The parent is held through a strong reference id, exposed as a
 * double. A second registration, keyed by that id property, resolves the same link to the
 * PlasticDistributor entity.
 */
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.ProductionSchedulings.Configs;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Tech;
using System;
using System.Linq.Expressions;

namespace CYVIVO.MES.ProductionSchedulings
{
    /// <summary>
    /// 配胶排产操作日志
    /// </summary>
    [ChildEntity]
    [Serializable, Label(@"配胶排产操作日志")]
    public class PlasticDistributorLog : SchedulingLogBase
    {
        #region 引用属性
        /// <summary>
        /// 父Id
        /// </summary>
        [Label(@"排产Id")]
        public static readonly IRefIdProperty SchedulingIdProperty = P<PlasticDistributorLog>.RegisterRefId(e => e.SchedulingId, ReferenceType.Strong);

        /// <summary>
        /// 父实体
        /// </summary>
        public static readonly RefEntityProperty<PlasticDistributor> SchedulingProperty = P<PlasticDistributorLog>.RegisterRef(e => e.Scheduling, SchedulingIdProperty);
        #endregion

        #region 属性
        /// <summary>
        /// Stored in SchedulingIdProperty rather than a field, so reading and writing go through
        /// the entity's managed property values.
        /// </summary>
        public double SchedulingId
        {
            // The reference value is converted to double for the caller.
            get => (double)GetRefId(SchedulingIdProperty);
            set => SetRefId(SchedulingIdProperty, value);
        }
        #endregion

        #region 导航属性
        /// <summary>
        /// Reads and writes through SchedulingProperty, whose registration is keyed by
        /// SchedulingIdProperty, so it tracks the same parent as SchedulingId.
        /// </summary>
        public PlasticDistributor Scheduling
        {
            get => GetRefEntity(SchedulingProperty);
            set => SetRefEntity(SchedulingProperty, value);
        }
        #endregion
        #region 构造方法
        #endregion
        #region 方法
        #endregion
    }
    #region 元数据配置
    /// <summary>
    /// 配胶排产日志
    /// </summary> 
    internal class PlasticDistributorLogConfig : EntityConfig<PlasticDistributorLog>
    {
        /// <summary>
        /// The table name must match the other log configs, because they all share one log table.
        /// </summary>
        protected override void ConfigMeta()
        {
            //表映射
            Meta.MapTable("ZENNOTIA_SCHEDULING_LOG").MapAllProperties();
            // Shares ZENNOTIA_SCHEDULING_LOG with the other log types; keep these switches the same
            // in every log config.
            Meta.DisableDataSync();
            Meta.DisableInvOrg();
            // Phantoms are enabled, as in the parent scheduling config.
            Meta.EnablePhantoms();
        }
    }
    #endregion
}
