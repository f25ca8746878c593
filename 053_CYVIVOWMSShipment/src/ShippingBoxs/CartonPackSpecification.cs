/*
 * Defines a root entity that ties a carton packing specification code and sort number to an item,
 * plus a configuration class that maps it to the CARTON_PACK_SPE table and adds a uniqueness rule.
 * Only OrderNum, Code and the item reference are registered as plain properties. Name, dimensions,
 * volume, weights and specification are registered as views read through the Item reference.
 * Searches go through CartonPackSpecificationCriteria, whose Fetch calls ShippingBoxController.
 * Every controller query asks for view properties to be loaded eagerly, so the item-derived values
 * are filled in the returned lists.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.WMS;
using CYVIVO.Items;

namespace CYVIVO.WMS.Shipment.ShippingBoxs
{
    /// <summary>
    /// ConditionQueryType ties this entity to CartonPackSpecificationCriteria, so searches for it
    /// run through that criteria's Fetch. DisplayMember names Code as the value shown for the
    /// entity.
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(CartonPackSpecificationCriteria))]
    [Label("纸箱装箱规格")]
    [DisplayMember("Code")]
    public class CartonPackSpecification : DataEntity
    {
        #region 排序
        /// <summary>
        /// 排序注册属性
        /// </summary>
        [Label("排序")]
        public static readonly Property<int?> OrderNumProperty = P<CartonPackSpecification>.Register(e => e.OrderNum);
        /// <summary>
        /// 排序属性
        /// </summary>
        public int? OrderNum
        {
            // Values go through the registered managed property rather than a backing field, so
            // the framework sees every read and write. OrderNum is nullable, so an unset sort
            // number reads as null.
            get { return GetProperty(OrderNumProperty); }
            set { SetProperty(OrderNumProperty, value); }
        }
        #endregion
        #region 纸箱装箱规格编码
        /// <summary>
        /// 纸箱装箱规格编码注册属性
        /// </summary>
        [Label("纸箱装箱规格编码")]
        public static readonly Property<string> CodeProperty = P<CartonPackSpecification>.Register(e => e.Code);
        /// <summary>
        /// 纸箱装箱规格编码属性
        /// </summary>
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }
        #endregion
        #region 物料

        /// <summary>
        /// 物料外键注册属性
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<CartonPackSpecification>.RegisterRefId<double>(e => e.ItemId);

        /// <summary>
        /// 物料外键属性
        /// </summary>
        public double ItemId
        {
            // The stored id is cast to double on read. The Item property below is registered on
            // top of this id property, so both describe the same reference.
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }

        /// <summary>
        /// 物料注册属性
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<CartonPackSpecification>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
        /// 物料属性
        /// </summary>
        public Item Item
        {
            // Resolves the referenced Item through ItemIdProperty. Every view property below reads
            // its value through this reference.
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }
        #endregion
        #region 物料名称
        /// <summary>
        /// 物料名称注册属性
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<CartonPackSpecification>.RegisterView(e => e.ItemName, p => p.Item.Name);
        /// <summary>
        /// 物料名称属性
        /// </summary>
        public string ItemName
        {
            // Read-only: the value comes from Item.Name through the view registration. It is
            // filled when a query loads view properties, as the ShippingBoxController methods do,
            // and cannot be set here.
            get { return GetProperty(ItemNameProperty); }
        }
        #endregion
        #region 长
        /// <summary>
        /// 长注册属性
        /// </summary>
        [Label("长")]
        public static readonly Property<decimal?> LengthProperty = P<CartonPackSpecification>.RegisterView(e => e.Length, p => p.Item.Length);
        /// <summary>
        /// 长属性
        /// </summary>
        public decimal? Length
        {
            // Length, Width, Height, Volume and BubbleWeight mirror the matching nullable decimals
            // on the item. They have no setter, so they change only when the item or the reference
            // changes.
            get { return GetProperty(LengthProperty); }
        }
        #endregion
        #region 宽
        /// <summary>
        /// 宽注册属性
        /// </summary>
        [Label("宽")]
        public static readonly Property<decimal?> WidthProperty = P<CartonPackSpecification>.RegisterView(e => e.Width, p => p.Item.Width);
        /// <summary>
        /// 宽属性
        /// </summary>
        public decimal? Width
        {
            get { return GetProperty(WidthProperty); }
        }
        #endregion
        #region 高
        /// <summary>
        /// 高注册属性
        /// </summary>
        [Label("高")]
        public static readonly Property<decimal?> HeightProperty = P<CartonPackSpecification>.RegisterView(e => e.Height, p => p.Item.Height);
        /// <summary>
        /// 高属性
        /// </summary>
        public decimal? Height
        {
            get { return GetProperty(HeightProperty); }
        }
        #endregion
        #region 体积
        /// <summary>
        /// 体积注册属性
        /// </summary>
        [Label("体积")]
        public static readonly Property<decimal?> VolumeProperty = P<CartonPackSpecification>.RegisterView(e => e.Volume, p => p.Item.Volume);
        /// <summary>
        /// 体积属性
        /// </summary>
        public decimal? Volume
        {
            get { return GetProperty(VolumeProperty); }
        }
        #endregion
        #region 泡重
        /// <summary>
        /// 泡重注册属性
        /// </summary>
        [Label("泡重")]
        public static readonly Property<decimal?> BubbleWeightProperty = P<CartonPackSpecification>.RegisterView(e => e.BubbleWeight, p => p.Item.BubbleWeight);
        /// <summary>
        /// 泡重属性
        /// </summary>
        public decimal? BubbleWeight
        {
            get { return GetProperty(BubbleWeightProperty); }
        }
        #endregion
        #region 纸箱净重
        /// <summary>
        /// 纸箱净重注册属性
        /// </summary>
        [Label("纸箱净重")]
        public static readonly Property<string> WeightProperty = P<CartonPackSpecification>.RegisterView(e => e.Weight, p => p.Item.Weight);
        /// <summary>
        /// 纸箱净重属性
        /// </summary>
        public string Weight
        {
            get { return GetProperty(WeightProperty); }
        }
        #endregion
        #region 纸箱规格
        /// <summary>
        /// 纸箱规格注册属性
        /// </summary>
        [Label("纸箱规格")]
        public static readonly Property<string> SpecificationModelProperty = P<CartonPackSpecification>.RegisterView(e => e.SpecificationModel, p => p.Item.SpecificationModel);
        /// <summary>
        /// 纸箱规格属性
        /// </summary>
        public string SpecificationModel
        {
            // This is the item value that both the criteria filter and the keyword search in
            // ShippingBoxController match against.
            get { return GetProperty(SpecificationModelProperty); }
        }
        #endregion
    }
    /// <summary>
    /// Holds the table mapping and validation setup for CartonPackSpecification.
    /// </summary>
    class CartonPackSpecificationConfig : EntityConfig<CartonPackSpecification>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps the registered properties onto the CARTON_PACK_SPE table in
            // one call.
            this.Meta.MapTable("CARTON_PACK_SPE")
            .MapAllProperties();
            // Turns on the framework's phantom handling for this entity.
            this.Meta.EnablePhantoms();
        }

        protected override void AddValidations(IValidationDeclarer rules)
        {
            // The base is called first so rules declared by EntityConfig are kept, then this
            // entity's own rule is added.
            base.AddValidations(rules);
            // The rule is keyed on ItemIdProperty, so at most one specification may point at a
            // given item. Saving a second one for the same item fails with the message built by
            // MessageBuilder, passed through L10N.
            rules.AddRule(new Domain.Validation.NotDuplicateRule()
            {
                Properties = { CartonPackSpecification.ItemIdProperty },
                MessageBuilder = e => "编码不能重复！".L10N()
            });
        }
    }
}
