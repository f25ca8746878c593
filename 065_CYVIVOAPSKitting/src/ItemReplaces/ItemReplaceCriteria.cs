/*
 * Holds the search fields for item replacement rules: plant (called factory here), customer,
 * finished product and item, each as a code string and a name string. ItemReplace names this type
 * in its ConditionQueryType attribute, so this is the condition object used to query that entity.
 * The properties only store text. Fetch hands the whole object to ItemReplaceService.QueryDatas,
 * so how codes and names are matched, and what an empty or null field means, is decided there.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using System.Linq.Expressions;
using CYVIVO.ObjectModel;
using CYVIVO.Services;

namespace CYVIVO.APS.Kitting.ItemReplaces
{
    /// <summary>
    /// 物料替代规则的查询条件。
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("物料替代规则查询条件")]
    public class ItemReplaceCriteria : Criteria
    {
        /// <summary>
        /// FactoryCode
        /// </summary>
        [Label("工厂编码")]
        public static readonly Property<string> FactoryCodeProperty = P<ItemReplaceCriteria>.Register(e => e.FactoryCode);

        /// <summary>
        /// FactoryCode
        /// </summary>
        public string FactoryCode
        {
            // The criteria says Factory where the entity says Plant; this field carries the same
            // label as ItemReplace.PlantCode.
            get { return this.GetProperty(FactoryCodeProperty); }
            set { this.SetProperty(FactoryCodeProperty, value); }
        }
        
        /// <summary>
        /// 获取/设置 属性值。
        /// </summary>
        [Label("工厂名称")]
        public static readonly Property<string> FactoryNameProperty = P<ItemReplaceCriteria>.Register(e => e.FactoryName);

        /// <summary>
        /// FactoryName
        /// </summary>
        public string FactoryName
        {
            // The entity has no plant-name view property, so this value has no counterpart on
            // ItemReplace.
            get { return this.GetProperty(FactoryNameProperty); }
            set { this.SetProperty(FactoryNameProperty, value); }
        }
        
        /// <summary>
        /// 获取/设置 属性值。
        /// </summary>
        [Label("客户编码")]
        public static readonly Property<string> CustomerCodeProperty = P<ItemReplaceCriteria>.Register(e => e.CustomerCode);

        /// <summary>
        /// CustomerCode
        /// </summary>
        public string CustomerCode
        {
            // A customer code is searched here, while the entity exposes only a CustomerName view.
            get { return this.GetProperty(CustomerCodeProperty); }
            set { this.SetProperty(CustomerCodeProperty, value); }
        }
        
        /// <summary>
        /// 获取/设置 属性值。
        /// </summary>
        [Label("客户名称")]
        public static readonly Property<string> CustomerNameProperty = P<ItemReplaceCriteria>.Register(e => e.CustomerName);

        /// <summary>
        /// CustomerName
        /// </summary>
        public string CustomerName
        {
            // Carries the same label as ItemReplace.CustomerName.
            get { return this.GetProperty(CustomerNameProperty); }
            set { this.SetProperty(CustomerNameProperty, value); }
        }
        
        
        /// <summary>
        /// 获取/设置 属性值。
        /// </summary>
        [Label("成品编码")]
        public static readonly Property<string> ProductCodeProperty = P<ItemReplaceCriteria>.Register(e => e.ProductCode);

        /// <summary>
        /// ProductCode
        /// </summary>
        public string ProductCode
        {
            // The finished product's code; the entity itself exposes only ProductName.
            get { return this.GetProperty(ProductCodeProperty); }
            set { this.SetProperty(ProductCodeProperty, value); }
        }

        /// <summary>
        /// 获取/设置 属性值。
        /// </summary>
        [Label("成品名称")]
        public static readonly Property<string> ProductNameProperty = P<ItemReplaceCriteria>.Register(e => e.ProductName);

        /// <summary>
        /// ProductName
        /// </summary>
        public string ProductName
        {
            // Carries the same label as ItemReplace.ProductName.
            get { return this.GetProperty(ProductNameProperty); }
            set { this.SetProperty(ProductNameProperty, value); }
        }

        /// <summary>
        /// 获取/设置 属性值。
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<ItemReplaceCriteria>.Register(e => e.ItemCode);

        /// <summary>
        /// ItemCode
        /// </summary>
        public string ItemCode
        {
            // The code of the item being replaced, not of a replacement row.
            get { return this.GetProperty(ItemCodeProperty); }
            set { this.SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// 获取/设置 属性值。
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<ItemReplaceCriteria>.Register(e => e.ItemName);

        /// <summary>
        /// ItemName
        /// </summary>
        public string ItemName
        {
            // Carries the same label as ItemReplace.ItemName.
            get { return this.GetProperty(ItemNameProperty); }
            set { this.SetProperty(ItemNameProperty, value); }
        }
        
        
        /// <summary>
        /// Does no filtering itself. It resolves ItemReplaceService from AppRuntime.Service on
        /// every call and returns whatever EntityList QueryDatas builds from this object.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<ItemReplaceService>().QueryDatas(this);
        }
    }
}
