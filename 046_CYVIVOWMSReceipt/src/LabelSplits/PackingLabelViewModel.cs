/*
 * Extends PackingLabelEx with the fields a label-split screen shows: warehouse code, storage
 * location id, entity and code, ProjectNo and TaskNo. The entity is mapped onto the PACK_LABEL
 * table. The config first maps every property, then marks these added fields and the inherited
 * NewQty and SilkNetQty as having no column. Those values therefore exist only on loaded objects
 * and are neither read from nor written to PACK_LABEL. Rows are found through
 * PackingLabelCriteria, which this class names as its query type.
 */
using System;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.WMS.Common;
using CYVIVO.Resources;
using CYVIVO.Warehouses;

namespace CYVIVO.WMS.Receipt.LabelSplits
{
    /// <summary>
    /// Query screens for this entity take their conditions from PackingLabelCriteria.
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(PackingLabelCriteria))]
    public class PackingLabelViewModel : PackingLabelEx
    {
        #region 属性

        /// <summary>
        /// 仓库编码
        /// </summary>
        [Label("仓库编码")]
        public static readonly Property<string> WarehouseCodeProperty = P<PackingLabelViewModel>.Register(e => e.WarehouseCode);

        /// <summary>
        /// 仓库编码
        /// </summary>
        public string WarehouseCode
        {
            get { return GetProperty(WarehouseCodeProperty); }
            set { this.SetProperty(WarehouseCodeProperty, value); }
        }

        /// <summary>
        /// 库位
        /// </summary>
        [Label("库位")]
        public static readonly IRefIdProperty StorageLocationIdProperty = P<PackingLabelViewModel>.RegisterRefId(e => e.StorageLocationId);

        /// <summary>
        /// 库位
        /// </summary>
        public double StorageLocationId
        {
            // The id and the StorageLocation reference share StorageLocationIdProperty, so setting
            // either one changes what the other returns. The config gives this id no column.
            get { return (double)GetRefId(StorageLocationIdProperty); }
            set { this.SetRefId(StorageLocationIdProperty, value); }

        }

        /// <summary>
        /// 货位
        /// </summary>
        public static readonly RefEntityProperty<StorageLocation> StorageLocationProperty = P<PackingLabelViewModel>.RegisterRef<StorageLocation>(e => e.StorageLocation, StorageLocationIdProperty);


        /// <summary>
        /// 货位
        /// </summary>
        public StorageLocation StorageLocation
        {
            get { return GetRefEntity(StorageLocationProperty); }
            set { SetRefEntity(StorageLocationProperty, value); }
        }

        /// <summary>
        /// 库位编码
        /// </summary>
        [Label("库位编码")]
        public static readonly Property<string> StorageLocationCodeProperty = P<PackingLabelViewModel>.Register(e => e.StorageLocationCode);

        /// <summary>
        /// 库位编码
        /// </summary>
        public string StorageLocationCode
        {
            // Nothing here fills this code from the StorageLocation reference, so it must be set
            // separately and can differ from the referenced location's code.
            get { return GetProperty(StorageLocationCodeProperty); }
            set { this.SetProperty(StorageLocationCodeProperty, value); }
        }

        /// <summary>
        /// 销售订单号/行号
        /// </summary>
        [Label("销售订单号/行号")]
        public static readonly Property<string> ProjectNoProperty = P<PackingLabelViewModel>.Register(e => e.ProjectNo);

        /// <summary>
        /// 销售订单号/行号
        /// </summary>
        public string ProjectNo
        {
            get { return GetProperty(ProjectNoProperty); }
            set { this.SetProperty(ProjectNoProperty, value); }
        }

        /// <summary>
        /// 通知单号
        /// </summary>
        [Label("通知单号")]
        public static readonly Property<string> TaskNoProperty = P<PackingLabelViewModel>.Register(e => e.TaskNo);

        /// <summary>
        /// 通知单号
        /// </summary>
        public string TaskNo
        {
            get { return GetProperty(TaskNoProperty); }
            set { this.SetProperty(TaskNoProperty, value); }
        }
        #endregion
    }

    /// <summary>
    /// Holds the table mapping for PackingLabelViewModel, covering both inherited PackingLabel
    /// properties and the view model's own fields.
    /// </summary>
    class PackingLabelViewModelConfig : EntityConfig<PackingLabelViewModel>
    {
        /// <summary>
        /// 元数据配置
        /// </summary>
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every registered property, including the added display fields.
            // The lines after it adjust single properties of that mapping.
            Meta.MapTable("PACK_LABEL").MapAllProperties();

            // Column tweaks for inherited properties: Remarks gets length 4000, ItemId and
            // ItemPackageRuleId get no foreign-key constraint, and AsnNo gets an index.
            Meta.Property(PackingLabel.RemarksProperty).ColumnMeta.HasLength(4000);
            Meta.Property(PackingLabel.ItemIdProperty).ColumnMeta.IgnoreFK();
            Meta.Property(PackingLabel.AsnNoProperty).ColumnMeta.HasIndex();
            Meta.Property(PackingLabel.ItemPackageRuleIdProperty).ColumnMeta.IgnoreFK();

            // These seven properties (two from PackingLabelEx, five from this class) get no
            // column, so saving a row does not persist them.
            Meta.Property(PackingLabelEx.NewQtyProperty).DontMapColumn();
            Meta.Property(PackingLabelEx.SilkNetQtyProperty).DontMapColumn();
            Meta.Property(PackingLabelViewModel.WarehouseCodeProperty).DontMapColumn();
            // Because the storage location id has no column, the StorageLocation reference built
            // on it has no stored value either.
            Meta.Property(PackingLabelViewModel.StorageLocationIdProperty).DontMapColumn();
            Meta.Property(PackingLabelViewModel.StorageLocationCodeProperty).DontMapColumn();
            Meta.Property(PackingLabelViewModel.ProjectNoProperty).DontMapColumn();
            Meta.Property(PackingLabelViewModel.TaskNoProperty).DontMapColumn();
            Meta.EnablePhantoms();
            Meta.DisableDataSync();
        }
    }
}
