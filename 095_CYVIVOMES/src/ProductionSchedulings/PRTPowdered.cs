/*
 * Declares PRTBottomLog, the operation log child of PRTBottom, and maps it to
 * ZENNOTIA_SCHEDULING_LOG. A strong reference registration keeps the parent id as a double. A
 * second registration keyed by that id lets Scheduling return the PRTBottom entity itself.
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
    /// PRT底布撒粉排产操作日志
    /// </summary>
    [ChildEntity]
    [Serializable, Label(@"PRT底布撒粉排产操作日志")]
    public class PRTBottomLog : SchedulingLogBase
    {
        #region 引用属性
        /// <summary>
        /// 父Id
        /// </summary>
        [Label(@"排产Id")]
        public static readonly IRefIdProperty SchedulingIdProperty = P<PRTBottomLog>.RegisterRefId(e => e.SchedulingId, ReferenceType.Strong);

        /// <summary>
        /// 父实体
        /// </summary>
        public static readonly RefEntityProperty<PRTBottom> SchedulingProperty = P<PRTBottomLog>.RegisterRef(e => e.Scheduling, SchedulingIdProperty);
        #endregion

        #region 属性
        /// <summary>
        /// The id is stored through SchedulingIdProperty rather than a backing field, and it is
        /// typed as double.
        /// </summary>
        public double SchedulingId
        {
            // The value read from the reference is cast to double before it is returned.
            get => (double)GetRefId(SchedulingIdProperty);
            set => SetRefId(SchedulingIdProperty, value);
        }
        #endregion

        #region 导航属性
        /// <summary>
        /// Resolved through SchedulingProperty, which wraps SchedulingIdProperty, so it points at
        /// the same parent as SchedulingId.
        /// </summary>
        public PRTBottom Scheduling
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
    /// PRT底布撒粉日志
    /// </summary> 
    internal class PRTBottomLogConfig : EntityConfig<PRTBottomLog>
    {
        /// <summary>
        /// This maps to the same log table as the other log entities and applies the same switches.
        /// </summary>
        protected override void ConfigMeta()
        {
            //表映射
            Meta.MapTable("ZENNOTIA_SCHEDULING_LOG").MapAllProperties();
            // Data sync and inventory organisation are turned off, as in the other log configs.
            Meta.DisableDataSync();
            Meta.DisableInvOrg();
            Meta.EnablePhantoms();
        }
    }
    #endregion
}
