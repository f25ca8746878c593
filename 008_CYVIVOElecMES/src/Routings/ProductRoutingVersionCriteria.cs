/*
 * Query object for ProductRoutingVersion lists, holding the same routing version, routing, product
 * and process segment fields as the entity so they can be filled in as filter values. Each
 * reference is registered as an Id property plus a reference property bound to it, matching the
 * entity's layout. Fetch passes the whole criteria object to
 * ElecRoutingController.GetProductRoutingVersions, so which fields actually narrow the result is
 * decided there. The product name and code are view properties read through the Product reference,
 * as on the entity.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Elec.Core.ProductBoms;
using CYVIVO.Items;
using CYVIVO.Resources.ProcessSegments;
using CYVIVO.Elec.MES.Routings.ImportRoutings;
using CYVIVO.Tech.Routings;

namespace CYVIVO.Elec.MES.Routings
{
	/// <summary>
	/// 工艺路线版本下的产品对应的工序BOM——查询体
	/// </summary>
	[System.Serializable]
    [QueryEntity]
    [Label("工艺路线版本工序bom维护主表查询体")]
    public class ProductRoutingVersionCriteria : Criteria
    {
        #region 工艺路线版本
        /// <summary>
        /// Id of the routing version to filter on; stored as a double like every other Id here.
        /// </summary>
        public static readonly IRefIdProperty RoutingVersionIdProperty = P<ProductRoutingVersionCriteria>.RegisterRefId<double>(e => e.RoutingVersionId);
        /// <summary>
        /// 工艺路线版本
        /// </summary>
        public double RoutingVersionId { get { return (double)GetRefId(RoutingVersionIdProperty); } set { SetRefId(RoutingVersionIdProperty, value); } }
        /// <summary>
        /// Reference bound to RoutingVersionIdProperty, letting the query form work with the
        /// RoutingVersion object.
        /// </summary>
        public static readonly RefEntityProperty<RoutingVersion> RoutingVersionProperty = P<ProductRoutingVersionCriteria>.RegisterRef(e => e.RoutingVersion, RoutingVersionIdProperty);
        public RoutingVersion RoutingVersion { get { return GetRefEntity<RoutingVersion>(RoutingVersionProperty); } set { SetRefEntity(RoutingVersionProperty, value); } }
        #endregion
        #region 工艺路线
        /// <summary>
        /// Id of the routing to filter on.
        /// </summary>
        public static readonly IRefIdProperty RoutingIdProperty = P<ProductRoutingVersionCriteria>.RegisterRefId<double>(e => e.RoutingId);
        /// <summary>
        /// 工艺路线
        /// </summary>
        public double RoutingId { get { return (double)GetRefId(RoutingIdProperty); } set { SetRefId(RoutingIdProperty, value); } }
        /// <summary>
        /// Reference bound to RoutingIdProperty.
        /// </summary>
        public static readonly RefEntityProperty<Routing> RoutingProperty = P<ProductRoutingVersionCriteria>.RegisterRef(e => e.Routing, RoutingIdProperty);
        public Routing Routing { get { return GetRefEntity<Routing>(RoutingProperty); } set { SetRefEntity(RoutingProperty, value); } }
        #endregion
        #region 产品
        /// <summary>
        /// Id of the product to filter on.
        /// </summary>
        public static readonly IRefIdProperty ProductIdProperty = P<ProductRoutingVersionCriteria>.RegisterRefId<double>(e => e.ProductId);
        /// <summary>
        /// 产品
        /// </summary>
        public double ProductId { get { return (double)GetRefId(ProductIdProperty); } set { SetRefId(ProductIdProperty, value); } }
        /// <summary>
        /// Reference bound to ProductIdProperty; ProductName and ProductCode read through it.
        /// </summary>
        public static readonly RefEntityProperty<Item> ProductProperty = P<ProductRoutingVersionCriteria>.RegisterRef(e => e.Product, ProductIdProperty);
        public Item Product { get { return GetRefEntity<Item>(ProductProperty); } set { SetRefEntity(ProductProperty, value); } }
        #endregion
        #region 工段
        /// <summary>
        /// Nullable Id of the process segment, matching the entity's optional segment.
        /// </summary>
        public static readonly IRefIdProperty ProcessSegmentIdProperty = P<ProductRoutingVersionCriteria>.RegisterRefId<double>(e => e.ProcessSegmentId);
        /// <summary>
        /// 工段
        /// </summary>
        public double? ProcessSegmentId { get { return (double?)GetRefNullableId(ProcessSegmentIdProperty); } set { SetRefNullableId(ProcessSegmentIdProperty, value); } }
        /// <summary>
        /// Reference bound to the nullable ProcessSegmentIdProperty.
        /// </summary>
        public static readonly RefEntityProperty<ProcessSegment> ProcessSegmentProperty = P<ProductRoutingVersionCriteria>.RegisterRef(e => e.ProcessSegment, ProcessSegmentIdProperty);
        public ProcessSegment ProcessSegment { get { return GetRefEntity<ProcessSegment>(ProcessSegmentProperty); } set { SetRefEntity(ProcessSegmentProperty, value); } }
        #endregion
        /// <summary>
        /// 工序BOM明细
        /// </summary>  
        public static readonly ListProperty<EntityList<ProductRoutingBom>> bomListProperty = P<ProductRoutingVersionCriteria>.RegisterList(e => e.ProductRoutingBomList);
        /// <summary>
        /// 工序BOM明细
        /// </summary>
        public EntityList<ProductRoutingBom> ProductRoutingBomList { get { return GetLazyList(bomListProperty); } }

	
        #region 产品名称
        /// <summary>
        /// Read-only view of Product.Name taken from the selected product.
        /// </summary>
        [Label("产品名称")]
        public static readonly Property<string> ProductNameProperty = P<ProductRoutingVersionCriteria>.RegisterView(e => e.ProductName, p => p.Product.Name);
        public string ProductName { get { return GetProperty(ProductNameProperty); } }
        #endregion
        #region 产品编码
        /// <summary>
        /// Read-only view of Product.Code taken from the selected product.
        /// </summary>
        [Label("产品编码")]
        public static readonly Property<string> ProductCodeProperty = P<ProductRoutingVersionCriteria>.RegisterView(e => e.ProductCode, p => p.Product.Code);
        public string ProductCode { get { return GetProperty(ProductCodeProperty); } }
        #endregion

        /// <summary>
        /// 查询
        /// </summary>
        protected override EntityList Fetch()
        {
            // Hands this criteria object to the controller, which builds and runs the query and
            // returns the matching versions.
            return AppRuntime.Service.Resolve<ElecRoutingController>().GetProductRoutingVersions(this);

        }
    }
}
