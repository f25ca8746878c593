/*
 * Declares the operation log child of PMaterial and maps it to ZENNOTIA_SCHEDULING_LOG. The parent
 * is held as a double id through SchedulingIdProperty. Scheduling resolves that same reference to
 * the PMaterial entity, because SchedulingProperty is registered on top of the id property.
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
    /// P料排产排产操作日志
    /// </summary>
    [ChildEntity]
    [Serializable, Label(@"P料排产排产操作日志")]
    public class PMaterialLog : SchedulingLogBase
    {
        #region 引用属性
        /// <summary>
        /// 父Id
        /// </summary>
        [Label(@"排产Id")]
        public static readonly IRefIdProperty SchedulingIdProperty = P<PMaterialLog>.RegisterRefId(e => e.SchedulingId, ReferenceType.Strong);

        /// <summary>
        /// 父实体
        /// </summary>
        public static readonly RefEntityProperty<PMaterial> SchedulingProperty = P<PMaterialLog>.RegisterRef(e => e.Scheduling, SchedulingIdProperty);
        #endregion

        #region 属性
        /// <summary>
        /// Reads and writes the reference id through SchedulingIdProperty, which is registered as a
        /// strong reference.
        /// </summary>
        public double SchedulingId
        {
            // The stored reference value is converted to double on the way out.
            get => (double)GetRefId(SchedulingIdProperty);
            set => SetRefId(SchedulingIdProperty, value);
        }
        #endregion

        #region 导航属性
        /// <summary>
        /// Goes through SchedulingProperty, which is keyed by SchedulingIdProperty, so the entity
        /// and the id describe one link.
        /// </summary>
        public PMaterial Scheduling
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
    /// P料排产排产
    /// </summary> 
    internal class PMaterialLogConfig : EntityConfig<PMaterialLog>
    {
        /// <summary>
        /// Uses the same table and the same three switches as the other log configs.
        /// </summary>
        protected override void ConfigMeta()
        {
            //表映射
            Meta.MapTable("ZENNOTIA_SCHEDULING_LOG").MapAllProperties();
            Meta.DisableDataSync();
            Meta.DisableInvOrg();
            Meta.EnablePhantoms();
        }
    }
    #endregion
}
