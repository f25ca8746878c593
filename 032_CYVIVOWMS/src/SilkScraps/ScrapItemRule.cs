/*
 * Defines the stored rule that maps items to a scrap item: a reference to the scrap item plus MRP
 * controller, specification model, color and item group patterns, each kept as text. The import
 * handler loads all rules and tests them in order against an item, treating each pattern as a
 * '|'-separated list where an entry containing '%' becomes a substring test. The config maps the
 * entity to the SilkScrap_ItemRule table, and the criteria class runs rule queries through
 * SilkScrapController.
 */
using CYVIVO.Domain;
using System;
using CYVIVO.Common;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.Items;
using CYVIVO.Core.Lib;

namespace CYVIVO.WMS.SilkScraps
{
    /// <summary>
    /// 废丝料号转化规则
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(ScrapItemRuleCriteria))]
    [Label("废丝料号转化规则")]
    public class ScrapItemRule : DataEntity
    {
        /// <summary>
        /// 废丝料号
        /// </summary>
        [Label("废丝料号")]
        public static readonly IRefIdProperty ItemIdProperty = P<ScrapItemRule>.RegisterRefId(e => e.ItemId);

        /// <summary>
        /// Stored as a reference id. The getter casts the value to double, and the Item property
        /// below resolves the same reference.
        /// </summary>
        public double ItemId
        {
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        public static readonly RefEntityProperty<Item> ItemProperty = P<ScrapItemRule>.RegisterRef(e => e.Item, ItemIdProperty);

        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// MRP控制者
        /// </summary>
        [Label("MRP控制者")]
        public static readonly Property<string> MrpPersonProperty = P<ScrapItemRule>.Register(e => e.MrpPerson);

        /// <summary>
        /// '|'-separated MRP controller codes, each matched exactly; an empty value matches any
        /// item.
        /// </summary>
        public string MrpPerson
        {
            get { return GetProperty(MrpPersonProperty); }
            set { SetProperty(MrpPersonProperty, value); }
        }

        /// <summary>
        /// 草丝型号
        /// </summary>
        [Label("草丝型号")]
        public static readonly Property<string> SpecificationModelProperty = P<ScrapItemRule>.Register(e => e.SpecificationModel);

        /// <summary>
        /// '|'-separated models. An entry containing '%' becomes a substring test once its '%'
        /// signs are removed; other entries must match exactly.
        /// </summary>
        public string SpecificationModel
        {
            get { return GetProperty(SpecificationModelProperty); }
            set { SetProperty(SpecificationModelProperty, value); }
        }

        /// <summary>
        /// 草丝颜色
        /// </summary>
        [Label("草丝颜色")]
        public static readonly Property<string> ColorProperty = P<ScrapItemRule>.Register(e => e.Color);

        /// <summary>
        /// Matched the same way as the specification model, against the item's color.
        /// </summary>
        public string Color
        {
            get { return GetProperty(ColorProperty); }
            set { SetProperty(ColorProperty, value); }
        }

        /// <summary>
        /// 物料组
        /// </summary>
        [Label("物料组")]
        public static readonly Property<string> ItemGroupProperty = P<ScrapItemRule>.Register(e => e.ItemGroup);

        /// <summary>
        /// Matched against the item's ExternalCode, using the same exact-or-'%' rules.
        /// </summary>
        public string ItemGroup
        {
            get { return GetProperty(ItemGroupProperty); }
            set { SetProperty(ItemGroupProperty, value); }
        }

        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<ScrapItemRule>.Register(e => e.Remark);

        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }

        /// <summary>
        /// 料号描述
        /// </summary>
        [Label("料号描述")]
        public static readonly Property<string> ItemNameProperty = P<ScrapItemRule>.RegisterView(e => e.ItemName, p => p.Item.Name);

        /// <summary>
        /// Read-only view value taken from the referenced item's Name; it has no setter.
        /// </summary>
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
        }
    }

    internal class ScrapItemRuleConfig : EntityConfig<ScrapItemRule>
    {
        protected override void ConfigMeta()
        {
            // Maps every property to a column of SilkScrap_ItemRule, then widens the four pattern
            // columns to 2000 characters so each can hold a long '|'-separated list.
            Meta.MapTable("SilkScrap_ItemRule").MapAllProperties();
            Meta.Property(ScrapItemRule.ItemGroupProperty).ColumnMeta.HasLength(2000);
            Meta.Property(ScrapItemRule.ColorProperty).ColumnMeta.HasLength(2000);
            Meta.Property(ScrapItemRule.SpecificationModelProperty).ColumnMeta.HasLength(2000);
            Meta.Property(ScrapItemRule.MrpPersonProperty).ColumnMeta.HasLength(2000);
            Meta.EnablePhantoms();
        }
    }

    /// <summary>
    /// 废丝料号转化规则查询实体
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("废丝料号转化规则查询实体")]
    public class ScrapItemRuleCriteria : Criteria
    {
        /// <summary>
        /// 废丝料号
        /// </summary>
        [Label("废丝料号")]
        public static readonly Property<string> ItemCodeProperty = P<ScrapItemRuleCriteria>.Register(e => e.ItemCode);

        /// <summary>
        /// Query input that Fetch hands to SilkScrapController.GetScrapItemRule as part of this
        /// criteria object.
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// Delegates the query to SilkScrapController, passing this criteria object.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<SilkScrapController>().GetScrapItemRule(this);
        }
    }
}
