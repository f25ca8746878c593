/*
 * Root entity that ties a product to a routing, a routing version and an optional process segment,
 * and owns the process BOM rows and attachments for that combination. Each reference is registered
 * as an Id property plus a reference property bound to it, so the entity can be read either by Id
 * or by the loaded object. The child lists are lazy-loaded on first access. Product name and code
 * are read-only view properties taken through the Product reference rather than stored.
 * ProductRoutingVersionRule and ProductRoutingVersionDeleteRule guard its saves and deletes
 * against duplicates and existing BOM rows.
 */
using System;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.Resources.ProcessSegments;
using CYVIVO.Elec.MES.Routings.ImportRoutings;
using CYVIVO.Tech.Routings;

namespace CYVIVO.Elec.MES.Routings
{
    /// <summary>
    /// 工艺路线版本下的产品对应的工序bom
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(ProductRoutingVersionCriteria))]
    [Label("工序bom维护主表")]
    public class ProductRoutingVersion : DataEntity
    {
        #region 工艺路线版本
        /// <summary>
        /// 工艺路线版本
        /// </summary>  
        [Label("工艺路线版本")]
        public static readonly IRefIdProperty RoutingVersionIdProperty = P<ProductRoutingVersion>.RegisterRefId<double>(e => e.RoutingVersionId);
        /// <summary>
        /// 工艺路线版本
        /// </summary>
        public double RoutingVersionId { get { return (double)GetRefId(RoutingVersionIdProperty); } set { SetRefId(RoutingVersionIdProperty, value); } }
        /// <summary>
        /// Reference property bound to RoutingVersionIdProperty; setting either side is kept in
        /// step by the framework's reference mechanism.
        /// </summary>
        public static readonly RefEntityProperty<RoutingVersion> RoutingVersionProperty = P<ProductRoutingVersion>.RegisterRef(e => e.RoutingVersion, RoutingVersionIdProperty);
        /// <summary>
        /// Reading this goes through GetRefEntity, which resolves the RoutingVersion object that
        /// RoutingVersionId points to.
        /// </summary>
        public RoutingVersion RoutingVersion { get { return GetRefEntity<RoutingVersion>(RoutingVersionProperty); } set { SetRefEntity(RoutingVersionProperty, value); } }
        #endregion

        #region 工艺路线
        /// <summary>
        /// 工艺路线
        /// </summary>  
        [Label("工艺路线")]
        public static readonly IRefIdProperty RoutingIdProperty = P<ProductRoutingVersion>.RegisterRefId<double>(e => e.RoutingId);
        /// <summary>
        /// 工艺路线
        /// </summary>
        public double RoutingId { get { return (double)GetRefId(RoutingIdProperty); } set { SetRefId(RoutingIdProperty, value); } }
        /// <summary>
        /// Pairs the Routing reference with RoutingIdProperty in the same way as the routing
        /// version.
        /// </summary>
        public static readonly RefEntityProperty<Routing> RoutingProperty = P<ProductRoutingVersion>.RegisterRef(e => e.Routing, RoutingIdProperty);
        public Routing Routing { get { return GetRefEntity<Routing>(RoutingProperty); } set { SetRefEntity(RoutingProperty, value); } }
        #endregion

        #region 产品
        /// <summary>
        /// 产品
        /// </summary>  
        [Label("产品")]
        public static readonly IRefIdProperty ProductIdProperty = P<ProductRoutingVersion>.RegisterRefId<double>(e => e.ProductId);
        /// <summary>
        /// 产品
        /// </summary>
        public double ProductId { get { return (double)GetRefId(ProductIdProperty); } set { SetRefId(ProductIdProperty, value); } }
        /// <summary>
        /// Pairs the Product reference with ProductIdProperty; ProductName and ProductCode below
        /// read through it.
        /// </summary>
        public static readonly RefEntityProperty<Item> ProductProperty = P<ProductRoutingVersion>.RegisterRef(e => e.Product, ProductIdProperty);
        public Item Product { get { return GetRefEntity<Item>(ProductProperty); } set { SetRefEntity(ProductProperty, value); } }
        #endregion

        #region 工段
        /// <summary>
        /// 工段
        /// </summary>  
        [Label("工段")]
        public static readonly IRefIdProperty ProcessSegmentIdProperty = P<ProductRoutingVersion>.RegisterRefId<double>(e => e.ProcessSegmentId);
        /// <summary>
        /// 工段
        /// </summary>
        public double? ProcessSegmentId { get { return (double?)GetRefNullableId(ProcessSegmentIdProperty); } set { SetRefNullableId(ProcessSegmentIdProperty, value); } }
        /// <summary>
        /// Binds ProcessSegment to the nullable ProcessSegmentId, so a version can exist with no
        /// process segment.
        /// </summary>
        public static readonly RefEntityProperty<ProcessSegment> ProcessSegmentProperty = P<ProductRoutingVersion>.RegisterRef(e => e.ProcessSegment, ProcessSegmentIdProperty);
        public ProcessSegment ProcessSegment { get { return GetRefEntity<ProcessSegment>(ProcessSegmentProperty); } set { SetRefEntity(ProcessSegmentProperty, value); } }
        #endregion
        /// <summary>
        /// 工序BOM明细
        /// </summary>  
        [Label("工序BOM")]
        public static readonly ListProperty<EntityList<ProductRoutingBom>> bomListProperty = P<ProductRoutingVersion>.RegisterList(e => e.ProductRoutingBomList);
        /// <summary>
        /// 工序BOM明细
        /// </summary>
        public EntityList<ProductRoutingBom> ProductRoutingBomList { get { return GetLazyList(bomListProperty); } }

        /// <summary>
        /// 工序BOM附件
        /// </summary>
        [Label("Bom附件")]
        public static readonly ListProperty<EntityList<ProductRoutingBomAttachment>> AttachmentsProperty = P<ProductRoutingVersion>.RegisterList(e => e.Attachments);
        /// <summary>
        /// 工序BOM附件
        /// </summary>
        public EntityList<ProductRoutingBomAttachment> Attachments { get { return GetLazyList(AttachmentsProperty); } }

        #region 产品名称
        /// <summary>
        /// View property: its value comes from Product.Name through the reference and has no
        /// setter.
        /// </summary>
        [Label("产品名称")]
        public static readonly Property<string> ProductNameProperty = P<ProductRoutingVersion>.RegisterView(e => e.ProductName, p => p.Product.Name);
        /// <summary>
        /// Read-only; to change the shown name, change the Product reference instead.
        /// </summary>
        public string ProductName { get { return GetProperty(ProductNameProperty); } }
        #endregion

        #region 产品编码
        /// <summary>
        /// View property derived from Product.Code, in the same way as ProductName.
        /// </summary>
        [Label("产品编码")]
        public static readonly Property<string> ProductCodeProperty = P<ProductRoutingVersion>.RegisterView(e => e.ProductCode, p => p.Product.Code);
        public string ProductCode { get { return GetProperty(ProductCodeProperty); } }
        #endregion
    }
}
