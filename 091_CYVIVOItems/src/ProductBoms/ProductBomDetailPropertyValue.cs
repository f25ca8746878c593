/*
 * Holds one extended property value for a BOM detail's component. Each row is a child linked to
 * its owning detail, has a required link to a property definition, exposes the definition's name
 * as a read-only view through that link, and stores the value itself as a plain string.
 * ProductBomPool reads DetailId, DefinitionId and Value from these rows to build a detail's
 * property text when the detail has no text of its own. The config class maps the entity to
 * PRODUCT_BOM_DETAIL_PROPERTY_VALUE with phantoms enabled.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Items
{
    /// <summary>
    /// 实体类--产品BOM明细的子件扩展属性值
    /// </summary>
    [ChildEntity]
    [Label("BOM明细属性值")]
    [DisplayMember(nameof(Value))]
    [Serializable]
    public class ProductBomDetailPropertyValue : DataEntity
    {
        /// <summary>
        ///  BOM明细 Property
        /// </summary>
        [Label("BOM明细")]
        public static readonly IRefIdProperty DetailIdProperty = P<ProductBomDetailPropertyValue>.RegisterRefId(e => e.DetailId, ReferenceType.Parent);
        /// <summary>
        /// BOM明细
        /// </summary>
        public static readonly RefEntityProperty<ProductBomDetail> ProductBomDetailProperty = P<ProductBomDetailPropertyValue>.RegisterRef(e => e.ProductBomDetail, DetailIdProperty);
        /// <summary>
        /// BOM明细
        /// </summary>
        public Double DetailId
        {
            // This id is registered with ReferenceType.Parent, so it ties the value to its owning
            // BOM detail; ProductBomPool groups value rows by this id.
            get { return GetRefId(DetailIdProperty); }
            set { SetRefId(DetailIdProperty, value); }
        }
        /// <summary>
        /// BOM明细
        /// </summary>
        public ProductBomDetail ProductBomDetail
        {
            get { return GetRefEntity(ProductBomDetailProperty); }
            set { SetRefEntity(ProductBomDetailProperty, value); }
        }

        /// <summary>
        ///  属性定义 Property
        /// </summary>
        [Label("属性定义")]
        [Required]
        public static readonly IRefIdProperty DefinitionIdProperty = P<ProductBomDetailPropertyValue>.RegisterRefId(e => e.DefinitionId);
        /// <summary>
        /// 属性定义
        /// </summary>
        public static readonly RefEntityProperty<ItemPropertyDefinition> DefinitionProperty = P<ProductBomDetailPropertyValue>.RegisterRef(e => e.Definition, DefinitionIdProperty);
        /// <summary>
        /// 属性定义
        /// </summary>
        public Double DefinitionId
        {
            // This id is marked Required. ProductBomPool sorts a detail's values by it and writes
            // it before the colon, so definition 3 with value Red becomes 3:Red.
            get { return GetRefId(DefinitionIdProperty); }
            set { SetRefId(DefinitionIdProperty, value); }
        }
        /// <summary>
        /// 属性定义
        /// </summary>
        public ItemPropertyDefinition Definition
        {
            get { return GetRefEntity(DefinitionProperty); }
            set { SetRefEntity(DefinitionProperty, value); }
        }

        /// <summary>
        /// 属性名称
        /// </summary>
        [Label("属性名称")]
        public static readonly Property<String> DefinitionNameProperty = P<ProductBomDetailPropertyValue>.RegisterView(e => e.DefinitionName, p => p.Definition.Name);
        /// <summary>
        /// 属性名称
        /// </summary>
        public String DefinitionName
        {
            // The value is a read-only path through Definition.Name with no storage of its own, so
            // it follows whichever definition the row references.
            get { return GetProperty(DefinitionNameProperty); }
        }

        /// <summary>
        ///  属性值 Property
        /// </summary>
        [Label("属性值")]
        public static readonly Property<String> ValueProperty = P<ProductBomDetailPropertyValue>.Register(e => e.Value);
        /// <summary>
        /// 属性值
        /// </summary>
        public String Value
        {
            // Value is the only stored, editable field besides the two ids, and DisplayMember
            // shows it as the row's text.
            get { return GetProperty(ValueProperty); }
            set { SetProperty(ValueProperty, value); }
        }
    }

    /// <summary>
    /// BOM明细属性值配置
    /// </summary>
    internal class ProductBomDetailPropertyValueConfig : EntityConfig<ProductBomDetailPropertyValue>
    {
        protected override void ConfigMeta()
        {
            // The table name must match the database; MapAllProperties maps the properties
            // registered above.
            Meta.MapTable("PRODUCT_BOM_DETAIL_PROPERTY_VALUE").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
