/*
 * Root entity recording which specifications make up one product Item and how many of each. It
 * references the product by ProductId and owns ProductSpecificationDetail rows as a child list.
 * ProductSpecificationController loads it by product id with Details eager-loaded.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Items
{
    /// <summary>
    /// 产品规格：一个产品由哪些规格、各多少组成
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("产品规格")]
    public class ProductSpecification : DataEntity
    {
        [Label("产品")]
        public static readonly IRefIdProperty ProductIdProperty = P<ProductSpecification>.RegisterRefId(e => e.ProductId, ReferenceType.Normal);
        public double ProductId
        {
            get { return (double)GetRefId(ProductIdProperty); }
            set { SetRefId(ProductIdProperty, value); }
        }
        public static readonly RefEntityProperty<Item> ProductProperty = P<ProductSpecification>.RegisterRef(e => e.Product, ProductIdProperty);
        public Item Product
        {
            get { return GetRefEntity(ProductProperty); }
            set { SetRefEntity(ProductProperty, value); }
        }

        [Label("规格明细")]
        public static readonly ListProperty<EntityList<ProductSpecificationDetail>> DetailsProperty = P<ProductSpecification>.RegisterList(e => e.Details);
        public EntityList<ProductSpecificationDetail> Details
        {
            // Details has only a getter; the list comes from GetLazyList, unless it was already
            // loaded eagerly.
            get { return GetLazyList(DetailsProperty); }
        }
    }

    internal class ProductSpecificationConfig : EntityConfig<ProductSpecification>
    {
        protected override void ConfigMeta()
        {
            // MapTable without a name uses the framework's default table name for this entity.
            Meta.MapTable().MapAllProperties();
        }
    }
}
