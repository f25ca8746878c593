/*
 * Defines the PRT backing powder scheduling root and its table config. The entity contributes only
 * a child list of PRTBottomLog records, and each of those refers back by SchedulingId. The config
 * maps onto ZENNOTIA_SCHEDULING and indexes the work order and item ids. It gives the remarks,
 * Nanjing remark and factory remark columns a length of 2000 each, defaults order locking to
 * false, keeps UnproducedQty out of the table and enables phantoms.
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
    /// PRT底布撒粉排产
    /// </summary>
    [RootEntity, ConditionQueryType(typeof(SchedulingCriteria))]
    [Serializable, Label(@"PRT底布撒粉排产")]
    public class PRTBottom : SchedulingBase
    {
        #region 子属性
        /// <summary>
        /// 操作日志
        /// </summary>
        [Label(@"操作日志")]
        public static readonly ListProperty<EntityList<PRTBottomLog>> SchedulingLogListProperty = P<PRTBottom>.RegisterList(e => e.SchedulingLogList);
        #endregion

        #region 属性
        #endregion

        #region 导航属性
        /// <summary>
        /// 操作日志
        /// </summary>
        public EntityList<PRTBottomLog> SchedulingLogList
        {
            // Returns the list registered as SchedulingLogListProperty; the PRTBottomLog element
            // type comes from that registration.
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
    /// PRT底布撒粉排产
    /// </summary> 
    internal class PRTBottomConfig : EntityConfig<PRTBottom>
    {
        /// <summary>
        /// The type brings no properties of its own, so every line below configures a column
        /// inherited from SchedulingBase.
        /// </summary>
        protected override void ConfigMeta()
        {
            //表映射
            Meta.MapTable("ZENNOTIA_SCHEDULING").MapAllProperties();
            // Shares ZENNOTIA_SCHEDULING with the other scheduling records; the column default,
            // indexes and lengths have to stay consistent across them.
            Meta.Property(SchedulingBase.OrderLockedProperty).ColumnMeta.DefaultValue = false;//订单锁定默认值
            // Indexes go on the work order id and the item id, the two foreign ids of the
            // inherited columns.
            Meta.Property(SchedulingBase.WorkOrderIdProperty).ColumnMeta.HasIndex();
            Meta.Property(SchedulingBase.ItemIdProperty).ColumnMeta.HasIndex();
            // All three remark columns share the 2000 length.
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
