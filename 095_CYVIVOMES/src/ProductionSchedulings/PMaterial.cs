/*
 * Defines the P material scheduling root and its table config. On top of SchedulingBase the entity
 * adds one child list, the PMaterialLog records. Each of those records points back to this root
 * through its own SchedulingId reference. The config maps the root onto the shared
 * ZENNOTIA_SCHEDULING table and indexes the work order and item id columns. It caps three remark
 * columns at 2000, defaults order locking to false, leaves UnproducedQty unmapped and enables
 * phantoms.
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
    /// P料排产
    /// </summary>
    [RootEntity, ConditionQueryType(typeof(SchedulingCriteria))]
    [Serializable, Label(@"P料排产")]
    public class PMaterial : SchedulingBase
    {
        #region 子属性
        /// <summary>
        /// 操作日志
        /// </summary>
        [Label(@"操作日志")]
        public static readonly ListProperty<EntityList<PMaterialLog>> SchedulingLogListProperty = P<PMaterial>.RegisterList(e => e.SchedulingLogList);
        #endregion

        #region 属性
        #endregion

        #region 导航属性
        /// <summary>
        /// 操作日志
        /// </summary>
        public EntityList<PMaterialLog> SchedulingLogList
        {
            // Fetched with GetLazyList on the registered list property, so the element type
            // PMaterialLog is fixed by that registration.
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
    /// P料排产排产
    /// </summary> 
    internal class PMaterialConfig : EntityConfig<PMaterial>
    {
        /// <summary>
        /// Every setting targets a property declared on SchedulingBase, so this type adds no
        /// columns of its own to the table.
        /// </summary>
        protected override void ConfigMeta()
        {
            //表映射
            Meta.MapTable("ZENNOTIA_SCHEDULING").MapAllProperties();
            // Same ZENNOTIA_SCHEDULING table as the other scheduling types, so the default, indexes
            // and lengths below must match theirs.
            Meta.Property(SchedulingBase.OrderLockedProperty).ColumnMeta.DefaultValue = false;//订单锁定默认值
            Meta.Property(SchedulingBase.WorkOrderIdProperty).ColumnMeta.HasIndex();
            Meta.Property(SchedulingBase.ItemIdProperty).ColumnMeta.HasIndex();
            Meta.Property(SchedulingBase.RemarksProperty).ColumnMeta.HasLength(2000);
            // The Nanjing and factory remarks get the same 2000 length as the general remarks
            // column.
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
