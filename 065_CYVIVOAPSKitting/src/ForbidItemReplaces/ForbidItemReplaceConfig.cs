/*
 * Defines a rule that forbids material substitution. It is stored as an entity with optional
 * plant, customer, product and material references, an extension property and its value, and
 * read-only display fields taken from those references. The config class maps the entity to its
 * table. The criteria class carries code and name filters and hands itself to
 * ForbidItemReplaceService for querying. Two entity rules validate it: one requires at least one
 * of the four references to be set, and the other asks the same service for a stored rule with the
 * same combination and rejects a changed entity that would duplicate it.
 */
using System;
using System.ComponentModel;
using CYVIVO.CSM.Customers;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Enterprises;

namespace CYVIVO.APS.Kitting.ForbidItemReplaces
{
    #region ForbidItemReplace

    /// <summary>
    /// 物料禁止替代规则
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(ForbidItemReplaceCriteria))]
    [Label("禁止替代规则")]
    public class ForbidItemReplace : DataEntity
    {
        #region Properties

        /// <summary>
        /// 工厂Id
        /// </summary>
        public static readonly IRefIdProperty PlantIdProperty = P<ForbidItemReplace>.RegisterRefId(e => e.PlantId, ReferenceType.Normal);

        /// <summary>
        /// 工厂
        /// </summary>
        public Double? PlantId
        {
            // A null Id means the reference is not filled. ForbidItemReplaceRule tests the four
            // Ids with HasValue, so an empty reference has to stay null, because a zero would
            // count as set.
            get { return (Double?)this.GetRefNullableId(PlantIdProperty); }
            set { this.SetRefNullableId(PlantIdProperty, value); }
        }

        /// <summary>
        /// 工厂
        /// </summary>
        public static readonly RefEntityProperty<Enterprise> PlantProperty = P<ForbidItemReplace>.RegisterRef(e => e.Plant, PlantIdProperty);

        /// <summary>
        /// 工厂
        /// </summary>
        public Enterprise Plant
        {
            // PlantProperty is registered from PlantIdProperty, so this entity reference and the
            // Id above describe the same link.
            get { return this.GetRefEntity(PlantProperty); }
            set { this.SetRefEntity(PlantProperty, value); }
        }

        /// <summary>
        /// 产品Id
        /// </summary>
        public static readonly IRefIdProperty ProductIdProperty = P<ForbidItemReplace>.RegisterRefId(e => e.ProductId, ReferenceType.Normal);

        /// <summary>
        /// 产品
        /// </summary>
        public Double? ProductId
        {
            // ProductId and ItemId both point at Item records, so one Item Id can appear in either
            // slot. The duplicate check passes them as separate arguments, so the slot matters.
            get { return (Double?)this.GetRefNullableId(ProductIdProperty); }
            set { this.SetRefNullableId(ProductIdProperty, value); }
        }

        /// <summary>
        /// 产品
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Items.Item> ProductProperty = P<ForbidItemReplace>.RegisterRef(e => e.Product, ProductIdProperty);

        /// <summary>
        /// 产品
        /// </summary>
        public CYVIVO.Items.Item Product
        {
            get { return this.GetRefEntity(ProductProperty); }
            set { this.SetRefEntity(ProductProperty, value); }
        }

        /// <summary>
        /// 客户Id
        /// </summary>
        public static readonly IRefIdProperty CustomerIdProperty = P<ForbidItemReplace>.RegisterRefId(e => e.CustomerId, ReferenceType.Normal);

        /// <summary>
        /// 客户
        /// </summary>
        public Double? CustomerId
        {
            // CustomerId is one of the four Ids, any one of which satisfies ForbidItemReplaceRule.
            get { return (Double?)this.GetRefNullableId(CustomerIdProperty); }
            set { this.SetRefNullableId(CustomerIdProperty, value); }
        }

        /// <summary>
        /// 客户
        /// </summary>
        public static readonly RefEntityProperty<Customer> CustomerProperty = P<ForbidItemReplace>.RegisterRef(e => e.Customer, CustomerIdProperty);

        /// <summary>
        /// 客户
        /// </summary>
        public Customer Customer
        {
            get { return this.GetRefEntity(CustomerProperty); }
            set { this.SetRefEntity(CustomerProperty, value); }
        }

        /// <summary>
        /// 物料Id
        /// </summary>
        public static readonly IRefIdProperty ItemIdProperty = P<ForbidItemReplace>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);

        /// <summary>
        /// 物料
        /// </summary>
        public Double? ItemId
        {
            get { return (Double?)this.GetRefNullableId(ItemIdProperty); }
            set { this.SetRefNullableId(ItemIdProperty, value); }
        }

        /// <summary>
        /// 物料
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Items.Item> ItemProperty = P<ForbidItemReplace>.RegisterRef(e => e.Item, ItemIdProperty);

        /// <summary>
        /// 物料
        /// </summary>
        public CYVIVO.Items.Item Item
        {
            get { return this.GetRefEntity(ItemProperty); }
            set { this.SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 扩展属性
        /// </summary>
        [Label("扩展属性")]
        public static readonly Property<String> ItemExtPropProperty = P<ForbidItemReplace>.Register(e => e.ItemExtProp);

        /// <summary>
        /// 扩展属性
        /// </summary>
        public String ItemExtProp
        {
            // ItemExtProp is part of the duplicate-check combination but not of the at-least-one
            // rule, so a record with only this field set still fails ForbidItemReplaceRule.
            get { return GetProperty(ItemExtPropProperty); }
            set { SetProperty(ItemExtPropProperty, value); }
        }

        /// <summary>
        /// 扩展属性值
        /// </summary>
        [Label("扩展属性值")]
        public static readonly Property<String> ItemExtPropNameProperty = P<ForbidItemReplace>.Register(e => e.ItemExtPropName);

        /// <summary>
        /// 扩展属性值
        /// </summary>
        public String ItemExtPropName
        {
            // ItemExtPropName is not passed to GetForbidItemReplace, so two rules that differ only
            // in this value count as duplicates.
            get { return GetProperty(ItemExtPropNameProperty); }
            set { SetProperty(ItemExtPropNameProperty, value); }
        }

        /// <summary>
        /// 工厂编码
        /// </summary>
        [Label("工厂编码")]
        public static readonly Property<String> PlantCodeProperty = P<ForbidItemReplace>.RegisterView( e => e.PlantCode, p => p.Plant.Code);

        /// <summary>
        /// 工厂编码
        /// </summary>
        public String PlantCode
        {
            // PlantCode has only a getter because it is registered with RegisterView over
            // Plant.Code. It follows the referenced plant and is not set on this entity.
            get { return GetProperty(PlantCodeProperty); }
        }

        /// <summary>
        /// 客户名称
        /// </summary>
        [Label("客户名称")]
        public static readonly Property<String> CustomerNameProperty = P<ForbidItemReplace>.RegisterView(e => e.CustomerName, p => p.Customer.Name);

        /// <summary>
        /// 客户名称
        /// </summary>
        public String CustomerName
        {
            // CustomerName is registered as a view over Customer.Name, so it changes with the
            // Customer reference and cannot be assigned here.
            get { return GetProperty(CustomerNameProperty); }
        }

        /// <summary>
        /// 产品名称
        /// </summary>
        [Label("产品名称")]
        public static readonly Property<String> ProductNameProperty = P<ForbidItemReplace>.RegisterView(e => e.ProductName, p => p.Product.Name);

        /// <summary>
        /// 产品名称
        /// </summary>
        public String ProductName
        {
            // ProductName is registered as a view over Product.Name, and ItemName below is
            // registered over Item.Name. Although both references are Items, each name follows its
            // own slot.
            get { return GetProperty(ProductNameProperty); }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<String> ItemNameProperty = P<ForbidItemReplace>.RegisterView(e => e.ItemName, p => p.Item.Name);

        /// <summary>
        /// 物料名称
        /// </summary>
        public String ItemName
        {
            get { return GetProperty(ItemNameProperty); }
        }

        #endregion Properties
    }

    #endregion ForbidItemReplace

    #region ForbidItemReplaceConfig

    /// <summary>
    /// ForbidItemReplace的Config,可以在该类中，覆盖ConfigMeta。增加验证规则，对象间关系等
    /// </summary>
    internal class ForbidItemReplaceConfig : EntityConfig<ForbidItemReplace>
    {
        #region Methods

        /// <summary>
        /// 配置Meta
        /// </summary>
        protected override void ConfigMeta()
        {
            // MapAllProperties is chained on the result of MapTable, so the registered properties
            // are mapped against APS_FORBID_ITEM_REPL.
            Meta.MapTable("APS_FORBID_ITEM_REPL").MapAllProperties();
            Meta.EnablePhantoms();
        }

        #endregion Methods
    }

    #endregion ForbidItemReplaceConfig

    #region ForbidItemReplaceCriteria

    /// <summary>
    /// ForbidItemReplace的查询条件，可以在该类中增加特定的查询条件
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("物料禁止替代规则查询条件")]
    public class ForbidItemReplaceCriteria : Criteria
    {
        #region Properties

        /// <summary>
        /// 工厂编码
        /// </summary>
        [Label("工厂编码")]
        public static readonly Property<String> PlantCodeProperty= P<ForbidItemReplaceCriteria>.Register(e =>e.PlantCode);

        /// <summary>
        /// 工厂编码
        /// </summary>
        public String PlantCode
        {
            // The criteria holds code and name text filters rather than the Ids stored on the
            // entity. How each filter is matched is decided in
            // ForbidItemReplaceService.QueryDatas.
            get { return GetProperty(PlantCodeProperty); }
            set { SetProperty(PlantCodeProperty, value); }
        }

        /// <summary>
        /// 工厂名称
        /// </summary>
        [Label("工厂名称")]
        public static readonly Property<String> PlantNameProperty = P<ForbidItemReplaceCriteria>.Register(e =>e.PlantName);

        /// <summary>
        /// 工厂名称
        /// </summary>
        public String PlantName
        {
            get { return GetProperty(PlantNameProperty); }
            set { SetProperty(PlantNameProperty, value); }
        }

        /// <summary>
        /// 客户编码
        /// </summary>
        [Label("客户编码")]
        public static readonly Property<String> CustomerCodeProperty = P<ForbidItemReplaceCriteria>.Register(e =>e.CustomerCode);

        /// <summary>
        /// 客户编码
        /// </summary>
        public String CustomerCode
        {
            get { return GetProperty(CustomerCodeProperty); }
            set { SetProperty(CustomerCodeProperty, value); }
        }

        /// <summary>
        /// 客户名称
        /// </summary>
        [Label("客户名称")]
        public static readonly Property<String> CustomerNameProperty = P<ForbidItemReplaceCriteria>.Register(e =>e.CustomerName);

        /// <summary>
        /// 客户名称
        /// </summary>
        public String CustomerName
        {
            get { return GetProperty(CustomerNameProperty); }
            set { SetProperty(CustomerNameProperty, value); }
        }

        /// <summary>
        /// 成品编码
        /// </summary>
        [Label("成品编码")]
        public static readonly Property<String> ProductCodeProperty = P<ForbidItemReplaceCriteria>.Register(e =>e.ProductCode);

        /// <summary>
        /// 成品编码
        /// </summary>
        public String ProductCode
        {
            get { return GetProperty(ProductCodeProperty); }
            set { SetProperty(ProductCodeProperty, value); }
        }

        /// <summary>
        /// 成品名称
        /// </summary>
        [Label("成品名称")]
        public static readonly Property<String> ProductNameProperty = P<ForbidItemReplaceCriteria>.Register(e =>e.ProductName);

        /// <summary>
        /// 成品名称
        /// </summary>
        public String ProductName
        {
            get { return GetProperty(ProductNameProperty); }
            set { SetProperty(ProductNameProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<String> ItemCodeProperty = P<ForbidItemReplaceCriteria>.Register(e =>e.ItemCode);

        /// <summary>
        /// 物料编码
        /// </summary>
        public String ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<String> ItemNameProperty = P<ForbidItemReplaceCriteria>.Register(e =>e.ItemName);

        /// <summary>
        /// 物料名称
        /// </summary>
        public String ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// 查询数据
        /// </summary>
        protected override EntityList Fetch()
        {
            // Fetch resolves ForbidItemReplaceService on every call and passes the whole criteria
            // object. A filter added to this class therefore has an effect only once QueryDatas
            // reads it.
            return AppRuntime.Service.Resolve<ForbidItemReplaceService>().QueryDatas(this);
        }

        #endregion Methods
    }

    #endregion ForbidItemReplaceCriteria

    #region ForbidItemReplaceRule

    /// <summary>
    /// 物料禁止替代规则的验证规则
    /// </summary>
    [DisplayName("物料禁止替代规则的验证规则")]
    [Description("物料禁止替代规则的验证规则")]
    public class ForbidItemReplaceRule : EntityRule<ForbidItemReplace>
    {
        #region Methods

        /// <summary>
        /// 验证
        /// </summary>
        /// <param name="entity">实体</param>
        /// <param name="e">规则参数</param>
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            // The rule passes when any one of the four Ids has a value. For example, PlantId null,
            // CustomerId 3 and the rest null leaves BrokenDescription unset. Only when all four
            // are null is the message set.
            ForbidItemReplace forbidItemReplace = entity as ForbidItemReplace;
            if (!forbidItemReplace.CustomerId.HasValue && !forbidItemReplace.ProductId.HasValue && !forbidItemReplace.ItemId.HasValue && !forbidItemReplace.PlantId.HasValue)
            {
                e.BrokenDescription = "工厂、客户、成品或物料必须选填一项".L10N();
            }
        }

        #endregion Methods
    }

    /// <summary>
    /// 物料禁止替代规则的工厂、客户、产品、物料及扩展属性的组合不能重复
    /// </summary>
    [DisplayName("物料禁止替代规则的工厂、客户、产品、物料及扩展属性的组合不能重复")]
    [Description("物料禁止替代规则的工厂、客户、产品、物料及扩展属性的组合不能重复")]
    public class ForbidItemReplaceNotDuplicate : EntityRule<ForbidItemReplace>
    {
        #region Methods

        /// <summary>
        /// 验证
        /// </summary>
        /// <param name="entity">实体</param>
        /// <param name="e">规则参数</param>
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            // The stored record is looked up by plant, customer, product, item and ItemExtProp,
            // with null values passed as they stand.
            ForbidItemReplace forbidItemReplace = entity as ForbidItemReplace;
            ForbidItemReplaceService service = AppRuntime.Service.Resolve<ForbidItemReplaceService>();
            var dbForbidItemReplace = service.GetForbidItemReplace(forbidItemReplace.PlantId, forbidItemReplace.CustomerId, forbidItemReplace.ProductId, forbidItemReplace.ItemId, forbidItemReplace.ItemExtProp);

            // If no record matches, the combination is free and the rule passes.
            if (dbForbidItemReplace != null)
            {
                // A match with the same Id is the entity finding itself, for example when it is
                // saved again with its own combination, so it is not a duplicate.
                if (forbidItemReplace.Id == dbForbidItemReplace.Id)
                    return;
                else
                {
                    // A match with a different Id breaks the rule only while the entity is dirty.
                    // For example, a new rule with PlantId 1 and ItemId 5 fails here if stored
                    // rule 10 holds the same values. A match on an unmodified entity is left
                    // alone.
                    if (forbidItemReplace.IsDirty)
                    {
                        e.BrokenDescription = "工厂、客户、产品、物料及扩展属性的组合不能重复".L10N();
                    }
                }
            }
        }

        #endregion Methods
    }

    #endregion ForbidItemReplaceRule
}
