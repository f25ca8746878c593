/*
 * Declares the mixing-materials schedule root entity on SchedulingBase, which owns a lazily loaded
 * MixingMaterialsLog list. Its configuration maps it onto ZENNOTIA_SCHEDULING with the same
 * defaults, indexes and lengths as the other two schedule types.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.ProductionSchedulings
{
    /// <summary>
    /// Shares SchedulingCriteria with Masterbatch for queries.
    /// </summary>
    [ConditionQueryType(typeof(SchedulingCriteria))]
    [RootEntity]
    [Label("拌料排产")]
    [Serializable]
    public class MixingMaterials : SchedulingBase
    {
        #region 属性

        [Label("操作日志")]
        public static readonly ListProperty<EntityList<MixingMaterialsLog>> SchedulingLogListProperty = P<MixingMaterials>
            .RegisterList(e => e.SchedulingLogList);
        public EntityList<MixingMaterialsLog> SchedulingLogList
        {
            // GetLazyList defers loading the MixingMaterialsLog rows until this property is read.
            get { return GetLazyList(SchedulingLogListProperty); }
        }
        #endregion
    }

    internal class MixingMaterialsConfig : EntityConfig<MixingMaterials>
    {
        protected override void ConfigMeta()
        {
            // Third type on ZENNOTIA_SCHEDULING; the column settings below are kept identical to
            // KDKScheduling and Masterbatch so the shared columns do not conflict.
            Meta.MapAllProperties(Meta.MapTable("ZENNOTIA_SCHEDULING"));

            Meta.Property(SchedulingBase.OrderLockedProperty).ColumnMeta.DefaultValue = false;

            Meta.Property(SchedulingBase.WorkOrderIdProperty).ColumnMeta.HasIndex();
            Meta.Property(SchedulingBase.ItemIdProperty).ColumnMeta.HasIndex();

            // Remarks, NanjingRemark and FactoryRemark each get a length of 2000, the same value
            // the KDK and masterbatch configurations set.
            Meta.Property(SchedulingBase.RemarksProperty).ColumnMeta.HasLength(2000);
            Meta.Property(SchedulingBase.NanjingRemarkProperty).ColumnMeta.HasLength(2000);
            Meta.Property(SchedulingBase.FactoryRemarkProperty).ColumnMeta.HasLength(2000);

            // UnproducedQty has no column, as in the other two configurations.
            Meta.Property(SchedulingBase.UnproducedQtyProperty).DontMapColumn();

            Meta.EnablePhantoms();
        }
    }

}
