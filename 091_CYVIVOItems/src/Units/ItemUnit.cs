/*
 * Links one Item to one Unit of measure through two reference ids. Each id is paired with a
 * RefEntityProperty, so a reference can be read either as its id or as the loaded entity. The
 * entity is a root with criteria querying enabled, and it is mapped to the default table name.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Items
{
    /// <summary>
    /// 实体类--物料单位：物料与计量单位的对应
    /// </summary>
    [RootEntity]
    [CriteriaQuery]
    [Label("物料单位")]
    [Serializable]
    public class ItemUnit : DataEntity
    {
        /// <summary>
        ///  物料 Property
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<ItemUnit>.RegisterRefId(e => e.ItemId);
        /// <summary>
        /// 物料
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<ItemUnit>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
        /// 物料
        /// </summary>
        public Double ItemId
        {
            // RegisterRefId is called here without a ReferenceType, unlike the product entities
            // that pass ReferenceType.Normal, so the framework's default kind applies.
            get { return GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        /// <summary>
        /// 物料
        /// </summary>
        public Item Item
        {
            // GetRefEntity resolves the entity through the ItemIdProperty that ItemProperty was
            // registered with. ItemId and Item therefore read and write the same reference.
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        ///  单位 Property
        /// </summary>
        [Label("单位")]
        public static readonly IRefIdProperty UnitIdProperty = P<ItemUnit>.RegisterRefId(e => e.UnitId);
        /// <summary>
        /// 单位
        /// </summary>
        public static readonly RefEntityProperty<Unit> UnitProperty = P<ItemUnit>.RegisterRef(e => e.Unit, UnitIdProperty);
        /// <summary>
        /// 单位
        /// </summary>
        public Double UnitId
        {
            get { return GetRefId(UnitIdProperty); }
            set { SetRefId(UnitIdProperty, value); }
        }
        /// <summary>
        /// 单位
        /// </summary>
        public Unit Unit
        {
            get { return GetRefEntity(UnitProperty); }
            set { SetRefEntity(UnitProperty, value); }
        }
    }

    /// <summary>
    /// 物料单位配置
    /// </summary>
    internal class ItemUnitConfig : EntityConfig<ItemUnit>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable().MapAllProperties();
        }
    }
}
