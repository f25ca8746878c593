/*
 * Declares the root entity for one item replacement rule and its table mapping. Each rule is keyed
 * by an optional plant, customer and finished product, a required item and an extended-property
 * code. It also carries a quantity limit, an item-count limit, a replacement mode, a state and a
 * child list of ItemReplaceDetail rows. Every property is a static registered managed property,
 * read and written through GetProperty/SetProperty style calls, with no backing fields in the
 * class. ItemReplaceConfig maps these properties to APS_ITEM_REPL, and ItemReplaceCriteria is
 * attached as the entity's condition query type.
 */
using System;
using CYVIVO.CSM.Customers;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using System.Linq.Expressions;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Services;

namespace CYVIVO.APS.Kitting.ItemReplaces
{
    /// <summary>
    /// 物料替代规则　实体类型。
    /// </summary>
    /// <remarks>
    /// 每一个属性代表了实体的一个特性。
    /// </remarks>
    [RootEntity]
    [ConditionQueryType(typeof(ItemReplaceCriteria))]
    [Label("物料替代规则")]
    [Serializable]
    public class ItemReplace: DataEntity , IStateEntity
    {
        /// <summary>
        /// 获取/设置 属性值。
        /// </summary>
        [Label("最大替代数量")]
        public static readonly Property<decimal?> MaxQuantityProperty = P<ItemReplace>.Register(e => e.MaxQuantity);

        /// <summary>
        /// 最大替代数量
        ///</summary>
        public decimal? MaxQuantity
        {
            // MaxQuantity is nullable, and ItemReplaceRule bounds MaxItemCount but puts no bound
            // on this value.
            get { return GetProperty(MaxQuantityProperty); }
            set { SetProperty(MaxQuantityProperty, value); }
        }

        /// <summary>
        /// 获取/设置 属性值。
        /// </summary>
        [Label("替代款数")]
        public static readonly Property<int?> MaxItemCountProperty = P<ItemReplace>.Register(e => e.MaxItemCount);

        /// <summary>
        /// 替代物料款数
        ///</summary>
        public int? MaxItemCount
        {
            // On insert or update, ItemReplaceRule rejects values below zero and skips null: -1
            // sets a broken description, while null, 0 and 3 all pass.
            get { return GetProperty(MaxItemCountProperty); }
            set { SetProperty(MaxItemCountProperty, value); }
        }

        /// <summary>
        /// 获取/设置 属性值。
        /// </summary>
        [Label("扩展属性")]
        public static readonly Property<string> ItemExtPropProperty = P<ItemReplace>.Register(e => e.ItemExtProp);

        /// <summary>
        /// 扩展属性代码
        ///</summary>
        public string ItemExtProp
        {
            // ItemExtProp is one of the six values that ItemReplaceNotDuplicateRule passes to
            // IsExistsItemReplace, with Id, PlantId, CustomerId, ProductId and ItemId, so it is
            // part of the rule's uniqueness key.
            get { return GetProperty(ItemExtPropProperty); }
            set { SetProperty(ItemExtPropProperty, value); }
        }

        /// <summary>
        /// 获取/设置 属性值。
        /// </summary>
        [Label("扩展属性值")]
        public static readonly Property<string> ItemExtPropNameProperty = P<ItemReplace>.Register(e => e.ItemExtPropName);

        /// <summary>
        /// 扩展属性名称
        ///</summary>
        public string ItemExtPropName
        {
            // Set independently of ItemExtProp; no code here derives one from the other, and the
            // duplicate check does not read this name.
            get { return GetProperty(ItemExtPropNameProperty); }
            set { SetProperty(ItemExtPropNameProperty, value); }
        }

        /// <summary>
        /// 获取/设置 属性值。
        /// </summary>
        [Label("工厂")]
        public static readonly IRefIdProperty PlantIdProperty = P<ItemReplace>.RegisterRefId(e => e.PlantId);

