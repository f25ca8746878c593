/*
 * Persistent entity that links an item, a machine, an equipment record and a standard recipe
 * through four nullable double ids. Each public property has no backing field: it reads and writes
 * through the framework's GetProperty and SetProperty using a static Property registered at the
 * end of the class. ProductStandardRecipeConfig maps the entity to table PRO_RECIPE_REL with all
 * these properties.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.MES.ProductBatchRecipes
{
    /// <summary>
    /// 产品标准配方关系
    /// </summary>
    [Serializable]
    [RootEntityAttribute]
    [Label("产品标准配方关系")]
    public class ProductRecipeRelation : DataEntity
    {
        /// <summary>
        /// 物料实体
        /// </summary>
        public double? ItemId
        {
            get
            {
                // Reads from the framework's property store under ItemIdProperty; the static
                // registration ties that slot to this property.
                return base.GetProperty(ItemIdProperty);
            }
            set
            {
                // Writes go through SetProperty, so the value is stored by the framework rather
                // than in a field on this class.
                SetProperty(ItemIdProperty, value);
            }
        }
        /// <summary>
        /// 机台实体
        /// </summary>
        public double? MachineId
        {
            get
            {
                // Same pattern as ItemId, backed by MachineIdProperty.
                return base.GetProperty(MachineIdProperty);
            }
            set
            {
                SetProperty(MachineIdProperty, value);
            }
        }

        /// <summary>
        /// 设备实体
        /// </summary>
        public double? EquipId
        {
            get
            {
                // Backed by EquipIdProperty.
                return base.GetProperty(EquipIdProperty);
            }
            set
            {
                SetProperty(EquipIdProperty, value);
            }
        }
        /// <summary>
        /// 标准配方实体
        /// </summary>
        public double? StandardRecipeId
        {
            get
            {
                // Backed by StandardRecipeIdProperty.
                return base.GetProperty(StandardRecipeIdProperty);
            }
            set
            {
                SetProperty(StandardRecipeIdProperty, value);
            }
        }
        /// <summary>
        /// 物料
        /// </summary>
        [Label("物料")]
        public static readonly Property<double?> ItemIdProperty = P<ProductRecipeRelation>.Register(e => e.ItemId);

        /// <summary>
        /// 机台
        /// </summary>
        [Label("机台")]
        public static readonly Property<double?> MachineIdProperty = P<ProductRecipeRelation>.Register(e => e.MachineId);

        /// <summary>
        /// 设备编码
        /// </summary>
        [Label("设备编码")]
        public static readonly Property<double?> EquipIdProperty = P<ProductRecipeRelation>.Register(e => e.EquipId);

        /// <summary>
        /// 标准配方
        /// </summary>
        [Label("标准配方")]
        public static readonly Property<double?> StandardRecipeIdProperty = P<ProductRecipeRelation>.Register(e => e.StandardRecipeId);
    }

}
