using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.MES.ProductionSchedulings.Configs;
using CYVIVO.MES.LawnWorkOrders.Configs;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Tech;
using System;
using System.Linq.Expressions;
using CYVIVO.ManagedProperty;

namespace CYVIVO.MES.ProductionSchedulings
{
    /// <summary>
    /// 簇绒排产
    /// </summary>
    [RootEntity, ConditionQueryType(typeof(TuftingSchedulingCriteria))]
    [Serializable, Label(@"簇绒排产")]
    [EntityWithConfig(typeof(SchedulingNoConfig))]      //排产编号
    [EntityWithConfig(typeof(OverProductionConfig))]    //超产
    public class Scheduling : SchedulingBase
    {
        #region 子属性
        /// <summary>
        /// 操作日志
        /// </summary>
        [Label(@"操作日志")]
        public static readonly ListProperty<EntityList<SchedulingLog>> SchedulingLogListProperty = P<Scheduling>.RegisterList(e => e.SchedulingLogList);
        #endregion

        #region 属性
        #endregion

        #region 导航属性
        /// <summary>
        /// 操作日志
        /// </summary>
        public EntityList<SchedulingLog> SchedulingLogList
        {
            // The tufting SchedulingLog rows load lazily on first access.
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
    /// 排产
    /// </summary> 
    internal class SchedulingConfig : EntityConfig<Scheduling>
    {
        protected override void ConfigMeta()
        {
            //表映射
            Meta.MapTable("ZENNOTIA_SCHEDULING").MapAllProperties();
            // This tufting root shares ZENNOTIA_SCHEDULING with the mixing, glue, P material and
            // backing records, so order locking defaults to false here just as in the others, and
            // the table is indexed on work order and item.
            Meta.Property(SchedulingBase.OrderLockedProperty).ColumnMeta.DefaultValue = false;//订单锁定默认值
            Meta.Property(SchedulingBase.WorkOrderIdProperty).ColumnMeta.HasIndex();
            Meta.Property(SchedulingBase.ItemIdProperty).ColumnMeta.HasIndex();
            // The Remarks, NanjingRemark and FactoryRemark columns each allow up to 2000
            // characters, the same as in the other scheduling configs.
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