        /// <summary>
        /// PlantId 工厂id
        ///</summary>
        public double? PlantId
        {
            // GetRefNullableId returns double?, so a rule may have no plant at all, unlike ItemId.
            get { return GetRefNullableId(PlantIdProperty); }
            set { SetRefNullableId(PlantIdProperty,value); }
        }

        /// <summary>
        /// The entity side of the plant reference, registered against PlantIdProperty so Plant and
        /// PlantId describe the same reference; PlantCode reads Code through it.
        /// </summary>
        public static readonly RefEntityProperty<Enterprise> PlantProperty =
            P<ItemReplace>.RegisterRef(e => e.Plant, PlantIdProperty);

        /// <summary>
        /// 获取/设置 引用对象属性值。
        /// </summary>
        public Enterprise Plant
        {
            get { return this.GetRefEntity(PlantProperty); }
            set { this.SetRefEntity(PlantProperty, value); }
        }

        /// <summary>
        /// 获取/设置 属性值。
        /// </summary>
        [Label("客户")]
        public static readonly IRefIdProperty CustomerIdProperty = P<ItemReplace>.RegisterRefId(e => e.CustomerId);

        /// <summary>
        /// 客户id
        ///</summary>
        public double? CustomerId
        {
            // Optional like PlantId: a null customer id is allowed and is passed to the duplicate
            // check as null.
            get { return GetRefNullableId(CustomerIdProperty); }
            set { SetRefNullableId(CustomerIdProperty,value); }
        }

        /// <summary>
        /// Registered against CustomerIdProperty; CustomerName is read through this reference.
        /// </summary>
        public static readonly RefEntityProperty<Customer> CustomerProperty =
            P<ItemReplace>.RegisterRef(e => e.Customer, CustomerIdProperty);

        /// <summary>
        /// 获取/设置 引用对象属性值。
        /// </summary>
        public Customer Customer
        {
            get { return this.GetRefEntity(CustomerProperty); }
            set { this.SetRefEntity(CustomerProperty, value); }
        }
        
        
        /// <summary>
        /// The child rows point back to this entity through
        /// ItemReplaceDetail.ItemReplaceIdProperty, which is registered with ReferenceType.Parent.
        /// </summary>
        public static readonly ListProperty<EntityList<ItemReplaceDetail>> DetailsProperty =
            P<ItemReplace>.RegisterList(e => e.Details);

        /// <summary>
        /// 替代规则明细
        ///</summary>
        public EntityList<ItemReplaceDetail> Details
        {
            // There is only a getter and the list comes from GetLazyList, so callers add or remove
            // rows on the returned list instead of assigning a new one.
            get { return GetLazyList(DetailsProperty); }
        }


        /// <summary>
        /// 获取/设置 属性值。
        /// </summary>
        [Label("成品")]
        public static readonly IRefIdProperty ProductIdProperty = P<ItemReplace>.RegisterRefId(e => e.ProductId);

        /// <summary>
        /// ProductId 成品id
        ///</summary>
        public double? ProductId
        {
            // The finished product is optional and, like plant and customer, is passed to the
            // duplicate check even when null.
            get { return GetRefNullableId(ProductIdProperty); }
            set { SetRefNullableId(ProductIdProperty,value); }
        }

        /// <summary>
        /// Registered against ProductIdProperty; ProductName is read through this reference.
        /// </summary>
        public static readonly RefEntityProperty<Item> ProductProperty =
            P<ItemReplace>.RegisterRef(e => e.Product, ProductIdProperty);

        /// <summary>
        /// 获取/设置 引用对象属性值。
        /// </summary>
        public Item Product
        {
            get { return this.GetRefEntity(ProductProperty); }
            set { this.SetRefEntity(ProductProperty, value); }
        }

        
        /// <summary>
        /// 获取/设置 属性值。
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<ItemReplace>.RegisterRefId(e => e.ItemId);

        /// <summary>
        /// ItemId 物料id
        ///</summary>
        public double ItemId
        {
            // GetRefId returns a plain double, so unlike plant, customer and product this
            // reference has no null state. ItemReplaceDetailRule compares each detail's ItemId
            // with this value so that an item cannot replace itself.
            get { return GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty,value); }
        }

