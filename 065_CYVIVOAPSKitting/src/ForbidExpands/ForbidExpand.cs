/*
 * Defines the stored rule that marks a combination of factory, customer, finished product, item
 * and item extension property as forbidden to expand. Each of the four references is stored as a
 * nullable double id. Each id is paired with a reference-entity property registered against it, so
 * the id and the referenced entity share one slot. Two free strings hold the extension property
 * and its value, and a required flag says whether expansion is forbidden. Four read-only view
 * properties take a code or name from the referenced entities for display, and list queries go
 * through the criteria type named in ConditionQueryType.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.CSM.Customers;
using CYVIVO.Items;
using CYVIVO.Resources.Enterprises;
using CYVIVO.ManagedProperty;

namespace CYVIVO.APS.Kitting.ForbidExpands
{
    /// <summary>
    /// 禁止展开扩展
    /// </summary>
    [ConditionQueryType(typeof(ForbidExpandCriteria))]
    [RootEntity]
    [Serializable]
    [ObjectModel.Label("禁止展开")]
    public class ForbidExpand : DataEntity
    {
        /// <summary>
        /// 工厂id
        /// </summary>
        public double? FactoryId
        {
            get { return this.GetRefNullableId<double>(FactoryIdProperty); }
            set { this.SetRefNullableId(FactoryIdProperty, value); }
        }
        /// <summary>
        /// Static fields initialise in textual order, and FactoryProperty below takes this id
        /// property as its key, so this line must stay above it; the other id/reference pairs
        /// follow the same order.
        /// </summary>
        public static readonly IRefIdProperty FactoryIdProperty = P<ForbidExpand>.RegisterRefId<double>(e => e.FactoryId);

        /// <summary>
        /// 工厂
        /// </summary>
        public Enterprise Factory
        {
            get { return GetRefEntity<Enterprise>(FactoryProperty); }
            set { SetRefEntity(FactoryProperty, value); }
        }
        /// <summary>
        /// RegisterRef ties the Factory reference to FactoryIdProperty, so the Enterprise reference
        /// and FactoryId read and write the same registered slot.
        /// </summary>
        public static readonly RefEntityProperty<Enterprise> FactoryProperty = P<ForbidExpand>.RegisterRef(e => e.Factory, FactoryIdProperty);

        /// <summary>
        /// 客户ID
        /// </summary>
        public double? CustomerId
        {
            get { return this.GetRefNullableId<double>(CustomerIdProperty); }
            set { this.SetRefNullableId(CustomerIdProperty, value); }
        }
        public static readonly IRefIdProperty CustomerIdProperty = P<ForbidExpand>.RegisterRefId<double>(e => e.CustomerId);

        /// <summary>
        /// 客户
        /// </summary>
        public Customer Customer
        {
            get { return GetRefEntity<Customer>(CustomerProperty); }
            set { SetRefEntity(CustomerProperty, value); }
        }
        public static readonly RefEntityProperty<Customer> CustomerProperty = P<ForbidExpand>.RegisterRef(e => e.Customer, CustomerIdProperty);

        /// <summary>
        /// 成品ID
        /// </summary>
        public double? ProductId
        {
            get { return this.GetRefNullableId<double>(ProductIdProperty); }
            set { this.SetRefNullableId(ProductIdProperty, value); }
        }
        public static readonly IRefIdProperty ProductIdProperty = P<ForbidExpand>.RegisterRefId<double>(e => e.ProductId);

        /// <summary>
        /// 成品
        /// </summary>
        public Item Product
        {
            get { return GetRefEntity<Item>(ProductProperty); }
            set { SetRefEntity(ProductProperty, value); }
        }
        /// <summary>
        /// Product and Item both reference Item entities and differ only in the id property they
        /// are registered against, which is why QueryDatas in the DAO joins the item table twice
        /// under separate aliases.
        /// </summary>
        public static readonly RefEntityProperty<Item> ProductProperty = P<ForbidExpand>.RegisterRef(e => e.Product, ProductIdProperty);

        /// <summary>
        /// 物料ID
        /// </summary>
        public double? ItemId
        {
            get { return this.GetRefNullableId<double>(ItemIdProperty); }
            set { this.SetRefNullableId(ItemIdProperty, value); }
        }
        public static readonly IRefIdProperty ItemIdProperty = P<ForbidExpand>.RegisterRefId<double>(e => e.ItemId);

        /// <summary>
        /// 物料
        /// </summary>
        public Item Item
        {
            get { return GetRefEntity<Item>(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }
        public static readonly RefEntityProperty<Item> ItemProperty = P<ForbidExpand>.RegisterRef(e => e.Item, ItemIdProperty);

        /// <summary>
        /// 物料扩展属性
        /// </summary>
        public string ItemExtProp
        {
            get { return GetProperty(ItemExtPropProperty); }
            set { SetProperty(ItemExtPropProperty, value); }
        }
        /// <summary>
        /// GetForbidExpandList compares this value: a non-empty one matches rows by property-group
        /// overlap, and an empty or null one matches only rows with no stored property.
        /// </summary>
        [ObjectModel.Label("扩展属性")]
        public static readonly Property<string> ItemExtPropProperty = P<ForbidExpand>.Register(e => e.ItemExtProp);

        /// <summary>
        /// 物料扩展属性Value
        /// </summary>
        public string ItemExtPropName
        {
            get { return GetProperty(ItemExtPropNameProperty); }
            set { SetProperty(ItemExtPropNameProperty, value); }
        }
        /// <summary>
        /// The DAO copies this into ForbidExpandInfo, but neither GetForbidExpandList nor the
        /// duplicate rule looks at it when matching rows.
        /// </summary>
        [ObjectModel.Label("扩展属性值")]
        public static readonly Property<string> ItemExtPropNameProperty = P<ForbidExpand>.Register(e => e.ItemExtPropName);

        /// <summary>
        /// 禁止展开
        /// </summary>
        public bool DoForbidExpand
        {
            get { return this.GetProperty(DoForbidExpandProperty); }
            set { this.SetProperty(DoForbidExpandProperty, value); }
        }
        /// <summary>
        /// Only GetAllForbidExpandInfos filters on this flag being true; QueryDatas,
        /// GetForbidExpandList and the duplicate check return rows whatever its value.
        /// </summary>
        [Required]
        [ObjectModel.Label("禁止展开")]
        public static readonly Property<bool> DoForbidExpandProperty = P<ForbidExpand>.Register(p => p.DoForbidExpand);

        
        public string FactoryCode
        {
            get { return GetProperty(FactoryCodeProperty); }
        }
        /// <summary>
        /// This view property and the three after it have no setter; RegisterView derives each from
        /// a referenced entity (Factory.Code, Customer.Name, Product.Name, Item.Name), and
        /// QueryDatas asks for them with LoadWithViewProperty.
        /// </summary>
        [ObjectModel.Label("工厂编码")]
        public static readonly Property<string> FactoryCodeProperty = P<ForbidExpand>.RegisterView(e => e.FactoryCode, e => e.Factory.Code);


        public string CustomerName
        {
            get { return GetProperty(CustomerNameProperty); }
        }
        [ObjectModel.Label("客户名称")]
        public static readonly Property<string> CustomerNameProperty = P<ForbidExpand>.RegisterView(e => e.CustomerName, e => e.Customer.Name);


        public string ProductName
        {
            get { return GetProperty(ProductNameProperty); }
        }
        [ObjectModel.Label("成品名称")]
        public static readonly Property<string> ProductNameProperty = P<ForbidExpand>.RegisterView(e => e.ProductName, e => e.Product.Name);


        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
        }
        [ObjectModel.Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<ForbidExpand>.RegisterView(e => e.ItemName, e => e.Item.Name);

    }
}
