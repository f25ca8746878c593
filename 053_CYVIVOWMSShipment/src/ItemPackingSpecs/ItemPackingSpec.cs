/*
 * Holds the packing specification of an item: how many units fill one box and which carton
 * specification is used, stored in table ITEM_PACK_SPEC. The item and the carton are held as
 * reference ids, each paired with a reference property. Read-only view properties pull code, name,
 * weight, volume and specification through those references, and the carton values come through
 * the carton specification's own item. ItemPackingSpecConfig allows one specification per item and
 * keeps GenerateOrder out of the table.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Shipment.ShippingBoxs;

namespace CYVIVO.WMS.Shipment.ItemPackingSpecs
{
    /// <summary>
    /// One row per item, enforced by the duplicate rule in ItemPackingSpecConfig.
    /// </summary>
    [RootEntity]
    [CriteriaQuery]
    [Label("物料装箱规格")]
    [Serializable]
    public class ItemPackingSpec : DataEntity
    {
        /// <summary>
        /// Reference id of the item; ItemProperty below is registered against this id property, so
        /// the Item reference resolves through it.
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<ItemPackingSpec>.RegisterRefId(e => e.ItemId);
        /// <summary>
        /// The stored reference id is read back as a double.
        /// </summary>
        public double ItemId
        {
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }

        /// <summary>
        /// 物料Def
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<ItemPackingSpec>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity<Item>(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// Units that fill one box, with 0 as the lowest accepted value set by MinValue.
        /// </summary>
        [Label("满箱数量")]
        [MinValue(0)]
        public static readonly Property<decimal> FullQtyProperty = P<ItemPackingSpec>.Register(e => e.FullQty);
        public decimal FullQty
        {
            get { return GetProperty(FullQtyProperty); }
            set { SetProperty(FullQtyProperty, value); }
        }

        /// <summary>
        /// Reference id of the carton specification, paired with CartonPackSpecificationProperty
        /// below.
        /// </summary>
        [Label("纸箱装箱规格")]
        public static readonly IRefIdProperty CartonPackSpecificationIdProperty = P<ItemPackingSpec>.RegisterRefId(e => e.CartonPackSpecificationId);
        public double CartonPackSpecificationId
        {
            get { return (double)GetRefId(CartonPackSpecificationIdProperty); }
            set { SetRefId(CartonPackSpecificationIdProperty, value); }
        }
        public static readonly RefEntityProperty<CartonPackSpecification> CartonPackSpecificationProperty = P<ItemPackingSpec>.RegisterRef(e => e.CartonPackSpecification, CartonPackSpecificationIdProperty);
        public CartonPackSpecification CartonPackSpecification
        {
            get { return GetRefEntity(CartonPackSpecificationProperty); }
            set { SetRefEntity(CartonPackSpecificationProperty, value); }
        }

        /// <summary>
        /// View properties have getters only, and their values follow the item reference rather
        /// than being set on this entity.
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<ItemPackingSpec>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        public string ItemCode
        {
            get => GetProperty(ItemCodeProperty);
        }

        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<ItemPackingSpec>.RegisterView(e => e.ItemName, p => p.Item.Name);
        public string ItemName
        {
            get => GetProperty(ItemNameProperty);
        }

        [Label("规格型号")]
        public static readonly Property<string> SpecificationModelProperty = P<ItemPackingSpec>.RegisterView(e => e.SpecificationModel, p => p.Item.SpecificationModel);
        public string SpecificationModel
        {
            get => GetProperty(SpecificationModelProperty);
        }

        /// <summary>
        /// Net weight comes from the item's Weight and stays nullable.
        /// </summary>
        [Label("物料净重")]
        public static readonly Property<decimal?> ItemWeightProperty = P<ItemPackingSpec>.RegisterView(e => e.ItemWeight, p => p.Item.Weight);
        public decimal? ItemWeight
        {
            get => GetProperty(ItemWeightProperty);
        }

        [Label("纸箱编码")]
        public static readonly Property<string> CartonPackSpecificationCodeProperty = P<ItemPackingSpec>.RegisterView(e => e.CartonPackSpecificationCode, p => p.CartonPackSpecification.Code);
        public string CartonPackSpecificationCode
        {
            get => GetProperty(CartonPackSpecificationCodeProperty);
        }

        /// <summary>
        /// Takes two hops, because the carton specification's item supplies the name, as it does
        /// for the volume, bubble weight and box specification below.
        /// </summary>
        [Label("纸箱名称")]
        public static readonly Property<string> CartonPackSpecificationNameProperty = P<ItemPackingSpec>.RegisterView(e => e.CartonPackSpecificationName, p => p.CartonPackSpecification.Item.Name);
        public string CartonPackSpecificationName
        {
            get => GetProperty(CartonPackSpecificationNameProperty);
        }

        [Label("纸箱体积")]
        public static readonly Property<decimal?> VolumeProperty = P<ItemPackingSpec>.RegisterView(e => e.Volume, p => p.CartonPackSpecification.Item.Volume);
        public decimal? Volume
        {
            get => GetProperty(VolumeProperty);
        }

        [Label("纸箱泡重")]
        public static readonly Property<decimal?> BubbleWeightProperty = P<ItemPackingSpec>.RegisterView(e => e.BubbleWeight, p => p.CartonPackSpecification.Item.BubbleWeight);
        public decimal? BubbleWeight
        {
            get => GetProperty(BubbleWeightProperty);
        }

        [Label("纸箱规格")]
        public static readonly Property<string> BoxSpecificationProperty = P<ItemPackingSpec>.RegisterView(e => e.BoxSpecification, p => p.CartonPackSpecification.Item.SpecificationModel);
        public string BoxSpecification
        {
            get => GetProperty(BoxSpecificationProperty);
        }

        /// <summary>
        /// Nullable and excluded from column mapping in ConfigMeta, so it has no column in
        /// ITEM_PACK_SPEC.
        /// </summary>
        [Label("生成顺序")]
        public static readonly Property<int?> GenerateOrderProperty = P<ItemPackingSpec>.Register(e => e.GenerateOrder);
        public int? GenerateOrder
        {
            get { return GetProperty(GenerateOrderProperty); }
            set { SetProperty(GenerateOrderProperty, value); }
        }
    }

    class ItemPackingSpecConfig : EntityConfig<ItemPackingSpec>
    {
        protected override void AddValidations(IValidationDeclarer rules)
        {
            // Rejects a second specification with the same ItemId and shows a localized message.
            rules.AddRule(new NotDuplicateRule { Properties = { ItemPackingSpec.ItemIdProperty }, MessageBuilder = (e) => { return "物料不能重复添加".L10N(); } });
            base.AddValidations(rules);
        }
        protected override void ConfigMeta()
        {
            // Maps every registered property to a column of ITEM_PACK_SPEC, and the next line then
            // takes GenerateOrder back out.
            Meta.MapTable("ITEM_PACK_SPEC").MapAllProperties();
            Meta.Property(ItemPackingSpec.GenerateOrderProperty).DontMapColumn();
            this.Meta.EnablePhantoms();
        }
    }
}
