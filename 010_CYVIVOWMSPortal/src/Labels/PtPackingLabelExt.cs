/*
 * Declares a label printing entity that adds no members to PackingLabelEx. It registers two print
 * configs and a criteria type, and maps the entity to the PACK_LABEL table with extra indexes.
 */
using System;
using CYVIVO.Common.Configs;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.Portal.Labels
{
    /// <summary>
    /// 交易标签打印实体
    /// </summary>
    [Serializable]
    [RootEntity]
    [EntityWithConfig(typeof(Configs.PtPackingLabelExInPrintConfig))]
    [EntityWithConfig(typeof(Configs.PtPackingLabelExOutPrintConfig))]
    [ConditionQueryType(typeof(PtPackingLabelExtCriteria))]
    [Label("标签打印")]
    public class PtPackingLabelExt : PackingLabelEx
    {

    }
    internal class PtPackingLabelExtConfig : EntityConfig<PtPackingLabelExt>
    {
        protected override void ConfigMeta()
        {
            // Every property is mapped first; the lines below then adjust single columns.
            Meta.MapTable("PACK_LABEL").MapAllProperties();
            Meta.Property(e => e.Remarks).ColumnMeta.HasLength(4000);
            Meta.Property(e => e.ItemId).ColumnMeta.IgnoreFK();
            Meta.Property(e => e.PackageNo).MapColumn().HasIndex(IndexTypeMeta.NonClustered);
            Meta.Property(e => e.Lot).MapColumn().HasIndex(IndexTypeMeta.NonClustered);
            Meta.Property(e => e.AsnNo).MapColumn().HasIndex(IndexTypeMeta.NonClustered);
            Meta.Property(e => e.RootId).MapColumn().HasIndex(IndexTypeMeta.NonClustered);
            Meta.Property(e => e.ItemPackageRuleId).ColumnMeta.IgnoreFK();
            // OrderType gets no column, so it is not stored in PACK_LABEL.
            Meta.Property(e => e.OrderType).DontMapColumn();
            // A composite index over RootId then PackageNo, alongside the single-column index on
            // each of them.
            Meta.IndexGroupOnProperties(PtPackingLabelExt.RootIdProperty, PtPackingLabelExt.PackageNoProperty);

            Meta.EnablePhantoms();
            Meta.DisableDataSync();
        }
    }
}
