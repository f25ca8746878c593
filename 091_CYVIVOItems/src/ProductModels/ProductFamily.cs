/*
 * Defines the product family root entity: a required code and name, plus an optional link to a
 * catalog entry used as its category, each held through a registered property. The config class
 * maps the entity to the PRODUCT_FAMILY table with phantoms enabled, and product models refer to
 * families through their own ProductFamilyId.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using Catalog = CYVIVO.Common.Catalogs.Catalog;

namespace CYVIVO.Items
{
    /// <summary>
    /// 实体类--产品族
    /// </summary>
    [RootEntity]
    [CriteriaQuery]
    [Label("产品族")]
    [DisplayMember(nameof(Name))]
    [Serializable]
    public class ProductFamily : DataEntity
    {
        /// <summary>
        ///  编码 Property
        /// </summary>
        [Label("编码")]
        [Required]
        public static readonly Property<String> CodeProperty = P<ProductFamily>.Register(e => e.Code);
        /// <summary>
        /// 编码
        /// </summary>
        public String Code
        {
            // Code and Name are both marked Required, and Name is the display member.
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        ///  名称 Property
        /// </summary>
        [Label("名称")]
        [Required]
        public static readonly Property<String> NameProperty = P<ProductFamily>.Register(e => e.Name);
        /// <summary>
        /// 名称
        /// </summary>
        public String Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        ///  分类 Property
        /// </summary>
        [Label("产品族分类")]
        public static readonly IRefIdProperty CategoryIdProperty = P<ProductFamily>.RegisterRefId(e => e.CategoryId);
        /// <summary>
        /// 分类（工艺路线按产品族分类归类）
        /// </summary>
        public static readonly RefEntityProperty<Catalog> CategoryProperty = P<ProductFamily>.RegisterRef(e => e.Category, CategoryIdProperty);
        /// <summary>
        /// 分类
        /// </summary>
        public Double? CategoryId
        {
            // The nullable id accessors mean a family may have no category, and null is a valid
            // value here.
            get { return GetRefNullableId(CategoryIdProperty); }
            set { SetRefNullableId(CategoryIdProperty, value); }
        }
        /// <summary>
        /// 分类
        /// </summary>
        public Catalog Category
        {
            // Catalog is the alias declared in the usings for CYVIVO.Common.Catalogs.Catalog.
            get { return GetRefEntity(CategoryProperty); }
            set { SetRefEntity(CategoryProperty, value); }
        }
    }

    /// <summary>
    /// 产品族配置
    /// </summary>
    internal class ProductFamilyConfig : EntityConfig<ProductFamily>
    {
        protected override void ConfigMeta()
        {
            // The table name must match the database.
            Meta.MapTable("PRODUCT_FAMILY").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
