/*
 * Holds one batch recipe row for a production note: the recipe version, the standard recipe
 * reference, the unit, the planned and actual batch weights, and the related note, machine, item
 * and equipment. It is an entity keyed by double. Each value is registered as a managed property
 * through P<>.Register, and its accessor reads and writes through GetProperty and SetProperty.
 * That puts every value in the entity's property store, not in a backing field.
 */
using System;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;


namespace CYVIVO.MES.ProductionNotes.ProductBatchRecipes
{
    /// <summary>
    /// 产品批次配方
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("产品批次配方")]
    
    public class ProductBatchRecipeViewModel: Entity<double>
    {
        /// <summary>
        /// 批次配方版本
        /// </summary>
        [Label("批次配方版本")]
        public static readonly Property<decimal> VersionProperty = P<ProductBatchRecipeViewModel>.Register(e => e.Version);

        /// <summary>
        /// 批次配方版本
        /// </summary>
        public decimal Version
        {
            get { return GetProperty(VersionProperty); }
            set { SetProperty(VersionProperty, value); }
        }

        /// <summary>
        /// 标准配方Id
        /// </summary>
        [Label("标准配方Id")]
        public static readonly Property<double?> StandardRecipeIdProperty = P<ProductBatchRecipeViewModel>.Register(e => e.StandardRecipeId);

        /// <summary>
        /// 标准配方Id
        /// </summary>
        public double? StandardRecipeId
        {
            // A nullable id, so a batch recipe can exist with no standard recipe set.
            // StandardRecipeCode and StandardRecipeName are stored as separate strings and are not
            // kept in sync with this id by this class.
            get { return GetProperty(StandardRecipeIdProperty); }
            set { SetProperty(StandardRecipeIdProperty, value); }
        }

        /// <summary>
        /// 标准配方编码
        /// </summary>
        [Label("标准配方编码")]
        public static readonly Property<string> StandardRecipeCodeProperty = P<ProductBatchRecipeViewModel>.Register(e => e.StandardRecipeCode);

        /// <summary>
        /// 标准配方编码
        /// </summary>
        public string StandardRecipeCode
        {
            get { return GetProperty(StandardRecipeCodeProperty); }
            set { SetProperty(StandardRecipeCodeProperty, value); }
        }

        /// <summary>
        /// 配方名称
        /// </summary>
        [Label("配方名称")]
        public static readonly Property<string> StandardRecipeNameProperty = P<ProductBatchRecipeViewModel>.Register(e => e.StandardRecipeName);

        /// <summary>
        /// 配方名称
        /// </summary>
        public string StandardRecipeName
        {
            get { return GetProperty(StandardRecipeNameProperty); }
            set { SetProperty(StandardRecipeNameProperty, value); }
        }

        /// <summary>
        /// 单位
        /// </summary>
        [Label("单位")]
        public static readonly Property<string> UnitNameProperty = P<ProductBatchRecipeViewModel>.Register(e => e.UnitName);

        /// <summary>
        /// 单位
        /// </summary>
        public string UnitName
        {
            get { return GetProperty(UnitNameProperty); }
            set { SetProperty(UnitNameProperty, value); }
        }

        /// <summary>
        /// 批次重量
        /// </summary>
        [Label("批次重量")]
        [Required]
        public static readonly Property<decimal> BatchWeightProperty = P<ProductBatchRecipeViewModel>.Register(e => e.BatchWeight);

        /// <summary>
        /// 批次重量
        /// </summary>
        public decimal BatchWeight
        {
            // BatchWeight is the only property here marked Required on its registration. As a
            // non-nullable decimal it cannot hold null.
            get { return GetProperty(BatchWeightProperty); }
            set { SetProperty(BatchWeightProperty, value); }
        }

        /// <summary>
        /// 实际批重
        /// </summary>
        [Label("实际批重")]
        public static readonly Property<decimal> ActualWeighProperty = P<ProductBatchRecipeViewModel>.Register(e => e.ActualWeigh);

        /// <summary>
        /// 实际批重
        /// </summary>
        public decimal ActualWeigh
        {
            // ActualWeigh is stored separately from BatchWeight, and this class does not enforce
            // any relation between the two values.
            get { return GetProperty(ActualWeighProperty); }
            set { SetProperty(ActualWeighProperty, value); }
        }

        /// <summary>
        /// 生产通知单Id
        /// </summary>
        [Label("生产通知单Id")]
        public static readonly Property<double?> ProductionNoteIdProperty = P<ProductBatchRecipeViewModel>.Register(e => e.ProductionNoteId);

        /// <summary>
        /// 生产通知单Id
        /// </summary>
        public double? ProductionNoteId
        {
            // The ids for the production note, machine and item are registered as plain double?
            // values, not with RegisterRefId. So no related entity is loaded through them, and
            // only the raw id is kept.
            get { return GetProperty(ProductionNoteIdProperty); }
            set { SetProperty(ProductionNoteIdProperty, value); }
        }
        /// <summary>
        /// 机台Id
        /// </summary>
        [Label("机台Id")]
        public static readonly Property<double?> MachineIdProperty = P<ProductBatchRecipeViewModel>.Register(e => e.MachineId);

        /// <summary>
        /// 机台Id
        /// </summary>
        public double? MachineId
        {
            get { return GetProperty(MachineIdProperty); }
            set { SetProperty(MachineIdProperty, value); }
        }
        /// <summary>
        /// 物料Id
        /// </summary>
        [Label("物料Id")]
        public static readonly Property<double?> ItemIdProperty = P<ProductBatchRecipeViewModel>.Register(e => e.ItemId);

        /// <summary>
        /// 物料Id
        /// </summary>
        public double? ItemId
        {
            get { return GetProperty(ItemIdProperty); }
            set { SetProperty(ItemIdProperty, value); }
        }

        /// <summary>
        /// 设备编码
        /// </summary>
        [Label("设备编码")]
        public static readonly Property<string> EquipCodeProperty = P<ProductBatchRecipeViewModel>.Register(e => e.EquipCode);

        /// <summary>
        /// 设备编码
        /// </summary>
        public string EquipCode
        {
            // EquipCode is a free string stored beside MachineId, and nothing here checks that the
            // two describe the same equipment.
            get { return GetProperty(EquipCodeProperty); }
            set { SetProperty(EquipCodeProperty, value); }
        }
    }
}