        /// <summary>
        /// ItemReplaceDetailNotDuplicateRule reads Item.Code through this reference to build its
        /// message.
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty =
            P<ItemReplace>.RegisterRef(e => e.Item, ItemIdProperty);

        /// <summary>
        /// 获取/设置 引用对象属性值。
        /// </summary>
        public Item Item
        {
            get { return this.GetRefEntity(ItemProperty); }
            set { this.SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 获取/设置 属性值。
        /// </summary>
        [Label("替代方式")]
        public static readonly Property<ReplaceMode> ReplaceModeProperty = P<ItemReplace>.Register(e => e.ReplaceMode);

        /// <summary>
        /// ReplaceMode 替代方式
        ///</summary>
        public ReplaceMode ReplaceMode
        {
            get { return GetProperty(ReplaceModeProperty); }
            set { SetProperty(ReplaceModeProperty, value); }
        }


        /// <summary>
        /// 获取/设置 属性值。
        /// </summary>
        [Label("状态")]
        public static readonly Property<State> StateProperty = P<ItemReplace>.Register(e => e.State);

        /// <summary>
        /// State 状态
        ///</summary>
        public State State
        {
            // This is the State member that the class exposes as an IStateEntity.
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }
        
        [Label("销库存")]
        public static readonly Property<bool> IsMinItemCountProperty = P<ItemReplace>.Register(e => e.IsMinItemCount);

        /// <summary>
        /// IsMinItemCount 销库存
        ///</summary>
        public bool IsMinItemCount
        {
            get { return this.GetProperty(IsMinItemCountProperty); }
            set { this.SetProperty(IsMinItemCountProperty, value); }
        }
        
        
        
        /// <summary>
        /// 获取/设置 属性值。
        /// </summary>
        [Label("工厂编码")]
        public static readonly Property<string> PlantCodeProperty = P<ItemReplace>.RegisterView(e => e.PlantCode,
            p=>p.Plant.Code);

        /// <summary>
        /// 工厂编码
        /// </summary>
        public string PlantCode
        {
            // A view property registered with RegisterView over p.Plant.Code and exposed with only
            // a getter, so it follows the referenced plant and is never set directly.
            get { return this.GetProperty(PlantCodeProperty); }
        }
        
        /// <summary>
        /// 获取/设置 属性值。
        /// </summary>
        [Label("客户名称")]
        public static readonly Property<string> CustomerNameProperty = P<ItemReplace>.RegisterView(e => e.CustomerName,
            p=>p.Customer.Name);

        /// <summary>
        /// 客户名称
        /// </summary>
        public string CustomerName
        {
            // A read-only view over Customer.Name, derived in the same way as PlantCode.
            get { return this.GetProperty(CustomerNameProperty); }
        }

        /// <summary>
        /// 获取/设置 属性值。
        /// </summary>
        [Label("成品名称")]
         public static readonly Property<string> ProductNameProperty = P<ItemReplace>.RegisterView(e => e.ProductName,
             p=>p.Product.Name);

        /// <summary>
        /// 成品名称
        /// </summary>
        public string ProductName
        {
            // A read-only view over Product.Name.
            get { return this.GetProperty(ProductNameProperty); }
        }

        /// <summary>
        /// 获取/设置 属性值。
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<ItemReplace>.RegisterView(e => e.ItemName,
            p=>p.Item.Name);

        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName
        {
            // A read-only view over Item.Name, the item being replaced.
            get { return this.GetProperty(ItemNameProperty); }
        }
    }
    
    ///<summary>
    /// 物料替代规则 实体配置类，实现实体元数据定义。
    ///</summary>
    internal class ItemReplaceConfig: CYVIVO.MetaModel.EntityConfig<ItemReplace>
    {
        
        /// <summary>
        /// Maps every registered ItemReplace property to APS_ITEM_REPL and enables phantoms on the
        /// entity metadata.
        /// </summary>
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("APS_ITEM_REPL").MapAllProperties();
            this.Meta.EnablePhantoms();
        }
    }
}
