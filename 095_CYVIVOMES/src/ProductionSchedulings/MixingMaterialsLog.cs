/*
 * Declares a child log entity for MixingMaterials scheduling and the metadata config that maps it
 * onto ZENNOTIA_SCHEDULING_LOG. The parent link is one pair of registrations: SchedulingIdProperty
 * holds the parent id, and SchedulingProperty is registered with that id property as its key. The
 * SchedulingId and Scheduling accessors therefore address the same reference.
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
    /// 拌料排产操作日志
    /// </summary>
    [ChildEntity]
    [Serializable, Label(@"拌料排产操作日志")]
    public class MixingMaterialsLog : SchedulingLogBase
    {
        #region 引用属性
        /// <summary>
        /// 父Id
        /// </summary>
        [Label(@"排产Id")]
        public static readonly IRefIdProperty SchedulingIdProperty = P<MixingMaterialsLog>.RegisterRefId(e => e.SchedulingId, ReferenceType.Strong);

        /// <summary>
        /// 父实体
        /// </summary>
        public static readonly RefEntityProperty<MixingMaterials> SchedulingProperty = P<MixingMaterialsLog>.RegisterRef(e => e.Scheduling, SchedulingIdProperty);
        #endregion

        #region 属性
        /// <summary>
        /// The parent id is exposed as a double and stored through SchedulingIdProperty rather than
        /// in a field of its own.
        /// </summary>
        public double SchedulingId
        {
            get => (double)GetRefId(SchedulingIdProperty);
            set => SetRefId(SchedulingIdProperty, value);
        }
        #endregion

        #region 导航属性
        public MixingMaterials Scheduling
        {
            // Resolves the parent through SchedulingProperty, whose registration names
            // SchedulingIdProperty as its key.
            get => GetRefEntity(SchedulingProperty);
            set => SetRefEntity(SchedulingProperty, value);
        }
        #endregion

    }

    #region 元数据配置
    /// <summary>
    /// 拌料排产操作日志
    /// </summary> 
    internal class MixingMaterialsLogConfig : EntityConfig<MixingMaterialsLog>
    {
        protected override void ConfigMeta()
        {
            //表映射
            Meta.MapTable("ZENNOTIA_SCHEDULING_LOG").MapAllProperties();
            // Every log type maps to the same ZENNOTIA_SCHEDULING_LOG table, so data sync and
            // inventory organisation are turned off for all of them alike.
            Meta.DisableDataSync();
            Meta.DisableInvOrg();
            // Phantom support is switched on here, just as in the scheduling root configs that
            // write ZENNOTIA_SCHEDULING.
            Meta.EnablePhantoms();
        }
    }
    #endregion
}
