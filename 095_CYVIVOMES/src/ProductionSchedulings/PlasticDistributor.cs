/*
 * Defines the glue mixing scheduling root and its table config. The entity only adds a child list
 * of PlasticDistributorLog records, which link back by their SchedulingId reference. The config
 * puts the root in ZENNOTIA_SCHEDULING with order locking defaulting to false. It indexes the work
 * order and item id columns and sets a length of 2000 on each of the three remark columns.
 * UnproducedQty is left without a column, and phantoms are enabled.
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
    /// 配胶排产
    /// </summary>
    [RootEntity, ConditionQueryType(typeof(SchedulingCriteria))]
    [Serializable, Label(@"配胶排产")]
    public class PlasticDistributor : SchedulingBase
    {
        #region 子属性
        /// <summary>
        /// 操作日志
        /// </summary>
        [Label(@"操作日志")]
        public static readonly ListProperty<EntityList<PlasticDistributorLog>> SchedulingLogListProperty = P<PlasticDistributor>.RegisterList(e => e.SchedulingLogList);
        #endregion

        #region 属性
        #endregion

        #region 导航属性
        /// <summary>
        /// 操作日志
        /// </summary>
        public EntityList<PlasticDistributorLog> SchedulingLogList
        {
            // GetLazyList is given the registered list property, which fixes PlasticDistributorLog
            // as the element type.
            get => GetLazyList(SchedulingLogListProperty);
        }
        #endregion
        #region 构造方法
        #endregion
        #region 方法
        #endregion
    }

    #region 元数据配置
    /// <summary>
    /// 配胶排产
    /// </summary> 
    internal class PlasticDistributorConfig : EntityConfig<PlasticDistributor>
    {
        /// <summary>
        /// Each configured property is declared on SchedulingBase; this entity adds no column of
        /// its own.
        /// </summary>
        protected override void ConfigMeta()
        {
            //表映射
            Meta.MapTable("ZENNOTIA_SCHEDULING").MapAllProperties();
            // All scheduling types write to ZENNOTIA_SCHEDULING, so these column settings must stay
            // identical across their configs or the shared table definition will conflict.
            Meta.Property(SchedulingBase.OrderLockedProperty).ColumnMeta.DefaultValue = false;//订单锁定默认值
            // The work order id and item id columns each get an index.
            Meta.Property(SchedulingBase.WorkOrderIdProperty).ColumnMeta.HasIndex();
            Meta.Property(SchedulingBase.ItemIdProperty).ColumnMeta.HasIndex();
            // Remarks, Nanjing remark and factory remark are all limited to 2000.
            Meta.Property(SchedulingBase.RemarksProperty).ColumnMeta.HasLength(2000);
            Meta.Property(SchedulingBase.NanjingRemarkProperty).ColumnMeta.HasLength(2000);
            Meta.Property(SchedulingBase.FactoryRemarkProperty).ColumnMeta.HasLength(2000);
            //不做映射
            Meta.Property(SchedulingBase.UnproducedQtyProperty).DontMapColumn();
            //幽灵实体
            Meta.EnablePhantoms();
        }
    }
    #endregion
}
