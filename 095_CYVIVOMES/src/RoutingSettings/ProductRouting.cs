/*
 * Defines a root entity that ties a product Item to a Routing, optionally scoped to a
 * ProcessSegment. Each reference is a stored id property paired with a RefEntityProperty
 * registered over that id, so the id and the entity are two views of one value. Product and
 * routing ids are non-nullable. The segment id is nullable, so a row may have no segment. The
 * config maps all properties without enabling phantoms.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.ProcessSegments;
using CYVIVO.Tech.Routings;

namespace CYVIVO.MES.RoutingSettings
{
    /// <summary>
    /// 产品工艺路线：产品在某工段使用的工艺路线
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("产品工艺路线")]
    public class ProductRouting : DataEntity
    {
        /// <summary>
        /// The product id is non-nullable and is read through GetRefId with a double cast.
        /// </summary>
        [Label("产品")]
        public static readonly IRefIdProperty ProductIdProperty = P<ProductRouting>.RegisterRefId(e => e.ProductId, ReferenceType.Normal);
        public double ProductId
        {
            get { return (double)GetRefId(ProductIdProperty); }
            set { SetRefId(ProductIdProperty, value); }
        }
        /// <summary>
        /// This resolves the Item from ProductIdProperty, so it stays tied to ProductId.
        /// </summary>
        public static readonly RefEntityProperty<Item> ProductProperty = P<ProductRouting>.RegisterRef(e => e.Product, ProductIdProperty);
        public Item Product
        {
            get { return GetRefEntity(ProductProperty); }
            set { SetRefEntity(ProductProperty, value); }
        }

        /// <summary>
        /// This is required like the product id. A row always names a routing id.
        /// </summary>
        [Label("工艺路线")]
        public static readonly IRefIdProperty RoutingIdProperty = P<ProductRouting>.RegisterRefId(e => e.RoutingId, ReferenceType.Normal);
        public double RoutingId
        {
            get { return (double)GetRefId(RoutingIdProperty); }
            set { SetRefId(RoutingIdProperty, value); }
        }
        public static readonly RefEntityProperty<Routing> RoutingProperty = P<ProductRouting>.RegisterRef(e => e.Routing, RoutingIdProperty);
        public Routing Routing
        {
            get { return GetRefEntity(RoutingProperty); }
            set { SetRefEntity(RoutingProperty, value); }
        }

        /// <summary>
        /// This reference is declared nullable and is read through GetRefNullableId, unlike the two
        /// references above.
        /// </summary>
        [Label("工段")]
        public static readonly IRefIdProperty ProcessSegmentIdProperty = P<ProductRouting>.RegisterRefId(e => e.ProcessSegmentId, ReferenceType.Normal);
        public double? ProcessSegmentId
        {
            get { return (double?)GetRefNullableId(ProcessSegmentIdProperty); }
            set { SetRefNullableId(ProcessSegmentIdProperty, value); }
        }
        /// <summary>
        /// When ProcessSegmentId is null, no segment is referenced through this property.
        /// </summary>
        public static readonly RefEntityProperty<ProcessSegment> ProcessSegmentProperty = P<ProductRouting>.RegisterRef(e => e.ProcessSegment, ProcessSegmentIdProperty);
        public ProcessSegment ProcessSegment
        {
            get { return GetRefEntity(ProcessSegmentProperty); }
            set { SetRefEntity(ProcessSegmentProperty, value); }
        }
    }

    /// <summary>
    /// Phantoms are not enabled here, unlike the Programfile and RoutingBom configs.
    /// </summary>
    internal class ProductRoutingConfig : EntityConfig<ProductRouting>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable().MapAllProperties();
        }
    }
}
